/*
 * Brakes a rigidbody with an impulse opposite its velocity; because an impulse is divided by mass,
 * a body of mass 2 with Ratio 1 keeps half its speed.
 */
using GameLibrary;
using UnityEngine;
using System;

public class Break : ActionBase
{
    public Rigidbody2D Rigidbody2D;

    public string Tag;

    public float Ratio = 1;

    public void Start()
    {
        if(!String.IsNullOrEmpty(Tag))
        {
            Rigidbody2D = GameObject.FindGameObjectWithTag(Tag).GetComponentInChildren<Rigidbody2D>();
        }
    }

    protected override bool Execute()
    {
        Rigidbody2D.AddForce(Rigidbody2D.velocity * -Ratio, ForceMode2D.Impulse);
        return true;
    }
}
