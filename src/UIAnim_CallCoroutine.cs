/*
 * An animation step that waits Delay in real time, then runs the stored coroutine to its end
 * inside DoAnimation before the step counts as finished.
 */
using UnityEngine;
using System.Collections;

public class UIAnim_CallCoroutine : UIAnimation
{
    // Properties
    public IEnumerator coroutine { get; private set; }

    // Constructor
    public UIAnim_CallCoroutine(IEnumerator pCoroutine, bool pLoop = false, float pDelay = 0f) : base(pLoop, 0f, null, pDelay)
    {
        coroutine = pCoroutine;
    }

    // Helper methods
    /// <summary>
    /// Runs the attached coroutine.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator DoAnimation()
    {
        yield return new WaitForSecondsRealtime(Delay);
        // The same enumerator object is yielded on every run; once it has been run through, it
        // does not restart by itself.
        yield return coroutine;
    }
}
