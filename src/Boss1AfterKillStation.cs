/*
 * After the kill, each listed particle system has its colliders disabled, looping and return to
 * source turned off, its first manipulator enabled and calculation kept running while invisible.
 * The static color-switching camera filter is turned on and scheduled to turn off after 3.15
 * seconds.
 */
using GameLibrary;
using UnityEngine;
using System.Linq;
using ParticlePlayground;
using System.Collections.Generic;

public class Boss1AfterKillStation : ActionBase
{
    public List<PlaygroundParticlesC> Particles;

    protected override bool Execute()
	{
        if(Particles != null && Particles.Any())
        {
            foreach(var particle in Particles)
            {
                // Deactivate all Colliders
                for(int i = 0; i< particle.colliders.Count; i++)
                {
                    particle.colliders[i].enabled = false;
                    particle.transitionBackToSource = false;
                    particle.loop = false;
                    particle.manipulators.FirstOrDefault().enabled = true;
                    particle.pauseCalculationWhenInvisible = false;
                    
                    CameraFilterPack_Color_Switching.ColorSwitchingOn = true;

                    Invoke("UndoColorSwitch", 3.15f);
                }
            }
        }

		return true;
	}

    private void UndoColorSwitch()
    {
        CameraFilterPack_Color_Switching.ColorSwitchingOn = false;
    }

    public void OnDestroy()
    {
        // The filter flag is static, so it is also cleared here in case the object is destroyed
        // before the scheduled call.
        CameraFilterPack_Color_Switching.ColorSwitchingOn = false;
    }
}
