/*
 * Animates both offsetMin and offsetMax of a RectTransform toward given values over Duration.
 * After a real-time Delay it records the starting offsets. Each end of frame it blends both pairs
 * with Berp or Lerp using the same elapsed fraction, so the edges move in step. Finally it writes
 * the exact targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnim_ChangeOffsets : UIAnimation
{
    // Properties
    public Vector2 OffsetMin { get; private set; }
    public Vector2 OffsetMax { get; private set; }
    public InterpolationType IntrpType { get; private set; }

    // Constructor
    public UIAnim_ChangeOffsets(
        float pDuration, 
        RectTransform pTarget, 
        Vector2 offsetMin, 
        Vector2 offsetMax, 
        InterpolationType pType, 
        float pDelay = 0f) : base(false, pDuration, pTarget, pDelay)
    {
        OffsetMin = offsetMin;
        OffsetMax = offsetMax;
        IntrpType = pType;
    }

    // Helper methods
    /// <summary>
    /// Animates the attached RectTransform toward the new offsets.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator DoAnimation()
    {
        // Wait
        yield return new WaitForSecondsRealtime(Delay);

        // Prepare interpolation
        Vector2 offsetMinStart = Target.offsetMin;
        Vector2 offsetMaxStart = Target.offsetMax;

        float lStartTime = Time.time;
        float lTime = 0f;

        // Create helpers
        WaitForEndOfFrame lWait = new WaitForEndOfFrame();

        // Launch animation
        while (lTime <= 1)
        {
            // Update time
            lTime = (Time.time - lStartTime) / Duration;

            // Apply offsets
            Vector2 newOffsetMin = Vector2.zero;
            Vector2 newOffsetMax = Vector2.zero;
            if (IntrpType == InterpolationType.Berp)
            {
                newOffsetMin = Mathfx.Berp(offsetMinStart, OffsetMin, lTime);
                newOffsetMax = Mathfx.Berp(offsetMaxStart, OffsetMax, lTime);
            }
            else
            {
                // Vector2 values convert to Vector3 for the blend and back again, losing only the
                // zero z.
                newOffsetMin = Vector3.Lerp(offsetMinStart, OffsetMin, lTime);
                newOffsetMax = Vector3.Lerp(offsetMaxStart, OffsetMax, lTime);
            }
            Target.offsetMin = newOffsetMin;
            Target.offsetMax = newOffsetMax;

            yield return lWait;
        }

        // End of animation
        Target.offsetMin = OffsetMin;
        Target.offsetMax = OffsetMax;
    }
}
