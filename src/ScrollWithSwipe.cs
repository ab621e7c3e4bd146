using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Défilement horizontal par pages d'une ScrollRect (sur le même objet) : la page n est à la position normalisée n / (PagesCount - 1).
/// Un glissé (la position change sous le doigt puis s'arrête) mène à la page voisine dans son sens dès qu'il dépasse
/// un dixième de page, sinon revient à la page courante ; GoToPage y mène directement.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ScrollWithSwipe : MonoBehaviour
{
    #region Consts
    /// <summary>Part d'une page à glisser pour changer de page</summary>
    private const float cSwipeThreshold = 0.1f;
    private const float cAnimDuration = 0.2f;
    #endregion

    #region Members
    private ScrollRect mScroll;
    private int mPagesCount;
    private float mLastPosition;
    private bool mDragged;
    private Coroutine mAnimation;
    #endregion

    #region Properties
    /// <summary>Nombre de pages</summary>
    public int PagesCount
    {
        get { return mPagesCount; }
        set
        {
            mPagesCount = Mathf.Max(0, value);
            CurrentPage = Mathf.Clamp(CurrentPage, 0, Mathf.Max(0, mPagesCount - 1));
        }
    }

    /// <summary>Page affichée, à partir de 0</summary>
    public int CurrentPage { get; private set; }

    private ScrollRect Scroll
    {
        get
        {
            if (mScroll == null)
            {
                mScroll = GetComponent<ScrollRect>();
            }
            return mScroll;
        }
    }
    #endregion

    /// <summary>Va à la page pPage (à partir de 0), tout de suite ou en glissant</summary>
    public void GoToPage(int pPage, bool pImmediate)
    {
        CurrentPage = Mathf.Clamp(pPage, 0, Mathf.Max(0, mPagesCount - 1));
        if (mAnimation != null)
        {
            StopCoroutine(mAnimation);
            mAnimation = null;
        }
        mDragged = false;
        if (pImmediate || !gameObject.activeInHierarchy)
        {
            SetPosition(PagePosition(CurrentPage));
        }
        else
        {
            mAnimation = StartCoroutine(Slide(PagePosition(CurrentPage)));
        }
    }

    private void Update()
    {
        float lPosition = Scroll.normalizedPosition.x;
        if (mAnimation != null || mPagesCount < 2)
        {
            mLastPosition = lPosition;
            return;
        }
        if (lPosition != mLastPosition)
        {
            // le contenu suit le doigt
            mDragged = true;
            mLastPosition = lPosition;
            return;
        }
        if (mDragged)
        {
            // fin du glissé : page la plus proche, au moins la voisine si le glissé dépasse le seuil
            float lStep = 1f / (mPagesCount - 1);
            float lDelta = (lPosition - PagePosition(CurrentPage)) / lStep;
            int lTarget = Mathf.RoundToInt(lPosition / lStep);
            if (lTarget == CurrentPage && Mathf.Abs(lDelta) > cSwipeThreshold)
            {
                lTarget += lDelta > 0 ? 1 : -1;
            }
            GoToPage(lTarget, false);
        }
    }

    #region Private methods
    private float PagePosition(int pPage)
    {
        return mPagesCount > 1 ? pPage / (float)(mPagesCount - 1) : 0f;
    }

    private void SetPosition(float pX)
    {
        Scroll.normalizedPosition = new Vector2(pX, Scroll.normalizedPosition.y);
        mLastPosition = Scroll.normalizedPosition.x;
    }

    private IEnumerator Slide(float pTarget)
    {
        float lStart = Scroll.normalizedPosition.x;
        float lStartTime = Time.time;
        float lTime = 0f;
        while (lTime < 1f)
        {
            lTime = (Time.time - lStartTime) / cAnimDuration;
            SetPosition(Mathf.Lerp(lStart, pTarget, lTime));
            yield return null;
        }
        SetPosition(pTarget);
        mAnimation = null;
    }
    #endregion
}
