using UnityEngine;

/// <summary>Deals damage to the player. Alternative would be to find the health manually</summary>
public class DealDamageToPlayer : ActionBase
{
    #region Fields

    /// <summary>
    /// Amount to deal of damage.
    /// </summary>
    public int Amount;

    #endregion

    #region Action Overrides

    protected override bool Execute()
    {
        // This throws if no Player-tagged object exists or it has no Health in its children.
        GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<Health>().CurrentLife -= Amount;
        return true;
    }

    #endregion
}
