using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIAnim_ChangeColor : UIAnimation
{
    // Members
    private Image mImg = null;

    // Properties
    public Color TargetColor { get; private set; }

    // Constructor
    public UIAnim_ChangeColor(RectTransform pTarget, float pDuration, Color pTargetColor, bool pLoop = false, float pDelay = 0f) : base(pLoop, pDuration, pTarget, pDelay)
    {
        // The Image is fetched at construction. pTarget must be non-null here and carry an Image,
        // or DoAnimation throws on mImg.
        mImg = pTarget.GetComponent<Image>();
        TargetColor = pTargetColor;
    }

    // Helper methods
    /// <summary>
    /// Animates the attached RectTransform toward the new color.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator DoAnimation()
    {
        // Wait
        yield return new WaitForSecondsRealtime(Delay);

        // Prepare interpolation
        float lStartTime = Time.time;
        float lTime = 0f;

        // The start colour is read after the delay, so a colour set during the delay is the
        // starting point.
        Color lStartColor = mImg.color;

        // Create helpers
        WaitForEndOfFrame lWait = new WaitForEndOfFrame();

        // Launch animation
        while (lTime < 1)
        {
            // Update time
            lTime = (Time.time - lStartTime) / Duration;

            // Apply color
            mImg.color = Color.Lerp(lStartColor, TargetColor, lTime);

            // The delay is realtime but progress uses scaled Time.time, so the blend stalls while
            // Time.timeScale is 0.
            yield return lWait;
        }

        // End of animation
        mImg.color = TargetColor;
    }
}
