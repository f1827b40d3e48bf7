/*
 * Builds the level selection menu. When the main view switches to the level selection, it spawns
 * one button per level of the current world, or one per challenge level, and when the view
 * switches away it dissolves them again. Buttons are created by coroutines, one per frame, and
 * generatingButtons blocks every other generate or world change until the run ends. Each button
 * starts at a random point around this transform and is tweened toward its slot in
 * LevelButtonPositionsOrdered. Only interactable buttons are collected and wired into the up and
 * down navigation of the four fixed menu buttons.
 */
using GameLibrary;
using GameLibrary.Persistence;
using GameLibrary.WillGlowTheWisp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Describes one world of the selection; its index in WorldInformations is the world number held in
/// CurrentWorld.
/// </summary>
[Serializable]
public class WorldInformation
{
    public string HeaderTranslationKey;
    /// <summary>
    /// Prefix matched with StartsWith against each path in LevelsOrdered, so the world's levels
    /// keep that list's order and the last match is the world's final level.
    /// </summary>
    public string PathBeginnig;
}

/// <summary>
/// Generates the level selection in the menu, it generates n buttons which are going
/// to fall into a clear grid
/// A button is interactable if the level before it has been finished
/// </summary>
public class LevelSelectionGenerator : MonoBehaviour
{
    public Text Header;
    /// <summary>
    /// Index into WorldInformations; it must stay within the list, because the header and the level
    /// filter read WorldInformations[CurrentWorld] directly.
    /// </summary>
    public int CurrentWorld;
    public string LevelButtonPath;

    public List<WorldInformation> WorldInformations;

    /// <summary>
    /// Slot i receives the button of level i, so the list needs at least as many entries as the
    /// longest world or the challenge list.
    /// </summary>
    public List<Transform> LevelButtonPositionsOrdered;
    /// <summary>
    /// Tweens of the buttons now on screen, kept so the next generation or a view change can tear
    /// them down.
    /// </summary>
    private List<Tween> lastTweens = new List<Tween>();

    public Button NextWorld;
    public Button LastWorld;
    public Button Menue;
    public Button Achievments;

    private List<LevelInformation> ChallengeLevels;

    const bool demo = false;

    public LevelSelectionGenerator()
    {
        
        // Challenge levels are fixed scene paths; their order sets the button numbers 1 to 6 and
        // the slots they fly to.
        ChallengeLevels = new List<LevelInformation>() {new LevelInformation() { Path = @"Assets/Scenes/Challenges/1 - Beat The Developer 1 (1-13).unity" },
                                                        new LevelInformation() { Path = @"Assets/Scenes/Challenges/2 - Reversed (2-4).unity" },
                                                        new LevelInformation() { Path = @"Assets/Scenes/Challenges/3 - Beat the Developer 2 (2-7).unity" },
                                                        new LevelInformation() { Path = @"Assets/Scenes/Challenges/4 - Beat the Developer 3 (3-12).unity" },
                                                        new LevelInformation() { Path = @"Assets/Scenes/Challenges/5 - Beat the Developer 4 (4-7).unity" },
                                                        new LevelInformation() { Path = @"Assets/Scenes/Challenges/6 - Beat the Developer 5 (4-9).unity" }};
    }

    /// <summary>
    /// Registers for view and language changes, the level buttons are generated when the level selection is shown
    /// </summary>
    public void Start()
    {
        MainViewModel.Instance.ViewChanged += Instance_ViewChanged;
        Localization.Localizer.Instance.LanguageChanged += updateHeaderText;
        this.updateHeaderText();
    }

    /// <summary>
    /// Entering the level selection regenerates the current world; any other view dissolves the
    /// shown buttons and forgets their tweens.
    /// </summary>
    private void Instance_ViewChanged(View obj)
    {
        if (obj == View.LevelSelection)
        {
            this.GenerateCurrentWorldSelection();
        }
        else
        {
            foreach (var tween in this.lastTweens)
            {
                if (tween.IsRunning)
                {
                    // Buttons whose tween is still running are destroyed; Unity defers Destroy to
                    // the end of the frame, so the next lines still reach their particles.
                    Destroy(tween.transform.parent.gameObject);
                }
                tween.transform.parent.gameObject.GetComponentInChildren<ParticlePlayground.PlaygroundParticlesC>().transitionBackToSource = true;
                // Every old tween is set running again and its particles told to return to their
                // source, whether or not its button was destroyed.
                tween.IsRunning = true;
            }
            this.lastTweens.Clear();
        }
    }

    /// <summary>
    /// The language argument only matches the LanguageChanged signature; the header is always read
    /// from the current world's translation key.
    /// </summary>
    private void updateHeaderText(string language = "")
    {
        this.Header.text = Localization.Localizer.Instance.GetTranslation(this.WorldInformations[this.CurrentWorld].HeaderTranslationKey);
    }

    public void UpdateToLastWorldAndGenerate()
    {
        // Ignored while a coroutine is still spawning buttons, so CurrentWorld cannot change under
        // a running generation.
        if (generatingButtons)
        {
            return;
        }
        this.CurrentWorld = this.WorldInformations.PreviousIndex(this.CurrentWorld);
        this.GenerateCurrentWorldSelection();
    }

    public void UpdateWorldAndGenerate()
    {
        if (generatingButtons)
        {
            return;
        }
        this.CurrentWorld = this.WorldInformations.NextIndex(this.CurrentWorld);
        this.GenerateCurrentWorldSelection();
    }

    public void GenerateChallengeLevels()
    {
        if (generatingButtons)
        {
            return;
        }
        // The coroutine spreads the work over frames and sets and clears generatingButtons itself.
        this.StartCoroutine(GenerateChallengeButtons());
    }

    /// <summary>
    /// True from the first line of a generating coroutine until its last; every public entry point
    /// that starts one checks it.
    /// </summary>
    private bool generatingButtons;
    public void GenerateCurrentWorldSelection()
    {
        if (generatingButtons)
        {
            return;
        }
        this.StartCoroutine(GenerateButtons());
    }

    private bool IsChallengeUnlocked(string path)
    {
        // A challenge is unlocked only when the player has a record of the achievement's trigger
        // level and that level is finished; path comparisons ignore case, and a missing record
        // returns false.
        var achievment = AchievmentManager.Instance.Achievements.FirstOrDefault(x => string.Equals(x.ChallengeLevelPath,path, StringComparison.InvariantCultureIgnoreCase));
        var levelInfo = Player.CurrentPlayer.Levels.FirstOrDefault(x => string.Equals(x.Path, achievment.PathToLevelForTrigger, StringComparison.InvariantCultureIgnoreCase));
        if(levelInfo == null)
        {
            return false;
        }
        return levelInfo.Finished;
    }

    public IEnumerator GenerateChallengeButtons()
    {
        this.generatingButtons = true;
        this.Header.text = Localization.Localizer.Instance.GetTranslation("Menue.Challenge.Text");
        var currentLevels = ChallengeLevels;

        foreach (var tween in this.lastTweens)
        {
            if (tween.IsRunning)
            {
                Destroy(tween.transform.parent.gameObject);
            }
            tween.transform.parent.gameObject.GetComponentInChildren<ParticlePlayground.PlaygroundParticlesC>().transitionBackToSource = true;
            tween.IsRunning = true;
        }
        this.lastTweens.Clear();

        if (this.CurrentWorld != 0)
        {
            var lastWorld = this.WorldInformations[this.WorldInformations.PreviousIndex(this.CurrentWorld)].PathBeginnig;
            var lastLevelOfLastWorld = LevelProgressionManager.Instance.LevelProgressionDataObject.LevelsOrdered.Where(x => x.Path.StartsWith(lastWorld)).LastOrDefault();
        }

        List<Button> currentButtons = new List<Button>();

        for (int i = 0; i < currentLevels.Count; i++)
        {
            GameObject levelButton = (GameObject)Instantiate(Resources.Load(this.LevelButtonPath));
            levelButton.transform.SetParent(this.transform);
            levelButton.transform.localScale = Vector3.one;
            levelButton.GetComponentInChildren<Text>().text = (i + 1).ToString();
            // Unlike the world buttons, each challenge button is gated by its own achievement, not
            // by the button before it.
            bool lastLevelFinished = IsChallengeUnlocked(currentLevels[i].Path);
            levelButton.GetComponent<Button>().interactable = lastLevelFinished;

            if (lastLevelFinished)
            {
                currentButtons.Add(levelButton.GetComponent<Button>());
            }

            levelButton.GetComponentInChildren<LevelSelection>().LevelName = currentLevels[i].Path;

            // Start point: x is a whole number from 0 to 119 with a random sign, and y is drawn
            // from 100 - |x| up to 120, also with a random sign. For x = -30, y lies between 70
            // and 120 or between -120 and -70, so no button starts where |x| + |y| is below 100.
            float xPos = UnityEngine.Random.Range(0, 120);
            if (UnityEngine.Random.Range(0, 100) >= 50)
            {
                xPos *= -1;
            }
            float yPos = UnityEngine.Random.Range(100 - Math.Abs(xPos), 120);
            if (UnityEngine.Random.Range(0, 100) >= 50)
            {
                yPos *= -1;
            }
            levelButton.transform.localPosition = new Vector3(xPos, yPos, 0);

            // The path leads to the ordered slot and then to the button's own transform; IsRunning
            // starts it, and Speed is random between 200 and 400.
            Tween tween = levelButton.GetComponentInChildren<Tween>();
            tween.PathInformation.Clear();
            tween.PathInformation.Add(new TweenPath() { TargetPosition = this.LevelButtonPositionsOrdered[i] });
            tween.PathInformation.Add(new TweenPath() { TargetPosition = levelButton.transform });
            this.lastTweens.Add(tween);
            tween.IsRunning = true;
            tween.Speed = UnityEngine.Random.Range(200f, 400f);
            // Yielding here spawns one button per frame.
            yield return null;
        }

        var nav = this.Menue.navigation;
        // currentButtons holds only interactable buttons, in order, so down goes to the first
        // playable level and up to the last.
        if (currentButtons.Any())
        {
            nav.selectOnDown = currentButtons[0];
            nav.selectOnUp = currentButtons.Last();
            this.Menue.navigation = nav;

            nav = this.Achievments.navigation;
            nav.selectOnDown = currentButtons[0];
            nav.selectOnUp = currentButtons.Last();
            this.Achievments.navigation = nav;

            nav = this.NextWorld.navigation;
            // Take(5).Last() is the fifth playable button, or the last one when fewer than five
            // exist; LastWorld uses the fourth in the same way.
            nav.selectOnDown = currentButtons.Take(5).Last();
            nav.selectOnUp = currentButtons.Last();
            this.NextWorld.navigation = nav;

            nav = this.LastWorld.navigation;
            nav.selectOnDown = currentButtons.Take(4).Last();
            nav.selectOnUp = currentButtons.Last();
            this.LastWorld.navigation = nav;
        }
        else
        {
            // With nothing playable, the links are cleared so navigation does not land on buttons
            // from an earlier generation.
            nav.selectOnDown = null;
            nav.selectOnUp = null;
            this.Menue.navigation = nav;

            nav = this.Achievments.navigation;
            nav.selectOnDown = null;
            nav.selectOnUp = null;
            this.Achievments.navigation = nav;

            nav = this.NextWorld.navigation;
            nav.selectOnDown = null;
            nav.selectOnUp = null;
            this.NextWorld.navigation = nav;

            nav = this.LastWorld.navigation;
            nav.selectOnDown = null;
            nav.selectOnUp = null;
            this.LastWorld.navigation = nav;
        }
        generatingButtons = false;
    }

    public IEnumerator GenerateButtons()
    {
        this.generatingButtons = true;
        this.updateHeaderText();
        // Levels of the current world, in LevelsOrdered order, selected by the world's path
        // prefix.
        var currentLevels = LevelProgressionManager.Instance.LevelProgressionDataObject.LevelsOrdered.Where(x => x.Path.StartsWith(this.WorldInformations[this.CurrentWorld].PathBeginnig)).ToList();

        foreach(var tween in this.lastTweens)
        {
            if (tween.IsRunning)
            {
                Destroy(tween.transform.parent.gameObject);
            }
            tween.transform.parent.gameObject.GetComponentInChildren<ParticlePlayground.PlaygroundParticlesC>().transitionBackToSource = true;
            tween.IsRunning = true;
        }
        this.lastTweens.Clear();

        // Gate for the next button: world 0 always opens its first level, while later worlds open
        // it only when the last level of the previous world is finished.
        bool lastLevelFinished = true;
        if(this.CurrentWorld != 0)
        {
            var lastWorld = this.WorldInformations[this.WorldInformations.PreviousIndex(this.CurrentWorld)].PathBeginnig;
            var lastLevelOfLastWorld = LevelProgressionManager.Instance.LevelProgressionDataObject.LevelsOrdered.Where(x => x.Path.StartsWith(lastWorld)).LastOrDefault();
            lastLevelFinished = Player.CurrentPlayer.Levels.FirstOrDefault(x => string.Equals(x.Path,lastLevelOfLastWorld.Path, StringComparison.InvariantCultureIgnoreCase)).Finished;
        }

        List<Button> currentButtons = new List<Button>();

        for (int i = 0; i < currentLevels.Count; i++)
        {
            // In world index 4 the gate is forced open on every pass, so all its levels are
            // playable.
            if (CurrentWorld == 4)
            {
                lastLevelFinished = true;
            }

            GameObject levelButton = (GameObject)Instantiate(Resources.Load(this.LevelButtonPath));
            levelButton.transform.SetParent(this.transform);
            levelButton.transform.localScale = Vector3.one;
            levelButton.GetComponentInChildren<Text>().text = (i + 1).ToString();
            levelButton.GetComponent<Button>().interactable = lastLevelFinished;

            if (lastLevelFinished)
            {
                currentButtons.Add(levelButton.GetComponent<Button>());
            }
            // Read after the button is set up, so finishing level i unlocks button i + 1. With
            // levels 1 and 2 finished and level 3 not, buttons 1 to 3 are interactable and button
            // 4 is not.
            lastLevelFinished = Player.CurrentPlayer.Levels.FirstOrDefault(x => string.Equals(x.Path, currentLevels[i].Path, StringComparison.InvariantCultureIgnoreCase)).Finished;

            levelButton.GetComponentInChildren<LevelSelection>().LevelName = currentLevels[i].Path;

            float xPos = UnityEngine.Random.Range(0,120);
            if (UnityEngine.Random.Range(0, 100) >= 50)
            {
                xPos *= -1;
            }
            float yPos = UnityEngine.Random.Range(100 - Math.Abs(xPos), 120);
            if (UnityEngine.Random.Range(0, 100) >= 50)
            {
                yPos *= -1;
            }
            levelButton.transform.localPosition = new Vector3(xPos, yPos, 0);
            
            Tween tween = levelButton.GetComponentInChildren<Tween>();
            tween.PathInformation.Clear();
            tween.PathInformation.Add(new TweenPath() { TargetPosition = this.LevelButtonPositionsOrdered[i] });
            tween.PathInformation.Add(new TweenPath() { TargetPosition = levelButton.transform });
            this.lastTweens.Add(tween);
            tween.IsRunning = true;
            tween.Speed = UnityEngine.Random.Range(200f, 400f);
            yield return null;
        }

        // The same navigation wiring as for the challenge buttons, built from this world's
        // playable buttons.
        var nav = this.Menue.navigation;
        if (currentButtons.Any())
        {
            nav.selectOnDown = currentButtons[0];
            nav.selectOnUp = currentButtons.Last();
            this.Menue.navigation = nav;

            nav = this.Achievments.navigation;
            nav.selectOnDown = currentButtons[0];
            nav.selectOnUp = currentButtons.Last();
            this.Achievments.navigation = nav;

            nav = this.NextWorld.navigation;
            nav.selectOnDown = currentButtons.Take(5).Last();
            nav.selectOnUp = currentButtons.Last();
            this.NextWorld.navigation = nav;

            nav = this.LastWorld.navigation;
            nav.selectOnDown = currentButtons.Take(4).Last();
            nav.selectOnUp = currentButtons.Last();
            this.LastWorld.navigation = nav;
        }
        else
        {
            nav.selectOnDown = null;
            nav.selectOnUp = null;
            this.Menue.navigation = nav;

            nav = this.Achievments.navigation;
            nav.selectOnDown = null;
            nav.selectOnUp = null;
            this.Achievments.navigation = nav;

            nav = this.NextWorld.navigation;
            nav.selectOnDown = null;
            nav.selectOnUp = null;
            this.NextWorld.navigation = nav;

            nav = this.LastWorld.navigation;
            nav.selectOnDown = null;
            nav.selectOnUp = null;
            this.LastWorld.navigation = nav;
        }
        generatingButtons = false;
    }

    public void OnDestroy()
    {
        // The Localizer and the MainViewModel may already be gone during shutdown.
        if (Localization.Localizer.Instance != null)
        {
            // Removing both handlers keeps the singletons from calling into this destroyed
            // component.
            Localization.Localizer.Instance.LanguageChanged -= updateHeaderText;
        }

        if (MainViewModel.Instance != null)
        {
            MainViewModel.Instance.ViewChanged -= Instance_ViewChanged;
        }
    }
}
