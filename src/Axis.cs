using UnityEngine;

/// <summary>
/// Axis names must match axes defined in Unity's Input Manager.
/// </summary>
public class Axis : MonoBehaviour {

    public string XAxisName;
    public string YAxisName;
    // Get the two axis values - note, these are retrieved without smoothing or sensitivity
    public float XAxis
    {
        get
        {

            return Input.GetAxisRaw(XAxisName);
        }
    }
    public float YAxis
    {
        get
        {

            return Input.GetAxisRaw(YAxisName);
        }
    }
}
