/*
 * Slides a RectTransform along one axis of anchoredPosition by a relative distance. After a
 * real-time Delay it reads the start coordinate on the chosen axis and sets the end to start plus
 * SlideSize. Each end of frame it blends between them with Berp or Lerp and writes only that axis.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnim_Slide : UIAnimation
{
    // Properties
    public AnimOrientation Orientation { get; private set; }
    public float SlideSize { get; private set; }
    public InterpolationType IntrpType { get; private set; }

    // Constructor
    public UIAnim_Slide(float pDuration, RectTransform pTarget, AnimOrientation pOrientation, float pDistance, InterpolationType pType, float pDelay = 0f) : base(false, pDuration, pTarget, pDelay)
    {
        Orientation = pOrientation;
        SlideSize = pDistance;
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
        float lStartTime = Time.time;
        float lTime = 0f;

        float lStartPos = 0f;
        switch (Orientation)
        {
            case AnimOrientation.Horizontal:
                lStartPos = Target.anchoredPosition.x;
                break;
            case AnimOrientation.Vertical:
                lStartPos = Target.anchoredPosition.y;
                break;
        }

        // The distance is relative: a start x of 100 with SlideSize -50 gives an end of 50, and
        // halfway through, Lerp places it at 75.
        float lEndPos = lStartPos + SlideSize;

        // Create helpers
        WaitForEndOfFrame lWait = new WaitForEndOfFrame();

        // Launch animation
        while (lTime <= 1)
        {
            // Update time
            lTime = (Time.time - lStartTime) / Duration;

            // Apply position
            float lNewPos = 0f;
            if (IntrpType == InterpolationType.Berp)
            {
                lNewPos = Mathfx.Berp(lStartPos, lEndPos, lTime);
            }
            else
            {
                // Mathf.Lerp clamps t, so on this path the frame after time passes 1 ends on
                // lEndPos; no snap follows the loop.
                lNewPos = Mathf.Lerp(lStartPos, lEndPos, lTime);
            }
            // The other axis is re-read every frame, so changes made to it elsewhere during the
            // slide are kept.
            Vector3 lTmpPos = Target.anchoredPosition;
            switch (Orientation) {
                case AnimOrientation.Horizontal:
                    lTmpPos.x = lNewPos;
                    break;
                case AnimOrientation.Vertical:
                    lTmpPos.y = lNewPos;
                    break;
            }
            Target.anchoredPosition = lTmpPos;

            yield return lWait;
        }
    }
}
