using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnim_Sequence : UIAnimation
{
    // Properties
    public List<UIAnimation> AnimSequence { get; private set; }

    // Constructor
    public UIAnim_Sequence(bool pLoop = false, float pDelay = 0f) : base(pLoop, 0f, null, pDelay)
    {
        AnimSequence = new List<UIAnimation>();
    }

    // Helper methods
    /// <summary>
    /// Adds an animation to the end of the sequence.
    /// </summary>
    /// <param name="pAnim">P animation.</param>
    public void AddAnimation(UIAnimation pAnim)
    {
        // Children run one after another, so Duration is the sum, e.g. 0.5 and 1.0 give 1.5. Child
        // delays are not included.
        Duration += pAnim.Duration;
        AnimSequence.Add(pAnim);
    }

    public void RemoveAnimation(UIAnimation pAnim)
    {
        Duration -= pAnim.Duration;
        AnimSequence.Remove(pAnim);
    }

    public override IEnumerator DoAnimation()
    {
        // Wait
        yield return new WaitForSecondsRealtime(Delay);

        // Launch all sub-animations
        foreach (UIAnimation elem in AnimSequence)
        {
            // Each child starts only after the previous one has finished, and each child waits out
            // its own Delay first.
            yield return CoroutineObject.GetInstance().StartCoroutine(elem.DoAnimation());
        }
    }
}
