/*
 * Tests the UIAnim classes. Each test builds an animation on a RectTransform and runs its
 * DoAnimation coroutine through the engine's frames, checking a value part-way against the
 * interpolation and the end value for an exact match with the target. Play runs a routine for the
 * given seconds and RunSeconds advances time further, so the checkpoints in each test add up. The
 * group and sequence tests compose animations, and the Then and Wait helpers add completion
 * actions and plain delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The UI animation library, run through the engine's frame loop as the menus run it.
/// </summary>
public class UIAnimationTests : EngineTest
{
    [Fact]
    public void ChangeSize_GrowsToTargetAndHonoursAxisFlags()
    {
        RectTransform lRect = CreateUI("Panel", new Vector2(200, 100));
        // Half-way through the 1 s animation, the width sits near the linear midpoint of 200 and
        // 400, that is 300, within ±50.
        Play(new UIAnim_ChangeSize(1f, lRect, new Vector2(400, 300)).DoAnimation(), 0.5f);
        Assert.InRange(lRect.rect.width, 250f, 350f);
        RunSeconds(0.6f);
        Assert.Equal(new Vector2(400, 300), lRect.rect.size);

        // The last two flags, false then true, leave the width at 400 and bring only the height
        // down to 50.
        Play(new UIAnim_ChangeSize(0.5f, lRect, new Vector2(100, 50), InterpolationType.Lerp, 0f, false, true).DoAnimation(), 0.7f);
        Assert.Equal(new Vector2(400, 50), lRect.rect.size);
    }

    [Fact]
    public void GoToPosition_LerpStaysWithinAndBerpOvershoots()
    {
        RectTransform lRect = CreateUI("Panel", new Vector2(10, 10));
        Play(new UIAnim_GoToPosition(1f, lRect, new Vector3(100, 0, 0)).DoAnimation(), 0.5f);
        // Linear half-way from 0 to 100 is 50.
        Assert.InRange(lRect.anchoredPosition3D.x, 40f, 60f);
        RunSeconds(0.6f);
        Assert.Equal(new Vector3(100, 0, 0), lRect.anchoredPosition3D);

        lRect.anchoredPosition3D = Vector3.zero;
        // Berp passes the target before settling, so half-way through x already exceeds 100.
        Play(new UIAnim_GoToPosition(1f, lRect, new Vector3(100, 0, 0), InterpolationType.Berp).DoAnimation(), 0.5f);
        Assert.True(lRect.anchoredPosition3D.x > 100f);
        RunSeconds(0.6f);
        Assert.Equal(new Vector3(100, 0, 0), lRect.anchoredPosition3D);
    }

    [Fact]
    public void ScaleOffsetsAnchorRotation_ReachTheirTargets()
    {
        RectTransform lRect = CreateUI("Panel", new Vector2(10, 10));
        // Each animation here lasts 0.5 s and is checked at 0.7 s, by which time it rests exactly
        // on its target.
        Play(new UIAnim_ChangeScale(0.5f, lRect, new Vector3(2, 2, 1), InterpolationType.Berp).DoAnimation(), 0.7f);
        Assert.Equal(new Vector3(2, 2, 1), lRect.localScale);

        Play(new UIAnim_ChangeOffsets(0.5f, lRect, new Vector2(10, 20), new Vector2(-30, -40), InterpolationType.Lerp).DoAnimation(), 0.7f);
        Assert.Equal(new Vector2(10, 20), lRect.offsetMin);
        Assert.Equal(new Vector2(-30, -40), lRect.offsetMax);

        Play(new UIAnim_ChangeAnchorMax(0.5f, lRect, new Vector2(0.8f, 0.9f), InterpolationType.Lerp).DoAnimation(), 0.7f);
        Assert.Equal(new Vector2(0.8f, 0.9f), lRect.anchorMax);

        Play(new UIAnim_Rotation(0.5f, lRect, new Vector3(0, 0, 90)).DoAnimation(), 0.7f);
        // Rotation is compared through its Euler z, to two decimals.
        Assert.Equal(90f, lRect.localRotation.eulerAngles.z, 2);
    }

    [Fact]
    public void ChangeScale_ShrinksKeepingItsDepth()
    {
        RectTransform lRect = CreateUI("Panel", new Vector2(10, 10));
        lRect.localScale = new Vector3(2, 2, 1);
        // Shrinking from (2, 2, 1) to one leaves z at 1.
        Play(new UIAnim_ChangeScale(0.5f, lRect, Vector3.one, InterpolationType.Lerp).DoAnimation(), 0.7f);
        Assert.Equal(Vector3.one, lRect.localScale);
    }

    [Fact]
    public void Slide_MovesAlongItsOrientation()
    {
        RectTransform lRect = CreateUI("Panel", new Vector2(10, 10));
        lRect.anchoredPosition = new Vector2(5, 7);
        Play(new UIAnim_Slide(0.5f, lRect, AnimOrientation.Horizontal, 100f, InterpolationType.Lerp).DoAnimation(), 0.7f);
        // The slide adds its distance along the chosen axis: (5, 7) plus 100 on x gives (105, 7).
        Assert.Equal(new Vector2(105, 7), lRect.anchoredPosition);
        Play(new UIAnim_Slide(0.5f, lRect, AnimOrientation.Vertical, -50f, InterpolationType.Berp).DoAnimation(), 0.7f);
        // Vertical with -50 moves y from 7 to -43 and leaves x unchanged.
        Assert.Equal(new Vector2(105, -43), lRect.anchoredPosition);
    }

    [Fact]
    public void ChangeColor_FadesTheImage()
    {
        RectTransform lRect = CreateUI("Panel", new Vector2(10, 10));
        Image lImage = lRect.gameObject.AddComponent<Image>();
        lImage.color = Color.white;
        Play(new UIAnim_ChangeColor(lRect, 1f, Color.black).DoAnimation(), 0.5f);
        // Half-way from white to black, red is near 0.5.
        Assert.InRange(lImage.color.r, 0.4f, 0.6f);
        RunSeconds(0.6f);
        Assert.Equal(Color.black, lImage.color);
    }

    [Fact]
    public void ChangeColor_StartsAfterItsDelay()
    {
        RectTransform lRect = CreateUI("Panel", new Vector2(10, 10));
        Image lImage = lRect.gameObject.AddComponent<Image>();
        lImage.color = Color.white;
        // The last argument is a 1 s delay, so at 0.5 s the image is still white, and by 2.1 s the
        // fade is over.
        Play(new UIAnim_ChangeColor(lRect, 1f, Color.black, false, 1f).DoAnimation(), 0.5f);
        Assert.Equal(Color.white, lImage.color);
        RunSeconds(1.6f);
        Assert.Equal(Color.black, lImage.color);
    }

    [Fact]
    public void ChangeAlphaGroup_HidesAtZeroUnlessKeptActive()
    {
        RectTransform lRect = CreateUI("Panel", new Vector2(10, 10));
        CanvasGroup lGroup = lRect.gameObject.AddComponent<CanvasGroup>();
        // Fading a CanvasGroup to 0 also deactivates its object.
        Play(new UIAnim_ChangeAlphaGroup(0.5f, lRect, 0f).DoAnimation(), 0.7f);
        Assert.Equal(0f, lGroup.alpha);
        Assert.False(lRect.gameObject.activeSelf);

        // Fading back to 1 reactivates the object.
        Play(new UIAnim_ChangeAlphaGroup(0.5f, lRect, 1f).DoAnimation(), 0.7f);
        Assert.True(lRect.gameObject.activeSelf);
        Assert.Equal(1f, lGroup.alpha);
        // With the last flag set, the object stays active at alpha 0.
        Play(new UIAnim_ChangeAlphaGroup(0.5f, lRect, 0f, false, 0f, true).DoAnimation(), 0.7f);
        Assert.True(lRect.gameObject.activeSelf);

        RectTransform lNoGroup = CreateUI("NoGroup", new Vector2(10, 10));
        List<string> lWarnings = CaptureLog(LogType.Warning);
        // Without a CanvasGroup, the animation logs exactly one warning and leaves the object
        // active.
        Play(new UIAnim_ChangeAlphaGroup(0.5f, lNoGroup, 0f).DoAnimation(), 0.7f);
        Assert.Single(lWarnings);
        Assert.True(lNoGroup.gameObject.activeSelf);
    }

    [Fact]
    public void Group_WaitsForTheLongestAndSequence_RunsOneAfterAnother()
    {
        RectTransform lA = CreateUI("A", new Vector2(10, 10));
        RectTransform lB = CreateUI("B", new Vector2(10, 10));
        UIAnim_Group lGroup = new UIAnim_Group();
        lGroup.AddAnimation(new UIAnim_GoToPosition(0.5f, lA, new Vector3(10, 0, 0)));
        lGroup.AddAnimation(new UIAnim_GoToPosition(1f, lB, new Vector3(20, 0, 0)));
        // A group lasts as long as its longest member: 1 s.
        Assert.Equal(1f, lGroup.Duration);
        bool lGroupDone = false;
        // At 0.8 s the 0.5 s member has ended but the group has not, and by 1.2 s the group is
        // done.
        Play(Then(lGroup.DoAnimation(), () => lGroupDone = true), 0.8f);
        Assert.Equal(new Vector3(10, 0, 0), lA.anchoredPosition3D);
        Assert.False(lGroupDone);
        RunSeconds(0.4f);
        Assert.True(lGroupDone);

        UIAnim_Sequence lSequence = new UIAnim_Sequence();
        lSequence.AddAnimation(new UIAnim_GoToPosition(0.5f, lA, new Vector3(50, 0, 0)));
        lSequence.AddAnimation(new UIAnim_GoToPosition(0.5f, lB, new Vector3(60, 0, 0)));
        int lCalls = 0;
        lSequence.AddAnimation(new UIAnim_CallAction(() => lCalls++));
        lSequence.AddAnimation(new UIAnim_CallCoroutine(Then(Wait(0.2f), () => lCalls += 10)));
        // A sequence sums its members' durations, 0.5 + 0.5. The action and the wrapped coroutine
        // add nothing, although the coroutine waits 0.2 s.
        Assert.Equal(1f, lSequence.Duration);
        Play(lSequence.DoAnimation(), 0.6f);
        Assert.Equal(new Vector3(50, 0, 0), lA.anchoredPosition3D);
        // At 0.6 s, B has run 0.1 of its 0.5 s, that is 20%. Starting from 20, where the group
        // left it, and heading to 60, that gives 28.
        Assert.InRange(lB.anchoredPosition3D.x, 20f, 30f);
        Assert.Equal(0, lCalls);
        RunSeconds(0.6f);
        Assert.Equal(new Vector3(60, 0, 0), lB.anchoredPosition3D);
        // By 1.2 s B has arrived and the action has run once, while the coroutine is still in its
        // 0.2 s wait.
        Assert.Equal(1, lCalls);
        RunSeconds(0.3f);
        // The wait ends by 1.5 s and adds 10.
        Assert.Equal(11, lCalls);
    }

    static IEnumerator Then(IEnumerator pRoutine, System.Action pAction)
    {
        // Yielding the inner routine runs it to its end before the action is called.
        yield return pRoutine;
        pAction();
    }

    static IEnumerator Wait(float pSeconds)
    {
        yield return new WaitForSeconds(pSeconds);
    }
}
