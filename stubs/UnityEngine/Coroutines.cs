// Stand-in for Unity: coroutines and what they yield (Coroutine, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, AsyncOperation, CustomYieldInstruction)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction
{
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float mSeconds;

    public WaitForSeconds(float seconds) { mSeconds = seconds; }
}

/// <summary>
/// Here a YieldInstruction, not a CustomYieldInstruction as in Unity, so it has no keepWaiting,
/// Current or MoveNext. Its wait is counted on the simulated frame clock (see Advance), not on real
/// time as in Unity.
/// </summary>
public sealed class WaitForSecondsRealtime : YieldInstruction
{
    public float waitTime { get; set; }

    public WaitForSecondsRealtime(float time) { waitTime = time; }
}

public sealed class WaitForEndOfFrame : YieldInstruction
{
}

/// <summary>Done by default (UnloadUnusedAssets); UnityWebRequestAsyncOperation overrides isDone and progress.</summary>
public class AsyncOperation : YieldInstruction
{
    /// <summary>
    /// Fixed at true, so a plain AsyncOperation counts as finished as soon as it is yielded, and
    /// progress is 1. In Unity, isDone and progress report the real state of the operation.
    /// </summary>
    public virtual bool isDone => true;

    public virtual float progress => isDone ? 1f : 0f;
}

/// <summary>Waits (one frame at a time) while keepWaiting is true.</summary>
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }

    public object Current => null;

    public bool MoveNext() => keepWaiting;

    public virtual void Reset()
    {
    }
}

/// <summary>A running routine: a stack of enumerators (a yielded IEnumerator runs to its end inside it) and what it waits for.</summary>
public sealed class Coroutine : YieldInstruction
{
    internal enum Wait { Frame, Seconds, Realtime, EndOfFrame, Coroutine, Async }

    internal readonly MonoBehaviour mOwner;
    internal readonly IEnumerator mRoutine;
    private readonly List<IEnumerator> mStack = new List<IEnumerator>();
    private readonly List<Coroutine> mWaiters = new List<Coroutine>();
    internal bool mDone;
    internal Wait mWait;
    internal int mWaitId;
    internal int mYieldFrame;
    internal double mDue;
    internal AsyncOperation mAsync;
    private Coroutine mAwaited;

    internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
    {
        mOwner = pOwner;
        mRoutine = pRoutine;
        mStack.Add(pRoutine);
    }

    /// <summary>True when the engine's current phase may resume it.</summary>
    internal bool IsReady(bool pEndOfFrame)
    {
        if (mDone || mYieldFrame >= EngineState.Frame && mWait != Wait.EndOfFrame)
        {
            return false;
        }
        switch (mWait)
        {
            case Wait.Frame: return !pEndOfFrame;
            // Seconds and Realtime waits are checked against the same simulated clock. In Unity,
            // WaitForSecondsRealtime follows unscaled real time.
            case Wait.Seconds: return !pEndOfFrame && EngineState.Time >= mDue - 1e-6;
            case Wait.Realtime: return !pEndOfFrame && EngineState.Time >= mDue - 1e-6;
            case Wait.Async: return !pEndOfFrame && (mAsync == null || mAsync.isDone);
            case Wait.EndOfFrame: return pEndOfFrame;
            default: return false;
        }
    }

    /// <summary>Runs the routine up to its next yield.</summary>
    internal void Advance()
    {
        while (!mDone)
        {
            IEnumerator lTop = mStack[mStack.Count - 1];
            bool lMore;
            try
            {
                lMore = lTop.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(false);
                return;
            }
            if (mDone)
            {
                return;
            }
            if (!lMore)
            {
                mStack.RemoveAt(mStack.Count - 1);
                if (mStack.Count == 0)
                {
                    Finish(false);
                    return;
                }
                continue;
            }
            object lYield = lTop.Current;
            if (lYield is IEnumerator lNested)
            {
                mStack.Add(lNested);
                continue;
            }
            if (lYield is WaitForSecondsRealtime lNoWait && lNoWait.waitTime <= 0f)
            {
                // a CustomYieldInstruction in Unity: keepWaiting is false at once
                continue;
            }
            mWaitId = ++EngineState.WaitCounter;
            mYieldFrame = EngineState.Frame;
            mAsync = null;
            switch (lYield)
            {
                case WaitForSeconds lSeconds:
                    mWait = Wait.Seconds;
                    mDue = EngineState.Time + lSeconds.mSeconds;
                    break;
                case WaitForSecondsRealtime lRealtime:
                    mWait = Wait.Realtime;
                    mDue = EngineState.Time + lRealtime.waitTime;
                    break;
                case WaitForEndOfFrame _:
                    mWait = Wait.EndOfFrame;
                    break;
                case Coroutine lOther when !lOther.mDone:
                    mWait = Wait.Coroutine;
                    mAwaited = lOther;
                    lOther.mWaiters.Add(this);
                    break;
                case AsyncOperation lAsync:
                    mWait = Wait.Async;
                    mAsync = lAsync;
                    break;
                default:
                    mWait = Wait.Frame;
                    break;
            }
            return;
        }
    }

    internal void Stop()
    {
        if (!mDone)
        {
            Finish(true);
        }
    }

    /// <summary>Ends it; the coroutines waiting for it go on at once (next frame when it was stopped).</summary>
    private void Finish(bool pStopped)
    {
        mDone = true;
        EngineState.CoroutinesDirty = true;
        foreach (Coroutine lWaiter in mWaiters.ToArray())
        {
            if (!lWaiter.mDone && lWaiter.mWait == Wait.Coroutine && ReferenceEquals(lWaiter.mAwaited, this))
            {
                lWaiter.mAwaited = null;
                if (pStopped)
                {
                    lWaiter.mWait = Wait.Frame;
                    lWaiter.mYieldFrame = EngineState.Frame;
                }
                else
                {
                    lWaiter.Advance();
                }
            }
        }
        mWaiters.Clear();
    }
}
