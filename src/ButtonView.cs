/*
 * Colours a menu button's label and particle effect to show its state. Update watches
 * Button.interactable each frame and switches to the deactivated or normal colour only when that
 * value changes. Start applies the highlighted or normal colour once, unless DoStartup is off.
 * Every colour change goes through SetColor, which skips a missing Text or a missing particle
 * system.
 */
using ParticlePlayground;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ButtonView : MonoBehaviour
{
    public Text Text;

    public Button Button;

    public PlaygroundParticlesC ParticleSystem;

    public Color NormalColor;

    public Color HighlitedColor;

    public Color DeactivatedColor;

    public bool DoStartup = true;

    public bool IsDefaultSelected;

    /// <summary>
    /// This starts true, so a button disabled from the start gets OnDeactivated on its first
    /// Update, while an enabled one gets no call.
    /// </summary>
    private bool lastTimeIsInteractable = true;

    public View EnabledView;

    public bool SkipUpdate;

    public void Update()
    {
        // With SkipUpdate set, interactable changes no longer alter colours, and the stored last
        // state is not updated either.
        if (this.SkipUpdate)
        {
            return;
        }
        
        if (this.lastTimeIsInteractable != this.Button.interactable)
        {
            if (this.Button.interactable)
            {
                this.OnActivated();
            }
            else
            {
                this.OnDeactivated();
            }
        }

        this.lastTimeIsInteractable = this.Button.interactable;
    }

    public void Start()
    {
        if (!this.DoStartup)
        {
            return;
        }

        if (this.IsDefaultSelected)
        {
            this.OnSelected();
        }
        else
        {
            this.OnDeselect();
        }
    }

    public void OnDeactivated()
    {
        this.SetColor(this.DeactivatedColor);
    }

    public void OnActivated()
    {
        this.SetColor(this.NormalColor);
    }

    public void OnSelected()
    {
        this.SetColor(this.HighlitedColor);
    }

    private void SetColor(Color color)
    {
        if (this.Text != null)
        {
            this.Text.color = color;
        }

        if (this.ParticleSystem == null)
        {
            return;
        }
        // Each colour key of the particle lifetime gradient gets the new colour at its own time.
        // The alpha keys are kept, so fades are preserved.
        this.ParticleSystem.lifetimeColor.SetKeys(this.ParticleSystem.lifetimeColor.colorKeys.Select(x => new GradientColorKey(color, x.time)).ToArray(), this.ParticleSystem.lifetimeColor.alphaKeys);
    }

    public void OnDeselect()
    {
        this.SetColor(this.NormalColor);
    }
}
