using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Actions;
using ParticlePlayground;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ParticlesTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ChangeParticleTimeSlowsDownStepwiseThenResets(bool stepsBackwards)
    {
        EngineHost.Reset();
        var particles = Add<PlaygroundParticlesC>();
        var slow = Add<ChangeParticleTime>(a => { a.ValueToChange = -0.2f; a.TimesToChange = 3; a.TimeBetweenSteps = 0.5f; a.ResetAfterFinished = true; a.TimeToWaitTilLReset = 1; a.DoStepsBackwards = stepsBackwards; });

        Assert.True(slow.ExecuteAction());
        Assert.False(slow.ExecuteAction());
        EngineHost.Step();
        Assert.Equal(0.8f, particles.particleTimescale, 3);
        EngineHost.StepSeconds(1.2f);
        Assert.Equal(0.4f, particles.particleTimescale, 3);
        EngineHost.StepSeconds(1f);
        Assert.Equal(stepsBackwards ? 0.6f : 1f, particles.particleTimescale, 3);
        EngineHost.StepSeconds(1f);
        Assert.Equal(1f, particles.particleTimescale, 3);
        Assert.True(slow.ExecuteAction());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LevelPaletteColoursAllSystemsThenObstaclesSkippingExcludedOnes()
    {
        EngineHost.Reset();
        SceneManager.SetBuildScenes("Assets/Scenes/Menu.unity", "Assets/Scenes/Level1.unity");
        SceneManager.LoadScene(1);
        EngineHost.Step();
        var plain = Add<PlaygroundParticlesC>();
        var kept = Add<PlaygroundParticlesC>(tag: "DoNotChangeColor");
        var excluded = Add<PlaygroundParticlesC>();
        var obstacle = Add<Transform>(tag: "Obstacle");
        var obstacleParticles = Add<PlaygroundParticlesC>(parent: obstacle);
        var moving = Add<Transform>(tag: "MovingObstacle");
        var movingParticles = Add<PlaygroundParticlesC>(parent: moving);
        var movingColors = new List<PlaygroundGradientC> { new PlaygroundGradientC() };
        var change = Add<ChangeLifeTimeColorsOfParticles>(a =>
        {
            a.ExcludedParticles = new List<PlaygroundParticlesC> { excluded };
            a.LifetimeColors = new List<PlaygroundGradientC> { new PlaygroundGradientC(), new PlaygroundGradientC() };
            a.ObstacleLifetimeColors = new List<PlaygroundGradientC> { new PlaygroundGradientC(), new PlaygroundGradientC() };
            a.MovingObstacleLifetimeColors = movingColors;
        });

        Assert.True(change.ExecuteAction());

        Assert.Same(change.LifetimeColors, plain.lifetimeColors);
        Assert.True(new Color(0.5f, 0f, 1f) == plain.lifetimeColors[1].gradient.Evaluate(0.5f));
        Assert.Same(change.ObstacleLifetimeColors, obstacleParticles.lifetimeColors);
        Assert.True(new Color(1f, 0.25f, 0f) == obstacleParticles.lifetimeColors[0].gradient.Evaluate(0f));
        Assert.Same(movingColors, movingParticles.lifetimeColors);
        Assert.Empty(kept.lifetimeColors);
        Assert.Empty(excluded.lifetimeColors);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OutOfViewSettingsGoToAllSystemsAndTheTriggerSizeToTheUntunedOnes()
    {
        EngineHost.Reset();
        var plain = Add<PlaygroundParticlesC>();
        var ignored = Add<PlaygroundParticlesC>(tag: "IgnoreOutOfViewChange");
        var tuned = Add<PlaygroundParticlesC>(p => p.pauseCustomSettings = true);
        Add<SetAllPlaygroundOutOfView>(a => { a.StopCalculationWhenInvisible = true; a.CalculationTriggerSize = Vector3.one * 2; a.TriggerOffset = Vector3.up; a.ShowGizmo = true; }).ExecuteAction();

        Assert.All(new[] { plain, ignored, tuned }, p => Assert.True(p.pauseCalculationWhenInvisible && p.calculationTriggerTransform == p.transform && p.calculationTriggerOffset == Vector3.up && p.calculationTriggerSizeGizmo));
        Add<ChangeOutOfViewSettings>(a => a.TriggerSize = Vector3.one * 5).ExecuteAction();

        Assert.True(plain.calculationTriggerSize == Vector3.one * 5 && plain.calculationTriggerOffset == Vector3.zero && !plain.calculationTriggerSizeGizmo);
        Assert.True(ignored.calculationTriggerSize == Vector3.one * 2 && tuned.calculationTriggerSize == Vector3.one * 2);
    }

    [Fact]
    public void SceneWideSettingsFollowTheirFilters()
    {
        EngineHost.Reset();
        var wide = Add<PlaygroundParticlesC>(p => { p.lifetimeLoss = 0.5f; p.IgnoreCollisionBefore = 0.1f; p.IgnoreCollisionsAfter = 9; });
        var narrow = Add<PlaygroundParticlesC>(p => { p.IgnoreCollisionBefore = 2; p.IgnoreCollisionsAfter = 1; });
        narrow.gameObject.layer = 4;

        Add<ChangeLifeTimeLossOfParticles>().ExecuteAction();
        Add<SetParticleAllTransitionBackToSource>(a => { a.TransitionBackToSource = true; a.LayerMask = 1 << 4; }).ExecuteAction();
        Add<SetIgnoreAtBeginningAndEnd>(a => { a.MinimumIngoreCollisionsBefore = 1; a.MaximumIngoreCollisionsAfter = 3; }).ExecuteAction();

        Assert.Equal(0f, wide.lifetimeLoss);
        Assert.False(wide.transitionBackToSource);
        Assert.True(narrow.transitionBackToSource);
        Assert.Equal((1f, 3f), (wide.IgnoreCollisionBefore, wide.IgnoreCollisionsAfter));
        Assert.Equal((2f, 1f), (narrow.IgnoreCollisionBefore, narrow.IgnoreCollisionsAfter));
    }

    [Fact]
    public void ListedSystemSwitchesApplyOnExecuteAndTheOppositeOnStop()
    {
        EngineHost.Reset();
        var particles = Add<PlaygroundParticlesC>();
        var list = new List<PlaygroundParticlesC> { particles };
        var emit = Add<SetEmitParticles>(a => { a.Particles = list; a.Emit = false; });
        var loop = Add<SetParticleLoop>(a => { a.Particles = list; a.DoLoop = false; });
        var back = Add<SetTransitionbackToSource>(a => { a.Particles = particles; a.TransitionBackToSource = true; });

        emit.ExecuteAction();
        loop.ExecuteAction();
        back.ExecuteAction();
        Assert.Equal((false, false, true), (particles.emit, particles.loop, particles.transitionBackToSource));
        emit.StopAction();
        loop.StopAction();
        back.StopAction();
        Assert.Equal((true, true, false), (particles.emit, particles.loop, particles.transitionBackToSource));
    }

    [Fact]
    public void CollisionPlanesAreSwitchedForListedSystemsAllSystemsOrTheFarOnes()
    {
        EngineHost.Reset();
        var near = Add<PlaygroundParticlesC>(p => p.colliders.Add(new PlaygroundColliderC()));
        var far = Add<PlaygroundParticlesC>(p => p.colliders.Add(new PlaygroundColliderC()));
        far.transform.position = new Vector3(30, 0, 0);
        var disable = Add<DisableCollisionPlanes>(a => { a.Disable = true; a.Particles = new List<PlaygroundParticlesC> { far }; });

        disable.ExecuteAction();
        Assert.Equal((true, false), (near.colliders[0].enabled, far.colliders[0].enabled));
        disable.Particles = null;
        disable.ExecuteAction();
        Assert.False(near.colliders[0].enabled);

        var wisp = Add<Transform>();
        wisp.position = new Vector3(5, 0, 0);
        Add<PauseParticleCollisionWhenToFarAway>(a => { a.TransformForCollisionExcusion = wisp; a.MaxDistance = 10; }).ExecuteAction();
        Assert.Equal((true, false), (near.colliders[0].enabled, far.colliders[0].enabled));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Boss1AfterKillStationStopsItsSystemsAndFlashesTheColourSwitch()
    {
        EngineHost.Reset();
        var particles = Add<PlaygroundParticlesC>(p =>
        {
            p.colliders.Add(new PlaygroundColliderC());
            p.manipulators.Add(new ManipulatorObjectC { enabled = false });
            p.transitionBackToSource = p.pauseCalculationWhenInvisible = true;
        });
        var station = Add<Boss1AfterKillStation>(a => a.Particles = new List<PlaygroundParticlesC> { particles });

        station.ExecuteAction();

        Assert.False(particles.colliders[0].enabled || particles.transitionBackToSource || particles.loop || particles.pauseCalculationWhenInvisible);
        Assert.True(particles.manipulators[0].enabled);
        Assert.True(CameraFilterPack_Color_Switching.ColorSwitchingOn);
        EngineHost.StepSeconds(3.2f);
        Assert.False(CameraFilterPack_Color_Switching.ColorSwitchingOn);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ChangeManipulatorSizeResizesTheGlobalOrLocalManipulatorStepwise(bool local)
    {
        EngineHost.Reset();
        var manager = Add<PlaygroundC>(m => m.manipulators = Manipulators(), "PlaygroundManager");
        var particles = Add<PlaygroundParticlesC>(p => p.manipulators = Manipulators());
        var resize = Add<ChangeManipulatorSize>(a => { a.Particles = local ? particles : null; a.ManipulatorIndex = 1; a.NewSize = 4; a.RatioChange = 0.25f; a.DeltaTime = 0.1f; });
        EngineHost.Step();
        var manipulators = local ? particles.manipulators : manager.manipulators;
        var others = local ? manager.manipulators : particles.manipulators;

        Assert.True(resize.ExecuteAction());
        Assert.False(resize.ExecuteAction());
        EngineHost.Step();
        Assert.Equal(2.5f, manipulators[1].size);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(4f, manipulators[1].size);
        Assert.Equal((1f, 2f), (manipulators[0].size, others[1].size));
        Assert.True(resize.ExecuteAction());
    }

    [Fact]
    public void ManipulatorsArePointedAtTheGivenTransforms()
    {
        EngineHost.Reset();
        var manager = Add<PlaygroundC>(m => m.manipulators = Manipulators(), "PlaygroundManager");
        var particles = Add<PlaygroundParticlesC>(p => p.manipulators = Manipulators());
        var target = Add<Transform>();
        target.position = new Vector3(1, 2, 0);
        var player = Add<Transform>(tag: "Player");
        player.position = new Vector3(7, 0, 0);

        Add<SetGlobalManipulatorTransforms>(a => a.Transform = target).ExecuteAction();
        Assert.All(manager.manipulators, m => Assert.True(m.transform.transform == target && m.transform.position == target.position));

        var provider = Add<FindGameObjectWithTag>(f => f.Tag = "Player");
        Add<SetManipulatorTransform>(a => { a.ParticleSystemToManipulate = particles; a.GameObjectProvider = provider; a.ManipulatorIndex = 1; }).ExecuteAction();
        Assert.True(particles.manipulators[1].transform.transform == player && particles.manipulators[1].transform.position == player.position);

        var setOne = Add<SetTransformOfManipulator>(a => { a.IndexOfManipulator = 0; a.TransformToSet = player; });
        Assert.True(setOne.ExecuteAction());
        Assert.True(manager.manipulators[0].transform.transform == player);
        setOne.IndexOfManipulator = 2;
        Assert.False(setOne.ExecuteAction());
        Assert.Single(EngineHost.Errors);
    }

    [Fact]
    public void SetParticleScaleScalesAtOnceOrStepwiseWhileTheScatterShrinks()
    {
        EngineHost.Reset();
        var atOnce = Add<PlaygroundParticlesC>();
        var stepwise = Add<PlaygroundParticlesC>();
        Add<SetParticleScale>(a => { a.Scale = 3; a.Particles = new List<PlaygroundParticlesC> { atOnce }; }).ExecuteAction();
        Assert.Equal(3f, atOnce.scale);

        Add<SetParticleScale>(a => { a.Scale = 3; a.Particles = new List<PlaygroundParticlesC> { stepwise }; a.Lerp = true; a.Time = 1; a.Steps = 4; }).ExecuteAction();
        EngineHost.Step();
        Assert.Equal(1.5f, stepwise.scale);
        Assert.True(stepwise.scatterScale == Vector3.one * 0.75f);
        EngineHost.StepSeconds(1f);
        Assert.Equal(3f, stepwise.scale);
        Assert.True(stepwise.scatterScale == Vector3.zero);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MaskingPercentageStepsToItsTargetFallsBackWhenInterruptedOrToggles()
    {
        EngineHost.Reset();
        var mask = Add<ParticleMaskingPercentage>();
        var lerp = Add<SetMaskingPercentage>(a => { a.MaskingPercentage = mask; a.TotalTime = 1; a.NumberOfTimesToLerp = 4; a.TargetPercantage = 100; a.SetFallbacks = true; a.MaskingPercentageFallbackValue = 20; });

        lerp.ExecuteAction();
        EngineHost.Step();
        Assert.Equal(25f, mask.maskingPercentage);
        lerp.ExecuteAction();
        Assert.Equal(20f, mask.maskingPercentage);
        EngineHost.Step();
        Assert.Equal(40f, mask.maskingPercentage);
        EngineHost.StepSeconds(1f);
        Assert.Equal(100f, mask.maskingPercentage);

        var toggle = Add<SetMaskingPercentage>(a => { a.MaskingPercentage = mask; a.AlternateBetweenFallbackAndValue = true; a.TargetPercantage = 100; a.MaskingPercentageFallbackValue = 10; });
        toggle.ExecuteAction();
        Assert.Equal(10f, mask.maskingPercentage);
        toggle.ExecuteAction();
        Assert.Equal(100f, mask.maskingPercentage);
    }

    [Fact]
    public void ParticleCollisionsOfSubscribedSystemsFireOnCollisionTriggers()
    {
        EngineHost.Reset();
        var enemy = Add<Transform>();
        var active = Add<PlaygroundParticlesC>(parent: enemy);
        var hidden = Add<PlaygroundParticlesC>(parent: enemy);
        hidden.gameObject.SetActive(false);
        var unsubscribed = Add<PlaygroundParticlesC>();
        var subscribe = enemy.gameObject.AddComponent<SubscribeToParticlePlaygroundManager>();
        var health = Add<Health>(h => h.MaxLife = 10);
        var damage = Add<DealDamage>(d => { d.Amount = 1; d.Health = health; });
        Add<OnCollision>(t => t.ActionsToExecute = new List<ActionBase> { damage });
        Add<OnCollision>(t => { t.ActionsToExecute = new List<ActionBase> { damage }; t.ExcludeParticleCollision = true; });
        EngineHost.Step();

        subscribe.ExecuteAction();
        subscribe.ExecuteAction();
        active.HostCollide(new PlaygroundEventParticle());
        hidden.HostCollide(new PlaygroundEventParticle());
        unsubscribed.HostCollide(new PlaygroundEventParticle());

        Assert.Equal(9f, health.CurrentLife);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SetEnabledCameraFilterSwitchesTheNamedFilterOfTheMainCamera()
    {
        EngineHost.Reset();
        var camera = Add<Camera>(tag: "MainCamera");
        var filter = camera.gameObject.AddComponent<CameraFilterPack_Color_Switching>();
        var action = Add<SetEnabledCameraFilter>(a => { a.FilterName = "Color_Switching"; a.EnableValue = false; });

        action.ExecuteAction();
        Assert.False(filter.enabled);
        action.StopAction();
        Assert.True(filter.enabled);
    }

    [Fact]
    public void LerpParticleColorsTintsAtDeltaTimeAndGoesBackAtInvertDeltaTime()
    {
        EngineHost.Reset();
        var particles = Add<PlaygroundParticlesC>(p => p.lifetimeColors.Add(new PlaygroundGradientC()));
        var lerp = Add<LerpParticleColors>(a => { a.ParticleSystem = particles; a.ColorToLerpTo = Color.black; a.DeltaTime = 1; a.InvertDeltaTime = 0.1f; a.LerpDelta = 0.25f; a.InvertLerpDelta = 0.25f; a.MaxLerp = 0.5f; });
        EngineHost.Step(3);
        Func<float> red = () => particles.lifetimeColors[0].gradient.Evaluate(0).r;

        lerp.ExecuteAction();
        EngineHost.Step();
        Assert.Equal(0.75f, red(), 3);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(0.75f, red(), 3);
        EngineHost.StepSeconds(0.6f);
        Assert.Equal(0.5f, red(), 3);
        lerp.StopAction();
        EngineHost.Step();
        Assert.Equal(0.75f, red(), 3);
        EngineHost.StepSeconds(0.3f);
        Assert.Equal(1f, red(), 3);
    }

    private static List<ManipulatorObjectC> Manipulators() => new List<ManipulatorObjectC> { new ManipulatorObjectC { size = 1 }, new ManipulatorObjectC { size = 2 } };

    /// <summary>Builds an object inactive with the component, sets its fields as a scene would, then activates it.</summary>
    private static T Add<T>(Action<T> setup = null, string tag = "Untagged", Transform parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name) { tag = tag };
        go.SetActive(false);
        go.transform.SetParent(parent);
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }
}
