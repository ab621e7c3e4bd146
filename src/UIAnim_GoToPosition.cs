/*
 * Moves a RectTransform's anchoredPosition3D to TargetPos over Duration, with Lerp by default or
 * Berp. After a real-time Delay it records the start position and blends at each end of frame
 * using elapsed scaled time divided by Duration. After the loop it writes TargetPos exactly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnim_GoToPosition : UIAnimation
{
    // Properties
    public Vector3 TargetPos { get; private set; }
    public InterpolationType IntrpType { get; private set; }

    // Constructor
    public UIAnim_GoToPosition(float pDuration, RectTransform pTarget, Vector3 pTargetPos, InterpolationType pType = InterpolationType.Lerp, float pDelay = 0f) : base(false, pDuration, pTarget, pDelay)
    {
        TargetPos = pTargetPos;
        IntrpType = pType;
    }

    // Helper methods
    /// <summary>
    /// Animates the attached RectTransform toward the new position.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator DoAnimation()
    {
        // Wait
        yield return new WaitForSecondsRealtime(Delay);

        // Prepare interpolation
        Vector3 lStartPos = Target.anchoredPosition3D;
        float lStartTime = Time.time;
        float lTime = 0f;

        // Create helpers
        WaitForEndOfFrame lWait = new WaitForEndOfFrame();

        // Launch animation
        while (lTime <= 1)
        {
            // Update time
            lTime = (Time.time - lStartTime) / Duration;

            // Apply position
            Vector3 lNewPos = Vector3.zero;
            if (IntrpType == InterpolationType.Berp)
            {
                lNewPos = Mathfx.Berp(lStartPos, TargetPos, lTime);
            }
            else
            {
                lNewPos = Vector3.Lerp(lStartPos, TargetPos, lTime);
            }
            Target.anchoredPosition3D = lNewPos;

            yield return lWait;
        }

        // End of animation
        Target.anchoredPosition3D = TargetPos;
    }
}
