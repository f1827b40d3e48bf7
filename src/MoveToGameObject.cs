/*
 * Moves GameObjectToMove toward a tagged object at a fixed rate per physics step. FixedUpdate
 * advances a lerp fraction and records the previous and the new position. Update interpolates
 * between those two positions, so the motion between physics steps is smooth. Execute resets this
 * state, and Stop halts it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Internal;

public class MoveToGameObject : ActionBase
{
    public GameObject GameObjectToMove;
    public string TagOfGameObjectToMoveTo;
    public bool StopTweens;
    public float Speed;

    private GameObject gameObjectToMoveTo;
    private float distanceStart;
    private float currentLerp;
    private Vector3 positionStart;

    private bool execute;
    private Vector3 newPosition;
    private Vector3 lastPosition;

    protected override bool Execute()
    {
        if (StopTweens)
        {
            // Kills DOTween tweens on that object and zeroes its Rigidbody2D velocity before the
            // manual movement starts.
            DOTween.Kill(GameObjectToMove);
            GameObjectToMove.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
        execute = true;
        gameObjectToMoveTo = GameObject.FindGameObjectWithTag(TagOfGameObjectToMoveTo);
        distanceStart = Vector3.Distance(gameObjectToMoveTo.transform.position, GameObjectToMove.transform.position);
        currentLerp = 0;
        positionStart = GameObjectToMove.transform.position;
        lastPosition = newPosition = positionStart;
        return true;
    }

    protected override bool Stop()
    {
        execute = false;
        return true;
    }

    public void Update()
    {
        if (execute)
        {
            // (Time.time - Time.fixedTime) / fixedDeltaTime is how far the current frame lies into
            // the present physics step, from 0 to about 1.
            GameObjectToMove.transform.position = Vector3.Lerp(lastPosition, newPosition, (Time.time - Time.fixedTime) / Time.fixedDeltaTime);  
        }
    }

    public void FixedUpdate()
    {
        if (execute)
        {
            // The run ends one fixed step after the fraction is clamped to 1.
            if (Mathf.Approximately(currentLerp, 1))
            {
                execute = false;
                return;
            }
            // Speed is in units per fixed step: at a starting distance of 10 and Speed 0.5, the
            // fraction reaches 1 after 20 steps.
            currentLerp += Speed / this.distanceStart;
            if (currentLerp > 1)
            {
                currentLerp = 1;
            }
            lastPosition = newPosition;    
            // Lerps from the fixed start to the target's current position, so a moving target is
            // tracked.
            newPosition = Vector3.Lerp(positionStart, gameObjectToMoveTo.transform.position, currentLerp);
        }
    }
}
