/*
 * An inspector toggle: when ticked, it sets OverrideInSeconds on every active InvokeActionBase and
 * InvokeActionsBase in the scene, then unticks itself so each tick runs once.
 */
using UnityEngine;

public class OverriteInSeconds : MonoBehaviour
{
    public bool Overwrite;

    public void Update()
    {
        if(Overwrite)
        {
            Overwrite = false;
            foreach (var action in FindObjectsOfType<InvokeActionBase>())
            {
                action.OverrideInSeconds = true;
            }
            foreach (var action in FindObjectsOfType<InvokeActionsBase>())
            {
                action.OverrideInSeconds = true;
            }  
        }       
    }
}
