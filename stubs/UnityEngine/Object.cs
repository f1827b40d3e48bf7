// Stand-in for Unity's UnityEngine.Object: identity, Unity's null for destroyed objects, Instantiate, Destroy and the finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

/// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
public class Object
{
    private static int lastId;

    [NonSerialized] internal readonly int instanceId = ++lastId;
    [NonSerialized] internal bool destroyed;
    [NonSerialized] private string objectName = string.Empty;

    /// <summary>The object's name; a component shares its GameObject's name.</summary>
    public string name
    {
        get { return this is Component c ? c.gameObject.name : this.objectName; }
        set { if (this is Component c) c.gameObject.name = value; else this.objectName = value; }
    }

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = (object)a == null || a.destroyed;
        bool bNull = (object)b == null || b.destroyed;
        if (aNull || bNull)
            return aNull && bNull;
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => other == null ? this.destroyed : (other is Object o && this == o);
    public override int GetHashCode() => this.instanceId;
    public override string ToString() => this.name + " (" + this.GetType().FullName + ")";

    /// <summary>Copy used by Instantiate for objects that are not GameObjects or components.</summary>
    internal virtual Object CloneAsset()
    {
        // This memberwise copy shares arrays, lists and other referenced objects with the
        // original; Unity copies an asset through serialization, so the copy gets its own
        // serialized arrays and lists.
        var copy = (Object)this.MemberwiseClone();
        copy.destroyed = false;
        return copy;
    }

    public static Object Instantiate(Object original) => Cloner.Clone(original, false, default(Vector3), default(Quaternion));
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, true, position, rotation);
    public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

    /// <summary>Destroys the object at the end of the current frame.</summary>
    public static void Destroy(Object obj)
    {
        if (obj != null && !EngineHost.PendingDestroy.Contains(obj))
            EngineHost.PendingDestroy.Add(obj);
    }

    /// <summary>Destroys the object at once.</summary>
    public static void DestroyImmediate(Object obj)
    {
        if (obj != null)
            EngineHost.DestroyNow(obj);
    }

    /// <summary>Keeps the object's root across scene loads.</summary>
    public static void DontDestroyOnLoad(Object target)
    {
        var go = target as GameObject ?? (target as Component)?.gameObject;
        // A child object marks its root here with no message; Unity applies this only to root
        // objects and logs a warning for a child.
        if (go != null)
            go.transform.root.gameObject.keepOnLoad = true;
    }

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

    /// <summary>Components (or GameObjects) of the type on active scene objects.</summary>
    public static Object[] FindObjectsOfType(Type type)
    {
        var found = new List<Object>();
        foreach (var go in EngineHost.Objects.ToArray())
        {
            if (!go.activeInHierarchy)
                continue;
            if (type.IsInstanceOfType(go))
                found.Add(go);
            foreach (var c in go.components)
            {
                if (type.IsInstanceOfType(c))
                    found.Add(c);
            }
        }

        return found.ToArray();
    }
}

/// <summary>Instantiate's copier: clones a hierarchy and remaps references that point inside it.</summary>
internal static class Cloner
{
    internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
    {
        if (original == null)
            throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        if (source == null)
        {
            var copy = original.CloneAsset();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var root = Shell(source, map);
        foreach (var pair in map.ToArray())
        {
            if (pair.Key is Component)
                CopyFields(pair.Key, pair.Value, map, 0);
        }

        root.name = source.name + "(Clone)";
        if (place)
        {
            root.transform.position = position;
            root.transform.rotation = rotation;
        }

        root.RefreshTree();
        return original is Component ? (Object)map[original] : root;
    }

    private static GameObject Shell(GameObject source, Dictionary<object, object> map)
    {
        var go = new GameObject(source.name, 0);
        go.tag = source.tag;
        go.layer = source.layer;
        go.activeSelfFlag = source.activeSelfFlag;
        map[source] = go;
        foreach (var c in source.components)
        {
            var copy = (Component)Activator.CreateInstance(c.GetType(), true);
            copy.gameObject = go;
            go.components.Add(copy);
            map[c] = copy;
        }

        foreach (var child in source.transform.children)
        {
            var childCopy = Shell(child.gameObject, map);
            childCopy.transform.parentTransform = go.transform;
            go.transform.children.Add(childCopy.transform);
        }

        return go;
    }

    private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
    {
        for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (Copied(f))
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }
    }

    /// <summary>Engine fields are all kept (bar bookkeeping); other fields follow Unity's serialization rules.</summary>
    private static bool Copied(FieldInfo f)
    {
        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
            return false;
        var ns = f.DeclaringType.Namespace ?? string.Empty;
        if (ns.StartsWith("UnityEngine", StringComparison.Ordinal))
            return true;
        return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType);
    }

    private static bool Serializable(Type t)
    {
        if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            return true;
        if (t.IsArray)
            return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            return Serializable(t.GetGenericArguments()[0]);
        return !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
    }

    private static object CopyValue(object value, Dictionary<object, object> map, int depth)
    {
        // A null field of a [Serializable] class stays null in the copy; Unity's serializer has no
        // null for such classes, so its clone holds a new default instance there.
        if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
            return value;
        if (value is Object)
            return map.TryGetValue(value, out var mapped) ? mapped : value;
        if (value is Array array)
        {
            var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
            for (int i = 0; i < array.Length; i++)
                copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
            return copy;
        }

        var type = value.GetType();
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in (IList)value)
                list.Add(CopyValue(item, map, depth));
            return list;
        }

        if (depth >= 10 || !type.IsDefined(typeof(SerializableAttribute), false))
            return value;
        var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        var result = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        CopyFields(value, result, map, depth + 1);
        return result;
    }
}
