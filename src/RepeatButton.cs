using System;
using UnityEngine;

/// <summary>
/// Bouton qui répète son clic tant qu'il est appuyé : Clicked à chaque image où un doigt est posé dans son rectangle,
/// EndClick quand plus aucun ne l'est.
/// </summary>
public class RepeatButton : MonoBehaviour
{
    #region Members
    private bool mHeld;
    #endregion

    /// <summary>Levé à chaque clic (répété)</summary>
    public event EventHandler Clicked;

    /// <summary>Levé quand l'appui se termine</summary>
    public event EventHandler EndClick;

    private void Update()
    {
        RectTransform lRectTr = (RectTransform)transform;
        Rect lRect = lRectTr.rect;
        bool lHeld = false;
        foreach (Touch lTouch in Input.touches)
        {
            lHeld |= lTouch.phase != TouchPhase.Ended && lRect.Contains(lRectTr.InverseTransformPoint(lTouch.position));
        }
        if (lHeld)
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
        else if (mHeld)
        {
            EndClick?.Invoke(this, EventArgs.Empty);
        }
        mHeld = lHeld;
    }
}
