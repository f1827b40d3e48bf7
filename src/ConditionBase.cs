using UnityEngine;

/// <summary>
/// A scene component that gates actions and triggers: they run only while every condition in
/// their Conditions list holds.
/// </summary>
public abstract class ConditionBase : MonoBehaviour
{
    /// <summary>
    /// Whether the condition holds now.
    /// </summary>
    public abstract bool Check();
}
