using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bloc de fiche randonnée : distance, durée et dénivelé ; une valeur vide masque sa ligne, le bloc est masqué si tout est vide.
/// </summary>
public class InfosRandoBloc : MonoBehaviour
{
    public void SetInfos(string pDistance, string pDistanceUnit, string pDuration, string pElevation)
    {
        bool lDistance = SetLine("Distance", string.IsNullOrEmpty(pDistance) ? "" : pDistance + " " + pDistanceUnit);
        bool lDuration = SetLine("Duration", pDuration);
        bool lElevation = SetLine("Elevation", pElevation);
        gameObject.SetActive(lDistance || lDuration || lElevation);
    }

    public void SetColor(Color pBackgroundColor, string pTextStyle)
    {
        GetComponent<Image>().color = pBackgroundColor;
        foreach (Text lText in GetComponentsInChildren<Text>(true))
        {
            Style.ApplyOnText(pTextStyle, lText);
        }
    }

    /// <summary>Affiche pValue sur la ligne pName, masquée si pValue est vide ; vrai si elle est affichée</summary>
    private bool SetLine(string pName, string pValue)
    {
        Text lText = transform.Find(pName).GetComponent<Text>();
        lText.text = pValue;
        lText.gameObject.SetActive(!string.IsNullOrEmpty(pValue));
        return lText.gameObject.activeSelf;
    }
}
