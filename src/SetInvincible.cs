/*
 * Makes a Health component invincible on Execute and reverts it on Stop, optionally after a
 * timeout. When ParentGameObjectTag is set, Start replaces the inspector-assigned Health with the
 * first Health found under the tagged object.
 */
using UnityEngine;

public class SetInvincible : ActionBase
{
    public Health Health;
    public string ParentGameObjectTag;
    public float StopInSeconds = -1;
    protected override bool Execute()
    {
        this.Health.Invincible = true;
        // Zero or the default -1 means there is no automatic end; otherwise Invoke calls Stop by
        // name after that many seconds.
        if (this.StopInSeconds > 0)
        {
            Invoke("Stop", this.StopInSeconds);
        }

        return true;
    }

    protected override bool Stop()
    {
        this.Health.Invincible = false;
        return true;
    }

    private void Start()
    {
        if (!string.IsNullOrEmpty(this.ParentGameObjectTag))
        {
            this.Health = GameObject.FindGameObjectWithTag(this.ParentGameObjectTag).GetComponentInChildren<Health>();
        }
    }
}
