/*
 * Resizes a RectTransform toward TargetSize over Duration, optionally on one axis only. After a
 * real-time Delay it reads the current rect size. Each end of frame it blends width and height and
 * applies them with SetSizeWithCurrentAnchors, and at the end it sets the exact target size. Null
 * checks before and during the loop end the coroutine if the target is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnim_ChangeSize : UIAnimation
{
    // Properties
    public Vector2 TargetSize { get; private set; }
    public InterpolationType IntrpType { get; private set; }

    /// <summary>
    /// Per-axis switches; an axis that is turned off keeps its current size throughout the
    /// animation.
    /// </summary>
    bool changeHeight=true;
    bool changeWidth = true;

    // Constructor
    public UIAnim_ChangeSize(float pDuration, RectTransform pTarget, Vector2 pTargetSize, InterpolationType pType = InterpolationType.Lerp, float pDelay = 0f, bool pChangeWidth=true, bool pChangeHeight=true) : base(false, pDuration, pTarget, pDelay)
    {
        TargetSize = pTargetSize;
        IntrpType = pType;
        changeHeight = pChangeHeight;
        changeWidth = pChangeWidth;
    }

    // Helper methods
    /// <summary>
    /// Animates the attached RectTransform toward the new size.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator DoAnimation()
    {
        // Wait
        yield return new WaitForSecondsRealtime(Delay);

        // Prepare interpolation
        if (Target == null) 
        {
            yield break;
        }

        Vector2 lStartSize = Target.rect.size;

        float lStartTime = Time.time;
        float lTime = 0f;

        // Create helpers
        WaitForEndOfFrame lWait = new WaitForEndOfFrame();

        // Launch animation
        while (lTime <= 1)
        {
            if (Target == null)
            {
                yield break;
            }

            // Update time
            lTime = (Time.time - lStartTime) / Duration;

            // Apply size
            Vector2 lNewSize = Vector2.zero;
            if (IntrpType == InterpolationType.Berp)
            {
                lNewSize = Mathfx.Berp(lStartSize, TargetSize, lTime);
            }
            else
            {
                lNewSize = Vector2.Lerp(lStartSize, TargetSize, lTime);
            }

            // Shrinking on either axis forces plain Lerp for both axes, so Berp only applies when
            // the rect grows or stays equal on every axis.
            if (lStartSize.x > TargetSize.x || lStartSize.y > TargetSize.y)
            {
                lNewSize = Vector2.Lerp(lStartSize, TargetSize, lTime);
            }

            // An axis is only written when its size actually changes and its flag is set; for
            // example, going from 100x50 to 200x50 only touches the width.
            if (lStartSize.x != TargetSize.x && changeWidth)
                Target.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, lNewSize.x);
            if (lStartSize.y != TargetSize.y && changeHeight)
                Target.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lNewSize.y);

            yield return lWait;
        }

        // End of animation
        if (lStartSize.x != TargetSize.x && changeWidth)
            Target.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, TargetSize.x);
        // The final writes follow the same per-axis rule, using the exact target values.
        if (lStartSize.y != TargetSize.y && changeHeight)
            Target.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, TargetSize.y);
    }
}
