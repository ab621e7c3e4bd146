using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bloc de fiche : un titre et un texte.
/// </summary>
public class TitleAndTextBloc : MonoBehaviour
{
    public void SetInfos(string pTitle, string pText, string pTitleStyle, string pTextStyle)
    {
        Text lTitle = transform.Find("Title").GetComponent<Text>();
        Text lText = transform.Find("Text").GetComponent<Text>();
        lTitle.text = pTitle;
        lText.text = pText;
        Style.ApplyOnText(pTitleStyle, lTitle);
        Style.ApplyOnText(pTextStyle, lText);
    }
}
