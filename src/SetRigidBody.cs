/*
 * Applies saved physics presets to a Rigidbody2D and a Boost component. Execute loads the
 * RigidbodyDataObject named RigidBodyDataObjectName through GameSaveManager and returns false when
 * nothing loads. NextName cycles the name through the saved file names, so calling NextName and
 * then Execute switches to the next preset.
 */
using System.IO;
using System.Linq;
using GameLibrary;
using UnityEngine;
using UnityExtension.Persistence;

public class SetRigidBody : ActionBase
{
    public string RigidBodyDataObjectName;
    public Boost Boost;
    public Rigidbody2D Rigidbody2D;

    protected override bool Execute()
    {
        var rigidBodyDataObject = GameSaveManager.Load<RigidbodyDataObject>(RigidBodyDataObjectName);
        if (rigidBodyDataObject != null)
        {
            rigidBodyDataObject.ApplyToRigidBody(this.Rigidbody2D);
            rigidBodyDataObject.ApplyToBoost(this.Boost);
            return true;
        }

        return false;
    }

    public void NextName()
    {
        var files = GameSaveManager.LoadFiles<RigidbodyDataObject>().Select(Path.GetFileName).ToList();

        // An unknown or empty name restarts at the first file; with no files at all, the name
        // becomes null.
        if (!files.Contains(this.RigidBodyDataObjectName))
        {
            this.RigidBodyDataObjectName = files.FirstOrDefault();
        }
        else
        {
            // Advances and wraps: with files A, B and C, the name C moves to index 3, which is
            // past the end, so the name returns to A.
            var index = files.IndexOf(this.RigidBodyDataObjectName) + 1;
            if (files.Count <= index)
                index = 0;
            this.RigidBodyDataObjectName = files[index];
        }
    }
}
