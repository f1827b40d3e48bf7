// Stand-in for Unity's UnityEngine.GameObject: holds components and a transform, activation, tags and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>A scene object: a transform plus components.</summary>
public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfFlag = true;
    internal bool keepOnLoad;
    internal bool isAsset;

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name) : this(name, 0)
    {
        var t = new Transform();
        t.gameObject = this;
        this.components.Add(t);
    }

    public GameObject(string name, params Type[] components) : this(name)
    {
        foreach (var type in components)
            this.AddComponent(type);
    }

    /// <summary>A scene object without components (Instantiate adds them).</summary>
    internal GameObject(string name, int unused)
    {
        this.name = name;
        EngineHost.Objects.Add(this);
    }

    public Transform transform => (Transform)this.components[0];

    /// <summary>
    /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error for others.
    /// </summary>
    public int layer { get; set; }

    public string tag { get; set; } = "Untagged";

    public bool activeSelf => this.activeSelfFlag;

    public bool activeInHierarchy
    {
        get
        {
            if (this.destroyed || !this.activeSelfFlag)
                return false;
            var parent = this.transform.parentTransform;
            return parent == null ? !this.isAsset : parent.gameObject.activeInHierarchy;
        }
    }

    /// <summary>Activates or deactivates the object; Awake/OnEnable/OnDisable follow as in Unity.</summary>
    public void SetActive(bool value)
    {
        if (this.activeSelfFlag == value)
            return;
        this.activeSelfFlag = value;
        this.RefreshTree();
    }

    internal void RefreshTree()
    {
        foreach (var c in this.components.ToArray())
            c.Refresh();
        foreach (var child in this.transform.children.ToArray())
            child.gameObject.RefreshTree();
    }

    internal IEnumerable<GameObject> Tree()
    {
        yield return this;
        foreach (var child in this.transform.children.ToArray())
        {
            foreach (var go in child.gameObject.Tree())
                yield return go;
        }
    }

    public bool CompareTag(string tag) => this.tag == tag;

    public T AddComponent<T>() where T : Component
    {
        return (T)this.AddComponent(typeof(T));
    }

    /// <summary>Adds a component; Awake and OnEnable run at once when the object is active.</summary>
    public Component AddComponent(Type componentType)
    {
        var c = (Component)Activator.CreateInstance(componentType, true);
        c.gameObject = this;
        this.components.Add(c);
        c.Refresh();
        return c;
    }

    public T GetComponent<T>()
    {
        foreach (var c in this.components)
        {
            if (c is T t)
                return t;
        }

        return default(T);
    }

    public Component GetComponent(Type type) => this.components.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => this.components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => this.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        return this.Tree().Where(go => includeInactive || go.activeInHierarchy)
            .SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    public T GetComponentInParent<T>()
    {
        for (var t = this.transform; t != null; t = t.parentTransform)
        {
            if (!t.gameObject.activeInHierarchy)
                continue;
            var c = t.gameObject.GetComponent<T>();
            if (c != null)
                return c;
        }

        return default(T);
    }

    /// <summary>
    /// Any tag string is searched as given, and an unmatched one yields null here (or an empty
    /// array in FindGameObjectsWithTag), unlike Unity, which throws for a tag not defined in the
    /// project.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => EngineHost.Objects.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);

    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        return EngineHost.Objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
    }
}
