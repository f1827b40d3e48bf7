/*
 * Tests for the menu and level screens. Most tests start from NewProfile, which gives a fresh save
 * folder, the default player, a MainViewModel and a Localizer. Components are built with Make, so
 * their fields are set before they activate, as a scene would set them. Each test then advances
 * frames or seconds through EngineHost and checks the UI, the saved player data or PlayerPrefs.
 * The private builders assemble bigger pieces: LevelSelection registers a level button prefab and
 * makes a generator with five worlds and 15 slots, and Countdown and NewDropdown make smaller
 * parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using Localization;
using ParticlePlayground;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneObjects;

public class ScreensTests
{
    /// <summary>
    /// Key under which the player's results for the first level are stored; Level2 below lies in
    /// the same folder.
    /// </summary>
    private const string Level1 = "Assets/Scenes/The Beginning/Level1.unity";

    [Fact]
    public void MainMenuTweenLeadsToTheLevelSelectionAndViewBoundControlsFollow()
    {
        // Must run first so that MainViewModel.Instance exists before the test subscribes to
        // ViewChanged.
        NewProfile();
        var levelButton = Make<Button>();
        // This button should be interactable only while the view is LevelSelection.
        Make<ChangeButtonStateBasedOnView>(c => { c.Button = levelButton; c.EnabledView = View.LevelSelection; });
        // With DeactivateGameObject set, the component switches its own GameObject on or off
        // instead of a button, and only Friends turns it on.
        var friendsPanel = Make<ChangeButtonStateBasedOnView>(c => { c.DeactivateGameObject = true; c.EnabledView = View.Friends; });
        var setView = Make<SetView>(a => a.View = View.LevelSelection);
        // The tween is relative, moves 10 units left over 0.5 s, and calls setView only in
        // onComplete. The view therefore changes only when the movement ends, not when the menu
        // starts it.
        var tween = Make<DOTweenAnimation>(t => { t.autoPlay = false; t.isRelative = true; t.endValueV3 = Vector3.left * 10; t.duration = 0.5f; t.hasOnComplete = true; t.onComplete = new UnityEvent(); t.onComplete.AddListener(() => setView.ExecuteAction()); });
        var menu = Make<MainMenueViewModel>(m => m.LoadLevelTween = tween);
        var views = new List<View>();
        // Records every view change, so the later check proves the view changed exactly once.
        MainViewModel.Instance.ViewChanged += views.Add;
        EngineHost.Step();
        // After the first frame the view is neither LevelSelection nor Friends, so both controls
        // are off.
        Assert.False(levelButton.interactable || friendsPanel.gameObject.activeSelf);

        menu.LoadLevelSelect();
        // 0.6 s passes the tween's 0.5 s duration, so onComplete has run.
        EngineHost.StepSeconds(0.6f);

        Assert.Equal(new[] { View.LevelSelection }, views);
        // The object starts at the origin, so the relative move of 10 units left ends at exactly
        // Vector3.left * 10.
        Assert.True(levelButton.interactable && tween.transform.position == Vector3.left * 10);
        // Setting View directly must flip both controls without another frame.
        MainViewModel.Instance.View = View.Friends;
        Assert.True(friendsPanel.gameObject.activeSelf && !levelButton.interactable);
    }

    [Fact]
    public void OptionsListResolutionsAndLanguagesAndSaveTheChoices()
    {
        NewProfile();
        // Stored before the options start, so the view model has to read them at startup.
        PlayerPrefs.SetString("CurrentRes", "1920 x 1080 | 60");
        PlayerPrefs.SetFloat("MusicVolume", -10);
        PlayerPrefs.SetString("LanguageCode", "de-de");
        var res720 = new Resolution { width = 1280, height = 720, refreshRate = 144 };
        // The list holds 1280x720@144 twice. The expected options show it once, so duplicates
        // collapse and "1920 x 1080 | 60" becomes index 1.
        Screen.resolutions = new[] { res720, res720, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        // Two separate mixers let the test tell the music volume from the effects volume.
        var music = new AudioMixer();
        var sounds = new AudioMixer();
        var options = Make<OptionsViewModel>(o =>
        {
            o.Resolutions = NewDropdown();
            o.Languages = NewDropdown();
            o.Fullscreen = Make<Toggle>();
            o.MusicSlider = Make<Slider>();
            o.EffectSlider = Make<Slider>();
            o.PlayOfflineToogle = Make<Toggle>();
            o.PlayOfflineTooglePrivacyStatement = Make<Toggle>();
            o.Music = music;
            o.Sounds = sounds;
            // Listeners are wired here by hand, the way a scene would connect them, so changing a
            // control's value calls the save methods.
            o.Resolutions.onValueChanged.AddListener(i => o.SaveResolution());
            o.Languages.onValueChanged.AddListener(i => o.ChangeLanguage());
            o.MusicSlider.onValueChanged.AddListener(v => o.SaveMusik());
            o.EffectSlider.onValueChanged.AddListener(v => o.SaveEffects());
        });
        EngineHost.Step();

        Assert.Equal(new[] { "1280 x 720 | 144", "1920 x 1080 | 60" }, options.Resolutions.options.Select(x => x.text));
        Assert.Equal(1, options.Resolutions.value);
        Assert.Equal(("Deutsch", 1), (options.Languages.captionText.text, options.Languages.value));
        // Startup applies the stored MusicVolume of -10 to the music mixer's "Master" parameter
        // and the stored 1920 x 1080 resolution to the screen.
        Assert.True(music.GetFloat("Master", out var volume) && volume == -10 && Screen.width == 1920);

        // Picking index 0 goes through the listener to SaveResolution. That applies res720 and
        // writes its label back to CurrentRes.
        options.Resolutions.value = 0;
        Assert.True(Screen.currentResolution.Equals(res720) && PlayerPrefs.GetString("CurrentRes") == "1280 x 720 | 144");
        // A slider value of 50 is expected to end up as 20 both in the effects mixer and in the
        // EffectsVolume pref.
        options.EffectSlider.value = 50;
        Assert.True(sounds.GetFloat("Master", out volume) && volume == 20 && PlayerPrefs.GetFloat("EffectsVolume") == 20);
        // Index 0 switches to en-us and the caption follows right away.
        options.Languages.value = 0;
        Assert.Equal(("en-us", "English"), (Localizer.Instance.LanguageCode, options.Languages.captionText.text));
        options.Languages.value = 1;
        Assert.Equal("de-de", Localizer.Instance.LanguageCode);
        // After switching back to German, the option labels are expected in German too, so the
        // language names are shown in the current language.
        Assert.Equal(new[] { "Englisch", "Deutsch" }, options.Languages.options.Select(x => x.text));
    }

    [Fact]
    public void LevelSelectionFliesTheWorldsButtonsIntoTheirSlotsUnlockedByTheLevelBefore()
    {
        NewProfile();
        // Level1 finished with 3 stars and Level2 with 1. Level3 should then be open because the
        // level before it is finished, while its star count stays 0.
        Player.CurrentPlayer.AddOrUpdateLevel(Level1, 3, true);
        Player.CurrentPlayer.AddOrUpdateLevel("Assets/Scenes/The Beginning/Level2.unity", 1, true);
        var generator = LevelSelection();
        MainViewModel.Instance.View = View.LevelSelection;
        // Three seconds give the buttons time to fly into their slots.
        EngineHost.StepSeconds(3);

        var buttons = generator.GetComponentsInChildren<LevelButtonView>();
        // The first world gives 12 buttons even though 15 slots exist.
        Assert.Equal(12, buttons.Length);
        // The header shows the localized text of the Highscore.World key with its placeholder
        // still in place.
        Assert.Equal("World {0}", generator.Header.text);
        Assert.Equal(new[] { true, true, true }, buttons.Take(3).Select(b => b.Button.interactable));
        Assert.All(buttons.Skip(3), b => Assert.False(b.Button.interactable));
        Assert.Equal(new[] { 3, 1, 0 }, buttons.Take(3).Select(b => b.Stars.Count(s => s.activeSelf)));
        for (int i = 0; i < buttons.Length; i++)
        {
            var start = buttons[i].transform.parent.localPosition;
            // Each button must end exactly on the slot with its index.
            Assert.True(buttons[i].transform.position == generator.LevelButtonPositionsOrdered[i].position);
            // The parent's local position is where the button starts. It must lie in a band: for
            // example x = 0 needs 100 <= |y| < 120, and x = 30 needs 70 <= |y| < 120.
            Assert.True(Math.Abs(start.y) < 120 && Math.Abs(start.y) >= 100 - Math.Abs(start.x), start.ToString());
        }

        // Keyboard navigation: Menue goes down to the first button, up to the third (the last open
        // one), and NextWorld goes down to that third button as well.
        Assert.Equal(new[] { buttons[0].Button, buttons[2].Button, buttons[2].Button }, new[] { generator.Menue.navigation.selectOnDown, generator.Menue.navigation.selectOnUp, generator.NextWorld.navigation.selectOnDown });

        MainViewModel.Instance.View = View.MainMenue;
        // Leaving the selection must send every button's particles back to their source and put
        // each button back at its parent's position.
        EngineHost.StepSeconds(2);
        Assert.All(buttons, b => Assert.True(b.GetComponent<PlaygroundParticlesC>().transitionBackToSource && b.transform.position == b.transform.parent.position));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WorldsSwitchAndWrapLockingAWorldUntilThePreviousOneIsFinishedExceptTheFifth()
    {
        NewProfile();
        var generator = LevelSelection();
        MainViewModel.Instance.View = View.LevelSelection;
        EngineHost.Step();
        // The first call right after the view opens is expected to leave world 0.
        generator.UpdateWorldAndGenerate();
        Assert.Equal(0, generator.CurrentWorld);
        // Sixteen frames let the generation finish before the next switch.
        EngineHost.Step(16);

        generator.UpdateWorldAndGenerate();
        EngineHost.Step(16);
        Assert.Equal(1, generator.CurrentWorld);
        // Nothing in the first world is finished, so all 15 buttons of World 2 stay locked.
        Assert.Equal(15, Buttons(generator, "World 2").Count(b => !b.Button.interactable));
        // With no open button, Menue gets no button to navigate down to.
        Assert.Null(generator.Menue.navigation.selectOnDown);

        generator.UpdateToLastWorldAndGenerate();
        EngineHost.Step(16);
        // Two backward steps from world 1 are expected to land on world 4, the Demo, so stepping
        // back from world 0 wraps to the last world.
        generator.UpdateToLastWorldAndGenerate();
        EngineHost.Step(16);
        Assert.Equal(4, generator.CurrentWorld);
        Assert.Equal("Demo", generator.Header.text);
        // All five Demo levels are open even though no level is finished.
        Assert.Equal(5, Buttons(generator, "Demo").Count(b => b.Button.interactable));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ChallengeButtonsAreUnlockedByTheLevelOfTheirAchievement()
    {
        NewProfile();
        // Only Level2 is finished. The achievements are built so that challenge i+1 is triggered
        // by Level(i+1).
        Player.CurrentPlayer.AddOrUpdateLevel("Assets/Scenes/The Beginning/Level2.unity", 1, true);
        var challenges = new[] { "1 - Beat The Developer 1 (1-13)", "2 - Reversed (2-4)", "3 - Beat the Developer 2 (2-7)", "4 - Beat the Developer 3 (3-12)", "5 - Beat the Developer 4 (4-7)", "6 - Beat the Developer 5 (4-9)" }
            .Select((c, i) => new Achievement { ChallengeLevelPath = "Assets/Scenes/Challenges/" + c + ".unity", PathToLevelForTrigger = "Assets/Scenes/The Beginning/Level" + (i + 1) + ".unity" }).ToList();
        Make<AchievmentManager>(m => m.Achievements = challenges);
        var generator = LevelSelection();

        generator.GenerateChallengeLevels();
        EngineHost.StepSeconds(2);

        var buttons = generator.GetComponentsInChildren<LevelButtonView>();
        Assert.Equal("Challenges", generator.Header.text);
        // Buttons follow the order of the achievement list.
        Assert.Equal(challenges.Select(c => c.ChallengeLevelPath), buttons.Select(b => b.LoadLevel.LevelName));
        Assert.Equal(new[] { false, true, false, false, false, false }, buttons.Select(b => b.Button.interactable));
        // Menue's down navigation goes to the first open button, here the second one.
        Assert.Same(buttons[1].Button, generator.Menue.navigation.selectOnDown);
    }

    [Theory]
    [InlineData("Level1", "World 1 - Level 1 of 12")]
    [InlineData("Level13", "World 2 - Level 1 of 15")]
    [InlineData("3 - Beat the Developer 2 (2-7)", "Challenge 3 of 5")]
    [InlineData("Demo1", "Demo level 1 of 5")]
    public void LevelInfoNamesTheActiveSceneOfTheShippedBuildList(string scene, string expected)
    {
        NewProfile();
        // Scenes load by name from the shipped build list. The expected texts show that Level13
        // starts World 2 and that World 1 has 12 levels.
        SceneManager.LoadScene(scene);
        EngineHost.Step();
        // The Localizer is made after the load, so one exists in the loaded scene.
        Make<Localizer>();
        var info = Make<LevelInfoViewModel>(v => v.Text = Make<Text>());
        EngineHost.Step();

        Assert.Equal(expected, info.Text.text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LevelFinishedPanelShowsTheRunsStarsAndCountsDownToItsActions(bool cancel)
    {
        NewProfile();
        // Level1 is the only build scene, so the run is recorded under that path.
        SceneManager.SetBuildScenes(Level1);
        var next = Make<LevelSelection>(a => a.LevelName = "next");
        // The panel should show three stars when the stars action runs 1.5 s into the level with
        // these star times.
        var stars = Make<AddStars>(a => a.TimesForStars = new List<float> { 3, 2, 1 });
        // Build leaves the panel inactive, so its countdown starts only when it is shown after the
        // stars are added.
        var panel = Build<LevelFinishedViewModel>(p => { p.Text = Make<Text>(); p.AutoLevelChange = true; p.TimeTillNextLevel = 3; p.ActionsToInvokeWhenFinished = new List<ActionBase> { next }; });
        EngineHost.StepSeconds(1.5f);

        stars.ExecuteAction();
        panel.gameObject.SetActive(true);
        EngineHost.Step();
        // Title, stars and countdown each appear on their own line.
        Assert.Equal(string.Format("Level Complete{0}***{0}Next Level in 3s", Environment.NewLine), panel.Text.text);
        Assert.Equal((3, true), (Player.CurrentPlayer.GetLevel(Level1).Stars, Player.CurrentPlayer.GetLevel(Level1).Finished));
        if (cancel)
        {
            // A cancelled countdown must stay at 3s and must not run the "next" action.
            panel.CancelCountdown();
        }

        // 3.1 s passes the 3 s TimeTillNextLevel, so an uncancelled countdown reaches 0s and runs
        // its LevelSelection action.
        EngineHost.StepSeconds(3.1f);
        Assert.EndsWith(cancel ? "3s" : "0s", panel.Text.text);
        Assert.Equal(cancel ? null : "next", Player.CurrentPlayer.CurrentSelectedLevel);
    }

    [Fact]
    public void NextLevelCountdownCountsWithASoundFromTwoAndRunsItsActionsAtZero()
    {
        NewProfile();
        // The cursor is hidden because a visible cursor cancels the countdown, as the next test
        // shows.
        Cursor.visible = false;
        var countdown = Countdown();
        EngineHost.Step();
        Assert.Equal("Next level in 3 seconds", countdown.CountdownText.text);
        Assert.False(countdown.CountdownAudio.isPlaying);
        EngineHost.StepSeconds(1);
        // The sound starts when one second has passed, that is when two seconds remain.
        Assert.True(countdown.CountdownAudio.isPlaying);
        EngineHost.StepSeconds(2);
        Assert.Equal("Next level in 0 seconds", countdown.CountdownText.text);
        // At zero the countdown runs its actions, so the "next" LevelSelection becomes the
        // selected level.
        Assert.Equal("next", Player.CurrentPlayer.CurrentSelectedLevel);
    }

    [Fact]
    public void NextLevelCountdownIsCancelledByAVisibleCursorOrWhenDisabled()
    {
        NewProfile();
        Cursor.visible = false;
        var disabled = Countdown();
        var byCursor = Countdown();
        // Both countdowns run for one second before one is disabled and the cursor becomes
        // visible.
        EngineHost.StepSeconds(1);
        disabled.gameObject.SetActive(false);
        Cursor.visible = true;
        EngineHost.StepSeconds(4);

        // Both cancel paths clear the text, and neither runs its action, even 4 s past a 3 s wait.
        Assert.Equal(string.Empty, disabled.CountdownText.text + byCursor.CountdownText.text);
        Assert.Null(Player.CurrentPlayer.CurrentSelectedLevel);
    }

    [Fact]
    public void ButtonViewColoursTextAndTrailByState()
    {
        // No profile is needed here, only a fresh engine.
        EngineHost.Reset();
        var view = Make<ButtonView>(v =>
        {
            v.Text = Make<Text>();
            v.Button = Make<Button>();
            // The gradient's alpha runs from 1 at 0 to 0 at 1, so it is 0.3 at 0.7. The shows
            // check expects the state colour there with alpha 0.3, so the view recolours the
            // colour keys and keeps the alpha keys.
            v.ParticleSystem = Make<PlaygroundParticlesC>(p => p.lifetimeColor.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 0.7f) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 1) }));
            (v.NormalColor, v.HighlitedColor, v.DeactivatedColor) = (Color.white, Color.yellow, Color.gray);
        });
        var select = Make<SelectButtonView>(a => { a.ButtonView = view; a.SelectButton = true; });
        var deselect = Make<SelectButtonView>(a => a.ButtonView = view);
        Func<Color, bool> shows = c => view.Text.color == c && view.ParticleSystem.lifetimeColor.Evaluate(0.7f) == new Color(c.r, c.g, c.b, 0.3f);
        EngineHost.Step();
        Assert.True(shows(Color.white));

        // Selecting turns the view yellow at once, with no frame in between.
        select.ExecuteAction();
        Assert.True(shows(Color.yellow));
        // The disabled state is picked up on the next frame, which is why a Step follows.
        view.Button.interactable = false;
        EngineHost.Step();
        Assert.True(shows(Color.gray));
        view.Button.interactable = true;
        EngineHost.Step();
        Assert.True(shows(Color.white));
        select.ExecuteAction();
        // Deselecting returns the view to the normal colour.
        deselect.ExecuteAction();
        Assert.True(shows(Color.white));
    }

    [Fact]
    public void SelectActionsFocusTheUiObject()
    {
        EngineHost.Reset();
        var events = Make<EventSystem>();
        var button = Make<Button>();
        // Every GameObject already has a Transform, so Make returns that one and this yields a
        // bare GameObject.
        var other = Make<Transform>().gameObject;

        Make<SelectControl>(a => a.Selectable = button).ExecuteAction();
        Assert.Same(button.gameObject, events.currentSelectedGameObject);
        // Unlike SelectControl, this action can focus any GameObject, not just a Selectable.
        Make<EventSelectGameObject>(a => a.GameObject = other).ExecuteAction();
        Assert.Same(other, events.currentSelectedGameObject);
    }

    [Fact]
    public void ChangeColorsFlattensEachGradientStepwiseAndStopRestores()
    {
        EngineHost.Reset();
        var particles = Make<PlaygroundParticlesC>(p => p.lifetimeColors.AddRange(new[] { new PlaygroundGradientC(), new PlaygroundGradientC() }));
        var sprite = Make<SpriteRenderer>(s => s.color = Color.blue);
        // The sprite should take red at once. The particle gradients are moved step by step with
        // DeltaLerp 0.5.
        var change = Make<ChangeColors>(a => { a.ParticleSystems = new List<PlaygroundParticlesC> { particles }; a.Sprites = new List<SpriteRenderer> { sprite }; a.Color = Color.red; a.DeltaLerp = 0.5f; });
        EngineHost.Step();

        change.ExecuteAction();
        // Rounding to one decimal absorbs float error. The two gradients are expected to read 0.5
        // and 0 in red at their middle after one run.
        Assert.Equal(new[] { 0.5f, 0f }, particles.lifetimeColors.Select(g => (float)Math.Round(g.gradient.Evaluate(0.5f).r, 1)));
        Assert.True(sprite.color == Color.red);
        // StopAction must restore the plain white gradients and the sprite's original blue.
        change.StopAction();
        Assert.All(particles.lifetimeColors, g => Assert.True(g.gradient.Evaluate(0.5f) == Color.white));
        Assert.True(sprite.color == Color.blue);
    }

    [Fact]
    public void AvatarViewBrowsesTheAvatarListShowingAndSavingEachChoice()
    {
        NewProfile();
        var parent = Make<Transform>().gameObject;
        var view = Make<AvatarView>(v => { v.AvatarName = Make<Text>(); v.Accelration = Make<Text>(); v.Speed = Make<Text>(); v.Control = Make<Text>(); v.Ability = Make<Text>(); v.ParentGameObject = parent; });

        // A path that is not in the list makes the view fall back to Blue.
        Player.CurrentPlayer.SelectedAvatar = "Prefabs/Avatars/Removed";
        view.Initialize();
        // The preview is a clone of BluePreview, and "(Clone)" is removed from its name before
        // comparing.
        Assert.Equal(("Blue", "Accelration 3/5", "BluePreview"), (view.AvatarName.text, view.Accelration.text, parent.transform.GetChild(0).name.Replace("(Clone)", string.Empty)));
        view.NextAvatar();
        EngineHost.Step();
        // After one frame only one preview child remains, so the previous preview is destroyed
        // when a new one is shown.
        Assert.Equal(("Red", "Speed 5/5", "Control 1/5", "Very fast, but hard to steer.", 1), (view.AvatarName.text, view.Speed.text, view.Control.text, view.Ability.text, parent.transform.childCount));
        view.PreviousAvatar();
        view.PreviousAvatar();
        // Reloading the profile from disk shows that each choice is saved. Two steps back from Red
        // are expected to land on Green.
        Player.Load(Player.DefaultPlayerName);
        Assert.Equal("Prefabs/Avatars/Green", Player.CurrentPlayer.SelectedAvatar);
    }

    [Fact]
    public void ChangeBetweenAvatarsCyclesTheChoiceThatTheDescriptionShows()
    {
        NewProfile();
        Make<Localizer>();
        // An avatar path that does not exist makes the description show the default values.
        Player.CurrentPlayer.SelectedAvatar = "Prefabs/Avatars/Removed";
        var change = Make<ChangeBetweenAvatars>();
        var description = Make<WispDescriptionViewModel>(d => d.DescriptionText = Make<Text>());
        EngineHost.StepSeconds(0.2f);
        Assert.Equal("Acceleration 3, speed 3, control 3", description.DescriptionText.text);
        // A description created later must show the same text, so it reads the stored choice and
        // not just a change event.
        var reloaded = Make<WispDescriptionViewModel>(d => d.DescriptionText = Make<Text>());
        EngineHost.StepSeconds(0.2f);
        Assert.Equal(description.DescriptionText.text, reloaded.DescriptionText.text);

        change.ExecuteAction();
        // ShowText is called by hand to refresh the text after the change.
        description.ShowText();
        Assert.Equal("Acceleration 4, speed 5, control 1", description.DescriptionText.text);
        change.StopAction();
        // Stepping back twice is expected to end on Green and save it to the player.
        change.StopAction();
        Assert.Equal("Prefabs/Avatars/Green", Player.CurrentPlayer.SelectedAvatar);
    }

    /// <summary>
    /// Picks the buttons whose level path lies in the given world's folder under Assets/Scenes.
    /// </summary>
    private static IEnumerable<LevelButtonView> Buttons(LevelSelectionGenerator generator, string world) =>
        generator.GetComponentsInChildren<LevelButtonView>().Where(b => b.LoadLevel.LevelName.StartsWith("Assets/Scenes/" + world + "/"));

    /// <summary>The menu's level selection as the scene joins it, with a level button prefab and 15 grid slots.</summary>
    private static LevelSelectionGenerator LevelSelection()
    {
        // The prefab stays inactive while it is assembled, so none of its components start before
        // the generator copies it.
        var prefab = new GameObject("LevelButton");
        prefab.SetActive(false);
        var visual = new GameObject("Visual");
        visual.transform.SetParent(prefab.transform);
        visual.AddComponent<Text>();
        visual.AddComponent<PlaygroundParticlesC>();
        visual.AddComponent<Tween>();
        var buttonView = visual.AddComponent<LevelButtonView>();
        buttonView.Button = prefab.AddComponent<Button>();
        buttonView.LoadLevel = visual.AddComponent<LevelSelection>();
        buttonView.Stars = Enumerable.Range(0, 3).Select(i => new GameObject("Star")).ToList();
        buttonView.Stars.ForEach(s => { s.SetActive(false); s.transform.SetParent(visual.transform); });
        // Registered under the same resource path that LevelButtonPath names below.
        EngineHost.RegisterPrefab("Prefabs/LevelButton", prefab);
        prefab.SetActive(true);
        var generator = Make<LevelSelectionGenerator>(g =>
        {
            g.Header = Make<Text>();
            g.LevelButtonPath = "Prefabs/LevelButton";
            // The first four worlds use the Highscore.World header key and the Demo uses
            // DemoHeader. PathBeginnig is the folder that the worlds' levels are matched under.
            g.WorldInformations = new[] { "The Beginning", "World 2", "World 3", "World 4", "Demo" }
                .Select(w => new WorldInformation { HeaderTranslationKey = w == "Demo" ? "DemoHeader" : "Highscore.World", PathBeginnig = "Assets/Scenes/" + w }).ToList();
            // The slots lie in one row at y = -40, at x = i * 20 - 140, so x runs from -140 for i
            // = 0 to 140 for i = 14.
            g.LevelButtonPositionsOrdered = Enumerable.Range(0, 15).Select(i => Make<Transform>(t => t.position = new Vector3(i * 20 - 140, -40, 0))).ToList();
            (g.NextWorld, g.LastWorld, g.Menue, g.Achievments) = (Make<Button>(), Make<Button>(), Make<Button>(), Make<Button>());
        });
        EngineHost.Step();
        return generator;
    }

    private static NextLevelCountdownViewModel Countdown() => Make<NextLevelCountdownViewModel>(c =>
    {
        // A 3 s wait whose only action selects the level "next", which is what the countdown tests
        // look for.
        c.WaitingTime = 3;
        c.CountdownText = Make<Text>();
        c.CountdownAudio = Make<AudioSource>();
        c.Actions = new List<ActionBase> { Make<LevelSelection>(a => a.LevelName = "next") };
    });

    /// <summary>
    /// A caption Text is attached so that tests can read what the dropdown shows.
    /// </summary>
    private static Dropdown NewDropdown() => Make<Dropdown>(d => d.captionText = Make<Text>());

    /// <summary>A fresh save folder and default profile, with the menu's MainViewModel and Localizer.</summary>
    private static void NewProfile()
    {
        EngineHost.Reset();
        // A unique temp folder per call keeps saves from earlier tests from being read.
        var folder = Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        EngineHost.SetPersistentDataPath(folder);
        Player.Load(Player.DefaultPlayerName);
        Make<MainViewModel>();
        Make<Localizer>();
    }

    /// <summary>
    /// Same as Make, but the object stays inactive so the caller decides when it starts.
    /// </summary>
    private static T Build<T>(Action<T> setup) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        setup(component);
        return component;
    }
}
