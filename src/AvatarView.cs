/*
 * Drives the avatar picker. Initialize loads the avatar list, finds the player's saved avatar and
 * shows its preview unless preview loading is skipped. NextAvatar and PreviousAvatar move the
 * shared index and re-instantiate the preview. Each avatar shown this way is also stored and saved
 * as the player's selection. Execute writes the list back through AvatarInformationsPresitence.
 * Initialize or LoadAvatarInformation must run before any method that indexes AvatarInformations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AvatarView : ActionBase
{
    /// <summary>
    /// Filled as name then value, so Speed 3 gives "Speed 3/5".
    /// </summary>
    public const string StatTemplate = "{0} {1}/5";

    public const string AccelrationName = "Accelration";

    public const string SpeedName = "Speed";

    public const string ControlName = "Control";

    public Text AvatarName;

    public Text Accelration;

    public Text Speed;

    public Text Control;

    public Text Ability;

    public GameObject ParentGameObject;

    public List<AvatarInformation> AvatarInformations;

    /// <summary>
    /// Preview instance under ParentGameObject; it is destroyed and replaced on every avatar
    /// change.
    /// </summary>
    private GameObject currentAvatarGameObject;

    private int currentAvatarIndex;

    /// <summary>
    /// When set, Initialize only loads the data and the index, so no preview is created and no text
    /// is set.
    /// </summary>
    public bool SkipPreviewAvatarLoading;

    public void Initialize()
    {
        this.LoadAvatarInformation();
        // An avatar that is not in the list (none saved, or removed since) starts the picker at the
        // first avatar.
        this.currentAvatarIndex = Math.Max(0, this.AvatarInformations.Select(x => x.PrefabPath).ToList().IndexOf(Player.CurrentPlayer.SelectedAvatar));
        if (this.SkipPreviewAvatarLoading)
        {
            return;
        }

        this.InstantiateCurrentAvatar();
    }
    
    public void LoadAvatarInformation()
    {
        this.AvatarInformations = AvatarInformationsPresitence.Load();
    }

    public void NextAvatar()
    {
        // NextIndex decides the step. Showing the new avatar also saves it as the player's choice.
        this.currentAvatarIndex = this.AvatarInformations.NextIndex(this.currentAvatarIndex);
        this.InstantiateCurrentAvatar();
    }

    public void PreviousAvatar()
    {
        this.currentAvatarIndex = this.AvatarInformations.PreviousIndex(this.currentAvatarIndex);
        this.InstantiateCurrentAvatar();
    }

    public void InstantiateCurrentAvatar()
    {
        if (this.currentAvatarGameObject != null)
        {
            Destroy(this.currentAvatarGameObject);
        }

        // Instantiates the Resources prefab found at the preview path, which is PrefabPath
        // followed by "Preview".
        this.currentAvatarGameObject = (GameObject)Instantiate(Resources.Load(this.AvatarInformations[this.currentAvatarIndex].PrefabPathPreviewPath));
        this.currentAvatarGameObject.SetParent(this.ParentGameObject);
        // After parenting, the preview is placed at the parent's origin at unit scale.
        this.currentAvatarGameObject.transform.localPosition = Vector3.zero;
        this.currentAvatarGameObject.transform.localScale = Vector3.one;
        var currentAvatar = this.AvatarInformations[this.currentAvatarIndex];
        // Browsing alone changes the stored selection, because every avatar shown is saved to the
        // player at once.
        Player.CurrentPlayer.SelectedAvatar = currentAvatar.PrefabPath;
        Player.CurrentPlayer.Save();
        this.SetText(currentAvatar);
    }

    /// <summary>
    /// Refreshes the labels for the current index without creating a preview, for example after
    /// SkipPreviewAvatarLoading.
    /// </summary>
    public void SetText()
    {
        this.SetText(this.AvatarInformations[this.currentAvatarIndex]);
    }

    private void SetText(AvatarInformation currentAvatar)
    {
        this.AvatarName.text = currentAvatar.Name;
        this.Accelration.text = string.Format(StatTemplate, AccelrationName, currentAvatar.Acceleration);
        this.Speed.text = string.Format(StatTemplate, SpeedName, currentAvatar.Speed);
        this.Control.text = string.Format(StatTemplate, ControlName, currentAvatar.Control);
        this.Ability.text = currentAvatar.AbilityDescription;
    }

    /// <summary>
    /// Writes the in-memory list back to the file under Assets\Resources and reports success.
    /// </summary>
    protected override bool Execute()
    {
        AvatarInformationsPresitence.Save(this.AvatarInformations);
        return true;
    }
}
