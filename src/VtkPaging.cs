using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pagination (puces) d'un menu Valvovo : une puce "Page" par page d'un ScrollWithSwipe, en bas du menu.
/// La puce de la page affichée a la couleur "on", les autres la couleur "off" à demi transparente ; un clic sur une puce mène à sa page.
/// </summary>
public class VtkPaging : MonoBehaviour
{
    #region Consts
    private const string cChipView = "Page";
    private const float cHeight = 80f;
    #endregion

    #region Members
    private ScrollWithSwipe mScroll;
    private readonly List<Image> mChips = new List<Image>();
    private Color mOnColor;
    private Color mOffColor;
    #endregion

    /// <summary>Page affichée, à partir de 0</summary>
    public int CurrentPage { get; private set; }

    /// <summary>Crée pPagesCount puces pour pScroll en bas de pMenu ; masquée s'il y a moins de 2 pages</summary>
    public void SetPages(RectTransform pMenu, ScrollWithSwipe pScroll, int pPagesCount, Color pOnColor, Color pOffColor)
    {
        mScroll = pScroll;
        mOnColor = pOnColor;
        mOffColor = new Color(pOffColor.r, pOffColor.g, pOffColor.b, pOffColor.a / 2f);

        RectTransform lRect = (RectTransform)transform;
        lRect.SetParent(pMenu, false);
        lRect.anchorMin = Vector2.zero;
        lRect.anchorMax = new Vector2(1, 0);
        lRect.pivot = new Vector2(0.5f, 0f);
        lRect.anchoredPosition = Vector2.zero;
        lRect.sizeDelta = new Vector2(0, cHeight);

        for (int i = 0; i < pPagesCount; i++)
        {
            GameObject lPage = Instantiate(Resources.Load<GameObject>(cChipView));
            lPage.transform.SetParent(transform, false);
            lPage.GetComponentInChildren<Text>(true).text = (i + 1).ToString();
            int lPageNumber = i + 1;
            lPage.GetComponent<Button>().onClick.AddListener(() => GoToPage(lPageNumber, false));
            mChips.Add(lPage.transform.Find("Deco").GetComponent<Image>());
        }
        gameObject.SetActive(pPagesCount >= 2);
        ShowPage(pScroll.CurrentPage);
    }

    /// <summary>Va à la page pPage (à partir de 1)</summary>
    public void GoToPage(int pPage, bool pImmediate)
    {
        mScroll.GoToPage(pPage - 1, pImmediate);
        ShowPage(mScroll.CurrentPage);
    }

    private void Update()
    {
        if (mScroll != null && mScroll.CurrentPage != CurrentPage)
        {
            ShowPage(mScroll.CurrentPage);
        }
    }

    private void ShowPage(int pPage)
    {
        CurrentPage = pPage;
        for (int i = 0; i < mChips.Count; i++)
        {
            mChips[i].color = i == pPage ? mOnColor : mOffColor;
        }
    }
}
