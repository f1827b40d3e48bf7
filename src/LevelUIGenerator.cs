using UnityEngine;
using GameLibrary;
using UnityEngine.UI;
using GameLibrary.WillGlowTheWisp;

/// <summary>
/// This class has no behaviour yet; both Unity callbacks are empty.
/// </summary>
public class LevelUIGenerator : MonoBehaviour
{
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
