/*
 * Tests camera, tween and audio actions against the engine host. Each test resets the host and
 * builds objects inactive through Obj, configuring components through Add before activating them.
 * It then drives time with Step, counting frames, or StepSeconds, and checks transforms, camera
 * size, tween state and audio source fields. Tweens made by Anim are linear and not auto-killed,
 * so positions follow elapsed time and controls still act on a finished tween. In the
 * frame-counted tests, 5 frames move a 6-unit, 1-second tween by 0.5, which fits 1/60 s per frame.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Assets.Actions;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class CameraTweenAudioTests
{
    /// <summary>
    /// Creates the object inactive at x, so the components added next are configured before any
    /// start-up runs.
    /// </summary>
    private static GameObject Obj(string name, float x = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        go.transform.position = new Vector3(x, 0, 0);
        return go;
    }

    private static T Add<T>(GameObject go, Action<T> set) where T : Component
    {
        var component = go.AddComponent<T>();
        set(component);
        return component;
    }

    private static DOTweenAnimation Anim(GameObject go, string id, Vector3 end, float duration = 1, DOTweenAnimationType type = DOTweenAnimationType.Move)
    {
        // Linear easing makes position proportional to elapsed time, and with autoKill off the
        // tween stays alive after it ends, so later controls can still act on it.
        return Add<DOTweenAnimation>(go, a => { a.id = id; a.endValueV3 = end; a.duration = duration; a.animationType = type; a.easeType = Ease.Linear; a.autoKill = false; });
    }

    private static void Near(float x, float y, Vector3 actual)
    {
        // Compares only x and y, within 0.001; z is taken from actual.
        Assert.True((new Vector3(x, y, actual.z) - actual).magnitude < 1e-3f, "was " + actual);
    }

    [Fact]
    public void CameraTargetsRailsAndShakesReachTheRig()
    {
        EngineHost.Reset();
        // ShakeCamera reports success even while no camera rig exists yet.
        Assert.True(new GameObject("Shaker").AddComponent<ShakeCamera>().ExecuteAction());
        var rig = Obj("Rig");
        var camera = rig.AddComponent<ProCamera2D>();
        var rails = rig.AddComponent<ProCamera2DRails>();
        var shaker = rig.AddComponent<ProCamera2DShake>();
        rig.SetActive(true);
        Obj("Player", 0, "Player").SetActive(true);
        var boss = Obj("Boss").transform;
        var actions = Obj("Actions");
        // Set up now but executed last, after the Boss target.
        var byTag = Add<AddCameraTarget>(actions, a => a.GameObjectTag = "Player");
        Add<AddCameraTarget>(actions, a => a.TargetForCamera = boss).ExecuteAction();
        Add<CameraAddRailsTarget>(actions, a => a.RailsTarget = boss).ExecuteAction();
        Add<ShakeCamera>(actions, a => a.Duration = 0.5f).ExecuteAction();

        byTag.ExecuteAction();
        // Targets appear in the order the actions ran: Boss, then the Player found by its tag.
        Assert.Equal(new[] { "Boss", "Player" }, camera.CameraTargets.ConvertAll(t => t.TargetTransform.name));
        Assert.Same(boss, rails.CameraTargets[0].TargetTransform);
        Assert.Equal(0.5f, shaker.LastShakeDuration);
        byTag.StopAction();

        // StopAction removes only the target that this action added.
        Assert.Equal(new[] { "Boss" }, camera.CameraTargets.ConvertAll(t => t.TargetTransform.name));
    }

    [Fact]
    public void MainCameraActionsZoomStepwisePlaceAtTheBorderAndSetTheCanvas()
    {
        EngineHost.Reset();
        var camera = Add<Camera>(Obj("Main Camera", 0, "MainCamera"), c => c.transform.position = new Vector3(0, 0, -10));
        camera.gameObject.SetActive(true);
        var go = Obj("Hud");
        go.transform.position = new Vector3(0, 0, 3);
        var zoom = Add<ChangeCameraOrthographicSize>(go, z => { z.LerpToSize = 10; z.DeltaLerp = 0.25f; z.CameraLerpDeltaTime = 0.1f; });
        var border = Add<PositionCameraBorder>(go, b => { b.PlaceLeft = true; b.XOffset = 1; b.YOffset = 2; });
        var canvas = go.AddComponent<Canvas>();
        go.SetActive(true);

        Add<SetMainCameraOnCanvas>(go, s => s.Canvas = canvas).ExecuteAction();
        Assert.Same(camera, canvas.worldCamera);
        border.ExecuteAction();
        // Half width 80/9 at size 5 and 16:9; 10 of 1920 pixels in.
        Near(-80f / 9 + 80f / 9 / 96 + 1, -3, go.transform.position);
        border.PlaceLeft = false;
        border.ExecuteAction();
        // On the right the inset is subtracted, but XOffset is still added rather than mirrored.
        Near(80f / 9 - 80f / 9 / 96 + 1, -3, go.transform.position);
        zoom.ExecuteAction();
        EngineHost.StepSeconds(0.15f);
        // 7.5 fits two steps of 0.25 × (10 − 5) = 1.25 from the start size 5: one step at once and
        // one after CameraLerpDeltaTime 0.1 s.
        Assert.Equal(7.5f, camera.orthographicSize, 3);
        EngineHost.StepSeconds(1);
        Assert.Equal(10, camera.orthographicSize, 3);
        // StopAction heads back to the starting size 5; 8.75 after 0.05 s is one step of 1.25 down
        // from 10, taken at once.
        zoom.StopAction();
        EngineHost.StepSeconds(0.05f);
        Assert.Equal(8.75f, camera.orthographicSize, 3);
        EngineHost.StepSeconds(1);

        Assert.Equal(5, camera.orthographicSize, 3);
    }

    [Fact]
    public void DOTweenActionRunsEveryControlOnTheAnimation()
    {
        EngineHost.Reset();
        var go = Obj("Door");
        var animation = Anim(go, "open", new Vector3(6, 0, 0));
        var action = Add<DOTweenAction>(go, a => a.Animation = animation);
        go.SetActive(true);
        // Sets the control, runs it, advances 5 frames and checks x; while playing, 5 frames move
        // the 6-unit, 1-second tween by 0.5.
        bool Do(DOTweenActions a, float x)
        {
            action.Action = a;
            bool result = action.ExecuteAction();
            EngineHost.Step(5);
            Assert.Equal(x, go.transform.position.x, 3);
            return result;
        }

        EngineHost.Step(5);
        // Pause holds 0.5. The first TooglePause resumes (1) and the second pauses again (1). Play
        // resumes (1.5), PlayBackwards goes back (1), and Restart starts over from 0 (0.5).
        Do(DOTweenActions.Pause, 0.5f);
        Do(DOTweenActions.TooglePause, 1);
        Do(DOTweenActions.TooglePause, 1);
        Do(DOTweenActions.Play, 1.5f);
        Do(DOTweenActions.PlayBackwards, 1);
        Do(DOTweenActions.Restart, 0.5f);
        // Paused directly on the tween so that PlayNext has something to resume; it reports true
        // and moves on to 1.
        animation.tween.Pause();
        Assert.True(Do(DOTweenActions.PlayNext, 1));
        animation.endValueV3 = new Vector3(0, 6, 0);
        // Rebuilt from the rewound start, so the new end value applies.
        Assert.True(Do(DOTweenActions.RealRestart, 0));
        Near(0, 0.5f, go.transform.position);
        Do(DOTweenActions.Stop, 0);

        // Stop kills the tween and leaves the object where it was, at (0, 0.5).
        Assert.False(animation.tween.IsActive());
        Near(0, 0.5f, go.transform.position);
        Assert.True(animation.IsSameOrSubclassOf<MonoBehaviour>());
    }

    [Fact]
    public void DoTweenAnimationManagerRunsTheInfosInOrderWithDelaysAndLoops()
    {
        EngineHost.Reset();
        var go = Obj("Gate");
        // Runs 0.2 s from 0 to 1 and is not auto-played, so only the manager's infos start it.
        Anim(go, "a", new Vector3(1, 0, 0), 0.2f).autoPlay = false;
        go.AddComponent<DoTweenAnimationManager>().AnimationInfos = new List<TweenInformation>
        {
            new TweenInformation { AnimationId = "a", Action = DOTweenActions.Restart },
            new TweenInformation { AnimationId = "a", Action = DOTweenActions.Restart, Delay = 0.3f },
        };
        go.SetActive(true);

        // The second info (past the one animation) waits its delay.
        EngineHost.StepSeconds(0.4f);
        // The first restart ran from 0 to 1 in 0.2 s and has been holding at 1.
        Assert.Equal(1, go.transform.position.x, 3);
        EngineHost.StepSeconds(0.2f);
        // The second restart begins 0.3 s after the first ends, at about 0.5 s, so at 0.6 s it is
        // 0.1 s in and x is near 0.5; the range allows for frame timing.
        Assert.InRange(go.transform.position.x, 0.3f, 0.7f);
        // Back to the first info, which runs at once.
        EngineHost.StepSeconds(0.2f);

        // The second run ends near 0.7 s and the first info restarts without delay, so at 0.8 s x
        // is again near 0.5.
        Assert.InRange(go.transform.position.x, 0.3f, 0.7f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DoTweenDictionaryRestartsByNameWithNewSettings()
    {
        EngineHost.Reset();
        var go = Obj("Menu");
        var animation = Anim(go, "slide", new Vector3(1, 0, 0), 0.1f);
        var dictionary = Add<DOTweenDictionary>(go, d => d.Items = new List<DoTweenDictionaryItem> { new DoTweenDictionaryItem { Name = "Slide", Animation = animation } });
        go.SetActive(true);
        // The first 0.1 s run completes and rests at (1, 0).
        EngineHost.StepSeconds(0.2f);

        animation.endValueV3 = new Vector3(0, 3, 0);
        animation.duration = 0.2f;
        // An unknown name changes nothing and does not throw.
        dictionary.DORestart("missing");
        // 'slide' is the animation's id; the item is named 'Slide'.
        dictionary.DORestart("slide");
        EngineHost.StepSeconds(0.1f);
        // Halfway through the new 0.2 s run the object is at (0, 1.5): the restart uses the new
        // end value and duration and starts from the origin, not from (1, 0).
        Near(0, 1.5f, go.transform.position);
        EngineHost.StepSeconds(0.2f);

        Near(0, 3, go.transform.position);
    }

    [Fact]
    public void RandomizeTweensPicksDelaysAndEndValuesInTheirRanges()
    {
        EngineHost.Reset();
        var parent = Obj("Swarm");
        var child = new GameObject("Bee");
        // The Bee is active itself but inactive in the hierarchy until Swarm is activated.
        child.transform.SetParent(parent.transform);
        // Both tweens start with zero end values, which RandomizeTweens is expected to fill from
        // the ranges.
        var move = Anim(child, "fly", Vector3.zero, 0.2f);
        var spin = Anim(parent, "spin", Vector3.zero, 0.2f, DOTweenAnimationType.Rotate);
        var randomize = Add<RandomizeTweens>(parent, r => { r.GameObjectToSearchAnimations = parent; r.DelayMin = 0.1f; r.DelayMax = 0.2f; });
        randomize.MaximumMoveVector3 = new Vector3(3, 0, 0);
        randomize.MinimumRotationVector3 = new Vector3(0, 0, 10);
        randomize.MaximumRotationVector3 = new Vector3(0, 0, 40);
        parent.SetActive(true);
        EngineHost.Step(1);

        randomize.ExecuteAction();
        // One second covers the largest delay, 0.2 s, plus the 0.2 s duration, so both tweens have
        // finished.
        EngineHost.StepSeconds(1);

        Assert.InRange(move.delay, 0.1f, 0.2f);
        // The assertion allows no random move shorter than 0.01.
        Assert.InRange(move.endValueV3.x, 0.01f, 3);
        Near(move.endValueV3.x, 0, child.transform.position);
        Assert.InRange(spin.endValueV3.z, 10, 40);
        // The parent's z angle lands on the random rotation end value.
        Assert.Equal(spin.endValueV3.z, parent.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void SetDoTweenRelativeDirectionAimsAlongTheLocalAxis()
    {
        EngineHost.Reset();
        var go = Obj("Bullet");
        var animation = Anim(go, "fly", Vector3.zero, 0.1f);
        animation.isRelative = true;
        var gun = Obj("Gun").transform;
        // Turned 90° about z, the gun maps local left (−1, 0, 0) to world (0, −1, 0); times
        // Multipler 3 this gives the expected (0, −3).
        gun.rotation = Quaternion.Euler(0, 0, 90);
        var direction = Add<SetDoTweenRelativeDirection>(go, d => { d.RelativeTo = gun; d.Animation = animation; d.Multipler = 3; d.Direction = Direction.Left; });
        go.SetActive(true);
        EngineHost.Step(1);

        direction.ExecuteAction();
        EngineHost.StepSeconds(0.2f);

        Near(0, -3, animation.endValueV3);
        // The relative 0.1 s tween ends at (0, −3) from its start at the origin.
        Near(0, -3, go.transform.position);
    }

    [Fact]
    public void MoveAwayFromPlayerMovesAfterADistanceDelayAwayOrToward()
    {
        EngineHost.Reset();
        Obj("Player", 0, "Player").SetActive(true);
        var go = Obj("Fly", 8);
        var animation = Anim(go, "dodge", Vector3.zero);
        animation.isRelative = true;
        int started = 0;
        // MoveStarted counts each move as it begins.
        var away = Add<MoveAwayFromPlayer>(go, m => { m.Animation = animation; m.MoveStarted = new UnityEngine.Events.UnityEvent(); m.MoveStarted.AddListener(() => started++); });
        go.SetActive(true);
        EngineHost.Step(1);

        away.ExecuteAction();
        EngineHost.StepSeconds(0.15f);
        // Nothing has started 0.15 s after ExecuteAction: the move waits first.
        Assert.Equal(0, started);
        EngineHost.StepSeconds(0.3f);
        // Starting 8 units from the player at the origin, it ends 4 units further out, at 12.
        Near(12, 0, go.transform.position);
        away.MoveTowards = true;
        away.ExecuteAction();
        EngineHost.StepSeconds(0.6f);

        // Rewound to 8 first, then 4 toward the player.
        Near(4, 0, go.transform.position);
        // MoveStarted fired once for each of the two moves.
        Assert.Equal(2, started);
    }

    [Fact]
    public void RewindSwitchesToTheReactionTweenAndMainMenuPlaysItsTransition()
    {
        EngineHost.Reset();
        var go = Obj("Ball");
        var forth = Anim(go, "forth", new Vector3(4, 0, 0));
        // The reaction tween takes 0.1 s back to x 0 and is started only through Rewind.
        Anim(go, "back", Vector3.zero, 0.1f).autoPlay = false;
        var rewind = Add<Rewind>(go, r => { r.TweenParent = go; r.CurrentId = "forth"; });
        // While 'forth' is the current tween, Rewind switches to 'back'.
        rewind.RewindReactions.Add(new RewindReaction { CurrentId = "forth", TargetId = "back" });
        var panel = Obj("Panel");
        var menu = Add<MainMenueViewModel>(panel, m => m.LoadLevelTween = Anim(panel, "transition", new Vector3(0, 2, 0), 0.1f));
        // The transition is left unplayed until LoadLevelSelect starts it.
        menu.LoadLevelTween.autoPlay = false;
        panel.SetActive(true);
        go.SetActive(true);
        EngineHost.Step(15);
        // 15 frames of the 4-unit, 1-second tween give x = 4 × 15/60 = 1.
        Assert.Equal(1, go.transform.position.x, 3);

        rewind.ExecuteAction();
        EngineHost.StepSeconds(0.2f);
        // Rewind stopped 'forth', and 'back' brought the ball home to 0.
        Assert.False(forth.tween.IsPlaying());
        Assert.Equal(0, go.transform.position.x, 3);
        // The panel has not moved before LoadLevelSelect.
        Assert.Equal(Vector3.zero, panel.transform.position);
        menu.LoadLevelSelect();
        EngineHost.StepSeconds(0.2f);
        Near(0, 2, panel.transform.position);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PlayAudioClipPlaysAndStopAudioSourceStopsOrGlidesThePitchInWallClockTime()
    {
        EngineHost.Reset();
        var go = Obj("Speaker");
        var source = go.AddComponent<AudioSource>();
        var play = Add<PlayAudioClip>(go, p => { p.AudioSource = source; p.AudioClip = new AudioClip(); });
        var stop = Add<StopAudioSource>(go, s => { s.AudioSource = source; s.EndPitch = 0.5f; s.InSeconds = 0.05f; });
        go.SetActive(true);

        // By default the clip plays as a one-shot: it is recorded, but the source itself is not
        // playing.
        play.ExecuteAction();
        Assert.Equal(new[] { play.AudioClip }, source.PlayedOneShots);
        Assert.False(source.isPlaying);
        play.PlayAudioSource = true;
        // With PlayAudioSource the clip is assigned to the source and played.
        play.ExecuteAction();
        Assert.Same(play.AudioClip, source.clip);
        Assert.True(source.isPlaying);
        play.StopAction();
        Assert.False(source.isPlaying);
        play.ExecuteAction();
        // Without ChangePitch, StopAudioSource stops the source at once.
        stop.ExecuteAction();
        Assert.False(source.isPlaying);
        play.ExecuteAction();
        stop.ChangePitch = true;
        // With ChangePitch, the pitch glides to EndPitch 0.5 over InSeconds 0.05 while the source
        // keeps playing.
        stop.ExecuteAction();
        // The glide runs on wall-clock time, so the test sleeps 80 ms, past the 50 ms glide, then
        // steps one frame for the result to apply.
        Thread.Sleep(80);
        EngineHost.Step(1);

        Assert.Equal(0.5f, source.pitch, 3);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void ChangePitchGlidesToMaxAndBackToMin()
    {
        EngineHost.Reset();
        var go = Obj("Engine");
        var source = go.AddComponent<AudioSource>();
        var pitch = Add<ChangePitch>(go, p => { p.AudioSource = source; p.MaxPitch = 1.5f; p.MinPitch = 0.8f; p.DeltaPitch = 0.1f; });
        go.SetActive(true);

        pitch.ExecuteAction();
        EngineHost.StepSeconds(0.05f);
        // The pitch has risen from 1 toward MaxPitch 1.5.
        Assert.Equal(1.2f, source.pitch, 3);
        EngineHost.StepSeconds(0.2f);
        Assert.Equal(1.5f, source.pitch, 3);
        // Running the action again at the maximum keeps the pitch there.
        pitch.ExecuteAction();
        EngineHost.StepSeconds(0.05f);
        Assert.Equal(1.5f, source.pitch, 3);
        // StopAction glides the pitch down to MinPitch 0.8.
        pitch.StopAction();
        EngineHost.StepSeconds(0.3f);

        Assert.Equal(0.8f, source.pitch, 3);
    }

    [Fact]
    public void SetAudioMixerSetsTogglesAndRestores()
    {
        EngineHost.Reset();
        var mixer = new AudioMixer();
        // The value to return to: −10 before any action runs.
        mixer.SetFloat("Music", -10);
        var go = Obj("Mute");
        var set = Add<SetAudioMixer>(go, s => { s.AudioMixer = mixer; s.ParameterName = "Music"; s.Value = -80; });
        go.SetActive(true);
        var seen = new List<float>();
        // Runs the action and records the mixer value right after it.
        void Run(Func<bool> act)
        {
            act();
            mixer.GetFloat("Music", out float value);
            seen.Add(value);
        }

        Run(set.ExecuteAction);
        Run(set.StopAction);
        set.AlternateValues = true;
        Run(set.ExecuteAction);
        Run(set.ExecuteAction);

        // Execute sets −80 and Stop restores −10; with AlternateValues, repeated executes switch
        // between −80 and −10.
        Assert.Equal(new List<float> { -80, -10, -80, -10 }, seen);
    }
}
