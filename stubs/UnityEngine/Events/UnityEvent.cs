// Stand-in for Unity: UnityEngine.Events (UnityAction delegates and UnityEvent: runtime listeners only)
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);
public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

[Serializable]
public abstract class UnityEventBase
{
    // Runtime listeners only: a copy made by Instantiate starts without them, as in Unity
    [NonSerialized]
    private List<Delegate> mListeners;

    private List<Delegate> Listeners => mListeners ??= new List<Delegate>();

    protected void AddDelegate(Delegate pListener)
    {
        if (pListener != null)
        {
            Listeners.Add(pListener);
        }
    }

    protected void RemoveDelegate(Delegate pListener)
    {
        Listeners.RemoveAll(d => d.Equals(pListener));
    }

    // Listeners added or removed during an Invoke count from the next Invoke, as Unity
    protected Delegate[] Snapshot() => Listeners.ToArray();

    public void RemoveAllListeners() => Listeners.Clear();
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => AddDelegate(call);

    public void Invoke()
    {
        foreach (Delegate d in Snapshot())
        {
            ((UnityAction)d)();
        }
    }
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => AddDelegate(call);
    public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);

    public void Invoke(T0 arg0)
    {
        foreach (Delegate d in Snapshot())
        {
            ((UnityAction<T0>)d)(arg0);
        }
    }
}

[Serializable]
public class UnityEvent<T0, T1, T2> : UnityEventBase
{
    public void AddListener(UnityAction<T0, T1, T2> call) => AddDelegate(call);
    public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveDelegate(call);

    public void Invoke(T0 arg0, T1 arg1, T2 arg2)
    {
        foreach (Delegate d in Snapshot())
        {
            ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
        }
    }
}
