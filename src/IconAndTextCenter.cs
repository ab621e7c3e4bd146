using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Icone (première Image des enfants) et texte (premier Text des enfants) centrés ensemble : l'icône à gauche du texte,
/// le tout centré dans l'objet. La largeur du texte est estimée par caractère.
/// </summary>
public class IconAndTextCenter : MonoBehaviour
{
    #region Consts
    /// <summary>Largeur moyenne d'un caractère du titre</summary>
    private const float cCharWidth = 22f;
    private const float cSpacing = 15f;
    #endregion

    /// <summary>Affiche pIcon (masquée si null) de taille pIconSize et pText, sur pMaxWidth au plus</summary>
    public void SetIconAndText(Sprite pIcon, Vector2 pIconSize, string pText, int pMaxWidth)
    {
        // Passing true also finds inactive children: a previous call with a null sprite left the
        // icon deactivated, and it must still be found here.
        Image lIcon = GetComponentInChildren<Image>(true);
        Text lText = GetComponentInChildren<Text>(true);
        lText.text = pText;
        lIcon.sprite = pIcon;
        lIcon.gameObject.SetActive(pIcon != null);

        float lIconWidth = pIcon != null ? pIconSize.x + cSpacing : 0f;
        float lTextWidth = Mathf.Min((pText ?? "").Length * cCharWidth, pMaxWidth - lIconWidth);
        float lLeft = -(lIconWidth + lTextWidth) / 2f;

        // Example: a 40-wide icon and a 5-character text (110) make a block 165 wide starting at
        // -82.5, so the icon is centred at -62.5 and the text at 27.5.
        Place(lIcon.rectTransform, lLeft + pIconSize.x / 2f, pIconSize);
        Place(lText.rectTransform, lLeft + lIconWidth + lTextWidth / 2f, new Vector2(lTextWidth, pIconSize.y));
    }

    private static void Place(RectTransform pRect, float pX, Vector2 pSize)
    {
        pRect.anchorMin = pRect.anchorMax = pRect.pivot = new Vector2(0.5f, 0.5f);
        pRect.sizeDelta = pSize;
        pRect.anchoredPosition = new Vector2(pX, 0f);
    }
}
