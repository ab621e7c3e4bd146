// Stand-in for Unity: MonoBehaviour (messages found by reflection: Awake, OnEnable, Start, Update, OnDisable, OnDestroy; coroutines)
using System.Collections;

namespace UnityEngine;

/// <summary>
/// Unity's string-named StartCoroutine and StopCoroutine overloads, Invoke, InvokeRepeating and
/// CancelInvoke are not here. Coroutines are only started and stopped through an IEnumerator or a
/// Coroutine.
/// </summary>
public class MonoBehaviour : Behaviour
{
    internal bool mAwoken;
    internal bool mStarted;
    internal bool mOnEnableCalled;

    /// <summary>Runs the routine up to its first yield now, then on the engine's frames.</summary>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null)
        {
            Debug.LogError("StartCoroutine: routine is null");
            return null;
        }
        if (mDestroyed || mGameObject is null || !mGameObject.mInScene || !mGameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        Coroutine lCoroutine = new Coroutine(this, routine);
        EngineState.Coroutines.Add(lCoroutine);
        lCoroutine.Advance();
        return lCoroutine;
    }

    public void StopCoroutine(IEnumerator routine)
    {
        foreach (Coroutine lC in EngineState.Coroutines.ToArray())
        {
            if (lC.mOwner == this && ReferenceEquals(lC.mRoutine, routine))
            {
                lC.Stop();
            }
        }
    }

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null && ReferenceEquals(routine.mOwner, this))
        {
            routine.Stop();
        }
    }

    public void StopAllCoroutines()
    {
        foreach (Coroutine lC in EngineState.Coroutines.ToArray())
        {
            if (ReferenceEquals(lC.mOwner, this))
            {
                lC.Stop();
            }
        }
    }
}
