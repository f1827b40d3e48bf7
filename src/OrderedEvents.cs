/*
 * Invokes each UnityEvent in Events in list order, each one finishing before the next starts, and
 * reports success.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;
using UnityEngine.SceneManagement;
using GameLibrary;
using GameLibrary.WillGlowTheWisp;
using UnityEngine.Events;

public class OrderedEvents : ActionBase
{
    public List<UnityEvent> Events;

    protected override bool Execute()
    {
        foreach(var element in this.Events)
        {
            element.Invoke();
        }
        return true;
    }
}
