using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityExtension.Persistence;

/// <summary>
/// Editor for saved rigidbody presets. Each file holds a RigidbodyDataObject and is listed by file
/// name.
/// </summary>
public class SetRigidBodyViewModel : MonoBehaviour
{
    /// <summary>
    /// The name
    /// </summary>
    public Dropdown Name;

    /// <summary>
    /// The save button
    /// </summary>
    public Button SaveButton;

    /// <summary>
    /// The reset button
    /// </summary>
    public Button ResetButton;

    /// <summary>
    /// The mass
    /// </summary>
    public InputField Mass;

    /// <summary>
    /// The linear drag
    /// </summary>
    public InputField LinearDrag;

    /// <summary>
    /// The angular drag
    /// </summary>
    public InputField AngularDrag;

    /// <summary>
    /// The gravity scale
    /// </summary>
    public InputField GravityScale;

    /// <summary>
    /// The boost repeat rate
    /// </summary>
    public InputField BoostRepeatRate;

    /// <summary>
    /// The boost force multiplactor
    /// </summary>
    public InputField BoostForceMultiplactor;

    /// <summary>
    /// The boost end time offset
    /// </summary>
    public InputField BoostEndTimeOffset;

    /// <summary>
    /// The options
    /// </summary>
    private List<string> options = new List<string>
    {
       "Option1",
       "Option2",
       "Option3",
       "Option4",
       "Option5"
    };

    /// <summary>
    /// The selected index
    /// </summary>
    private int selectedIndex;

    /// <summary>
    /// Starts this instance.
    /// </summary>
    public void Start()
    {
        this.Name.ClearOptions();
        var files = GameSaveManager.LoadFiles<RigidbodyDataObject>().Select(Path.GetFileName).ToList();
        // With no saved files, five default presets are written under the names in options and the
        // list is reloaded.
        if (!files.Any())
        {
            foreach (var option in this.options)
            {
                GameSaveManager.Save(new RigidbodyDataObject(), option);
            }
            files = GameSaveManager.LoadFiles<RigidbodyDataObject>().Select(Path.GetFileName).ToList();
        }

        this.Name.AddOptions(files);
        this.SaveButton.onClick.AddListener(() => this.Save());
        this.ResetButton.onClick.AddListener(() => this.Reset());
        // selectedIndex starts at 0, which matches the first file loaded below. After that it
        // follows the dropdown and picks the file Save overwrites.
        this.Name.onValueChanged.AddListener(x =>
        {
            this.selectedIndex = x;
            this.SetText(this.Name.options[x].text);
        });
        // FirstOrDefault gives null if there are still no files.
        this.SetText(files.FirstOrDefault());
    }

    /// <summary>
    /// Resets this instance.
    /// </summary>
    public void Reset()
    {
        // Only the fields are reset to defaults; nothing is written until Save.
        this.SetText(new RigidbodyDataObject());
    }

    /// <summary>
    /// Saves this instance.
    /// </summary>
    public void Save()
    {
        // Parsing uses the current culture, as ToString in SetText does. Any non-numeric field
        // throws and nothing is saved. BoostEndTimeOffset is parsed as int, so a value with a
        // fraction fails.
        var rigidbodyDataObject = new RigidbodyDataObject
        {
            Mass = float.Parse(this.Mass.text),
            LinearDrag = float.Parse(this.LinearDrag.text),
            AngularDrag = float.Parse(this.AngularDrag.text),
            GravityScale = float.Parse(this.GravityScale.text),
            BoostForceMultiplacator = float.Parse(this.BoostForceMultiplactor.text),
            BoostRepeatRate = float.Parse(this.BoostRepeatRate.text),
            BoostEndTimeOffset = int.Parse(this.BoostEndTimeOffset.text)
        };
        // Overwrites the file of the selected preset.
        GameSaveManager.Save(rigidbodyDataObject, this.Name.options[this.selectedIndex].text);
    }

    /// <summary>
    /// Sets the text.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    private void SetText(string fileName)
    {
        var rigidbodyDataObject = GameSaveManager.Load<RigidbodyDataObject>(fileName);
        this.SetText(rigidbodyDataObject);
    }

    private void SetText(RigidbodyDataObject rigidBody)
    {
        this.Mass.text = rigidBody.Mass.ToString();
        this.LinearDrag.text = rigidBody.LinearDrag.ToString();
        this.AngularDrag.text = rigidBody.AngularDrag.ToString();
        this.GravityScale.text = rigidBody.GravityScale.ToString();
        this.BoostEndTimeOffset.text = rigidBody.BoostEndTimeOffset.ToString();
        this.BoostRepeatRate.text = rigidBody.BoostRepeatRate.ToString();
        this.BoostForceMultiplactor.text = rigidBody.BoostForceMultiplacator.ToString();
    }
}
