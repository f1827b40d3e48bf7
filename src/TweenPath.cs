using System;
using UnityEngine;

/// <summary>
/// One target of a Tween's path.
/// </summary>
[Serializable]
public class TweenPath
{
    public Transform TargetPosition;
}
