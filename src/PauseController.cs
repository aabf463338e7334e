/*
 * Runs the in-run pause menu and the end-of-run screen on the shared UI canvas. Update polls the
 * player's "Pause" button each frame and switches between PauseGame and ResumeGame, which set
 * Time.timeScale and the music volume; scenes mapped to the MainMenu state never pause.
 * ShowRunEndScreen freezes time, fills the stats rows and starts RunEndRoutine. That coroutine
 * chain waits in real time, so it keeps running at timeScale 0: it animates the XP bar, then shows
 * either the daily leaderboard or the earned items, then the final buttons. GetReferences, called
 * from Start, must run before any menu method, because those methods use the UI objects it finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Singleton that other code reaches through Singleton&lt;PauseController&gt;.Instance, for example
/// to open the run-end screen or to use the menu buttons' actions.
/// </summary>
public class PauseController : Singleton<PauseController>
{
    private TextMeshProUGUI pausePanelMessage;
    private TextMeshProUGUI runEndPanelMessage;
    /// <summary>
    /// Set by PauseGame and ShowRunEndScreen and cleared only by ResumeGame; HandlePausing reads it
    /// to choose between pausing and resuming.
    /// </summary>
    public bool isGamePaused = false;
    private bool lockedControls = false;
    private ButtonSelector buttonSelector;
    private GameObject resumeButton;
    private GameObject restartButton;
    private GameObject quitButton;
    private GameObject optionsButton;
    private GameObject confirmationButtonsRestart;
    private GameObject confirmationButtonsQuit;
    public GameObject erFinishButton;
    public GameObject erRestartButton;
    public GameObject erQuitButton;
    public GameObject statsPanel;
    public GameObject earnedItemsPanel;
    public GameObject dailyRunPanel;
    public TextMeshProUGUI timePlayedValue;
    public TextMeshProUGUI totalKillsValue;
    public TextMeshProUGUI goldCollectedValue;
    public TextMeshProUGUI itemsCollectedValue;
    public TextMeshProUGUI totalScoreValue;
    public TextMeshProUGUI experienceValue;
    public Slider experienceSlider;
    public GameObject earnedItemPrefab;
    /// <summary>
    /// Grows only in ShowEarnedItemsPanel, by the bosses killed in the current run.
    /// </summary>
    private int bossCoinsEarned = 0;
    public Sprite bossCoinSprite;
    public GameObject confetti;
    /// <summary>
    /// Gets one entry for each level gained in ExperienceSliderRoutine. An entry is null when no
    /// unlockable matches the new level, and ShowEarnedItemsPanel drops those nulls before it
    /// builds icons.
    /// </summary>
    private List<Unlockable> unlockedUnlockables = new List<Unlockable>();
    /// <summary>
    /// Cached once in Start from the active scene's configured game state, so HandlePausing does no
    /// dictionary lookup each frame.
    /// </summary>
    private bool scenePausable;

    void Start()
    {
        scenePausable = Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.MainMenu;
        GetReferences();
    }

    void Update()
    {
        HandlePausing();
    }

    void HandlePausing()
    {
        if (!scenePausable)
        {
            return;
        }
        // GetButtonDown is true only on the frame the button goes down, so holding it does not
        // toggle the pause every frame.
        if (Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().player.GetButtonDown("Pause"))
        {
            // The pause button is ignored while a cutscene plays.
            if (Singleton<CutsceneController>.Instance.IsPlayingCutscene)
            {
                return;
            }
            if (!isGamePaused)
            {
                PauseGame();
                Singleton<ItemPreviewController>.Instance.HideItemPreview();
            }
            else
            {
                // Once the run-end screen has marked the player dead, the pause button can no
                // longer resume, so the end screen stays up with time frozen.
                if (!Singleton<PlayerHealthController>.Instance.isPlayerDead)
                {
                    ResumeGame();
                }
            }
        }
    }

    /// <summary>
    /// Every lookup goes through a fixed hierarchy path under "_Canvas". Transform.Find returns
    /// null when a path is missing, and the following .gameObject then throws, so renaming or
    /// moving any of these UI children breaks Start. The public fields are overwritten here as
    /// well, so any values set in the Inspector are replaced.
    /// </summary>
    private void GetReferences()
    {
        pausePanelMessage = Singleton<CanvasController>.Instance.pauseMenu.transform.Find("MessageText").gameObject.GetComponent<TextMeshProUGUI>();
        buttonSelector = GameObject.Find("_Canvas").transform.Find("PauseMenu/Buttons").gameObject.GetComponent<ButtonSelector>();
        resumeButton = GameObject.Find("_Canvas").transform.Find("PauseMenu/Buttons/ResumeButton").gameObject;
        restartButton = GameObject.Find("_Canvas").transform.Find("PauseMenu/Buttons/RestartButton").gameObject;
        quitButton = GameObject.Find("_Canvas").transform.Find("PauseMenu/Buttons/QuitButton").gameObject;
        optionsButton = GameObject.Find("_Canvas").transform.Find("PauseMenu/Buttons/OptionsButton").gameObject;
        confirmationButtonsRestart = GameObject.Find("_Canvas").transform.Find("PauseMenu/ConfirmationButtonsRestart").gameObject;
        confirmationButtonsQuit = GameObject.Find("_Canvas").transform.Find("PauseMenu/ConfirmationButtonsQuit").gameObject;
        runEndPanelMessage = Singleton<CanvasController>.Instance.runEndMenu.transform.Find("MessageText").gameObject.GetComponent<TextMeshProUGUI>();
        erFinishButton = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/Buttons/FinishButton").gameObject;
        erRestartButton = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/Buttons/RestartButton").gameObject;
        erQuitButton = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/Buttons/QuitButton").gameObject;
        experienceValue = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/ExperienceSlider/ExperienceText").gameObject.GetComponent<TextMeshProUGUI>();
        experienceSlider = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/ExperienceSlider").gameObject.GetComponent<Slider>();
        statsPanel = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/StatsPanel").gameObject;
        earnedItemsPanel = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/EarnedItemsPanel").gameObject;
        dailyRunPanel = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/DailyRunPanel").gameObject;
        timePlayedValue = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/StatsPanel/TimeRow/Value").gameObject.GetComponent<TextMeshProUGUI>();
        totalKillsValue = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/StatsPanel/TotalKillsRow/Value").gameObject.GetComponent<TextMeshProUGUI>();
        goldCollectedValue = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/StatsPanel/GoldCollectedRow/Value").gameObject.GetComponent<TextMeshProUGUI>();
        itemsCollectedValue = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/StatsPanel/ItemsCollectedRow/Value").gameObject.GetComponent<TextMeshProUGUI>();
        totalScoreValue = GameObject.Find("_Canvas").transform.Find("RunEndMenu/Panel/StatsPanel/ScoreRow/Value").gameObject.GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Returns from a yes/no prompt to the main pause buttons. ResumeGame also calls it, so the
    /// next pause always opens on the main buttons with the "Pause" header.
    /// </summary>
    public void ShowPauseButtons()
    {
        confirmationButtonsQuit.SetActive(false);
        confirmationButtonsRestart.SetActive(false);
        pausePanelMessage.text = "Pause";
        buttonSelector.gameObject.SetActive(true);
    }

    /// <summary>
    /// Swaps the main buttons for the restart yes/no pair and hides the quit pair, so only one
    /// prompt is visible at a time.
    /// </summary>
    public void ShowConfirmationButtonsRestart()
    {
        buttonSelector.gameObject.SetActive(false);
        confirmationButtonsQuit.SetActive(false);
        pausePanelMessage.text = "Are you sure?";
        confirmationButtonsRestart.SetActive(true);

        // Each child of the prompt is set back to unit scale whenever the prompt is shown.
        foreach (Transform button in confirmationButtonsRestart.transform)
        {
            button.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Mirror of ShowConfirmationButtonsRestart for the quit prompt.
    /// </summary>
    public void ShowConfirmationButtonQuit()
    {
        buttonSelector.gameObject.SetActive(false);
        confirmationButtonsRestart.SetActive(false);
        pausePanelMessage.text = "Are you sure?";
        confirmationButtonsQuit.SetActive(true);

        foreach (Transform button in confirmationButtonsQuit.transform)
        {
            button.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Tutorial scenes reload "Tutorial", and the "Santa" scene resets dungeon progress and loads
    /// "Foen". In both cases the method returns before anything freezes. Every other scene gets the
    /// full end screen. The main pause button group is reused, with restart highlighted and resume
    /// and options hidden.
    /// </summary>
    public void ShowRunEndScreen(string message = "GAME OVER", bool win = false)
    {
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Tutorial)
        {
            Singleton<SceneController>.Instance.ChangeSceneAsync("Tutorial");
            return;
        }
        else if (SceneManager.GetActiveScene().name == "Santa")
        {
            Singleton<PlayerProfileController>.Instance.ResetDungeonProgress();
            Singleton<SceneController>.Instance.ChangeSceneAsync("Foen");
            return;
        }
        lockedControls = true;
        runEndPanelMessage.text = message;
        Singleton<CanvasController>.Instance.runEndMenu.SetActive(true);
        Singleton<ItemPreviewController>.Instance.HideItemPreview();
        Singleton<InventoryController>.Instance.currentInventorySystem.CloseInventory();
        Singleton<SoundController>.Instance.StopAllSFX();
        buttonSelector.buttonToSetAsFirstSelected = restartButton;
        buttonSelector.HighlightFirstSelectedButton();
        resumeButton.SetActive(false);
        optionsButton.SetActive(false);
        
        // Shows the carried-over XP before the coroutine starts animating the bar.
        experienceValue.text = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.remainingExperience.ToString();
        // Started before timeScale drops to 0 further down. Every wait in the chain is
        // WaitForSecondsRealtime, so the animation still advances while the game is frozen.
        StartCoroutine(RunEndRoutine(win));

        // runPlayTime is taken as seconds. Only the hours, minutes and seconds components are
        // shown, so whole days are dropped; for example, 3725 seconds shows as 01:02:05.
        TimeSpan t = TimeSpan.FromSeconds(Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runPlayTime);
        string timePlayed = string.Format("{0:D2}:{1:D2}:{2:D2}",
                t.Hours,
                t.Minutes,
                t.Seconds);
        timePlayedValue.text = timePlayed;
        totalKillsValue.text = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentEnemiesKilled.ToString();
        goldCollectedValue.text = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.goldCollected.ToString();
        itemsCollectedValue.text = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.itemsCollected.ToString();
        // The gold the player still holds is added to the score before the score is shown and
        // compared with the best score.
        Singleton<ScoreController>.Instance.AddScore(Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentGold);
        totalScoreValue.text = Singleton<ScoreController>.Instance.GetScore().ToString();
        // The best score changes only when this run's score is strictly higher.
        if (Singleton<ScoreController>.Instance.GetScore() > Singleton<PlayerProfileController>.Instance.currentPlayerProfile.bestscore) {
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.bestscore = Singleton<ScoreController>.Instance.GetScore();
        }

        Singleton<ItemPreviewController>.Instance.HideItemPreview();
        Singleton<InventoryController>.Instance.currentInventorySystem.CloseInventory();
        
        // Marking the player dead here is what stops HandlePausing from resuming out of the end
        // screen.
        Singleton<PlayerHealthController>.Instance.isPlayerDead = true;
        isGamePaused = true;
        Time.timeScale = 0f;
    }

    /// <summary>
    /// The order is fixed: confetti, then the XP bar (normal runs only), one real-time second, then
    /// the leaderboard path for daily runs or the earned-items path otherwise. Each path ends with
    /// the buttons.
    /// </summary>
    IEnumerator RunEndRoutine(bool win)
    {
        // Confetti is optional; it appears only on a win and only if the field is assigned.
        if (win && confetti != null)
        {
            confetti.SetActive(true);
        }
        if (!Singleton<PlayerProfileController>.Instance.currentPlayerProfile.isDailyRun)
        {
            yield return ExperienceSliderRoutine();
        }
        yield return new WaitForSecondsRealtime(1f);
        experienceSlider.gameObject.SetActive(false);
        if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.isDailyRun)
        {
            yield return ShowDailyRunPanel();
            // The score is submitted before the top list is requested for the same difficulty, and
            // ShowHighscoreHolders runs only after both server routines finish.
            yield return Singleton<IXLANOServerController>.Instance.SubmitDailyRunRoutine(Singleton<OptionsController>.Instance.GameDifficulty);
            yield return Singleton<IXLANOServerController>.Instance.GetTopPlayers(Singleton<OptionsController>.Instance.GameDifficulty);
            yield return ShowHighscoreHolders();
            yield return ShowButtonsRoutine(win);
        }
        else
        {
            // The earned-items panel is skipped when nothing was unlocked and no boss coins were
            // counted, and the screen goes straight to the buttons.
            if (((unlockedUnlockables != null) && (unlockedUnlockables.Count > 0)) || (bossCoinsEarned > 0)) {
                yield return ShowEarnedItemsPanel();
            }
            yield return ShowButtonsRoutine(win);
        }
    }

    /// <summary>
    /// Fills the bar with steps that grow by 1 each 0.02 s tick (1, 2, 3, ...), so it speeds up.
    /// Each tick adds the smaller of the step and the XP left, unless the step reaches the next
    /// 2000 boundary. At a boundary the level, the boss coins and the unlockables each go up by
    /// one, and the bar wraps to the overflow. Example: a carry-over of 1990 and 30 gained. Steps
    /// 1, 2 and 3 bring progress to 6, step 4 hits the boundary and wraps the bar to 0, and steps 5
    /// to 8 end the bar at 20.
    /// </summary>
    IEnumerator ExperienceSliderRoutine()
    {
        int startXP = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.remainingExperience;
        int newXP = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runExperience;
        // Fixed XP per level; the wrapped values written to the slider run from 0 up to this
        // amount.
        int lvlXP = 2000;
        int newcoins = 0;
        float tickTimeInSeconds = 0.02f;
        int progress = 0;
        int changeAmount = 1;
        int changeIncrement = 1;
        int remainder = 0;

        experienceValue.text = startXP + " / " + lvlXP;
        experienceSlider.value = startXP;
        while (progress < newXP)
        {
            // The left side of each comparison is the XP still needed to reach the next level
            // boundary, measured from the current progress.
            if (changeAmount < (((lvlXP * (newcoins + 1)) - progress) - startXP) || (newXP - progress) < (((lvlXP * (newcoins + 1)) - progress) - startXP)) 
            {
                if (changeAmount < (newXP - progress))
                {
                    progress += changeAmount;
                    experienceSlider.value += (changeAmount);
                }
                else
                {
                    experienceSlider.value += (newXP - progress);
                    progress = newXP;
                }
            }
            else
            {
                Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.bossCoinEarned,
                                                    false,
                                                    1f,
                                                    1f,
                                                    false);
                newcoins += 1;
                // The part of this step that goes past the boundary, which becomes the bar's new
                // value after the wrap.
                remainder = changeAmount - ((lvlXP * newcoins) - progress - startXP);
                if ((changeAmount + progress) > newXP)
                {
                    if (newXP+startXP < lvlXP * newcoins) {
                        experienceSlider.value = newXP+startXP;
                    }
                    else {
                        // When the step also passes the run's total XP, the overshoot is taken
                        // off, leaving startXP + newXP - 2000 × levels gained.
                        remainder = remainder - (changeAmount + progress - newXP);
                        experienceSlider.value = remainder;
                    }
                }
                else
                {
                    experienceSlider.value = remainder;
                }
                progress += changeAmount;
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.playersLevel += 1;
                Singleton<BossCoinController>.Instance.BossCoins += 1;
                // FirstOrDefault adds null when no unlockable needs exactly the new level.
                unlockedUnlockables.Add(Singleton<GameController>.Instance.config.unlockableWeaponsSO.unlockables.Where(unl => unl.pointsToUnlock == Singleton<PlayerProfileController>.Instance.currentPlayerProfile.playersLevel).FirstOrDefault());
            }
            changeAmount += changeIncrement;
            experienceValue.text = experienceSlider.value + " / " + experienceSlider.maxValue;
            Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.experienceBarSFX, false, 1f, 1f, false);
            yield return new WaitForSecondsRealtime(tickTimeInSeconds);
        }
        // Saves what is left after the full levels; 1990 + 30 with one level gained leaves 20.
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.remainingExperience = ((startXP + newXP) - lvlXP * newcoins);
    }

    /// <summary>
    /// A null list builds no rows. Rows whose name matches the player's name are tinted green with
    /// TextMeshPro rich-text color tags.
    /// </summary>
    IEnumerator ShowHighscoreHolders()
    {
        if (Singleton<IXLANOServerController>.Instance.topFivePlayersOfDailyRun == null)
        {
            yield break;
        }
        List<PlayerFromServer> leaders = Singleton<IXLANOServerController>.Instance.topFivePlayersOfDailyRun.ToList();
        for (int i = 0; i < leaders.Count; i++)
        {
            GameObject playerRow = Instantiate(Resources.Load<GameObject>("UI/PlayerRow"));
            // worldPositionStays is false, so the row keeps its prefab-local layout inside the
            // panel.
            playerRow.transform.SetParent(dailyRunPanel.transform, false);
            TextMeshProUGUI playerLabel = playerRow.transform.Find("Label").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI playerScoreValue = playerRow.transform.Find("Value").GetComponent<TextMeshProUGUI>();
            playerLabel.text = (i+1).ToString()+". "+leaders[i].player_name;
            playerScoreValue.text = leaders[i].player_score.ToString();
            if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.playersName == leaders[i].player_name)
            {
                playerLabel.text = "<color=#3ABE41>"+playerLabel.text+"</color>";
                playerScoreValue.text = "<color=#3ABE41>"+playerScoreValue.text+"</color>";
            }
            // The league achievement needs all three: first place, the player's name and this
            // run's exact score. Difficulties other than Easy, Normal and Hard award nothing.
            if (i == 0 && Singleton<PlayerProfileController>.Instance.currentPlayerProfile.playersName == leaders[i].player_name && Singleton<ScoreController>.Instance.GetScore() == leaders[i].player_score)
            {
                switch (Singleton<OptionsController>.Instance.GameDifficulty)
                {
                    case Difficulty.Easy:
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Green league champion", 1);
                        break;
                    case Difficulty.Normal:
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Orange league champion", 1);
                        break;
                    case Difficulty.Hard:
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Indigo league champion", 1);
                        break;
                }
            }
        }
        
        yield return null;
    }

    /// <summary>
    /// A win shows only Finish. A loss selects Restart and also shows Quit, which is not selected.
    /// </summary>
    IEnumerator ShowButtonsRoutine(bool win = false)
    {
        if (win)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            yield return ActivateAndSelectButtonRoutine(erFinishButton);
        }

        if (!win)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            yield return ActivateAndSelectButtonRoutine(erRestartButton);

            erQuitButton.SetActive(true);
        }
    }

    /// <summary>
    /// Each unlockable is loaded by name from the Weapons, Armors, Consumables and Relics resource
    /// folders in that order, and the first folder that has it wins. Its SpriteRenderer sprite and
    /// Item name fill the icon, and one more entry is added for boss coins.
    /// </summary>
    IEnumerator ShowEarnedItemsPanel()
    {
        runEndPanelMessage.text = "Unlocked Items";
        yield return new WaitForSecondsRealtime(0.5f);
        unlockedUnlockables = unlockedUnlockables.Where(el => el != null).ToList();
        if ((unlockedUnlockables != null) && (unlockedUnlockables.Count > 0)) {
            unlockedUnlockables.ForEach(unl => {
                GameObject unlockedItem = Resources.Load<GameObject>("Items/Weapons/" + unl.name);
                if (unlockedItem == null)
                {
                    unlockedItem = Resources.Load<GameObject>("Items/Armors/" + unl.name);
                }
                if (unlockedItem == null)
                {
                    unlockedItem = Resources.Load<GameObject>("Items/Consumables/" + unl.name);
                }
                if (unlockedItem == null)
                {
                    unlockedItem = Resources.Load<GameObject>("Items/Relics/" + unl.name);
                }
                GameObject earnedItem = Instantiate(earnedItemPrefab);
                // SetParent keeps world transforms here, which is why the scale is set back to one
                // on the next line.
                earnedItem.transform.SetParent(earnedItemsPanel.transform);
                earnedItem.transform.localScale = Vector3.one;
                earnedItem.SetActive(true);
                EarnedItem earnedItemScript = earnedItem.GetComponent<EarnedItem>();
                earnedItemScript.image.sprite = unlockedItem.GetComponent<SpriteRenderer>().sprite;
                earnedItemScript.text.text = unlockedItem.GetComponent<Item>().itemName;
            });
        }
        bossCoinsEarned += Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentBossesKilled;
        if (bossCoinsEarned > 0)
        {
            GameObject earnedItem = Instantiate(earnedItemPrefab);
            earnedItem.transform.SetParent(earnedItemsPanel.transform);
            earnedItem.transform.localScale = Vector3.one;
            earnedItem.SetActive(true);
            EarnedItem earnedItemScript = earnedItem.GetComponent<EarnedItem>();
            earnedItemScript.image.sprite = bossCoinSprite;
            earnedItemScript.text.text = bossCoinsEarned + "x Boss coin";
        }
        // The stats panel and the earned panel share the space, so one is hidden as the other
        // appears.
        statsPanel.SetActive(false);
        earnedItemsPanel.SetActive(true);
    }

    /// <summary>
    /// The button is made active first, and the selection is cleared and then set to it, so the
    /// EventSystem moves focus onto the newly visible button.
    /// </summary>
    IEnumerator ActivateAndSelectButtonRoutine(GameObject buttonToSelect)
    {
        buttonToSelect.SetActive(true);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        yield return null; // Wait one frame to let the UI update
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(buttonToSelect);
    }
    /// <summary>
    /// Swaps the stats panel for the leaderboard panel after half a real-time second;
    /// ShowHighscoreHolders fills the panel later.
    /// </summary>
    IEnumerator ShowDailyRunPanel()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        statsPanel.SetActive(false);
        dailyRunPanel.SetActive(true);
        runEndPanelMessage.text = "Leaderboard";
    }

    /// <summary>
    /// Any header written here is replaced again by ShowPauseButtons or by the confirmation
    /// prompts.
    /// </summary>
    public void ChangePauseMenuMessage(string newMessage)
    {
        pausePanelMessage.text = newMessage;
    }

    public void SetPausePanelMessage(string message)
    {
        pausePanelMessage.text = message;
    }

    /// <summary>
    /// Music drops to 0.25 and time stops. Update still runs at timeScale 0, so the pause button
    /// can still resume the game.
    /// </summary>
    public void PauseGame()
    {
        isGamePaused = true;
        Singleton<CanvasController>.Instance.pauseMenu.SetActive(true);
        Singleton<ItemPreviewController>.Instance.HideItemPreview();
        Singleton<InventoryController>.Instance.currentInventorySystem.CloseInventory();
        Singleton<SoundController>.Instance.backgroundMusicSource.volume = 0.25f;
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Music goes back to a fixed 0.5, whatever volume it had before the pause.
    /// </summary>
    public void ResumeGame()
    {
        isGamePaused = false;
        ShowPauseButtons();
        Singleton<CanvasController>.Instance.pauseMenu.SetActive(false);
        Singleton<SoundController>.Instance.backgroundMusicSource.volume = 0.5f;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// ResumeGame runs before the scene change so the next scene starts with timeScale 1. Dungeon
    /// progress and save games are wiped before "Foen" loads.
    /// </summary>
    public void RestartGame()
    {
        Singleton<CanvasController>.Instance.runEndMenu.SetActive(false);
        ResumeGame();
        Singleton<PlayerProfileController>.Instance.ResetDungeonProgress();
        Singleton<SaveLoadController>.Instance.DeleteSaveGames();
        Singleton<SceneController>.Instance.ChangeSceneAsync("Foen");
    }

    /// <summary>
    /// Same steps as RestartGame; only the button that calls it differs.
    /// </summary>
    public void FinishGame()
    {
        Singleton<CanvasController>.Instance.runEndMenu.SetActive(false);
        ResumeGame();
        Singleton<PlayerProfileController>.Instance.ResetDungeonProgress();
        Singleton<SaveLoadController>.Instance.DeleteSaveGames();
        Singleton<SceneController>.Instance.ChangeSceneAsync("Foen");
    }

    /// <summary>
    /// Same clean-up as RestartGame, but it loads "MainMenu".
    /// </summary>
    public void QuitToMainMenu()
    {
        Singleton<CanvasController>.Instance.runEndMenu.SetActive(false);
        ResumeGame();
        Singleton<PlayerProfileController>.Instance.ResetDungeonProgress();
        Singleton<SaveLoadController>.Instance.DeleteSaveGames();
        Singleton<SceneController>.Instance.ChangeSceneAsync("MainMenu");
    }

    /// <summary>
    /// Resets dungeon progress but does not delete save games. Application.Quit has no effect
    /// inside the Unity editor.
    /// </summary>
    public void QuitGame()
    {
        Singleton<CanvasController>.Instance.runEndMenu.SetActive(false);
        Singleton<PlayerProfileController>.Instance.ResetDungeonProgress();
        Application.Quit();
    }
}
