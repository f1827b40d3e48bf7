// Stand-in for Unity's UnityEngine.EventSystems: the current EventSystem and its selected object.
namespace UnityEngine.EventSystems;

/// <summary>Base of the UI components.</summary>
public class UIBehaviour : MonoBehaviour
{
}

/// <summary>Tracks the selected UI object; the last enabled one is current.</summary>
public class EventSystem : UIBehaviour
{
    public static EventSystem current { get; set; }
    public GameObject currentSelectedGameObject { get; private set; }

    public void SetSelectedGameObject(GameObject selected) => this.currentSelectedGameObject = selected;
    private void OnEnable() => current = this;

    private void OnDisable()
    {
        if (current == this)
            current = null;
    }
}
