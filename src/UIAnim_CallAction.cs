/*
 * An animation step with no duration or target: it waits Delay in real time, unaffected by
 * Time.timeScale, then invokes the callback if it is not null.
 */
using System;
using UnityEngine;
using System.Collections;

public class UIAnim_CallAction : UIAnimation
{
    // Properties
    public Action callback { get; private set; }

    // Constructor
    public UIAnim_CallAction(Action pCallback, bool pLoop = false, float pDelay = 0f) : base(pLoop, 0f, null, pDelay)
    {
        callback = pCallback;
    }

    // Helper methods
    public override IEnumerator DoAnimation()
    {
        yield return new WaitForSecondsRealtime(Delay);
        callback?.Invoke();
    }
}
