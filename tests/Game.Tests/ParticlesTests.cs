/*
 * Tests the particle-system actions against the EngineHost engine double. Each test resets the
 * host, builds its scene objects with Add, runs ExecuteAction or StopAction, and moves simulated
 * time with Step or StepSeconds before asserting on the particle fields. The stepwise actions are
 * driven by host time, so their values can only be checked after the matching StepSeconds call.
 * Add builds each object inactive and applies the setup before activating it, so a component's
 * fields are already set when the host enables it.
 */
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
    public void ParticleTimeSlowsStepwiseThenResets(bool stepsBackwards)
    {
        // Each test starts with EngineHost.Reset so that objects, static flags and logged errors
        // from an earlier test are gone.
        EngineHost.Reset();
        var p = Add<PlaygroundParticlesC>();
        var excluded = Add<PlaygroundParticlesC>();
        // Three steps of -0.2 should take the timescale from 1 down to 1 - 3 × 0.2 = 0.4, with 0.5
        // seconds between steps and a 1 second wait before the reset. The system in
        // excludedSystems must keep its timescale.
        var slow = Add<ChangeParticleTime>(a => { a.excludedSystems = L(excluded); a.ValueToChange = -0.2f; a.TimesToChange = 3; a.TimeBetweenSteps = 0.5f; a.ResetAfterFinished = true; a.TimeToWaitTilLReset = 1; a.DoStepsBackwards = stepsBackwards; });

        Assert.True(slow.ExecuteAction());
        // A second call while the steps are still running returns false and starts nothing new.
        Assert.False(slow.ExecuteAction());
        EngineHost.StepSeconds(1.2f);
        Assert.Equal(0.4f, p.particleTimescale, 3);
        Assert.Equal(1f, excluded.particleTimescale);
        EngineHost.StepSeconds(1f);
        // One second later, stepping backwards has undone one step (0.4 + 0.2 = 0.6), while the
        // plain reset has already gone straight back to 1.
        Assert.Equal(stepsBackwards ? 0.6f : 1f, p.particleTimescale, 3);
        EngineHost.StepSeconds(1f);
        Assert.Equal(1f, p.particleTimescale, 3);
        // Once the reset is done, the action can be started again.
        Assert.True(slow.ExecuteAction());
    }

    [Fact]
    public void LevelPaletteColoursAllSystemsThenObstaclesSkippingExcludedOnes()
    {
        EngineHost.Reset();
        // The loaded scene supplies the level's colour palette. The Step lets the load finish
        // before any particle systems are added.
        SceneManager.LoadScene("Level1");
        EngineHost.Step();
        var plain = Add<PlaygroundParticlesC>();
        var kept = Add<PlaygroundParticlesC>(tag: "DoNotChangeColor");
        var excluded = Add<PlaygroundParticlesC>();
        // Obstacle and moving-obstacle systems are recognised by the tag on their parent, so the
        // tag goes on a parent Transform and not on the system itself.
        var obstacle = Add<PlaygroundParticlesC>(parent: Add<Transform>(tag: "Obstacle"));
        var moving = Add<PlaygroundParticlesC>(parent: Add<Transform>(tag: "MovingObstacle"));
        var movingColors = new List<PlaygroundGradientC>();
        var change = Add<ChangeLifeTimeColorsOfParticles>(a =>
        {
            a.ExcludedParticles = L(excluded);
            a.LifetimeColors = new List<PlaygroundGradientC> { new PlaygroundGradientC(), new PlaygroundGradientC() };
            a.ObstacleLifetimeColors = new List<PlaygroundGradientC> { new PlaygroundGradientC() };
            // An empty list is enough for the moving-obstacle case, because the assertion only
            // checks that this same list instance is assigned.
            a.MovingObstacleLifetimeColors = movingColors;
        });

        change.ExecuteAction();

        Assert.Same(change.LifetimeColors, plain.lifetimeColors);
        // The list is assigned by reference, and its gradients are then filled from the level
        // palette. Only the resulting colours are checked here.
        Assert.True(new Color(0.25f, 0.75f, 1f) == plain.lifetimeColors[1].gradient.Evaluate(0.5f));
        Assert.Same(change.ObstacleLifetimeColors, obstacle.lifetimeColors);
        Assert.True(new Color(1f, 0f, 0.25f) == obstacle.lifetimeColors[0].gradient.Evaluate(0f));
        Assert.Same(movingColors, moving.lifetimeColors);
        // A system tagged DoNotChangeColor, and one named in ExcludedParticles, both keep their
        // empty colour list.
        Assert.Empty(kept.lifetimeColors);
        Assert.Empty(excluded.lifetimeColors);
    }

    [Fact]
    public void SceneWideSettingsFollowTheirFilters()
    {
        EngineHost.Reset();
        // The values are chosen to fall outside the clamp range of 1 to 3 set below: 0.1 is raised
        // to 1 and 9 is lowered to 3.
        var wide = Add<PlaygroundParticlesC>(p => { p.lifetimeLoss = 0.5f; p.IgnoreCollisionBefore = 0.1f; p.IgnoreCollisionsAfter = 9; });
        // These values already lie between 1 and 3, so they stay as they are. Layer 4 is the only
        // layer in the mask 1 << 4 used below.
        var narrow = Add<PlaygroundParticlesC>(p => { p.IgnoreCollisionBefore = 2; p.IgnoreCollisionsAfter = 1; p.gameObject.layer = 4; });
        // pauseCustomSettings marks a system that ChangeOutOfViewSettings must leave alone.
        var tuned = Add<PlaygroundParticlesC>(p => p.pauseCustomSettings = true);
        var ignored = Add<PlaygroundParticlesC>(tag: "IgnoreOutOfViewChange");

        Add<ChangeLifeTimeLossOfParticles>().ExecuteAction();
        Add<SetParticleAllTransitionBackToSource>(a => { a.TransitionBackToSource = true; a.LayerMask = 1 << 4; }).ExecuteAction();
        Add<SetIgnoreAtBeginningAndEnd>(a => { a.MinimumIngoreCollisionsBefore = 1; a.MaximumIngoreCollisionsAfter = 3; }).ExecuteAction();
        // Applies the out-of-view settings first, so the two skipped systems can be told apart by
        // what ChangeOutOfViewSettings leaves unchanged.
        Add<SetAllPlaygroundOutOfView>(a => { a.StopCalculationWhenInvisible = true; a.CalculationTriggerSize = Vector3.one; a.TriggerOffset = Vector3.up; }).ExecuteAction();
        Add<ChangeOutOfViewSettings>(a => a.TriggerSize = Vector3.one * 5).ExecuteAction();

        // Lifetime loss drops to 0 everywhere. transitionBackToSource turns on only for the
        // layer-4 system.
        Assert.Equal((0f, false, true), (wide.lifetimeLoss, wide.transitionBackToSource, narrow.transitionBackToSource));
        Assert.Equal((1f, 3f, 2f, 1f), (wide.IgnoreCollisionBefore, wide.IgnoreCollisionsAfter, narrow.IgnoreCollisionBefore, narrow.IgnoreCollisionsAfter));
        Assert.True(wide.pauseCalculationWhenInvisible && wide.calculationTriggerTransform == wide.transform);
        // ChangeOutOfViewSettings resizes the trigger to 5 and puts the offset back to zero on
        // systems it is allowed to touch.
        Assert.True(wide.calculationTriggerSize == Vector3.one * 5 && wide.calculationTriggerOffset == Vector3.zero);
        // The tuned system keeps the size from SetAllPlaygroundOutOfView, and the
        // IgnoreOutOfViewChange-tagged system keeps its upward offset.
        Assert.True(tuned.calculationTriggerSize == Vector3.one && ignored.calculationTriggerOffset == Vector3.up);
    }

    [Fact]
    public void ListedSwitchesApplyOnExecuteAndTheOppositeOnStop()
    {
        EngineHost.Reset();
        var p = Add<PlaygroundParticlesC>();
        var list = L(p);
        // Two of the actions take a list of systems and one takes a single system. The test checks
        // that every one of them turns its switch one way on execute and the opposite way on stop.
        var actions = new ActionBase[]
        {
            Add<SetEmitParticles>(a => a.Particles = list),
            Add<SetParticleLoop>(a => a.Particles = list),
            Add<SetTransitionbackToSource>(a => { a.Particles = p; a.TransitionBackToSource = true; })
        };

        Array.ForEach(actions, a => a.ExecuteAction());
        Assert.Equal((false, false, true), (p.emit, p.loop, p.transitionBackToSource));
        Array.ForEach(actions, a => a.StopAction());
        Assert.Equal((true, true, false), (p.emit, p.loop, p.transitionBackToSource));
    }

    [Fact]
    public void CollisionPlanesSwitchForListedSystemsAllSystemsOrTheFarOnes()
    {
        EngineHost.Reset();
        var near = Add<PlaygroundParticlesC>(p => p.colliders.Add(new PlaygroundColliderC()));
        var far = Add<PlaygroundParticlesC>(p => { p.colliders.Add(new PlaygroundColliderC()); p.transform.position = Vector3.right * 30; });
        // Only the system listed in Particles is switched.
        var disable = Add<DisableCollisionPlanes>(a => { a.Disable = true; a.Particles = L(far); });

        disable.ExecuteAction();
        Assert.Equal((true, false), (near.colliders[0].enabled, far.colliders[0].enabled));
        // With no list given, the action applies to every system in the scene.
        disable.Particles = null;
        disable.ExecuteAction();
        Assert.False(near.colliders[0].enabled);
        var wisp = Add<Transform>(t => t.position = Vector3.right * 5);
        // The near system sits at the origin, 5 units from the wisp, which is inside MaxDistance
        // 10, so its planes are enabled. The far system is 25 units away, so its planes are
        // disabled.
        Add<PauseParticleCollisionWhenToFarAway>(a => { a.TransformForCollisionExcusion = wisp; a.MaxDistance = 10; }).ExecuteAction();
        Assert.Equal((true, false), (near.colliders[0].enabled, far.colliders[0].enabled));
    }

    [Fact]
    public void CameraFiltersSwitchByNameAndBoss1AfterKillStationFlashesTheColourSwitch()
    {
        EngineHost.Reset();
        var p = Add<PlaygroundParticlesC>(s =>
        {
            s.colliders.Add(new PlaygroundColliderC());
            s.manipulators.Add(new ManipulatorObjectC { enabled = false });
            // Each switch starts in the opposite state to the one the action should leave it in,
            // so every assertion below shows a real change.
            s.transitionBackToSource = s.pauseCalculationWhenInvisible = true;
        });

        Add<Boss1AfterKillStation>(a => a.Particles = L(p)).ExecuteAction();

        Assert.False(p.colliders[0].enabled || p.transitionBackToSource || p.loop || p.pauseCalculationWhenInvisible);
        Assert.True(p.manipulators[0].enabled && CameraFilterPack_Color_Switching.ColorSwitchingOn);
        // The colour switching is expected to switch itself off again within 3.2 seconds.
        EngineHost.StepSeconds(3.2f);
        Assert.False(CameraFilterPack_Color_Switching.ColorSwitchingOn);
        // The filter is placed on a camera tagged MainCamera, and the action finds it there by its
        // FilterName.
        var filter = Add<Camera>(tag: "MainCamera").gameObject.AddComponent<CameraFilterPack_Color_Switching>();
        var action = Add<SetEnabledCameraFilter>(a => a.FilterName = "Color_Switching");
        action.ExecuteAction();
        Assert.False(filter.enabled);
        action.StopAction();
        Assert.True(filter.enabled);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ManipulatorSizeStepsToTheNewSizeOfTheGlobalOrLocalManipulator(bool local)
    {
        EngineHost.Reset();
        // Index 1 of both lists has size 2, the value the resize starts from. The object is named
        // PlaygroundManager.
        var manager = Add<PlaygroundC>(m => m.manipulators = Manipulators(), "PlaygroundManager");
        var particles = Add<PlaygroundParticlesC>(p => p.manipulators = Manipulators());
        // With no Particles set, the action resizes the manager's manipulator at index 1;
        // otherwise it resizes the listed system's manipulator.
        var resize = Add<ChangeManipulatorSize>(a => { a.Particles = local ? particles : null; a.ManipulatorIndex = 1; a.NewSize = 4; a.RatioChange = 0.25f; a.DeltaTime = 0.1f; });
        EngineHost.Step();
        var changed = (local ? particles.manipulators : manager.manipulators)[1];
        var other = (local ? manager.manipulators : particles.manipulators)[1];

        Assert.True(resize.ExecuteAction());
        Assert.False(resize.ExecuteAction());
        EngineHost.Step();
        // The first step covers RatioChange of the remaining gap: 2 + (4 − 2) × 0.25 = 2.5.
        Assert.Equal(2.5f, changed.size);
        EngineHost.StepSeconds(0.5f);
        // After half a second the size has reached 4, and the manipulator in the other list is
        // still 2.
        Assert.Equal((4f, 2f), (changed.size, other.size));
        Assert.True(resize.ExecuteAction());
    }

    [Fact]
    public void ManipulatorsArePointedAtTheGivenTransforms()
    {
        EngineHost.Reset();
        var manager = Add<PlaygroundC>(m => m.manipulators = Manipulators(), "PlaygroundManager");
        var particles = Add<PlaygroundParticlesC>(p => p.manipulators = Manipulators());
        var target = Add<Transform>(t => t.position = Vector3.up);
        // The Player tag is how FindGameObjectWithTag finds this transform in the step below.
        var player = Add<Transform>(t => t.position = Vector3.right, "Player");

        // Every global manipulator on the manager is pointed at the target and takes its position.
        Add<SetGlobalManipulatorTransforms>(a => a.Transform = target).ExecuteAction();
        Assert.All(manager.manipulators, m => Assert.True(m.transform.transform == target && m.transform.position == Vector3.up));
        var provider = Add<FindGameObjectWithTag>(f => f.Tag = "Player");
        Add<SetManipulatorTransform>(a => { a.ParticleSystemToManipulate = particles; a.GameObjectProvider = provider; a.ManipulatorIndex = 1; }).ExecuteAction();
        Assert.True(particles.manipulators[1].transform.transform == player && particles.manipulators[1].transform.position == Vector3.right);
        var setOne = Add<SetTransformOfManipulator>(a => a.TransformToSet = player);
        // With the index left at its default, the manager's first manipulator is the one set.
        Assert.True(setOne.ExecuteAction());
        Assert.True(manager.manipulators[0].transform.transform == player);
        setOne.IndexOfManipulator = 2;
        // Index 2 is out of range for the two-element list, so the call returns false and logs
        // exactly one error.
        Assert.False(setOne.ExecuteAction());
        Assert.Single(EngineHost.Errors);
    }

    [Fact]
    public void ParticleScaleIsSetAtOnceOrStepwiseWhileTheScatterShrinks()
    {
        EngineHost.Reset();
        var atOnce = Add<PlaygroundParticlesC>();
        var stepwise = Add<PlaygroundParticlesC>();
        Add<SetParticleScale>(a => { a.Scale = 3; a.Particles = L(atOnce); }).ExecuteAction();
        Assert.Equal(3f, atOnce.scale);

        Add<SetParticleScale>(a => { a.Scale = 3; a.Particles = L(stepwise); a.Lerp = true; a.Time = 1; a.Steps = 4; }).ExecuteAction();
        EngineHost.Step();
        // With Steps 4, one step raises the scale from 1 to 1 + (3 − 1) / 4 = 1.5 and shrinks the
        // scatter by a quarter, from 1 to 0.75.
        Assert.True(stepwise.scale == 1.5f && stepwise.scatterScale == Vector3.one * 0.75f);
        EngineHost.StepSeconds(1f);
        Assert.True(stepwise.scale == 3f && stepwise.scatterScale == Vector3.zero);
    }

    [Fact]
    public void MaskingStepsToItsTargetFallsBackWhenInterruptedOrToggles()
    {
        EngineHost.Reset();
        var mask = Add<ParticleMaskingPercentage>();
        // Four steps over one second from 0 to 100 gives 25 per step. The fallback value is 20.
        var lerp = Add<SetMaskingPercentage>(a => { a.MaskingPercentage = mask; a.TotalTime = 1; a.NumberOfTimesToLerp = 4; a.TargetPercantage = 100; a.SetFallbacks = true; a.MaskingPercentageFallbackValue = 20; });

        lerp.ExecuteAction();
        EngineHost.Step();
        Assert.Equal(25f, mask.maskingPercentage);
        // Running the action again while it is still stepping first drops the value to the
        // fallback, 20.
        lerp.ExecuteAction();
        Assert.Equal(20f, mask.maskingPercentage);
        EngineHost.Step();
        // Stepping then restarts from the fallback: 20 + (100 − 20) / 4 = 40.
        Assert.Equal(40f, mask.maskingPercentage);
        EngineHost.StepSeconds(1f);
        Assert.Equal(100f, mask.maskingPercentage);
        // In toggle mode each execute switches between the fallback and the target, beginning with
        // the fallback.
        var toggle = Add<SetMaskingPercentage>(a => { a.MaskingPercentage = mask; a.AlternateBetweenFallbackAndValue = true; a.TargetPercantage = 100; a.MaskingPercentageFallbackValue = 10; });
        toggle.ExecuteAction();
        Assert.Equal(10f, mask.maskingPercentage);
        toggle.ExecuteAction();
        Assert.Equal(100f, mask.maskingPercentage);
    }

    [Fact]
    public void CollisionsOfSubscribedSystemsFireOnCollisionTriggers()
    {
        EngineHost.Reset();
        var enemy = Add<Transform>();
        var active = Add<PlaygroundParticlesC>(parent: enemy);
        var hidden = Add<PlaygroundParticlesC>(parent: enemy);
        // An inactive child system must not report collisions, even though it sits under the
        // subscribed enemy.
        hidden.gameObject.SetActive(false);
        var other = Add<PlaygroundParticlesC>();
        var subscribe = enemy.gameObject.AddComponent<SubscribeToParticlePlaygroundManager>();
        var health = Add<Health>(h => h.MaxLife = 10);
        var damage = new List<ActionBase> { Add<DealDamage>(d => { d.Amount = 1; d.Health = health; }) };
        var trigger = Add<OnCollision>(t => t.ActionsToExecute = damage);
        // This trigger ignores particle collisions, so it must never deal damage.
        Add<OnCollision>(t => { t.ActionsToExecute = damage; t.ExcludeParticleCollision = true; });
        EngineHost.Step();

        subscribe.ExecuteAction();
        // Subscribing twice must not make one collision count twice.
        subscribe.ExecuteAction();
        foreach (var p in new[] { active, hidden, other })
        {
            p.HostCollide(new PlaygroundEventParticle());
        }

        // Once the listening trigger is destroyed, further collisions must not reach it.
        UnityEngine.Object.Destroy(trigger.gameObject);
        EngineHost.Step();
        active.HostCollide(new PlaygroundEventParticle());
        // Only one hit of 1 lands in total: the active subscribed system's first collision, which
        // takes health from 10 to 9.
        Assert.Equal(9f, health.CurrentLife);
    }

    [Fact]
    public void LerpColorsTintsAtDeltaTimeAndGoesBackAtInvertDeltaTime()
    {
        EngineHost.Reset();
        var p = Add<PlaygroundParticlesC>(s => s.lifetimeColors.Add(new PlaygroundGradientC()));
        // An all-white gradient gives a red channel of 1 to start from.
        p.lifetimeColors[0].gradient.SetKeys(new[] { 0f, 0.5f, 1f }.Select(t => new GradientColorKey(Color.white, t)).ToArray(), p.lifetimeColors[0].gradient.alphaKeys);
        var lerp = Add<LerpParticleColors>(a => { a.ParticleSystem = p; a.ColorToLerpTo = Color.black; a.DeltaTime = 1; a.InvertDeltaTime = 0.1f; a.LerpDelta = a.InvertLerpDelta = 0.25f; a.MaxLerp = 0.5f; });
        EngineHost.Step(3);
        Func<float> red = () => p.lifetimeColors[0].gradient.Evaluate(0).r;

        lerp.ExecuteAction();
        EngineHost.StepSeconds(0.5f);
        // One step of LerpDelta 0.25 toward black takes red from 1 to 0.75.
        Assert.Equal(0.75f, red(), 3);
        EngineHost.StepSeconds(0.6f);
        // A second step would bring it to 0.5, and MaxLerp 0.5 holds it there.
        Assert.Equal(0.5f, red(), 3);
        lerp.StopAction();
        EngineHost.Step();
        // Stopping steps back by InvertLerpDelta every InvertDeltaTime of 0.1: 0.5 goes to 0.75
        // and then back up to 1.
        Assert.Equal(0.75f, red(), 3);
        EngineHost.StepSeconds(0.3f);
        Assert.Equal(1f, red(), 3);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Wraps the given systems in a new list for the actions' list fields.
    /// </summary>
    private static List<PlaygroundParticlesC> L(params PlaygroundParticlesC[] p) => new List<PlaygroundParticlesC>(p);

    /// <summary>
    /// Two manipulators of sizes 1 and 2. Tests that use index 1 start from size 2.
    /// </summary>
    private static List<ManipulatorObjectC> Manipulators() => new List<ManipulatorObjectC> { new ManipulatorObjectC { size = 1 }, new ManipulatorObjectC { size = 2 } };

    /// <summary>Builds an object inactive with the component, sets its fields as a scene would, then activates it.</summary>
    private static T Add<T>(Action<T> setup = null, string tag = "Untagged", Transform parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name) { tag = tag };
        go.SetActive(false);
        go.transform.SetParent(parent);
        // Every GameObject already has a Transform, so GetComponent returns it instead of adding a
        // second one.
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        setup?.Invoke(component);
        // Activation comes last, so the component only wakes up after setup has filled its fields.
        go.SetActive(true);
        return component;
    }
}
