/*
 * Instantiates a prefab loaded from Resources by name. When Parent is set, it also attaches the
 * prefab there at local position zero, first copying the parent's rotation if SetRotationToParent
 * is on.
 */
using UnityEngine;
using GameLibrary;
using Steamworks;
public class InstantiatePrefab : ActionBase
{
    public string PrefabName;
    public bool LoadPlayerAvatar;
    public bool SetRotationToParent;
    public GameObject Parent;

    public InstantiatePrefab()
	{
		
	}

    protected override bool Execute()
    {
        if (this.LoadPlayerAvatar)
        {
            // With LoadPlayerAvatar on, the selected avatar overwrites PrefabName, so the field
            // keeps that value afterwards.
            this.PrefabName = Player.CurrentPlayer.SelectedAvatar;
        }
        var gameobject = (GameObject)GameObject.Instantiate(Resources.Load(this.PrefabName));

        if (this.Parent != null)
        {
            if (this.SetRotationToParent)
            {
                // The rotation is copied before SetParent is called.
                gameobject.transform.rotation = this.Parent.transform.rotation;
            }
            gameobject.SetParent(this.Parent);
            gameobject.transform.localPosition = Vector3.zero;
        }
        return true;
    }
}
