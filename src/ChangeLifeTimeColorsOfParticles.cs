using System.Collections.Generic;
using System.Linq;
using GameLibrary.Persistence;
using ParticlePlayground;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Changes the lifetime colors of the colors and the obstacle on a level. Can be used between levels</summary>
public class ChangeLifeTimeColorsOfParticles : ActionBase
{
    #region Fields

    /// <summary>
    /// Particles that should not change their color.
    /// </summary>
    public List<PlaygroundParticlesC> ExcludedParticles;
    /// <summary>
    /// The normal Playground colors.
    /// </summary>
    [HideInInspector]
    public List<PlaygroundGradientC> LifetimeColors;
    /// <summary>
    /// Colors for Obstacle moving
    /// </summary>
    [HideInInspector]
    public List<PlaygroundGradientC> ObstacleLifetimeColors;
    /// <summary>
    /// Moving Obstacles colors.
    /// </summary>
    [HideInInspector]
    public List<PlaygroundGradientC> MovingObstacleLifetimeColors;

    /// <summary>
    /// Path of colors.
    /// </summary>
    public const string PathToLifeTimeColors = "XmlFiles/ObstacleColor{0}";
    /// <summary>
    /// Set to false if the colorpallette index should be chosen by the level.
    /// </summary>
    public bool KeepColorPalleteIndex;
    /// <summary>
    /// Color pallete index.
    /// </summary>
    public int ColorPalleteIndex = 1;
    /// <summary>
    /// Skip this action
    /// </summary>
    public bool Skip;
    #endregion

    #region Action Overrides

    /// <summary>
    /// Loads a palette from Resources and writes colorset 0 into LifetimeColors and colorset 1 into
    /// ObstacleLifetimeColors by position. It then hands those lists to every particle system in
    /// the scene.
    /// </summary>
    protected override bool Execute()
    {
        if (Skip)
        {
            return true;
        }
        if (!KeepColorPalleteIndex)
        {
            // Unless KeepColorPalleteIndex is set, the active scene's build index picks the
            // palette file, so build index 3 loads "XmlFiles/ObstacleColor3".
            ColorPalleteIndex = SceneManager.GetActiveScene().buildIndex;
        }

        var text = Resources.Load<TextAsset>(string.Format(PathToLifeTimeColors, ColorPalleteIndex));
        var palette = ClassSerializer.Deserialize<palette>(text.text);
        var index = 0;
        // Each entry needs a matching colour at the same index in the palette; if there are more
        // gradients than palette colours, the index lookup throws.
        foreach (var lifetimeColor in LifetimeColors)
        {
            lifetimeColor.gradient.colorKeys = new[]{new GradientColorKey(palette.colorset[0].color[index].Color,0),new GradientColorKey(palette.colorset[0].color[index].Color,1)};
            index++;
        }
        index = 0;
        foreach (var lifetimeColor in ObstacleLifetimeColors)
        {
            lifetimeColor.gradient.colorKeys = new[] { new GradientColorKey(palette.colorset[1].color[index].Color, 0), new GradientColorKey(palette.colorset[1].color[index].Color, 1) };
            index++;
        }

       
        

        // Systems skip this when they are in ExcludedParticles or carry the tag DoNotChangeColor,
        // matched without regard to case.
        var playgrounds = GameObject.FindObjectsOfType<PlaygroundParticlesC>().Where(x => !ExcludedParticles.Contains(x) && !string.Equals(x.tag,"DoNotChangeColor",System.StringComparison.OrdinalIgnoreCase));
        foreach (var playgroundParticlesC in playgrounds)
        {
            // Every matching system gets the same list instance, so a later edit to one entry
            // shows up on all of them.
            playgroundParticlesC.lifetimeColors = LifetimeColors;
        }

        // This runs after the general pass, so obstacle children end up with the obstacle colours.
        var obstacles=GameObject.FindGameObjectsWithTag("Obstacle");
        foreach (var obstacle in obstacles)
        {
            var particles=obstacle.GetComponentsInChildren<PlaygroundParticlesC>();
            foreach (var particle in particles)
            {
                particle.lifetimeColors=ObstacleLifetimeColors;
            }
        }
        // MovingObstacleLifetimeColors is never filled from the palette here, so moving obstacles
        // get whatever that list already holds.
        var movingObstacles = GameObject.FindGameObjectsWithTag("MovingObstacle");
        foreach (var obstacle in movingObstacles)
        {
            var particles = obstacle.GetComponentsInChildren<PlaygroundParticlesC>();
            foreach (var particle in particles)
            {
                particle.lifetimeColors = MovingObstacleLifetimeColors;
            }
        }

        return true;
    }

    #endregion
}
