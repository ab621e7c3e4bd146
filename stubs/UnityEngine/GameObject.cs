// Stand-in for Unity: GameObject (components, activation, DisallowMultipleComponent/RequireComponent rules, primitives)
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> mComponents = new List<Component>();
    internal Transform mTransform;
    internal bool mActiveSelf = true;
    internal bool mInScene;
    internal bool mDontDestroy;

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name) : this(name, !EngineState.BuildingAsset)
    {
    }

    internal GameObject(string pName, bool pInScene)
    {
        mName = pName ?? "";
        mTransform = new Transform();
        mTransform.mGameObject = this;
        mComponents.Add(mTransform);
        if (pInScene)
        {
            EngineState.Register(this);
        }
    }

    public Transform transform => mTransform;

    public GameObject gameObject => this;

    #region Activation
    public bool activeSelf => mActiveSelf;

    public bool activeInHierarchy
    {
        get
        {
            for (Transform t = mTransform; t is not null; t = t.mParent)
            {
                if (!t.mGameObject.mActiveSelf)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public void SetActive(bool value)
    {
        // A destroyed object is silently left as it is in this stub, while Unity throws a
        // MissingReferenceException when SetActive is called on a destroyed GameObject.
        if (mActiveSelf == value || mDestroyed)
        {
            return;
        }
        bool lWasActive = activeInHierarchy;
        mActiveSelf = value;
        EngineState.OnActiveChanged(this, lWasActive);
    }
    #endregion

    #region Components
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType)
    {
        if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
        {
            Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added");
            return null;
        }
        if (componentType == typeof(RectTransform))
        {
            return mTransform as RectTransform ?? ReplaceTransform();
        }
        if (componentType == typeof(Transform))
        {
            return null;
        }
        for (Type t = componentType; t != null && t != typeof(Component); t = t.BaseType)
        {
            bool lDisallow = t.IsDefined(typeof(DisallowMultipleComponent), false) || t.FullName == "UnityEngine.UI.Graphic" || t.FullName == "UnityEngine.UI.Selectable";
            if (lDisallow && GetComponent(t) != null)
            {
                Debug.LogWarning("The component " + componentType.Name + " can't be added to '" + mName + "' because it already contains a " + t.Name);
                return null;
            }
        }
        foreach (Type lRequired in RequiredComponents(componentType))
        {
            if (GetComponent(lRequired) == null)
            {
                AddComponent(lRequired);
            }
        }
        Component lComponent = (Component)Activator.CreateInstance(componentType, true);
        lComponent.mGameObject = this;
        mComponents.Add(lComponent);
        if (mInScene && lComponent is MonoBehaviour lMB)
        {
            EngineState.Behaviours.Add(lMB);
            if (activeInHierarchy)
            {
                EngineState.AwakeAndEnable(lMB);
            }
        }
        return lComponent;
    }

    private static IEnumerable<Type> RequiredComponents(Type pType)
    {
        foreach (RequireComponent lReq in pType.GetCustomAttributes<RequireComponent>(true))
        {
            foreach (Type lT in new[] { lReq.m_Type0, lReq.m_Type1, lReq.m_Type2 })
            {
                if (lT != null)
                {
                    yield return lT;
                }
            }
        }
        for (Type t = pType; t != null; t = t.BaseType)
        {
            if (t.FullName == "UnityEngine.UI.Graphic")
            {
                yield return typeof(RectTransform);
            }
        }
    }

    /// <summary>As Unity: the Transform becomes a RectTransform keeping its place in the hierarchy and its local position.</summary>
    private RectTransform ReplaceTransform()
    {
        Transform lOld = mTransform;
        RectTransform lNew = new RectTransform();
        lNew.mGameObject = this;
        lNew.mParent = lOld.mParent;
        if (lOld.mParent is not null)
        {
            lOld.mParent.mChildren[lOld.mParent.mChildren.IndexOf(lOld)] = lNew;
        }
        lNew.mChildren.AddRange(lOld.mChildren);
        foreach (Transform lChild in lNew.mChildren)
        {
            lChild.mParent = lNew;
        }
        lNew.mLocalRotation = lOld.mLocalRotation;
        lNew.mLocalScale = lOld.mLocalScale;
        lNew.localPosition = lOld.mLocalPosition;
        mComponents[0] = lNew;
        mTransform = lNew;
        lOld.mDestroyed = true;
        return lNew;
    }

    public T GetComponent<T>()
    {
        foreach (Component lC in mComponents)
        {
            if (lC is T lT)
            {
                return lT;
            }
        }
        return default;
    }

    public Component GetComponent(Type type)
    {
        foreach (Component lC in mComponents)
        {
            if (type.IsInstanceOfType(lC))
            {
                return lC;
            }
        }
        return null;
    }

    public T[] GetComponents<T>()
    {
        List<T> lList = new List<T>();
        foreach (Component lC in mComponents)
        {
            if (lC is T lT)
            {
                lList.Add(lT);
            }
        }
        return lList.ToArray();
    }

    /// <summary>This object first, then the children depth first; inactive objects are skipped unless includeInactive.</summary>
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        if (!includeInactive && !activeInHierarchy)
        {
            return default;
        }
        return FindInChildren<T>(this, includeInactive);
    }

    private static T FindInChildren<T>(GameObject pGO, bool pIncludeInactive)
    {
        if (!pIncludeInactive && !pGO.mActiveSelf)
        {
            return default;
        }
        T lFound = pGO.GetComponent<T>();
        if (lFound != null)
        {
            return lFound;
        }
        foreach (Transform lChild in pGO.mTransform.mChildren.ToArray())
        {
            lFound = FindInChildren<T>(lChild.mGameObject, pIncludeInactive);
            if (lFound != null)
            {
                return lFound;
            }
        }
        return default;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        List<T> lList = new List<T>();
        if (includeInactive || activeInHierarchy)
        {
            CollectInChildren(this, includeInactive, lList);
        }
        return lList.ToArray();
    }

    private static void CollectInChildren<T>(GameObject pGO, bool pIncludeInactive, List<T> pList)
    {
        if (!pIncludeInactive && !pGO.mActiveSelf)
        {
            return;
        }
        pList.AddRange(pGO.GetComponents<T>());
        foreach (Transform lChild in pGO.mTransform.mChildren.ToArray())
        {
            CollectInChildren(lChild.mGameObject, pIncludeInactive, pList);
        }
    }

    #endregion

    #region Static
    public static GameObject CreatePrimitive(PrimitiveType type)
    {
        GameObject lGO = new GameObject(type.ToString());
        // Only a MeshRenderer is added in this stub; Unity's CreatePrimitive also adds a
        // MeshFilter holding the primitive's mesh and, for most primitive types, a collider.
        lGO.AddComponent<MeshRenderer>();
        return lGO;
    }
    #endregion
}
