using System;
using UnityEngine;

/// <summary>
/// Pagination (puces) d'un menu Valvovo.
/// </summary>
public class VtkPaging : MonoBehaviour
{
    /// <summary>Page affichée</summary>
    public int CurrentPage { get; private set; }

    public void SetPages(RectTransform pMenu, ScrollWithSwipe pScroll, int pPagesCount, Color pOnColor, Color pOffColor)
    {
        throw new NotImplementedException();
    }

    public void GoToPage(int pPage, bool pImmediate)
    {
        throw new NotImplementedException();
    }
}
