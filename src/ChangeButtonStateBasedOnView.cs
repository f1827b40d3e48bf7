/*
 * Ties a control to one view. On each view change reported by MainViewModel, the control is made
 * interactable, or its whole game object is switched on, only while that view is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeButtonStateBasedOnView : MonoBehaviour
{
    public bool DeactivateGameObject;

    public Selectable Button;

    public View EnabledView = View.MainMenue;

    // Use this for initialization
    public void Start()
    {
        // When left at MainMenue, the component never subscribes and leaves the control untouched.
        if (this.EnabledView != View.MainMenue)
        {
            MainViewModel.Instance.ViewChanged += this.InstanceOnViewChanged;
            // Applied once at start so the state matches the current view before any change event
            // arrives.
            this.InstanceOnViewChanged(MainViewModel.Instance.View);
        }
    }

    public void OnDestroy()
    {
        // MainViewModel.Instance may already be gone at destruction. Removing a handler that was
        // never added does nothing.
        if (MainViewModel.Instance != null)
        {
            MainViewModel.Instance.ViewChanged -= this.InstanceOnViewChanged;
        }
    }

    private void InstanceOnViewChanged(View view)
    {
        if (this.DeactivateGameObject)
        {
            this.gameObject.SetActive(this.EnabledView == view);
        }
        else
        {
            this.Button.interactable = this.EnabledView == view;
        }
    }
}
