using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnim_Group : UIAnimation
{
    // Properties
    public List<UIAnimation> Animations { get; private set; }

    // Members
    private int mCount;

    // Constructor
    public UIAnim_Group(bool pLoop = false, float pDelay = 0f) : base(pLoop, 0f, null, pDelay)
    {
        Animations = new List<UIAnimation>();
    }

    // Helper methods
    /// <summary>
    /// Adds an animation.
    /// </summary>
    /// <param name="pAnimation">P animation.</param>
    public void AddAnimation(UIAnimation pAnimation)
    {
        // Children run in parallel, so the group lasts as long as its longest child, e.g. 0.5 and
        // 1.2 give 1.2.
        Duration = Mathf.Max(Duration, pAnimation.Duration);
        Animations.Add(pAnimation);
    }

    /// <summary>
    /// Removes an animation.
    /// </summary>
    /// <param name="pAnimation">P animation.</param>
    public void RemoveAnimation(UIAnimation pAnimation)
    {
        // Only the first occurrence is removed. The duration is then rebuilt from the remaining
        // children, and an empty list gives 0.
        Animations.Remove(pAnimation);

        Duration = 0f;
        foreach (UIAnimation elem in Animations)
        {
            Duration = Mathf.Max(elem.Duration, Duration);
        }
    }

    /// <summary>
    /// Does the animation.
    /// </summary>
    /// <returns>The animation.</returns>
    public override IEnumerator DoAnimation()
    {
        // Wait
        yield return new WaitForSecondsRealtime(Delay);

        // Launch all sub-animations
        mCount = 0;
        foreach (UIAnimation elem in Animations)
        {
            // The count is raised before the child starts, so it counts every child before any of
            // them can decrement it.
            mCount++;
            // Children run on the shared CoroutineObject, not on the caller. Stopping this
            // coroutine does not stop them.
            CoroutineObject.GetInstance().StartCoroutine(LaunchAnim(elem));
        }

        // Wait for animations to finish
        WaitForEndOfFrame lWait = new WaitForEndOfFrame();
        // An empty group finishes right after its delay. Otherwise this polls once per frame until
        // every child has finished.
        while (mCount > 0)
        {
            yield return lWait;
        }
    }

    /// <summary>
    /// Starts an animation and notifies group on finish.
    /// </summary>
    /// <returns>The animation.</returns>
    /// <param name="pAnim">P animation.</param>
    private IEnumerator LaunchAnim(UIAnimation pAnim)
    {
        yield return CoroutineObject.GetInstance().StartCoroutine(pAnim.DoAnimation());
        mCount--;
    }
}
