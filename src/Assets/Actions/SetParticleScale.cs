/*
 * Sets a list of Playground particle systems to a target scale, either at once or over a number of
 * timed steps. With Lerp on, Execute records each system's current scale and starts
 * InvokeRepeating on LerpScale every Time/Steps seconds. Each call moves the scale from the
 * recorded start toward Scale and shrinks scatterScale, and the repetition cancels itself at the
 * last step.
 */
using System.Collections.Generic;
using ParticlePlayground;
using UnityEngine;

namespace Assets.Actions
{
    public class SetParticleScale : ActionBase
    {
        public float Scale;
        public List<PlaygroundParticlesC> Particles;
        public bool Lerp;
        public float Time;
        public int Steps;

        private int currentStep;
        /// <summary>
        /// Start scale of each system, captured at the beginning of a lerp so every step
        /// interpolates from the same origin rather than from the previous step's value.
        /// </summary>
        Dictionary<PlaygroundParticlesC, float> particleScaleRelation = new Dictionary<PlaygroundParticlesC, float>();

        protected override bool Execute()
        {
            if (this.Lerp)
            {
                this.currentStep = 0;
                // Cleared first because Add throws on a key left over from an earlier run.
                this.particleScaleRelation.Clear();
                foreach (var particle in this.Particles)
                {
                    this.particleScaleRelation.Add(particle, particle.scale);
                }
                // Example: Time 2 and Steps 4 give a call every 0.5 seconds, with the first call
                // immediate.
                this.InvokeRepeating("LerpScale", 0, this.Time / this.Steps);
            }
            else
            {
                foreach (var particle in this.Particles)
                {
                    particle.scale = this.Scale;
                }
            }

            return true;
        }

        public void LerpScale()
        {
            this.currentStep++;
            var step = (float)this.currentStep / this.Steps;
            foreach (var particle in this.Particles)
            {
                particle.scale = Mathf.Lerp(this.particleScaleRelation[particle], this.Scale, step);
                // This factor falls from 1 to 0 and multiplies the already reduced scatterScale on
                // each call, so the reductions compound; with Steps 4 the factors are 0.75, 0.5,
                // 0.25 and 0, and scatterScale ends at zero.
                var emissionStep = Mathf.Lerp(1, 0, step);
                particle.scatterScale = particle.scatterScale * emissionStep;
            }

            // Approximately is used because step comes from a float division; with Steps 4 the
            // fourth call gives 1.
            if (Mathf.Approximately(1, step))
            {
                this.CancelInvoke("LerpScale");
            }
        }
    }
}
