// Stand-in for Unity's UnityEngine.Transform: a position, rotation and scale in a parent hierarchy (world = parent TRS).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>Coordinate space for Rotate.</summary>
public enum Space
{
    World,
    Self
}

/// <summary>Position, rotation, scale and the parent/child links of a GameObject.</summary>
public class Transform : Component, IEnumerable
{
    [NonSerialized] internal Transform parentTransform;
    [NonSerialized] internal List<Transform> children = new List<Transform>();
    private Vector3 localPositionValue;
    private Quaternion localRotationValue = Quaternion.identity;
    private Vector3 localScaleValue = Vector3.one;

    internal Transform()
    {
    }

    public Vector3 localPosition
    {
        get { return this.localPositionValue; }
        set { this.localPositionValue = value; }
    }

    public Quaternion localRotation
    {
        get { return this.localRotationValue; }
        set { this.localRotationValue = value; }
    }

    public Vector3 localScale
    {
        get { return this.localScaleValue; }
        set { this.localScaleValue = value; }
    }

    public Vector3 position
    {
        get { return this.parentTransform == null ? this.localPositionValue : this.parentTransform.TransformPoint(this.localPositionValue); }
        set { this.localPositionValue = this.parentTransform == null ? value : this.parentTransform.InverseTransformPoint(value); }
    }

    public Quaternion rotation
    {
        get { return this.parentTransform == null ? this.localRotationValue : this.parentTransform.rotation * this.localRotationValue; }
        set { this.localRotationValue = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * value; }
    }

    public Vector3 eulerAngles
    {
        get { return this.rotation.eulerAngles; }
        set { this.rotation = Quaternion.Euler(value); }
    }

    public Vector3 localEulerAngles
    {
        get { return this.localRotationValue.eulerAngles; }
        set { this.localRotationValue = Quaternion.Euler(value); }
    }

    /// <summary>World scale, ignoring the skew of rotated parents.</summary>
    public Vector3 lossyScale
    {
        get { return this.parentTransform == null ? this.localScaleValue : Vector3.Scale(this.parentTransform.lossyScale, this.localScaleValue); }
    }

    public Vector3 right
    {
        get { return this.rotation * Vector3.right; }
        set { this.rotation = Quaternion.FromToRotation(Vector3.right, value); }
    }

    public Vector3 up
    {
        get { return this.rotation * Vector3.up; }
        set { this.rotation = Quaternion.FromToRotation(Vector3.up, value); }
    }

    public Vector3 forward
    {
        get { return this.rotation * Vector3.forward; }
        set { this.rotation = Quaternion.LookRotation(value); }
    }

    public Transform parent
    {
        get { return this.parentTransform; }
        set { this.SetParent(value, true); }
    }

    public Transform root => this.parentTransform == null ? this : this.parentTransform.root;

    public int childCount => this.children.Count;

    public Transform GetChild(int index) => this.children[index];

    /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
    public Transform Find(string name)
    {
        Transform current = this;
        foreach (var part in name.Split('/'))
        {
            current = current.children.Find(c => c.gameObject.name == part);
            if (current == null)
                return null;
        }

        return current;
    }

    public void SetParent(Transform parent) => this.SetParent(parent, true);

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        var position = this.position;
        var rotation = this.rotation;
        var scale = this.lossyScale;
        bool wasActive = this.gameObject.activeInHierarchy;
        this.parentTransform?.children.Remove(this);
        this.parentTransform = parent;
        parent?.children.Add(this);
        if (worldPositionStays)
        {
            this.position = position;
            this.rotation = rotation;
            var parentScale = parent == null ? Vector3.one : parent.lossyScale;
            this.localScaleValue = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
        }

        if (wasActive != this.gameObject.activeInHierarchy)
            this.gameObject.RefreshTree();
    }

    private static float Div(float a, float b) => b == 0f ? a : a / b;

    public Vector3 TransformPoint(Vector3 point)
    {
        var local = this.localPositionValue + this.localRotationValue * Vector3.Scale(this.localScaleValue, point);
        return this.parentTransform == null ? local : this.parentTransform.TransformPoint(local);
    }

    public Vector3 InverseTransformPoint(Vector3 point)
    {
        var local = this.parentTransform == null ? point : this.parentTransform.InverseTransformPoint(point);
        var p = Quaternion.Inverse(this.localRotationValue) * (local - this.localPositionValue);
        return new Vector3(Div(p.x, this.localScaleValue.x), Div(p.y, this.localScaleValue.y), Div(p.z, this.localScaleValue.z));
    }

    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
    {
        var turn = Quaternion.Euler(eulers);
        if (relativeTo == Space.Self)
            this.localRotationValue = this.localRotationValue * turn;
        else
            this.rotation = turn * this.rotation;
    }

    public void LookAt(Transform target) => this.LookAt(target.position);

    public void LookAt(Vector3 worldPosition)
    {
        var direction = worldPosition - this.position;
        if (direction != Vector3.zero)
            this.rotation = Quaternion.LookRotation(direction, Vector3.up);
    }

    /// <summary>
    /// Enumerates a copy of the child list taken when the loop starts, so a foreach that reparents
    /// or destroys children still visits every child. In Unity the enumeration reads the live list
    /// by index, so such a loop skips children.
    /// </summary>
    public IEnumerator GetEnumerator() => this.children.ToArray().GetEnumerator();
}
