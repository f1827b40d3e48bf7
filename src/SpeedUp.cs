/*
 * Changes the speed of objects whose layer is in LayerMask when they enter this collider and
 * undoes part of the change when they leave. Objects with a Tween have its speed multiplied by
 * Modifier on entry and divided on exit. For the player, the Boost's ForceMultiplicator and
 * MaxSpeed are scaled the same way. Other bodies get a one-off velocity impulse or have their
 * ReverseMovement trigger run. On exit only the Tween and Boost scaling is reversed; impulses are
 * not.
 */
using System;
using System.Linq;
using UnityEngine;



public class SpeedUp : MonoBehaviour {
    public LayerMask LayerMask;

    public float Modifier = 2f;

    public void OnTriggerEnter2D(Collider2D collider2D)
    {
        IncreaseSpeed(collider2D.gameObject);
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        IncreaseSpeed(collision.gameObject);
    }

    private Boost _boost;
    private Boost boost
    {
        get
        {
            if(_boost == null)
            {
                // The player's Boost; projectiles carry Boosts of their own.
                _boost = FindObjectsOfType<Boost>().FirstOrDefault(x => x.CompareTag("Player"));
            }
            return _boost;
        }
    }
    
    private void IncreaseSpeed(GameObject collisionObject)
    {
        var layer = collisionObject.layer;
        if (LayerMask.Contains(layer))
        {
            var tween = collisionObject.GetComponentInChildren<Tween>();
            if(tween != null)
            {
                tween.Speed *= Modifier;
                return;
            }
            var rigidBody = collisionObject.GetComponentInChildren<Rigidbody2D>();
            if(collisionObject.tag == "PlayerCollider" || collisionObject.tag == "Player")
            {
                if(boost != null)
                {
                    boost.ForceMultiplicator *= Modifier;
                    boost.MaxSpeed *= Modifier;
                    rigidBody = boost.Rigidbody2D;

                    // For the player, only a Modifier in [0, 1) continues to the braking impulse
                    // below; larger or negative values stop after the Boost scaling.
                    if (Modifier >= 1 || Modifier < 0)
                        return;
                }
                    
            }
            // A negative Modifier uses the object's ReverseMovement trigger instead of a raw
            // impulse when one exists.
            var reverseMovement = collisionObject.GetComponents<TriggerBase>().FirstOrDefault(x=>x.Name == "ReverseMovement");
            if (reverseMovement != null && Modifier < 0)
            {
                reverseMovement.ExecuteActions();
            }
            else if (rigidBody != null)
            {
                float modifier = Modifier;
                // The impulse factor is derived from Modifier: 2 stays 2 (speed tripled for mass
                // 1), 0.5 becomes -0.5 (speed halved), and -1 becomes -2 (direction reversed at
                // the same speed).
                if (Modifier > 0 && Modifier < 1)
                {
                    modifier = Modifier * -1;
                }
                if (Modifier < 0)
                {
                    modifier = Modifier - 1;
                }
                rigidBody.AddForce(rigidBody.velocity * modifier, ForceMode2D.Impulse);
            }

            
        }
    }



    public void OnTriggerExit2D(Collider2D collider2D)
    {
        DecreaseSpeed(collider2D.gameObject);
    }

    public void OnCollisionExit2D(Collision2D collision)
    {
        DecreaseSpeed(collision.gameObject);
    }

    private void DecreaseSpeed(GameObject collisionObject)
    {
        var layer = collisionObject.layer;
        if (LayerMask.Contains(layer))
        {
            var tween = collisionObject.GetComponentInChildren<Tween>();
            if (tween != null)
            {
                tween.Speed /= Modifier;
            }
            if (collisionObject.tag == "PlayerCollider" || collisionObject.tag == "Player")
            {
                if (boost != null)
                {
                    boost.ForceMultiplicator /= Modifier;
                    boost.MaxSpeed /= Modifier;
                }

            }
        }
    }
}
