/*
 * On Awake, sets the ConstantInput's Direction to a random point on the line between MinimumInput
 * and MaximumInput, one factor for both axes.
 */
using System;
using UnityEngine;

public class RandomizeConstantInput : MonoBehaviour
{
    [SerializeField]
    public Vector2 MinimumInput;

    [SerializeField]
    public Vector2 MaximumInput;

    [SerializeField]
    public ConstantInput ConstantInput;

    public void Awake()
    {
        ConstantInput.Direction = Vector2.Lerp(MinimumInput, MaximumInput, UnityEngine.Random.Range(0f, 1f));
    }
}
