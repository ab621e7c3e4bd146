/*
 * Shows a quoted description. SetDescription first links the child objects and gives the two quote
 * images the style's open and close quote sprites, then sets the text and applies the named text
 * style to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescriptionBloc : MonoBehaviour
{
    // Constants
    private const string cDescriptionBlocPrefab = "DescriptionBloc";

    private Text mDescTxt;

    // Methods
    public static DescriptionBloc Create()
    {
        return Utils.CreateObjectWithComponent<DescriptionBloc>(cDescriptionBlocPrefab);
    }

    private void FindAndLinkObjects(Style ficheStyle)
    {
        transform.Find("Image").GetComponent<Image>().sprite = ficheStyle.GetSprite(FicheBaseStyle.openQuote);
        transform.Find("Image 1").GetComponent<Image>().sprite = ficheStyle.GetSprite(FicheBaseStyle.closeQuote);
        mDescTxt = transform.Find("DescriptionText").GetComponent<Text>();
    }

    public void SetDescription(string pTxt, Style pStyle,string textStyle)
    {
        // Must run first, because it assigns mDescTxt, which the next lines use.
        FindAndLinkObjects(pStyle);

        mDescTxt.text = pTxt;
        Style.ApplyOnText(textStyle, mDescTxt);
    }
}
