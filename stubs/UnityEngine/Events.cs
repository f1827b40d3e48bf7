// Stand-in for Unity's UnityEngine.Events: UnityEvent and UnityAction holding and calling listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

public delegate void UnityAction<T0>(T0 arg0);

public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

/// <summary>An event without arguments.</summary>
[Serializable]
public class UnityEvent
{
    private List<UnityAction> listeners = new List<UnityAction>();

    public void AddListener(UnityAction call) => this.listeners.Add(call);

    public void Invoke()
    {
        foreach (var listener in this.listeners.ToArray())
            listener();
    }
}

/// <summary>An event with one argument.</summary>
[Serializable]
public class UnityEvent<T0>
{
    private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

    public void AddListener(UnityAction<T0> call) => this.listeners.Add(call);

    public void Invoke(T0 arg0)
    {
        foreach (var listener in this.listeners.ToArray())
            listener(arg0);
    }
}
