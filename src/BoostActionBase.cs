/*
 * Boosts in a fixed direction and can record or replay it. Outside Playback, Execute resets the
 * counter and Update then boosts once per frame until NumberOfTimesToBoost is reached, recording
 * each direction in Record mode. In Playback, Execute boosts once, using the direction that
 * ApplyRecording loaded.
 */
using GameLibrary;
using GameLibrary.WillGlowTheWisp;
using UnityEngine;

public class SerializedBoostAction
{
    public Vector2 Direction
    {
        get;
        set;
    }
}

public class BoostActionBase : ActionBase
{
    public Vector2 Direction;

    public Boost Boost;

    public int NumberOfTimesToBoost;

    private int currentNumber;

    public void Awake()
    {
        // Starting at the limit keeps Update idle until Execute resets the counter to 0.
        currentNumber = NumberOfTimesToBoost;
    }

    protected override bool Execute()
    {
        currentNumber = 0;
        if (ActionMode == ActionMode.Playback)
        {
            Boost.BoostToDirection(Direction);
        }
        return true;
    }

    public override void ApplyRecording(SerializedBaseAction recording)
    {
        // A recording without a payload leaves Direction unchanged.
        if (recording.SerializedAction == null)
        {
            return;
        }
        var boostAction = recording.GetAction<SerializedBoostAction>();
        Direction = boostAction.Direction;
    }

    public void Update()
    {
        if (currentNumber < NumberOfTimesToBoost && ActionMode != ActionMode.Playback)
        {
            currentNumber++;
            if (ActionMode == ActionMode.Record)
            {
                AddRecording<SerializedBoostAction>(new SerializedBoostAction()
                {
                    Direction = this.Direction
                });
            }
            Boost.BoostToDirection(this.Direction);
        }
    }
}
