// Stand-in for Unity's UnityEngine.Component and Behaviour: a part of a GameObject, forwarding to its object.
using System;

namespace UnityEngine;

/// <summary>Base of everything attached to a GameObject.</summary>
public class Component : Object
{
    [NonSerialized] internal GameObject gameObjectRef;

    public GameObject gameObject
    {
        get { return this.gameObjectRef; }
        internal set { this.gameObjectRef = value; }
    }

    public Transform transform => this.gameObjectRef.transform;

    public string tag
    {
        get { return this.gameObjectRef.tag; }
        set { this.gameObjectRef.tag = value; }
    }

    /// <summary>Called when the object's activation or this component's enabled state may have changed.</summary>
    internal virtual void Refresh()
    {
    }

    public bool CompareTag(string tag) => this.gameObjectRef.CompareTag(tag);
    public T GetComponent<T>() => this.gameObjectRef.GetComponent<T>();
    public T[] GetComponents<T>() => this.gameObjectRef.GetComponents<T>();
    public T GetComponentInChildren<T>() => this.gameObjectRef.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => this.gameObjectRef.GetComponentsInChildren<T>(includeInactive);
}

/// <summary>A component that can be enabled and disabled.</summary>
public class Behaviour : Component
{
    [SerializeField] private bool enabledFlag = true;

    public bool enabled
    {
        get { return this.enabledFlag; }
        set
        {
            if (this.enabledFlag == value)
                return;
            this.enabledFlag = value;
            this.Refresh();
        }
    }

    public bool isActiveAndEnabled => this.enabledFlag && this.gameObjectRef != null && this.gameObjectRef.activeInHierarchy;
}
