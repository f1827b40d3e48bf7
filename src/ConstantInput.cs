/*
 * Applies Boost toward the fixed Direction on every physics step.
 */
using UnityEngine;

public class ConstantInput : MonoBehaviour
{
    [SerializeField]
    public Boost Boost;

    [SerializeField]
    public Vector2 Direction;

    public void FixedUpdate()
    {
        Boost.BoostToDirection(Direction);
    }
}
