using GameLibrary;
using GameLibrary.Persistence;
using GameLibrary.Persistence.Core;
using GameLibrary.WillGlowTheWisp;
using GameLibrary.WillGlowTheWisp.Steam;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// base class for all actions
/// </summary>
public abstract class ActionBase : MonoBehaviour
{
    private SerializedActions serializedActions;

    /// <summary>
    /// actions info name (debug and for simplicity to identify what this action does)
    /// </summary>
    public string Name;
    /// <summary>
    /// Identifies this action in ghost recordings, and registration is skipped on a GUID match, so
    /// it must stay the same between runs.
    /// </summary>
    [HideInInspector]
    public string ActionGUID = Guid.NewGuid().ToString().Replace("-", string.Empty);

    /// <summary>
    /// a list of conditions that have to be valid to execute this action
    /// </summary>
    public List<ConditionBase> Conditions = new List<ConditionBase>();
    public ActionMode ActionMode;
    /// <summary>
    /// Executes this Action
    /// </summary>
    /// <returns>true if executed successfull</returns>
    protected abstract bool Execute();

    public bool WriteDebugLog;

    public void Start()
    {
        // Only actions in record mode register themselves with the ghost recording.
        if (ActionMode == ActionMode.Record)
        {
            StartCoroutine(StartDelayed());
        }
    }

    public IEnumerator StartDelayed()
    {
        // Registration waits one frame. It is skipped while ghosting and when an entry with this
        // GUID already exists, so each action is listed once.
        yield return null;
        if (!Player.CurrentPlayer.Ghosting && Player.CurrentPlayer.GhostRecording.SerializedActionsCollection.All(x => x.ActionGUID != ActionGUID))
        {
            Player.CurrentPlayer.GhostRecording.SerializedActionsCollection.Add(SerializedActions);
        }
    }

    /// <summary>
    /// Created lazily with the type name. ResetRecording creates one without a name.
    /// </summary>
    public SerializedActions SerializedActions
    {
        get
        {
            if (this.serializedActions == null)
            {
                this.serializedActions = new SerializedActions()
                {
                    ActionGUID = this.ActionGUID,
                    Name = GetType().Name,
                };
            }
            return this.serializedActions;
        }
    }

    protected void AddRecording<T>(T classToSerialize)
    {
        // Timestamps are seconds since level load, so replay delays line up with the level start.
        this.SerializedActions.SerializedRecordings.Add(SerializedBaseAction.Create(classToSerialize, Time.timeSinceLevelLoad));
    }

    public string SerializedActionString
    {
        get
        {
            return ClassSerializer.Serialize(this.SerializedActions);
        }
    }

    /// <summary>
    /// Replaces the recording with an empty one that carries only the GUID.
    /// </summary>
    public void ResetRecording()
    {
        this.serializedActions = new SerializedActions()
        {
            ActionGUID = this.ActionGUID,
        };
    }

    public virtual void AddRecording(bool stopAction = false)
    {
        this.SerializedActions.SerializedRecordings.Add(new SerializedBaseAction() { StartTime = Time.timeSinceLevelLoad, StopAction = stopAction });
    }

    public void Playback(string serializedActionString)
    {
        // A null or empty string leaves the mode and the recordings unchanged.
        if (string.IsNullOrEmpty(serializedActionString))
        {
            return;
        }
        ActionMode = ActionMode.Playback;
        this.serializedActions = ClassSerializer.Deserialize<SerializedActions>(serializedActionString);
        // Each entry schedules one call at its StartTime, but every call consumes the earliest
        // remaining entry, so entries must be stored in time order.
        foreach (var serRecording in SerializedActions.SerializedRecordings)
        {
            this.Invoke("ApplyAndExeucteFirstRecording", serRecording.StartTime);
        }
    }

    public void Playback(SerializedActions actions)
    {
        ActionMode = ActionMode.Playback;
        this.serializedActions = actions;
        foreach (var serRecording in SerializedActions.SerializedRecordings)
        {
            this.Invoke("ApplyAndExeucteFirstRecording", serRecording.StartTime);
        }
    }

    public virtual void ApplyRecording(SerializedBaseAction recording)
    {
    }

    /// <summary>
    /// Replays and removes the first remaining entry. A StopAction entry replays a stop and any
    /// other entry replays an execute.
    /// </summary>
    public void ApplyAndExeucteFirstRecording()
    {
        if (SerializedActions == null || SerializedActions.SerializedRecordings == null || !SerializedActions.SerializedRecordings.Any())
        {
            return;
        }
        var firstRecording = SerializedActions.SerializedRecordings.FirstOrDefault();
        // Replayed calls still pass CheckConditions, so a condition that fails now skips that
        // step.
        ApplyRecording(firstRecording);
        if (firstRecording.StopAction)
        {
            StopAndForget();
        }
        else
        {
            ExecuteAndForget();
        }
        // Removed after replaying so the next scheduled call takes the next entry.
        SerializedActions.SerializedRecordings.Remove(firstRecording);
    }

    /// <summary>
    /// Checkes the Conditions and returns a value indicating wheter all the conditions are fullfilled
    /// </summary>
    /// <returns>True if all conditions are fullfilled</returns>
    protected bool CheckConditions()
    {
        // An empty list counts as fulfilled. The check stops at the first failing condition.
        foreach (var condition in Conditions)
        {
            if (!condition.Check())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Execute Method, wrapper for the real Execute
    /// </summary>
    /// <returns>Bool indicating the execution status</returns>
    public bool ExecuteAction()
    {
        if (WriteDebugLog)
        {
            Debug.Log("Action Executed: " + Name + " | " + name + " type: " + this.GetType().Name);
        }
        if (!CheckConditions())
        {
            return false;
        }
        // The entry is recorded after the conditions pass but before Execute, so it is kept even
        // when Execute returns false.
        if (ActionMode == ActionMode.Record)
        {
            AddRecording();
        }
        return Execute();
    }

    public virtual void ExecuteAndForget()
    {
        ExecuteAction();
    }

    public virtual void StopAndForget()
    {
        StopAction();
    }

    /// <summary>
    /// Stop method, wrapper for real Stop
    /// </summary>
    /// <returns>bool indicating the executionstatus of the stop</returns>
    public virtual bool StopAction()
    {
        // Stopping is gated by the same conditions as executing.
        if (!CheckConditions())
        {
            return false;
        }
        if (ActionMode == ActionMode.Record)
        {
            AddRecording(true);
        }
        return Stop();
    }

    /// <summary>
    /// Stops the action if a stop function is implemented
    /// </summary>
    /// <returns>false per default, implement if the action has a stop function</returns>
    protected virtual bool Stop()
    {
        return false;
    }
}
