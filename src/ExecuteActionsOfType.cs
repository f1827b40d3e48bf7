/*
 * Executes or stops every loaded action whose type matches TypeName, a full type name that the
 * editor fills in from whichever component is dropped into TypePicker.
 */
using UnityEngine;

/// <summary>Executes actions of type.</summary>
[ExecuteInEditMode]
public class ExecuteActionsOfType : ActionBase
{
    #region Fields

    /// <summary>
    /// used to pick the type in the editor
    /// </summary>
    public ActionBase TypePicker;
    private MonoBehaviour lastType;
    /// <summary>
    /// the type name
    /// </summary>
    public string TypeName;

    #endregion

    #region Unity Methods

    public void Update()
    {
        // This also runs in edit mode; lastType makes TypeName change only when a different picker
        // is assigned, not on every frame.
        if (Application.isEditor && TypePicker!=null && lastType!=TypePicker)
        {
            lastType = TypePicker;
            TypeName = TypePicker.GetType().FullName;
        }
    }

    #endregion

    #region Action Overrides

    protected override bool Execute()
    {
        var type = System.Type.GetType(TypeName);
        // FindObjectsOfType returns the active loaded objects of the resolved type, each cast to
        // ActionBase.
        foreach (ActionBase action in FindObjectsOfType(type))
        {
            action.ExecuteAction();
        }
        return true;
    }

    protected override bool Stop()
    {
        var type = System.Type.GetType(TypeName);
        foreach (ActionBase action in FindObjectsOfType(type))
        {
            action.StopAction();
        }
        return true;
    }

    #endregion
}
