// Stand-in for Unity: UnityEngine.Object (name, fake null after Destroy, Destroy, Instantiate, Find*ByType) and HideFlags
using System;
using System.Collections.Generic;

namespace UnityEngine;

[Flags]
public enum HideFlags
{
    None = 0,
    HideInHierarchy = 1,
    HideInInspector = 2,
    DontSaveInEditor = 4,
    NotEditable = 8,
    DontSaveInBuild = 16,
    DontUnloadUnusedAsset = 32,
    DontSave = 52,
    HideAndDontSave = 61,
}

public class Object
{
    private static int sNextId;

    internal string mName = "";
    internal bool mDestroyed;
    private readonly int mInstanceId = ++sNextId;

    public string name
    {
        get => this is Component c && c.mGameObject is not null ? c.mGameObject.mName : mName;
        set
        {
            if (this is Component c && c.mGameObject is not null)
            {
                c.mGameObject.mName = value;
            }
            else
            {
                mName = value;
            }
        }
    }

    /// <summary>Engine.Dump leaves out the objects flagged HideInHierarchy (and their children).</summary>
    public HideFlags hideFlags { get; set; }

    public override string ToString() => name + " (" + GetType().FullName + ")";

    #region Fake null
    internal static bool IsNull(Object o) => o is null || o.mDestroyed;

    public static bool operator ==(Object x, Object y)
    {
        bool lXNull = IsNull(x), lYNull = IsNull(y);
        if (lXNull || lYNull)
        {
            return lXNull && lYNull;
        }
        return ReferenceEquals(x, y);
    }

    public static bool operator !=(Object x, Object y) => !(x == y);

    public static implicit operator bool(Object o) => !IsNull(o);

    public override bool Equals(object other) => other is Object o ? this == o : (other is null && mDestroyed);

    public override int GetHashCode() => mInstanceId;
    #endregion

    #region Destroy
    /// <summary>Destroyed at the end of the frame (the object stays usable until then).</summary>
    public static void Destroy(Object obj)
    {
        if (!IsNull(obj) && !EngineState.PendingDestroy.Contains(obj))
        {
            EngineState.PendingDestroy.Add(obj);
        }
    }

    /// <summary>Destroyed at the end of the first frame at least t seconds later.</summary>
    public static void Destroy(Object obj, float t)
    {
        if (!IsNull(obj))
        {
            EngineState.TimedDestroy.Add((obj, EngineState.Time + t));
        }
    }

    public static void DontDestroyOnLoad(Object target)
    {
        GameObject lGO = target as GameObject ?? (target as Component)?.gameObject;
        if (lGO is not null)
        {
            lGO.transform.root.gameObject.mDontDestroy = true;
        }
    }
    #endregion

    #region Instantiate
    public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false);

    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false);

    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays);

    /// <summary>Copy of an asset that is not a GameObject or Component (material, texture...).</summary>
    internal virtual Object CloneAsset()
    {
        Object lCopy = (Object)MemberwiseClone();
        lCopy.mDestroyed = false;
        lCopy.mName = mName + "(Clone)";
        return lCopy;
    }
    #endregion

    #region Find
    /// <summary>Components (or GameObjects) of type T, also interfaces, on the active objects of the scene, in creation order.</summary>
    public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode)
    {
        // The sortMode argument is ignored and any T, interfaces included, is accepted; Unity's
        // FindObjectsByType requires T to derive from Object and sorts by instance ID when asked
        // for FindObjectsSortMode.InstanceID.
        List<T> lFound = new List<T>();
        foreach (GameObject lGO in EngineState.Objects)
        {
            if (lGO.mDestroyed || !lGO.activeInHierarchy)
            {
                continue;
            }
            if (lGO is T lT)
            {
                lFound.Add(lT);
            }
            foreach (Component lC in lGO.mComponents)
            {
                if (lC is T lCT)
                {
                    lFound.Add(lCT);
                }
            }
        }
        return lFound.ToArray();
    }

    public static T FindFirstObjectByType<T>()
    {
        T[] lAll = FindObjectsByType<T>(FindObjectsSortMode.None);
        return lAll.Length > 0 ? lAll[0] : default;
    }

    public static T FindAnyObjectByType<T>() => FindFirstObjectByType<T>();
    #endregion
}
