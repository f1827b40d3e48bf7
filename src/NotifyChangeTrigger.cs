/*
 * Runs the actions whenever an assigned component raises INotifyPropertyChanged.PropertyChanged.
 * Any property name counts. The component is typed as MonoBehaviour so it can be assigned in the
 * inspector. Start casts it to the interface, and throws if that fails. RunOnStart adds one run
 * right after subscribing. OnDestroy repeats the cast and removes the handler.
 */
using System;
using System.ComponentModel;
using UnityEngine;

public class NotifyChangeTrigger : TriggerBase {
    #region Setup

    public MonoBehaviour INotifyChangedBehaviour;
    public bool RunOnStart;

    public void Start()
    {
        // The `as` cast yields null for both an unassigned field and a component without the
        // interface, so both cases throw here.
        var notify = INotifyChangedBehaviour as INotifyPropertyChanged;
        if (notify == null)
        {
            throw new ArgumentException ("The Monobeahviour you add to this trigger needs to implement INotifyPropertyChanged");
        }
        notify.PropertyChanged += NotifyChangedOnPropertyChanged;
        if (RunOnStart)
        {
            ExecuteActions();
        }
    }

    public void OnDestroy()
    {
        var notify = INotifyChangedBehaviour as INotifyPropertyChanged;
        if (notify != null)
        {
            notify.PropertyChanged -= NotifyChangedOnPropertyChanged;
        }
    }

    private void NotifyChangedOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
        ExecuteActions();
    }

    #endregion
}
