/*
 * Blends a particle system's lifetime colour gradients toward ColorToLerpTo and back. Two frames
 * after Start, a coroutine copies every gradient twice, once as an untouched starting copy and
 * once as a working copy. Execute and Stop start a repeating LerpToColor. Each tick moves
 * currentLerp one step toward MaxLerp or 0 and rebuilds each working gradient's colour keys from
 * the starting keys. It then assigns the working list back to the particle system. Alpha keys are
 * never blended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ParticlePlayground;
using UnityEngine;

public class LerpParticleColors : ActionBase
{
    public PlaygroundParticlesC ParticleSystem;
    public Color ColorToLerpTo;
    [Range(0, 10)]
    public float DeltaTime;
    [Range(0, 10)]
    public float InvertDeltaTime;
    [Range(0, 1)]
    public float LerpDelta;
    [Range(0, 1)]
    public float InvertLerpDelta;
    [Range(0, 1)]
    public float MaxLerp;
    /// <summary>
    /// These are copies of the original gradients in lifetimeColors order; currentColors is indexed
    /// in parallel with them.
    /// </summary>
    private List<PlaygroundGradientC> startingColors;
    private List<PlaygroundGradientC> currentColors;
    /// <summary>
    /// Stays between 0 and MaxLerp: the step methods clamp it at both ends.
    /// </summary>
    private float currentLerp;
    private bool invertLerping;


    /// <summary>
    /// Runs after two yields. Each run rebuilds both lists and resets the blend to zero and the
    /// direction to forward.
    /// </summary>
    public IEnumerator FrameAfterStart()
    {
        yield return null;
        yield return null;
        this.startingColors = new List<PlaygroundGradientC>();
        this.currentColors = new List<PlaygroundGradientC>();
        this.currentLerp = 0;
        this.invertLerping = false;
        foreach (var color in this.ParticleSystem.lifetimeColors)
        {
            var startingGradient = new PlaygroundGradientC();
            var currentGradient = new PlaygroundGradientC();
            var startColors = new List<GradientColorKey>();
            var startAlpha = new List<GradientAlphaKey>();
            var currentColorKeys = new List<GradientColorKey>();
            var currentAlphaKeys = new List<GradientAlphaKey>();
            // Colour keys and alpha keys are copied each in their own loop, as their counts may
            // differ.
            for (int i = 0; i < color.gradient.colorKeys.Count(); i++)
            {
                // Each key is copied into fresh lists for both the starting and the working
                // gradient, so each gradient receives its own key arrays.
                startColors.Add(new GradientColorKey(new Color(color.gradient.colorKeys[i].color.r, color.gradient.colorKeys[i].color.g, color.gradient.colorKeys[i].color.b, color.gradient.colorKeys[i].color.a), color.gradient.colorKeys[i].time));
                currentColorKeys.Add(new GradientColorKey(new Color(color.gradient.colorKeys[i].color.r, color.gradient.colorKeys[i].color.g, color.gradient.colorKeys[i].color.b, color.gradient.colorKeys[i].color.a), color.gradient.colorKeys[i].time));
            }
            for (int i = 0; i < color.gradient.alphaKeys.Count(); i++)
            {
                startAlpha.Add(new GradientAlphaKey(color.gradient.alphaKeys[i].alpha, color.gradient.alphaKeys[i].time));
                currentAlphaKeys.Add(new GradientAlphaKey(color.gradient.alphaKeys[i].alpha, color.gradient.alphaKeys[i].time));
            }
            startingGradient.gradient.SetKeys(startColors.ToArray(), startAlpha.ToArray());
            currentGradient.gradient.SetKeys(currentColorKeys.ToArray(), currentAlphaKeys.ToArray());
            this.startingColors.Add(startingGradient);
            this.currentColors.Add(currentGradient);
        }
    }

    public void Start()
    {
        this.StartCoroutine(FrameAfterStart());

    }


    /// <summary>
    /// Called by InvokeRepeating. The limit checks run before the step, so a tick that starts at
    /// the limit only cancels the repeat. A step that reaches the limit also cancels, but that tick
    /// still applies the clamped blend. With LerpDelta 0.3 and MaxLerp 1, the blend goes 0.3, 0.6,
    /// 0.9, then 1.2 clamped to 1.
    /// </summary>
    public void LerpToColor()
    {
        if (this.invertLerping)
        {
            if (currentLerp <= 0)
            {
                this.CancelInvoke("LerpToColor");
                return;
            }
            DecreaseLerp();
        }
        else
        {

            if (currentLerp >= MaxLerp)
            {
                this.CancelInvoke("LerpToColor");
                return;
            }

            IncreaseLerp();
        }
        int i = 0;
        foreach (var lifeTimeColor in this.currentColors)
        {
            for (int j = 0; j < lifeTimeColor.gradient.colorKeys.Length; j++)
            {

                // The new keys are always lerped from the starting gradient at index i, so steps
                // do not compound. A red key blended toward blue at 0.5 becomes (0.5, 0, 0.5, 1).
                // The working gradient's alpha keys are kept.
                lifeTimeColor.gradient.SetKeys(this.startingColors[i].gradient.colorKeys.Select(x => new GradientColorKey(Color.Lerp(x.color, this.ColorToLerpTo, currentLerp), x.time)).ToArray(), lifeTimeColor.gradient.alphaKeys);
            }
            i++;
        }
        // Reassigning the list hands the updated working gradients to the particle system on each
        // tick.
        this.ParticleSystem.lifetimeColors = this.currentColors;

    }

    private void DecreaseLerp()
    {
        currentLerp -= InvertLerpDelta;
        if (currentLerp <= 0)
        {
            this.CancelInvoke("LerpToColor");
            currentLerp = 0;
        }
    }

    private void IncreaseLerp()
    {
        currentLerp += LerpDelta;
        if (currentLerp >= MaxLerp)
        {
            this.CancelInvoke("LerpToColor");
            currentLerp = MaxLerp;
        }
    }

    /// <summary>
    /// Reverses at once (delay 0), stepping by InvertLerpDelta every InvertDeltaTime seconds until
    /// currentLerp is 0, which restores the starting colours.
    /// </summary>
    protected override bool Stop()
    {
        this.invertLerping = true;
        InvokeRepeating("LerpToColor", 0f, this.InvertDeltaTime);
        return true;
    }

    /// <summary>
    /// Continues from the current blend value, so calling Execute after a partial Stop resumes from
    /// that point rather than from zero.
    /// </summary>
    protected override bool Execute()
    {
        this.invertLerping = false;
        InvokeRepeating("LerpToColor", 0f, this.DeltaTime);
        return true;
    }
}
