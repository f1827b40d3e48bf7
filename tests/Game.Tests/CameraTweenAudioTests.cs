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
    private static GameObject Obj(string name, float x = 0, float y = 0, string tag = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, 0);
        if (tag != null)
        {
            go.tag = tag;
        }

        return go;
    }

    private static DOTweenAnimation Anim(GameObject go, string id, Vector3 end, float duration = 1, DOTweenAnimationType type = DOTweenAnimationType.Move)
    {
        var a = go.AddComponent<DOTweenAnimation>();
        a.id = id;
        a.endValueV3 = end;
        a.duration = duration;
        a.animationType = type;
        a.easeType = Ease.Linear;
        a.autoKill = false;
        return a;
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
    }

    private static Camera MainCamera()
    {
        var go = Obj("Main Camera", 0, 0, "MainCamera");
        go.transform.position = new Vector3(0, 0, -10);
        var camera = go.AddComponent<Camera>();
        go.SetActive(true);
        return camera;
    }

    [Fact]
    public void CameraTargetsRailsAndShakesReachTheRig()
    {
        EngineHost.Reset();
        // Without a shake part in the scene it does nothing.
        Assert.True(new GameObject("Shaker").AddComponent<ShakeCamera>().ExecuteAction());
        var rig = Obj("Rig");
        var camera = rig.AddComponent<ProCamera2D>();
        var rails = rig.AddComponent<ProCamera2DRails>();
        var shaker = rig.AddComponent<ProCamera2DShake>();
        rig.SetActive(true);
        Obj("Player", 0, 0, "Player").SetActive(true);
        var actions = Obj("Actions");
        var byTag = actions.AddComponent<AddCameraTarget>();
        byTag.GameObjectTag = "Player";
        var given = actions.AddComponent<AddCameraTarget>();
        given.TargetForCamera = Obj("Boss").transform;
        var railsTarget = actions.AddComponent<CameraAddRailsTarget>();
        railsTarget.RailsTarget = given.TargetForCamera;
        var shakeCamera = actions.AddComponent<ShakeCamera>();
        shakeCamera.Duration = 0.5f;
        actions.SetActive(true);

        byTag.ExecuteAction();
        given.ExecuteAction();
        railsTarget.ExecuteAction();
        shakeCamera.ExecuteAction();
        Assert.Equal(new[] { "Player", "Boss" }, camera.CameraTargets.ConvertAll(t => t.TargetTransform.name));
        Assert.Same(given.TargetForCamera, rails.CameraTargets[0].TargetTransform);
        Assert.Equal(1, shaker.ShakeCount);
        Assert.Equal(0.5f, shaker.LastShakeDuration);
        byTag.StopAction();

        Assert.Equal(new[] { "Boss" }, camera.CameraTargets.ConvertAll(t => t.TargetTransform.name));
    }

    [Fact]
    public void ChangeCameraOrthographicSizeStepsToTheSizeAndBack()
    {
        EngineHost.Reset();
        var camera = MainCamera();
        var go = Obj("Zoom");
        var zoom = go.AddComponent<ChangeCameraOrthographicSize>();
        zoom.LerpToSize = 10;
        zoom.DeltaLerp = 0.25f;
        zoom.CameraLerpDeltaTime = 0.1f;
        go.SetActive(true);

        zoom.ExecuteAction();
        EngineHost.StepSeconds(0.15f);
        Assert.Equal(7.5f, camera.orthographicSize, 3);
        EngineHost.StepSeconds(1);
        Assert.Equal(10, camera.orthographicSize, 3);
        zoom.StopAction();
        EngineHost.StepSeconds(0.05f);
        Assert.Equal(8.75f, camera.orthographicSize, 3);
        EngineHost.StepSeconds(1);

        Assert.Equal(5, camera.orthographicSize, 3);
    }

    [Fact]
    public void PositionCameraBorderAndCanvasUseTheMainCamera()
    {
        EngineHost.Reset();
        var camera = MainCamera();
        var go = Obj("Hud");
        go.transform.position = new Vector3(0, 0, 3);
        var border = go.AddComponent<PositionCameraBorder>();
        border.PlaceLeft = true;
        border.XOffset = 1;
        border.YOffset = 2;
        var canvas = go.AddComponent<Canvas>();
        go.AddComponent<SetMainCameraOnCanvas>().Canvas = canvas;
        go.SetActive(true);

        border.ExecuteAction();
        // Size 5 at 16:9: half width 80/9; ten pixels in from the left edge.
        Near(new Vector3(-80f / 9 + 80f / 9 / 96 + 1, -3, 3), go.transform.position);
        border.PlaceLeft = false;
        border.ExecuteAction();
        Near(new Vector3(80f / 9 - 80f / 9 / 96 + 1, -3, 3), go.transform.position);
        go.GetComponent<SetMainCameraOnCanvas>().ExecuteAction();

        Assert.Same(camera, canvas.worldCamera);
    }

    [Fact]
    public void DOTweenActionRunsEveryControlOnTheAnimation()
    {
        EngineHost.Reset();
        var go = Obj("Door");
        var animation = Anim(go, "open", new Vector3(6, 0, 0));
        var action = go.AddComponent<DOTweenAction>();
        action.Animation = animation;
        go.SetActive(true);
        float X() => go.transform.position.x;
        bool Do(DOTweenActions a, int frames)
        {
            action.Action = a;
            bool result = action.ExecuteAction();
            EngineHost.Step(frames);
            return result;
        }

        EngineHost.Step(5);
        Assert.Equal(0.5f, X(), 3);
        Do(DOTweenActions.Pause, 5);
        Assert.Equal(0.5f, X(), 3);
        Do(DOTweenActions.TooglePause, 5);
        Assert.Equal(1, X(), 3);
        Do(DOTweenActions.TooglePause, 5);
        Do(DOTweenActions.Play, 5);
        Assert.Equal(1.5f, X(), 3);
        Do(DOTweenActions.PlayBackwards, 5);
        Assert.Equal(1, X(), 3);
        Do(DOTweenActions.Restart, 5);
        Assert.Equal(0.5f, X(), 3);
        Do(DOTweenActions.Pause, 0);
        Assert.True(Do(DOTweenActions.PlayNext, 5));
        Assert.Equal(1, X(), 3);
        animation.endValueV3 = new Vector3(0, 6, 0);
        // RealRestart rebuilds the tween from the rewound start, so the new end value applies; it reports false.
        Assert.False(Do(DOTweenActions.RealRestart, 5));
        Near(new Vector3(0, 0.5f, 0), go.transform.position);
        Do(DOTweenActions.Stop, 5);

        Assert.False(animation.tween.IsActive());
        Near(new Vector3(0, 0.5f, 0), go.transform.position);
        Assert.True(animation.IsSameOrSubclassOf<MonoBehaviour>());
    }

    [Fact]
    public void DoTweenAnimationManagerPlaysTheInfosInOrderWithDelays()
    {
        EngineHost.Reset();
        var go = Obj("Gate");
        Anim(go, "a", new Vector3(2, 0, 0), 0.5f).autoPlay = false;
        var manager = go.AddComponent<DoTweenAnimationManager>();
        manager.Loop = false;
        manager.AnimationInfos = new List<TweenInformation>
        {
            new TweenInformation { AnimationId = "a", Action = DOTweenActions.Play },
            new TweenInformation { AnimationId = "a", Action = DOTweenActions.PlayBackwards, Delay = 0.25f },
        };
        go.SetActive(true);

        EngineHost.StepSeconds(0.7f);
        Assert.Equal(2, go.transform.position.x, 3);
        EngineHost.StepSeconds(0.6f);

        // The second info (one past the single animation) ran after its delay.
        Assert.Equal(0, go.transform.position.x, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DoTweenAnimationManagerLoopsBackToTheFirstInfo()
    {
        EngineHost.Reset();
        var go = Obj("Lamp");
        Anim(go, "move", new Vector3(1, 0, 0), 0.2f).autoPlay = false;
        Anim(go, "grow", new Vector3(2, 2, 2), 0.2f, DOTweenAnimationType.Scale).autoPlay = false;
        go.AddComponent<DoTweenAnimationManager>().AnimationInfos = new List<TweenInformation>
        {
            new TweenInformation { AnimationId = "move", Action = DOTweenActions.Restart },
            new TweenInformation { AnimationId = "grow", Action = DOTweenActions.Restart },
        };
        go.SetActive(true);

        EngineHost.StepSeconds(0.3f);
        Assert.Equal(1, go.transform.position.x, 3);
        Assert.InRange(go.transform.localScale.x, 1.1f, 1.9f);
        EngineHost.StepSeconds(0.2f);

        Assert.InRange(go.transform.position.x, 0.1f, 0.9f);
        Assert.Equal(2, go.transform.localScale.x, 3);
    }

    [Fact]
    public void DoTweenDictionaryRestartsByNameWithNewSettings()
    {
        EngineHost.Reset();
        var go = Obj("Menu");
        var animation = Anim(go, "slide", new Vector3(1, 0, 0), 0.1f);
        var dictionary = go.AddComponent<DOTweenDictionary>();
        dictionary.Items = new List<DoTweenDictionaryItem> { new DoTweenDictionaryItem { Name = "Slide", Animation = animation } };
        go.SetActive(true);
        EngineHost.StepSeconds(0.2f);

        animation.endValueV3 = new Vector3(0, 3, 0);
        animation.duration = 0.2f;
        dictionary.DORestart("missing");
        dictionary.DORestart("slide");
        EngineHost.StepSeconds(0.1f);
        Near(new Vector3(0, 1.5f, 0), go.transform.position);
        EngineHost.StepSeconds(0.2f);

        Near(new Vector3(0, 3, 0), go.transform.position);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RandomizeTweensPicksDelaysAndEndValuesInTheirRanges()
    {
        EngineHost.Reset();
        var parent = Obj("Swarm");
        var child = new GameObject("Bee");
        child.transform.SetParent(parent.transform);
        var move = Anim(child, "fly", Vector3.zero, 0.2f);
        var spin = Anim(parent, "spin", Vector3.zero, 0.2f, DOTweenAnimationType.Rotate);
        var randomize = parent.AddComponent<RandomizeTweens>();
        randomize.GameObjectToSearchAnimations = parent;
        randomize.DelayMin = 0.1f;
        randomize.DelayMax = 0.2f;
        randomize.MinimumMoveVector3 = new Vector3(1, 0, 0);
        randomize.MaximumMoveVector3 = new Vector3(3, 0, 0);
        randomize.MinimumRotationVector3 = new Vector3(0, 0, 10);
        randomize.MaximumRotationVector3 = new Vector3(0, 0, 40);
        parent.SetActive(true);
        EngineHost.Step(1);

        randomize.ExecuteAction();
        EngineHost.Step(1);
        Assert.Equal(Vector3.zero, child.transform.position);
        EngineHost.StepSeconds(1);

        Assert.InRange(move.delay, 0.1f, 0.2f);
        Assert.InRange(spin.delay, 0.1f, 0.2f);
        Assert.InRange(child.transform.position.x, 1, 3);
        Near(move.endValueV3, child.transform.position);
        Assert.InRange(parent.transform.eulerAngles.z, 10, 40);
        Assert.Equal(spin.endValueV3.z, parent.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void SetDoTweenRelativeDirectionAimsAlongTheLocalAxis()
    {
        EngineHost.Reset();
        var go = Obj("Bullet");
        var animation = Anim(go, "fly", Vector3.zero, 0.1f);
        animation.isRelative = true;
        var direction = go.AddComponent<SetDoTweenRelativeDirection>();
        direction.RelativeTo = Obj("Gun").transform;
        direction.RelativeTo.rotation = Quaternion.Euler(0, 0, 90);
        direction.Animation = animation;
        direction.Multipler = 3;
        direction.Direction = Direction.Left;
        go.SetActive(true);
        EngineHost.Step(1);

        direction.ExecuteAction();
        EngineHost.StepSeconds(0.2f);

        Near(new Vector3(0, -3, 0), animation.endValueV3);
        Near(new Vector3(0, -3, 0), go.transform.position);
    }

    [Fact]
    public void MoveAwayFromPlayerMovesAfterADistanceDelayAwayOrToward()
    {
        EngineHost.Reset();
        Obj("Player", 0, 0, "Player").SetActive(true);
        var go = Obj("Fly", 8, 0);
        var animation = Anim(go, "dodge", Vector3.zero);
        animation.isRelative = true;
        var away = go.AddComponent<MoveAwayFromPlayer>();
        away.Animation = animation;
        away.MoveStarted = new UnityEngine.Events.UnityEvent();
        int started = 0;
        away.MoveStarted.AddListener(() => started++);
        go.SetActive(true);
        EngineHost.Step(1);

        away.ExecuteAction();
        EngineHost.StepSeconds(0.15f);
        Assert.Equal(0, started);
        EngineHost.StepSeconds(0.3f);
        Near(new Vector3(12, 0, 0), go.transform.position);
        away.MoveTowards = true;
        away.ExecuteAction();
        EngineHost.StepSeconds(0.6f);

        // The restart first rewinds the last move back to 8, then moves 4 toward the player.
        Near(new Vector3(4, 0, 0), go.transform.position);
        Assert.Equal(2, started);
    }

    [Fact]
    public void RewindSwitchesToTheReactionTweenAndMainMenuPlaysItsTransition()
    {
        EngineHost.Reset();
        var go = Obj("Ball");
        var forth = Anim(go, "forth", new Vector3(4, 0, 0));
        var back = Anim(go, "back", Vector3.zero, 0.1f);
        back.autoPlay = false;
        var rewind = go.AddComponent<Rewind>();
        rewind.TweenParent = go;
        rewind.CurrentId = "forth";
        rewind.RewindReactions.Add(new RewindReaction { CurrentId = "forth", TargetId = "back" });
        var panel = Obj("Panel");
        var menu = panel.AddComponent<MainMenueViewModel>();
        menu.LoadLevelTween = Anim(panel, "transition", new Vector3(0, 2, 0), 0.1f);
        menu.LoadLevelTween.autoPlay = false;
        panel.SetActive(true);
        go.SetActive(true);
        EngineHost.Step(15);
        Assert.Equal(1, go.transform.position.x, 3);

        rewind.ExecuteAction();
        EngineHost.StepSeconds(0.2f);
        Assert.False(forth.tween.IsPlaying());
        Assert.Equal("back", rewind.CurrentId);
        Assert.Equal(0, go.transform.position.x, 3);
        // No reaction is listed for "back": nothing changes.
        go.transform.position = new Vector3(5, 0, 0);
        rewind.ExecuteAction();
        EngineHost.Step(2);
        Assert.Equal("back", rewind.CurrentId);
        Assert.Equal(5, go.transform.position.x, 3);

        EngineHost.Step(5);
        Assert.Equal(Vector3.zero, panel.transform.position);
        menu.LoadLevelSelect();
        EngineHost.StepSeconds(0.2f);
        Near(new Vector3(0, 2, 0), panel.transform.position);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PlayAudioClipPlaysTheClipOrAOneShotAndStops()
    {
        EngineHost.Reset();
        var go = Obj("Speaker");
        var source = go.AddComponent<AudioSource>();
        var play = go.AddComponent<PlayAudioClip>();
        play.AudioSource = source;
        play.AudioClip = new AudioClip();
        go.SetActive(true);

        play.ExecuteAction();
        Assert.Equal(new[] { play.AudioClip }, source.PlayedOneShots);
        Assert.False(source.isPlaying);
        play.PlayAudioSource = true;
        play.ExecuteAction();
        Assert.Same(play.AudioClip, source.clip);
        Assert.True(source.isPlaying);
        play.StopAction();

        Assert.False(source.isPlaying);
    }

    [Fact]
    public void StopAudioSourceStopsOrGlidesThePitchInWallClockTime()
    {
        EngineHost.Reset();
        var go = Obj("Music");
        var source = go.AddComponent<AudioSource>();
        var stop = go.AddComponent<StopAudioSource>();
        stop.AudioSource = source;
        go.SetActive(true);
        source.Play();

        stop.ExecuteAction();
        Assert.False(source.isPlaying);
        source.Play();
        stop.ChangePitch = true;
        stop.EndPitch = 0.5f;
        stop.InSeconds = 0.05f;
        stop.ExecuteAction();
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
        var pitch = go.AddComponent<ChangePitch>();
        pitch.AudioSource = source;
        pitch.MaxPitch = 1.5f;
        pitch.MinPitch = 0.8f;
        pitch.DeltaPitch = 0.1f;
        go.SetActive(true);

        pitch.ExecuteAction();
        EngineHost.StepSeconds(0.05f);
        Assert.Equal(1.2f, source.pitch, 3);
        EngineHost.StepSeconds(0.2f);
        Assert.Equal(1.5f, source.pitch, 3);
        pitch.StopAction();
        EngineHost.StepSeconds(0.3f);

        Assert.Equal(0.8f, source.pitch, 3);
    }

    [Fact]
    public void SetAudioMixerSetsTogglesAndRestores()
    {
        EngineHost.Reset();
        var mixer = new AudioMixer();
        mixer.SetFloat("Music", -10);
        var go = Obj("Mute");
        var set = go.AddComponent<SetAudioMixer>();
        set.AudioMixer = mixer;
        set.ParameterName = "Music";
        set.Value = -80;
        go.SetActive(true);
        float Value()
        {
            mixer.GetFloat("Music", out float v);
            return v;
        }

        set.ExecuteAction();
        Assert.Equal(-80, Value());
        set.StopAction();
        Assert.Equal(-10, Value());
        set.AlternateValues = true;
        set.ExecuteAction();
        Assert.Equal(-80, Value());
        set.ExecuteAction();

        Assert.Equal(-10, Value());
    }
}
