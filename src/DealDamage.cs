using UnityEngine;

/// <summary>Deals amount damage to a health component. Could be extendet to have healing damage action.</summary>
public class DealDamage : ActionBase
{
    #region Fields

    /// <summary>
    /// Amount of damage to deal.
    /// </summary>
    public float Amount;
    /// <summary>
    /// The health to do the damage to.
    /// </summary>
    public Health Health;

    #endregion

    #region Action Overrides

    /// <summary>
    /// Subtracts Amount with no clamping, so a negative Amount raises CurrentLife.
    /// </summary>
    protected override bool Execute()
    {
        Health.CurrentLife -= Amount;
        return true;
    }

    #endregion
}
