/*
 * Rotates a RectTransform's localRotation from its current value to the rotation given by
 * TargetEuler over Duration. After a real-time Delay it applies Quaternion.Lerp at each end of
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnim_Rotation : UIAnimation
{
    // Properties
    public InterpolationType IntrpType { get; private set; }
    public Vector3 TargetEuler { get; private set; }

    // Constructors
    public UIAnim_Rotation(float pDuration, RectTransform pTarget, Vector3 pTargetEuler, InterpolationType pType = InterpolationType.Lerp, float pDelay = 0f) : base(false, pDuration, pTarget, pDelay)
    {
        TargetEuler = pTargetEuler;
        IntrpType = pType;
    }

    // Helper methods
    public override IEnumerator DoAnimation()
    {
        // Wait
        yield return new WaitForSecondsRealtime(Delay);

        float lStartTime = Time.time;
        float lTime = 0f;

        Quaternion lStart = Target.localRotation;
        // The Euler angles are converted to a quaternion once. Quaternion.Lerp clamps t, so the
        // frame after time passes 1 lands on lFinal even though no snap follows the loop.
        Quaternion lFinal = Quaternion.Euler(TargetEuler);

        WaitForEndOfFrame lWait = new WaitForEndOfFrame();
        while (lTime <= 1)
        {
            // Update time
            lTime = (Time.time - lStartTime) / Duration;

            // Apply rotation
            Target.localRotation = Quaternion.Lerp(lStart, lFinal, lTime);

            yield return lWait;
        }
    }
}
