using System.Collections.Generic;
using System.Linq;
using ParticlePlayground;
using UnityEngine;

/// <summary>Changes multiple colors at a time. Saves startling colors and can be reset with action</summary>
public class ChangeColors : ActionBase
{
    #region Fields

    /// <summary>
    /// The particle systems that should change.
    /// </summary>
    public List<PlaygroundParticlesC> ParticleSystems;
    /// <summary>
    /// The sprites that should change alsoo
    /// </summary>
    public List<SpriteRenderer> Sprites;
    /// <summary>
    /// The color that should be changed.
    /// </summary>
    public Color Color;
    /// <summary>
    /// How much of that the lerp should be applied between each circle. ( 1-n * DeltaLerp delta lerp) where n is counter 
    /// </summary>
    public float DeltaLerp = .1f;
    /// <summary>
    /// The color that the DeltaLerp delta lerp should be applied at max
    /// </summary>
    public Color ColorToLerpToForDifference = Color.black;

    /// <summary>
    /// Holds the lifetime gradients each system had in Start, so Stop can put them back after
    /// Execute replaces them.
    /// </summary>
    private Dictionary<PlaygroundParticlesC, List<PlaygroundGradientC>> particleStartingColors = new Dictionary<PlaygroundParticlesC, List<PlaygroundGradientC>>();
    private Dictionary<SpriteRenderer, Color> spriteStartingColors = new Dictionary<SpriteRenderer, Color>();

    #endregion

    #region Public Methods

    public void Start()
    {
        if (ParticleSystems != null && ParticleSystems.Any())
        {
            foreach (var particle in ParticleSystems)
            {
                // The list is copied so later reassignment of lifetimeColors cannot change the
                // saved list itself. A system listed twice throws here, because Add rejects
                // duplicate keys.
                particleStartingColors.Add(particle, particle.lifetimeColors.ToList());
            }
        }

        if (Sprites != null && Sprites.Any())
        {
            foreach (var sprite in Sprites)
            {
                // Color is a struct, so this stores a value that later changes to the sprite
                // cannot touch.
                spriteStartingColors.Add(sprite, new Color(sprite.color.r, sprite.color.g,sprite.color.b,sprite.color.a));
            }
        }
    }

    #endregion
#region Action Overrides

    /// <summary>
    /// Restores only systems and sprites captured in Start; any entry added to the lists later has
    /// no saved key and makes the lookup throw.
    /// </summary>
    protected override bool Stop()
    {
        foreach (var playgroundParticlesC in ParticleSystems)
        {
            playgroundParticlesC.lifetimeColors = particleStartingColors[playgroundParticlesC].ToList();
        }

        foreach (var sprite in Sprites)
        {
            var colorRef = spriteStartingColors[sprite];
            sprite.color = new Color(colorRef.r, colorRef.g, colorRef.b, colorRef.a);
        }
        return true;
    }

    /// <summary>
    /// Each gradient slot n (counting from 1) becomes a flat colour Color lerped n * DeltaLerp
    /// toward ColorToLerpToForDifference. With DeltaLerp 0.1 the slots get 0.1, 0.2, 0.3 and so on,
    /// and the lerp clamps at 1 from slot 10 on.
    /// </summary>
    protected override bool Execute()
    {
        foreach (var particles in ParticleSystems)
        {
            var colors = new List<PlaygroundGradientC>();
            var currentLerp = DeltaLerp;
            foreach (var color in particles.lifetimeColors.ToList())
            {
                // The Color arguments convert to Color32, so each channel is rounded to a byte
                // before it is stored.
                var newColor = Color32.Lerp(Color, ColorToLerpToForDifference,currentLerp);
                currentLerp += DeltaLerp;
                var gradient = new PlaygroundGradientC();
                // The other settings of the old gradient are copied, and only the colour keys are
                // replaced below.
                color.CopyTo(gradient);
                // Two keys of the same colour make the colour stay constant over the particle's
                // lifetime.
                gradient.gradient.colorKeys = new[]{ new GradientColorKey(newColor,0),new GradientColorKey(newColor,1) };
                colors.Add(gradient);
            }
            particles.lifetimeColors = colors;
        }

        foreach (var sprite in Sprites)
        {
            sprite.color = Color;
        }
        return true;
    }
#endregion
}
