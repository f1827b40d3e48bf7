/*
 * Shows the current preset name and physics values in a UI Text, then clears the text after
 * TimeUntilReset seconds. The name comes from the linked SetRigidBody, while mass, drags and
 * gravity scale are read live from the Rigidbody2D and the boost values from Boost, so the text
 * shows what is applied at that moment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SetTextWithRigidBodyInformation : ActionBase
{
    public SetRigidBody SetRigidBody;
    public Rigidbody2D Rigidbody2D;
    public Boost Boost;
    public Text Text;
    public float TimeUntilReset;
    protected override bool Execute()
    {
        // Cancelling the pending reset first means a second Execute restarts the timer instead of
        // letting the earlier call blank the new text early.
        this.CancelInvoke("ResetText");
        // Every line ends with a newline, including the last, because the final term appended
        // after NewLine is an empty string.
        this.Text.text = this.SetRigidBody.RigidBodyDataObjectName + Environment.NewLine +
                         "Mass: " + this.Rigidbody2D.mass + Environment.NewLine +
                         "Linear Drag: " + this.Rigidbody2D.drag + Environment.NewLine +
                         "Angular Drag: " + this.Rigidbody2D.angularDrag + Environment.NewLine +
                         "GravityScale: " + this.Rigidbody2D.gravityScale + Environment.NewLine +
                         "Boost Repeat Rate: " + this.Boost.RepeatRate + Environment.NewLine +
                         "Boost Force Multiplicator: " + this.Boost.ForceMultiplicator + Environment.NewLine +
                         "Boost EndTimeOffset: " + this.Boost.BoostEndTimeOffset + Environment.NewLine +

                         string.Empty;
        Invoke("ResetText", this.TimeUntilReset);
        return true;
    }

    public void ResetText()
    {
        this.Text.text = string.Empty;
    }
}
