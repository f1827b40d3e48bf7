/*
 * Applies steering impulses to a Rigidbody2D from stick input and sets its drag according to
 * speed. Execute only stores the normalized stick direction. ExecuteBoost runs every RepeatRate
 * seconds, scheduled from Awake, and passes that stored direction to BoostToDirection, then clears
 * it, so several Execute calls within one period produce a single push. FixedUpdate adds low-speed
 * braking each physics step and, unless IsInArrowAcceleration is set (Dash sets it while dashing),
 * sets drag from DragSpeedCurve. When the player dies or the level ends, the body is made
 * kinematic and stopped.
 */
using UnityEngine;

public class Boost : ActionBase
{
    public float ForceMultiplicator = 0f;
    public int BoostEndTimeOffset = 0;
    private int boostStartTicks = 0;
    private bool boostStarted = false;
    public Rigidbody2D Rigidbody2D;
    public float RepeatRate = 0.1f;
    public Axis Axis;
    private bool isBreaking = false;
    private float startingBreakAngle = 15;
    private float completeBreakAngle = 115;
    [Range(0, 1)]
    private float partialBreakForceMultiplier = 0.25f;
    public float MaxDrag;
    public AnimationCurve DragSpeedCurve;
    public float MaxSpeed = 45;
    public float StartingDrag = 0.1f;


    private float maxDistance = 3f;
    private float minDistance = 2.2f;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so the multiplier
    /// starts at 1 there instead of the field default of 0.
    /// </summary>
    public void Reset()
    {
        ForceMultiplicator = 1f;
    }
    private Vector2 targetPoint;

    public bool IsInArrowAcceleration { get; set; }

    public void BoostToDirection(Vector2 targetPoint)
    {
        // The tick is stamped even when the push is skipped, so boostStarted stays set until
        // BoostEndTimeOffset milliseconds after the latest call.
        boostStartTicks = System.Environment.TickCount;
        if (!boostStarted)
        {
            boostStarted = true;
        }
        if (IsInArrowAcceleration)
            return;

        // The push grows with current speed: speed is clamped to 1..40 and halved, then (half +
        // 25) * 2 / 100 gives 0.51 to 0.9; at speed 20 this is (10 + 25) * 2 / 100 = 0.7.
        var halfSpeed = Mathf.Clamp(Mathf.Abs(Rigidbody2D.velocity.magnitude), 1, 40) / 2;
        var modifier = halfSpeed + 25;
        modifier = modifier * 2;
        modifier = modifier / 100;
        var force = targetPoint * this.ForceMultiplicator * modifier;
        // Vector3.Angle returns 0 to 180 degrees. Above 115 degrees and with speed over about 8.9
        // (squared 80), the input points mostly backwards, so no push is added; instead an impulse
        // of a quarter of the velocity is applied against the motion.
        var angle = Vector3.Angle(force, Rigidbody2D.velocity);
        if (angle > completeBreakAngle && Rigidbody2D.velocity.sqrMagnitude > 80)
        {
            Rigidbody2D.AddForce(-0.25f * Rigidbody2D.velocity, ForceMode2D.Impulse);
        }
        else
        {
            var breakAngleDelta = completeBreakAngle - startingBreakAngle;
            var currentBreakAngleValue = Mathf.Clamp(angle - startingBreakAngle, 0f, 1f);
            var breakAngleMultiplier = currentBreakAngleValue / breakAngleDelta;
            Rigidbody2D.AddForce((-1 * partialBreakForceMultiplier * breakAngleMultiplier * Rigidbody2D.velocity) * Time.fixedDeltaTime * 45, ForceMode2D.Impulse);
            // At the default 0.02 s physics step, the factor fixedDeltaTime * 45 equals 0.9.
            Rigidbody2D.AddForce(force * Time.fixedDeltaTime * 45, ForceMode2D.Impulse);
        }
    }

    public void FixedUpdate()
    {
        // Below speed 3, if both stick axes are near zero or Dash is held, each physics step
        // applies an impulse of 0.2 times the velocity against the motion; for mass 1 this removes
        // a fifth of the speed.
        if (Rigidbody2D.velocity.magnitude < 3 && (Mathf.Abs(Axis.XAxis) < 0.1f && Mathf.Abs(Axis.YAxis) < 0.1f || Input.GetButton(ButtonInputTriggerBase.ButtonsToButtonName[GameButtons.Dash])))
        {
            Rigidbody2D.AddForce(Rigidbody2D.velocity * (-0.2f), ForceMode2D.Impulse);
        }
        else if (Rigidbody2D.velocity.magnitude < 18)
        {
            // Between speed 3 and 18 the braking fades linearly to zero: at speed 9, dragFade is
            // 0.5 and the impulse is -0.02 times the velocity.
            float dragFade = 1f - Mathf.Clamp(Rigidbody2D.velocity.magnitude / 18, 0f, 1f);
            Rigidbody2D.AddForce(Rigidbody2D.velocity * (-0.04f) * dragFade, ForceMode2D.Impulse);
        }
        
        // Outside a dash, pad vibration is cleared every step and drag follows speed; during a
        // dash Dash handles both.
        if (!IsInArrowAcceleration)
        {
            XinputGamePadExtension.Instance.SetVibration(XInputDotNetPure.PlayerIndex.One, 0f, 0f);

            var currentVelocity = Rigidbody2D.velocity.magnitude;
            currentVelocity = Mathf.Clamp(currentVelocity, 0f, MaxSpeed);
            // Speed is clamped to MaxSpeed so the curve is sampled on 0..1, and drag moves from
            // StartingDrag toward MaxDrag as the curve rises.
            Rigidbody2D.drag = Mathf.Lerp(StartingDrag, MaxDrag, DragSpeedCurve.Evaluate(currentVelocity / MaxSpeed));
        }
    }


    public void UpdateInvokeRepeating()
    {
        // Cancelling first leaves only one schedule running, so a changed RepeatRate takes effect
        // without doubling the calls.
        CancelInvoke("ExecuteBoost");
        StartExecuteBoost();
    }

    public void Awake()
    {
        GameEvents.Instance.PlayerDied += Instance_PlayerDied;
        GameEvents.Instance.LevelFinished += Instance_PlayerDied;
        StartExecuteBoost();
    }

    private void StartExecuteBoost()
    {
        InvokeRepeating("ExecuteBoost", 0, RepeatRate);
    }

    private void Instance_PlayerDied()
    {
        // A kinematic body ignores AddForce, so later boosts cannot move it. Because both events
        // are unsubscribed here, only the first one to fire has any effect.
        Rigidbody2D.isKinematic = true;
        Rigidbody2D.velocity = Vector3.zero;
        GameEvents.Instance.PlayerDied -= Instance_PlayerDied;
        GameEvents.Instance.LevelFinished -= Instance_PlayerDied;
    }

    public void OnDestroy()
    {
        // Removing handlers that Instance_PlayerDied already removed does nothing, so both paths
        // can run safely in either order.
        GameEvents.Instance.PlayerDied -= Instance_PlayerDied;
        GameEvents.Instance.LevelFinished -= Instance_PlayerDied;
    }

    public void ExecuteBoost()
    {

        if (targetPoint != Vector2.zero)
        {
            BoostToDirection(targetPoint);
            targetPoint = Vector2.zero;
        }
        // Environment.TickCount counts milliseconds.
        if (boostStarted && BoostEndTimeOffset < System.Environment.TickCount - boostStartTicks)
        {
            boostStarted = false;
        }
    }


    public Vector2 TargetPoint
    {
        get { return targetPoint; }
    }



    protected override bool Execute()
    {
        // A centred stick normalizes to zero, and ExecuteBoost treats zero as no request.
        targetPoint = new Vector2(Axis.XAxis, Axis.YAxis).normalized;
        return true;
    }
}
