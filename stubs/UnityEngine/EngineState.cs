// Stand-in for Unity: the engine's state (scene, clock, input, screen, assets) and the object lifecycle (messages, activation, destruction)
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class EngineState
{
    /// <summary>
    /// Every frame lasts exactly 1/30 s of simulated time, so Time is Frame / 30 (frame 3 gives 0.1
    /// s). In Unity, the frame time follows the real time each frame takes.
    /// </summary>
    internal const double FrameTime = 1.0 / 30.0;

    // Scene: live objects in creation order, root objects in hierarchy order, behaviours in creation order
    internal static readonly List<GameObject> Objects = new List<GameObject>();
    internal static readonly List<GameObject> Roots = new List<GameObject>();
    internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
    internal static readonly List<Object> PendingDestroy = new List<Object>();
    internal static readonly List<(Object, double)> TimedDestroy = new List<(Object, double)>();
    internal static bool CoroutinesDirty;
    internal static bool ObjectsDirty;
    internal static int WaitCounter;

    // Assets: prefabs built once per name, kept out of the scene
    internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
    internal static int BuildingAssetDepth;
    internal static bool BuildingAsset => BuildingAssetDepth > 0;
    internal static RenderTexture ActiveRenderTexture;

    // Clock, screen, input
    internal static int Frame;
    internal static double Time;
    /// <summary>
    /// The screen is a fixed 1920 × 1080 until the host changes it, and Reset restores that size.
    /// Unity reports the real window or display size.
    /// </summary>
    internal static int ScreenWidth = 1920;
    internal static int ScreenHeight = 1080;
    internal static readonly HashSet<KeyCode> KeysPressed = new HashSet<KeyCode>();
    internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
    internal static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
    internal static Touch[] Touches = new Touch[0];
    internal static Touch[] TouchesNext = new Touch[0];

    internal static void Register(GameObject pGO)
    {
        pGO.mInScene = true;
        Objects.Add(pGO);
        if (pGO.mTransform.mParent is null)
        {
            Roots.Add(pGO);
        }
    }

    #region Messages
    internal enum Msg { Awake, OnEnable, Start, Update, OnDisable, OnDestroy }

    private static readonly Dictionary<Type, MethodInfo[]> sMethods = new Dictionary<Type, MethodInfo[]>();

    /// <summary>The parameterless method of that name, any access modifier, declared by the class or one of its bases (most derived first).</summary>
    private static MethodInfo FindMessage(Type pType, Msg pMsg)
    {
        if (!sMethods.TryGetValue(pType, out MethodInfo[] lMethods))
        {
            lMethods = new MethodInfo[Enum.GetValues(typeof(Msg)).Length];
            foreach (Msg m in Enum.GetValues(typeof(Msg)))
            {
                for (Type t = pType; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo lMethod = t.GetMethod(m.ToString(), BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (lMethod != null)
                    {
                        lMethods[(int)m] = lMethod;
                        break;
                    }
                }
            }
            sMethods[pType] = lMethods;
        }
        return lMethods[(int)pMsg];
    }

    /// <summary>Calls the message if the behaviour has it; an exception is logged, as Unity does. Start may be a coroutine.</summary>
    internal static void Send(MonoBehaviour pBehaviour, Msg pMsg)
    {
        MethodInfo lMethod = FindMessage(pBehaviour.GetType(), pMsg);
        if (lMethod == null)
        {
            return;
        }
        try
        {
            object lResult = lMethod.Invoke(pBehaviour, null);
            if (pMsg == Msg.Start && lResult is System.Collections.IEnumerator lRoutine)
            {
                pBehaviour.StartCoroutine(lRoutine);
            }
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
        }
    }

    internal static bool Runnable(MonoBehaviour b) => !b.mDestroyed && b.mEnabled && b.mAwoken && b.mGameObject.activeInHierarchy;
    #endregion

    #region Activation
    internal static void AwakeAndEnable(MonoBehaviour pBehaviour)
    {
        if (!pBehaviour.mAwoken)
        {
            pBehaviour.mAwoken = true;
            Send(pBehaviour, Msg.Awake);
        }
        if (!pBehaviour.mDestroyed && pBehaviour.mEnabled && !pBehaviour.mOnEnableCalled && pBehaviour.mGameObject.activeInHierarchy)
        {
            pBehaviour.mOnEnableCalled = true;
            Send(pBehaviour, Msg.OnEnable);
        }
    }

    internal static void UpdateEnabledState(MonoBehaviour pBehaviour)
    {
        GameObject lGO = pBehaviour.mGameObject;
        if (lGO is null || !lGO.mInScene || pBehaviour.mDestroyed || !lGO.activeInHierarchy)
        {
            return;
        }
        if (pBehaviour.mEnabled)
        {
            AwakeAndEnable(pBehaviour);
        }
        else if (pBehaviour.mOnEnableCalled)
        {
            pBehaviour.mOnEnableCalled = false;
            Send(pBehaviour, Msg.OnDisable);
        }
    }

    /// <summary>After activeSelf or the parent changed: Awake/OnEnable or OnDisable (and stop coroutines) down the subtree.</summary>
    internal static void OnActiveChanged(GameObject pGO, bool pWasActive)
    {
        if (!pGO.mInScene || pGO.mDestroyed)
        {
            return;
        }
        bool lNow = pGO.activeInHierarchy;
        if (lNow && !pWasActive)
        {
            Activate(pGO);
        }
        else if (!lNow && pWasActive)
        {
            Deactivate(pGO);
        }
    }

    internal static void Activate(GameObject pGO)
    {
        if (!pGO.mActiveSelf || pGO.mDestroyed)
        {
            return;
        }
        foreach (Component lC in pGO.mComponents.ToArray())
        {
            if (lC is MonoBehaviour lMB && !lMB.mDestroyed && pGO.activeInHierarchy)
            {
                AwakeAndEnable(lMB);
            }
        }
        foreach (Transform lChild in pGO.mTransform.mChildren.ToArray())
        {
            Activate(lChild.mGameObject);
        }
    }

    private static void Deactivate(GameObject pGO)
    {
        List<GameObject> lSubtree = Subtree(pGO, true);
        HashSet<MonoBehaviour> lOwners = new HashSet<MonoBehaviour>();
        foreach (GameObject lGO in lSubtree)
        {
            foreach (Component lC in lGO.mComponents.ToArray())
            {
                if (lC is MonoBehaviour lMB)
                {
                    lOwners.Add(lMB);
                    if (lMB.mOnEnableCalled)
                    {
                        lMB.mOnEnableCalled = false;
                        Send(lMB, Msg.OnDisable);
                    }
                }
            }
        }
        StopCoroutines(lOwners);
    }

    private static void StopCoroutines(HashSet<MonoBehaviour> pOwners)
    {
        foreach (Coroutine lC in Coroutines.ToArray())
        {
            if (pOwners.Contains(lC.mOwner))
            {
                lC.Stop();
            }
        }
    }

    /// <summary>The object and its descendants, pre-order (below it, only the active branches if pActiveOnly).</summary>
    internal static List<GameObject> Subtree(GameObject pGO, bool pActiveOnly)
    {
        List<GameObject> lList = new List<GameObject>();
        void Walk(GameObject g)
        {
            lList.Add(g);
            foreach (Transform lChild in g.mTransform.mChildren)
            {
                if (!pActiveOnly || lChild.mGameObject.mActiveSelf)
                {
                    Walk(lChild.mGameObject);
                }
            }
        }
        Walk(pGO);
        return lList;
    }
    #endregion

    #region Frame phases
    /// <summary>Resumes the coroutines ready at the start of the phase, once each.</summary>
    internal static void ResumeCoroutines(bool pEndOfFrame)
    {
        List<(Coroutine, int)> lReady = new List<(Coroutine, int)>();
        foreach (Coroutine lC in Coroutines)
        {
            if (lC.IsReady(pEndOfFrame))
            {
                lReady.Add((lC, lC.mWaitId));
            }
        }
        foreach ((Coroutine lC, int lId) in lReady)
        {
            if (!lC.mDone && lC.mWaitId == lId)
            {
                lC.Advance();
            }
        }
    }

    internal static bool AwaitingAsync()
    {
        foreach (Coroutine lC in Coroutines)
        {
            if (!lC.mDone && lC.mWait == Coroutine.Wait.Async && lC.mAsync != null && !lC.mAsync.isDone)
            {
                return true;
            }
        }
        return false;
    }

    internal static void ProcessDestroys()
    {
        for (int i = TimedDestroy.Count - 1; i >= 0; i--)
        {
            if (Time >= TimedDestroy[i].Item2 - 1e-6)
            {
                Object.Destroy(TimedDestroy[i].Item1);
                TimedDestroy.RemoveAt(i);
            }
        }
        while (PendingDestroy.Count > 0)
        {
            Object[] lBatch = PendingDestroy.ToArray();
            PendingDestroy.Clear();
            foreach (Object lObj in lBatch)
            {
                DestroyNow(lObj);
            }
        }
        Compact();
    }

    internal static void Compact()
    {
        if (ObjectsDirty)
        {
            Objects.RemoveAll(g => g.mDestroyed);
            Behaviours.RemoveAll(b => b.mDestroyed);
            ObjectsDirty = false;
        }
        if (CoroutinesDirty)
        {
            Coroutines.RemoveAll(c => c.mDone);
            CoroutinesDirty = false;
        }
    }

    internal static void DestroyNow(Object pObj)
    {
        if (Object.IsNull(pObj))
        {
            return;
        }
        switch (pObj)
        {
            case GameObject lGO:
                DestroyGameObject(lGO);
                break;
            case Transform _:
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                break;
            case Component lC:
                DestroyComponent(lC);
                break;
            default:
                pObj.mDestroyed = true;
                break;
        }
    }

    private static void DestroyGameObject(GameObject pGO)
    {
        if (!pGO.mInScene)
        {
            Debug.LogError("Destroying assets is not permitted to avoid data loss: " + pGO.name);
            return;
        }
        if (pGO.activeInHierarchy)
        {
            Deactivate(pGO);
        }
        List<GameObject> lSubtree = Subtree(pGO, false);
        HashSet<MonoBehaviour> lOwners = new HashSet<MonoBehaviour>();
        foreach (GameObject lGO in lSubtree)
        {
            foreach (Component lC in lGO.mComponents.ToArray())
            {
                if (lC is MonoBehaviour lMB)
                {
                    lOwners.Add(lMB);
                    if (lMB.mAwoken)
                    {
                        Send(lMB, Msg.OnDestroy);
                    }
                }
            }
        }
        StopCoroutines(lOwners);
        Transform lTr = pGO.mTransform;
        if (lTr.mParent is not null)
        {
            lTr.mParent.mChildren.Remove(lTr);
        }
        else
        {
            Roots.Remove(pGO);
        }
        foreach (GameObject lGO in lSubtree)
        {
            lGO.mDestroyed = true;
            foreach (Component lC in lGO.mComponents)
            {
                lC.mDestroyed = true;
            }
        }
        ObjectsDirty = true;
    }

    private static void DestroyComponent(Component pComponent)
    {
        if (pComponent is MonoBehaviour lMB)
        {
            if (lMB.mOnEnableCalled)
            {
                lMB.mOnEnableCalled = false;
                Send(lMB, Msg.OnDisable);
            }
            StopCoroutines(new HashSet<MonoBehaviour> { lMB });
            if (lMB.mAwoken)
            {
                Send(lMB, Msg.OnDestroy);
            }
        }
        pComponent.mGameObject?.mComponents.Remove(pComponent);
        pComponent.mDestroyed = true;
        ObjectsDirty = true;
    }
    #endregion

    #region Lookup
    /// <summary>An active object by path from a scene root ("Root/Child").</summary>
    internal static GameObject FindActive(string pPath)
    {
        if (string.IsNullOrEmpty(pPath))
        {
            return null;
        }
        string[] lParts = pPath.Split('/');
        foreach (GameObject lRoot in Roots.ToArray())
        {
            if (!lRoot.mDestroyed && lRoot.mActiveSelf && lRoot.mName == lParts[0])
            {
                GameObject lFound = Descend(lRoot, lParts, 1);
                if (lFound is not null)
                {
                    return lFound;
                }
            }
        }
        return null;
    }

    // A part "Name[i]" is only the i-th (from 0) active child of that name.
    private static GameObject Descend(GameObject pGO, string[] pParts, int pIndex)
    {
        if (pIndex == pParts.Length)
        {
            return pGO;
        }
        string lName = pParts[pIndex];
        int lOpen = lName.LastIndexOf('[');
        int lRank = -1;
        int lSeen = 0;
        if (lOpen > 0 && lName.EndsWith("]") && int.TryParse(lName.Substring(lOpen + 1, lName.Length - lOpen - 2), out int lParsed))
        {
            lName = lName.Substring(0, lOpen);
            lRank = lParsed;
        }
        foreach (Transform lChild in pGO.mTransform.mChildren)
        {
            GameObject lGO = lChild.mGameObject;
            if (lGO.mActiveSelf && lGO.mName == lName && (lRank < 0 || lSeen++ == lRank))
            {
                GameObject lFound = Descend(lGO, pParts, pIndex + 1);
                if (lFound is not null)
                {
                    return lFound;
                }
            }
        }
        return null;
    }
    #endregion

    internal static void Reset()
    {
        foreach (GameObject lRoot in Roots.ToArray())
        {
            DestroyNow(lRoot);
        }
        foreach (GameObject lGO in Objects)
        {
            lGO.mDestroyed = true;
        }
        foreach (Coroutine lC in Coroutines)
        {
            lC.mDone = true;
        }
        Objects.Clear();
        Roots.Clear();
        Behaviours.Clear();
        Coroutines.Clear();
        PendingDestroy.Clear();
        TimedDestroy.Clear();
        Prefabs.Clear();
        CoroutinesDirty = ObjectsDirty = false;
        BuildingAssetDepth = 0;
        ActiveRenderTexture = null;
        Frame = 0;
        Time = 0;
        ScreenWidth = 1920;
        ScreenHeight = 1080;
        KeysPressed.Clear();
        KeysDown.Clear();
        KeysHeld.Clear();
        Touches = TouchesNext = new Touch[0];
    }
}
