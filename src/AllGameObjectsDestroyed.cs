/*
 * Checks every frame and runs the trigger's actions once, the first time every listed object is
 * destroyed or inactive.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AllGameObjectsDestroyed : TriggerBase
{
    #region SettingProperties

    public List<GameObject> GameObjects;

    #endregion SettingProperties

    #region PrivateFields

    bool didExecute = false;

    #endregion PrivateFields

    #region Methods

    public void Update()
    {
        if (!didExecute)
        {
            if (!GameObjects.Where(x => x != null && x.activeSelf).Any())
            {
                // The flag is set before the actions run, so later frames never fire again.
                didExecute = true;
                this.ExecuteActions();
            }
        }
    }

    #endregion Methods
}
