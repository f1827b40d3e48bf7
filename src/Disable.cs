using System.Collections.Generic;
using ParticlePlayground;
using UnityEngine;

/// <summary>Enables or disables behaviours or renderers. Could be used to make stuff invisible or show text if can run away.
/// But is to general for, for example an obstacle that should disappear</summary>
public class Disable : ActionBase
{
    #region Fields

    /// <summary>
    /// The mono behaviours to disable.
    /// </summary>
    public List<Behaviour> MonoBehavioursToDisable;
    /// <summary>
    /// The renderers tod disable.
    /// </summary>
    public List<Renderer> RenderersToDisable;
    /// <summary>
    /// The sprite renderers to disable.
    /// </summary>
    public List<SpriteRenderer> SpriteRenderers;
    /// <summary>
    /// The collider2ds to disable
    /// </summary>
    public List<Collider2D> Collider2Ds;
    /// <summary>
    /// Is used if the opposite is true
    /// </summary>
    public bool EnableMonoBehaviour;

    #endregion

    #region Action Overrides

    /// <summary>
    /// Each list sets enabled to EnableMonoBehaviour and Stop sets the opposite. A null list is
    /// skipped. SpriteRenderer is itself a Renderer, so it can also appear in RenderersToDisable.
    /// </summary>
    protected override bool Execute()
    {
        if (SpriteRenderers != null)
        {
            foreach (var monoBehaviour in SpriteRenderers)
            {
                monoBehaviour.enabled = EnableMonoBehaviour;
            }
        }
        if (RenderersToDisable != null)
        {
            foreach (var renderer in RenderersToDisable)
            {
                renderer.enabled = EnableMonoBehaviour;
            }
        }
        if (MonoBehavioursToDisable != null)
        {
            foreach (var monoBehaviour in MonoBehavioursToDisable)
            {
                monoBehaviour.enabled = EnableMonoBehaviour;
            }
        }
        if (Collider2Ds != null)
        {
            foreach (var collider2D in Collider2Ds)
            {
                collider2D.enabled = EnableMonoBehaviour;
            }
        }
        return true;
    }

    protected override bool Stop()
    {
        if (RenderersToDisable != null)
        {
            foreach (var renderer in RenderersToDisable)
            {
                renderer.enabled = !EnableMonoBehaviour;
            }
        }
        if (MonoBehavioursToDisable != null)
        {
            foreach (var monoBehaviour in MonoBehavioursToDisable)
            {
                monoBehaviour.enabled = !EnableMonoBehaviour;
            }
        }
        if (SpriteRenderers != null)
        {
            foreach (var monoBehaviour in SpriteRenderers)
            {
                monoBehaviour.enabled = !EnableMonoBehaviour;
            }
        }
        if (Collider2Ds != null)
        {
            foreach (var collider2D in Collider2Ds)
            {
                collider2D.enabled = !EnableMonoBehaviour;
            }
        }
        return true;
    }
    #endregion
}
