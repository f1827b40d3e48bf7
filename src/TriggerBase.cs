/*
 * Shared base for all triggers. A subclass decides when to fire and calls ExecuteActions. This
 * base then checks Conditions and applies either ExecuteAction or StopAction to each entry in
 * ActionsToExecute, in list order, as TriggerExecutionType selects. InvertedExecutionTypeExecute
 * applies the opposite operation, so a trigger can turn things on and off again.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TriggerBase : MonoBehaviour {
    #region abstract definitions

    public string Name;

    protected TriggerBase()
    {
    }

    /// <summary>
    /// Null or empty both mean no restriction. Every entry must pass.
    /// </summary>
    public List<ConditionBase> Conditions;
    public List<ActionBase> ActionsToExecute;
    public TriggerExecutionType TriggerExecutionType;

    /// <summary>
    /// Returns at the first failing condition, so later conditions are not checked in that case.
    /// </summary>
    protected bool CheckConditions()
    {
        if (Conditions == null)
        {
            return true;
        }
        foreach (var condition in Conditions)
        {

            if (condition.Check () == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Nothing runs if any condition fails. Execution types other than the two handled cases leave
    /// the actions untouched.
    /// </summary>
    public void ExecuteActions()
    {
        if (CheckConditions())
        {
            foreach (var actionBase in ActionsToExecute)
            {
                switch (TriggerExecutionType)
                {
                    case TriggerExecutionType.ExecuteActions:
                        actionBase.ExecuteAction();
                        break;
                    case TriggerExecutionType.StopActions:
                        actionBase.StopAction();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Swaps the mapping: an ExecuteActions trigger stops its actions here, and a StopActions
    /// trigger executes them. Conditions gate this path too.
    /// </summary>
    public void InvertedExecutionTypeExecute()
    {
        if (CheckConditions())
        {
            foreach (var actionBase in ActionsToExecute)
            {
                switch (TriggerExecutionType)
                {
                case TriggerExecutionType.ExecuteActions:
                        actionBase.StopAction();
                        break;
                case TriggerExecutionType.StopActions:
                        actionBase.ExecuteAction();
                        break;
                }
            }
        }
    }

    #endregion
}
