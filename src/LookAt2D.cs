/*
 * Points GameObjectChangeLook's right (x) axis at a target, which is either assigned directly or
 * found by Tag, as a 2D counterpart of LookAt.
 */
using UnityEngine;
using GameLibrary;
public class LookAt2D : ActionBase
{
    public GameObject GameObjectChangeLook;

    public GameObject GameObjectToLookAt;

    public string Tag;

    private GameObject gameObjectToLookAt
    {
        get
        {
            if (GameObjectToLookAt == null && !string.IsNullOrEmpty(Tag))
            {
                GameObjectToLookAt = GameObject.FindGameObjectWithTag(Tag);
            }
            return GameObjectToLookAt;
        }
    }

    protected override bool Execute()
    {
        // The direction is measured from this component's transform, not from
        // GameObjectChangeLook, so the aim is exact only when both share a position.
        GameObjectChangeLook.transform.right = gameObjectToLookAt.transform.position - this.transform.position;
        return true;
    }

}
