// Stand-in for Unity: Component and Behaviour (component lookups, enabled)
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Unity's Component also has GetComponentInParent, TryGetComponent, CompareTag and SendMessage,
/// which this stub does not define.
/// </summary>
public class Component : Object
{
    internal GameObject mGameObject;

    public GameObject gameObject => mGameObject;

    public Transform transform => mGameObject?.transform;

    public T GetComponent<T>() => mGameObject.GetComponent<T>();

    public Component GetComponent(Type type) => mGameObject.GetComponent(type);

    public T[] GetComponents<T>() => mGameObject.GetComponents<T>();

    public T GetComponentInChildren<T>() => mGameObject.GetComponentInChildren<T>(false);

    public T GetComponentInChildren<T>(bool includeInactive) => mGameObject.GetComponentInChildren<T>(includeInactive);

    public T[] GetComponentsInChildren<T>() => mGameObject.GetComponentsInChildren<T>(false);

    public T[] GetComponentsInChildren<T>(bool includeInactive) => mGameObject.GetComponentsInChildren<T>(includeInactive);
}

public class Behaviour : Component
{
    internal bool mEnabled = true;

    public bool enabled
    {
        get => mEnabled;
        set
        {
            if (mEnabled == value)
            {
                return;
            }
            mEnabled = value;
            if (this is MonoBehaviour lMB)
            {
                EngineState.UpdateEnabledState(lMB);
            }
        }
    }

}
