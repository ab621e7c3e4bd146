/*
 * Fades a CanvasGroup's alpha from its current value to TargetAlpha over Duration. The constructor
 * looks up the group once on the target. DoAnimation waits Delay in scaled time, activates the
 * object so that a fade-in from inactive is visible, and interpolates at each end of frame. It
 * then snaps to the target and may deactivate the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnim_ChangeAlphaGroup : UIAnimation
{
    // Properties
    public float TargetAlpha { get; private set; }

    // Members
    private CanvasGroup canvasGrp = null;
    bool keepActive=false;

    // Constructor
    public UIAnim_ChangeAlphaGroup(float pDuration, RectTransform pTarget, float pTargetAlpha, bool pLoop = false, float pDelay = 0f, bool keepActive=false) : base(pLoop, pDuration, pTarget, pDelay)
    {
        if (pTarget == null) 
        {
            Debug.LogWarning("UIAnim_ChangeAlphaGroup: parameter pTarget is null");
            canvasGrp = null;
        } else
          canvasGrp =pTarget.GetComponent<CanvasGroup>();
        // Covers both a null target and a target without a CanvasGroup; in either case DoAnimation
        // exits after the delay without changing anything.
        if (canvasGrp == null) 
        {
            Debug.LogWarning("UIAnim_ChangeAlphaGroup: no canvase group on object pTarget (which may be null)");
        }
        TargetAlpha = pTargetAlpha;
        this.keepActive = keepActive;
    }

    // Helper methods
    /// <summary>
    /// Animates the attached RectTransform toward the new alpha.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator DoAnimation()
    {
        // Wait
        yield return new WaitForSeconds(Delay);

        // Prepare interpolation
        float lStartTime = Time.time;
        float lTime = 0f;

        if (canvasGrp == null)
           yield break;

        // Get starting alpha
        float lStartAlpha = canvasGrp.alpha;

        canvasGrp.gameObject.SetActive(true);

        // Create helpers
        WaitForEndOfFrame lWait = new WaitForEndOfFrame();

        // Launch animation
        while (lTime < 1)
        {
            // Update time
            lTime = (Time.time - lStartTime) / Duration;

            // Unity's == null is also true for a destroyed group, so the fade stops quietly if the
            // object goes away mid-animation.
            if (canvasGrp == null)
                yield break;
            // Apply alpha
            canvasGrp.alpha = Mathf.Lerp(lStartAlpha, TargetAlpha, lTime);

            yield return lWait;
        }

        // End of animation
        if (canvasGrp == null)
            yield break;
        canvasGrp.alpha = TargetAlpha;
        if ((TargetAlpha == 0f)&&!keepActive)
            //si cible est 0 obje désactivé
             canvasGrp.gameObject.SetActive(false);
    }
}
