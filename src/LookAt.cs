/*
 * Turns GameObjectChangeLook so its forward axis points at a target, which is either assigned
 * directly or found by Tag.
 */
using UnityEngine;
using GameLibrary;
public class LookAt : ActionBase
{
    public GameObject GameObjectChangeLook;

    public GameObject GameObjectToLookAt;

    public string Tag;

    private GameObject gameObjectToLookAt
    {
        get
        {
            // The tag search runs only while no target is set, and the result is stored in the
            // public field for later calls to reuse.
            if(GameObjectToLookAt == null && !string.IsNullOrEmpty(Tag))
            {
                GameObjectToLookAt = GameObject.FindGameObjectWithTag(Tag);
            }
            return GameObjectToLookAt;
        }
    }

    protected override bool Execute()
    {

        this.GameObjectChangeLook.transform.LookAt(gameObjectToLookAt.transform);
        return true;
    }
   
}
