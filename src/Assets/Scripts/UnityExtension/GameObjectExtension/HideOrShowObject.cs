/*
 * Hides or shows its own GameObject once, during Awake or during Start as ActionTiming selects,
 * with HideObject choosing which; outside code can also call the public methods directly.
 */
using UnityEngine;
using UnityExtension.GeneralEnums;

namespace Assets.Scripts.UnityExtension.GameObjectExtension
{
    public class HideOrShowObject : MonoBehaviour {

	    /// <summary>
	    /// Only OnAwake and OnStart trigger anything automatically; with any other value HideOrShow
	    /// runs only when something calls it.
	    /// </summary>
	    public ActionTiming ActionTiming;

        public bool HideObject = true;

        public void Awake()
        {
            if(ActionTiming == ActionTiming.OnAwake)
                HideOrShow();
        }

        public void HideOrShow()
        {
            if (HideObject)
                Hide();
            else
                Show();
        }

        public void Start()
        {
            if (ActionTiming == ActionTiming.OnStart)
                HideOrShow();
        }

        public void Hide()
        {
            this.gameObject.Hide();
        }

        public void Show()
        {
            this.gameObject.Show();
        }
    }
}
