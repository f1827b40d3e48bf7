/*
 * Serializable record pairing a tag and GameObject with an on/off flag.
 */
namespace UnityExtension.ObjectPooling {

  using UnityEngine;

  [System.Serializable]
  public class SharedObject {
    public string Tag;
    public GameObject GameObject;
    public bool Enabled = true;
  }
}
