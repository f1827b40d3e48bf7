/*
 * Performs a dash. After a cooldown check it zeroes velocity, waits a frame and applies one
 * impulse scaled by the particle masking percentage. After StopMovementAfter seconds it zeroes
 * velocity again and adds a follow-through push along the same input. While dashing it sets
 * IsInArrowAcceleration on the child Boost, so Boost neither steers nor changes drag. FixedUpdate
 * raycasts ahead so the body does not travel past the first surface on RaycastLayers, and killing
 * an enemy mid-dash ends the dash at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

public class Dash : ActionBase
{
    public float StopMovementAfter;
    public float AfterDashMultiplactor;
    public float DashMultiplactor;
    public Rigidbody2D Rigidbody2D;
    private bool blockDashing;
    public bool DashRestriction;
    private Vector2 dashVector;
    public Axis Axis;
    public float MinimumDashPowerFactor;
    public float AbilityCooldown;

    private Boost _boost;
    private Boost boost
    {
        get
        {
            if(_boost == null)
            {
                _boost = Rigidbody2D.gameObject.GetComponentInChildren<Boost>();
            }
            return _boost;
        }
    }

    public GameObject DirectionGameObject;
    public ParticleMaskingPercentage ParticleMaskingPercentage;

    public LayerMask RaycastLayers;

    private Vector3? lastCollisionPosition;
    private Vector3 lastTransformPosition;
    private bool isDashing;

    public void Start()
    {
        base.Start();
        GameEvents.Instance.EnemyKilled += Instance_EnemyKilled;
    }

    private void Instance_EnemyKilled()
    {
        if(isDashing)
        {
            CancelInvoke("StopMovement");
            StopMovement();
        }
        else
        {
            // Outside a dash, a kill brakes the body with a backward impulse of half its velocity.
            Rigidbody2D.AddForce(-0.5f * Rigidbody2D.velocity, ForceMode2D.Impulse);
        }
       
    }

    public void FixedUpdate()
    {
        if(isDashing)
        {
            // If the body moved farther since the last step than the distance to the surface hit
            // on that step, it is placed back on the hit point.
            if(lastCollisionPosition != null && Vector3.Distance(lastTransformPosition, lastCollisionPosition.Value) < Vector3.Distance(lastTransformPosition, Rigidbody2D.position))
            {
                Rigidbody2D.position = lastCollisionPosition.Value;
            }
            lastTransformPosition = Rigidbody2D.position;
            // The ray follows the velocity for up to 999 units; if nothing is hit, there is no
            // point to clamp against on the next step.
            var hit = Physics2D.Raycast(Rigidbody2D.transform.position, Rigidbody2D.velocity, 999, RaycastLayers.value);
            if(hit.collider != null)
            {
                lastCollisionPosition = hit.point;
            }
            else
            {
                lastCollisionPosition = null;
            }
        }
        else
        {
            lastCollisionPosition = null;
        }
    }

    public bool DashToDirection(Vector2 forceVector)
    {
        // Because && binds before ||, a zero vector always fails; otherwise a dash is refused only
        // when DashRestriction is on and the cooldown is still blocking.
        if (DashRestriction && blockDashing || 
            forceVector == Vector2.zero)
        {
            return false;
        }
        this.boost.IsInArrowAcceleration = false;
        // dashVector keeps the raw input rather than a normalized one, so the after-dash push in
        // StopCour scales with stick deflection.
        dashVector = forceVector;
        StartCoroutine(Dashing(forceVector));
        return true;
    }

    IEnumerator Dashing(Vector2 targetPoint)
    {
        blockDashing = true;
        isDashing = true;
        Rigidbody2D.velocity = Vector2.zero;
        // Waiting one frame lets the zeroed velocity take effect before the impulse is added.
        yield return null;
        // The dash is stronger with less masking, and MinimumDashPowerFactor is added on top.
        float dashPowerFactor = (100 - ParticleMaskingPercentage.maskingPercentage) / 100;
        dashPowerFactor += MinimumDashPowerFactor;
        Rigidbody2D.drag = this.boost.StartingDrag;
        this.boost.IsInArrowAcceleration = true;
        XinputGamePadExtension.Instance.SetVibration(PlayerIndex.One, 0.7f, 0.7f, 2);
        Invoke("StopVibration", 0.15f);
        Rigidbody2D.AddForce(targetPoint.normalized * DashMultiplactor * dashPowerFactor, ForceMode2D.Impulse);
        Invoke("StopMovement", StopMovementAfter);
        // The cooldown starts after the one-frame wait, together with the dash impulse.
        Invoke("AbilityCoolDownFinished", AbilityCooldown);
    }

    private void StopVibration()
    {
        XinputGamePadExtension.Instance.SetVibration(PlayerIndex.One, 0f, 0f, 2);
    }

    /// <summary>
    /// Lets other code keep a dash running by removing its scheduled end.
    /// </summary>
    public void CancelStopMovement()
    {
        CancelInvoke("StopMovement");
    }

    public void StopMovement()
    {
        StartCoroutine(StopCour());
    }

    private IEnumerator StopCour()
    {
        isDashing = false;
        this.boost.IsInArrowAcceleration = false;
        // Zeroing velocity and waiting a frame makes the after-dash push start from rest rather
        // than adding to the dash speed.
        Rigidbody2D.velocity = Vector2.zero;
        yield return null;
        Rigidbody2D.AddForce(dashVector * AfterDashMultiplactor, ForceMode2D.Impulse);
    }

    public void AbilityCoolDownFinished()
    {
        blockDashing = false;
    }

    public void OnDestroy()
    {
        GameEvents.Instance.EnemyKilled -= Instance_EnemyKilled;
    }

    protected override bool Execute()
    {
        if(DirectionGameObject != null)
        {
            // When DirectionGameObject is assigned, its down vector (up negated) is used instead
            // of the stick; as a unit vector, it also fixes the strength of the after-dash push.
            var direction = DirectionGameObject.transform.up * -1;
            return this.DashToDirection(new Vector2(direction.x, direction.y));
        }
        return this.DashToDirection(new Vector2(Axis.XAxis, Axis.YAxis));
    }
}
