/*
 * Scales a RectTransform's localScale toward TargetScale over Duration. After a real-time Delay it
 * records the start scale, then computes and writes a blended scale at each end of frame. The
 * target is checked for null before starting and on every frame, so a destroyed object ends the
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnim_ChangeScale : UIAnimation
{
    // Properties
    public Vector3 TargetScale { get; private set; }
    public InterpolationType IntrpType { get; private set; }

    // Constructor
    public UIAnim_ChangeScale(float pDuration, RectTransform pTarget, Vector3 pTargetScale, InterpolationType pType, float pDelay = 0f) : base(false, pDuration, pTarget, pDelay)
    {
        TargetScale = pTargetScale;
        IntrpType = pType;
    }

    // Helper methods
    /// <summary>
    /// Animates the attached RectTransform toward the new scale.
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

        Vector3 lStartScale = Target.localScale;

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

            // Apply scale
            Vector3 lNewScale = Vector3.zero;
            if (IntrpType == InterpolationType.Berp)
            {
                lNewScale = Mathfx.Berp(lStartScale, TargetScale, lTime);
            }
            else
            {
                // No snap follows the loop; on this path Vector3.Lerp clamps t, so the frame after
                // time passes 1 reaches TargetScale.
                lNewScale = Vector3.Lerp(lStartScale, TargetScale, lTime);
            }

            // If either x or y shrinks, plain Lerp replaces the Berp result, so Berp only takes
            // effect when neither axis gets smaller.
            if (lStartScale.x > TargetScale.x || lStartScale.y > TargetScale.y)
            {
                lNewScale = Vector3.Lerp(lStartScale, TargetScale, lTime);
            }

            // When the start and target scales are equal, nothing is written and the scale is left
            // untouched.
            if (lStartScale != TargetScale)
                Target.localScale = lNewScale;

            yield return lWait;
        }
    }
}
