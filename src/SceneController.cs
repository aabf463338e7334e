/*
 * Keeps one scene controller alive across loads, loads scenes asynchronously behind a loading
 * screen, and then runs a per-state load step for the scene that has just opened. ChangeSceneAsync
 * saves only the player profile before loading. ChangeSceneAsyncAndSaveGame first saves according
 * to the state of the scene being left, updates profile counters for the target state, stores
 * Steam stats, and then starts the same coroutine. When that coroutine finishes it calls
 * LoadScene, which Start also calls for the first scene. Each entry point rejects an unmapped
 * target only when the active scene is mapped in gameStateBySceneName.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Steamworks;

public class SceneController : Singleton<SceneController>
{
    public GameObject loadingScreen;
    public TextMeshProUGUI loadingText;

    private void Awake()
    {
        base.Awake();

        // The controller must survive the scene it unloads: ChangeSceneAsyncRoutine runs on this
        // object, and LoadScene at its end would never run if the object were destroyed with the
        // old scene.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // The first scene is not opened through ChangeSceneAsyncRoutine, so its load step and
        // profile save are triggered here directly.
        LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// The cached references are refilled only when they compare equal to null. Unity reports
    /// objects destroyed with a previous scene as null, so after each load they are looked up
    /// again, under MainMenuCanvas in the Menu state or under _Canvas otherwise. The named canvas
    /// must exist, or the chained Find throws.
    /// </summary>
    private void GetLoadingScreen()
    {
        if (GameController.Instance.currentGameState == GameState.Menu)
        {
            if (loadingScreen == null)
            {
                loadingScreen = GameObject.Find("MainMenuCanvas").transform.Find("LoadingScreen").gameObject;
            }

            if (loadingText == null)
            {
                loadingText = GameObject.Find("MainMenuCanvas").transform.Find("LoadingScreen/LoadingText").gameObject.GetComponent<TextMeshProUGUI>();
            }
        }
        else
        {
            if (loadingScreen == null)
            {
                loadingScreen = GameObject.Find("_Canvas").transform.Find("LoadingScreen").gameObject;
            }

            if (loadingText == null)
            {
                loadingText = GameObject.Find("_Canvas").transform.Find("LoadingScreen/LoadingText").gameObject.GetComponent<TextMeshProUGUI>();
            }


            // Each lookup outside the menu also shows a fresh random hint, if a HintSystem is
            // present.
            HintSystem hintManager = FindObjectOfType<HintSystem>();
            if(hintManager != null)
            {
                hintManager.ShowRandomHint();                 
            }


        }
    }

    /// <summary>
    /// Finds the loading screen, waits two frames, then hides it. If neither canvas path yields a
    /// screen, the SetActive call throws.
    /// </summary>
    private IEnumerator GetLoadingScreenForAFrameRoutine()
    {
        GetLoadingScreen();

        yield return null;
        yield return null;

        loadingScreen.SetActive(false);
    }

    // Scene change method
    public void ChangeSceneAsync(string sceneName)
    {
        // Check if next scene is valid
        if (GameController.Instance.config.gameStateBySceneName.ContainsKey(sceneName) == false)
        {
            // An unknown target is refused only when leaving a known scene. For example, going
            // from an unmapped scene to another unmapped scene proceeds.
            if(GameController.Instance.config.gameStateBySceneName.ContainsKey(SceneManager.GetActiveScene().name) == true)
            {
                Debug.LogError("There is no valid next scene.");

                return;
            }
        }

        // The profile is saved before the load starts.
        PlayerProfileController.Instance.SavePlayerProfile();

        StartCoroutine(ChangeSceneAsyncRoutine(sceneName));
    }

    // Scene change method with save
    public void ChangeSceneAsyncAndSaveGame(string sceneName)
    {
        // Check if next scene is valid
        if (GameController.Instance.config.gameStateBySceneName.ContainsKey(sceneName) == false)
        {
            if (GameController.Instance.config.gameStateBySceneName.ContainsKey(SceneManager.GetActiveScene().name) == true)
            {
                Debug.LogError("There is no valid next scene.");

                return;
            }

        }

        // Either scene may be missing from gameStateBySceneName, which the check above does not
        // fully rule out, so each lookup records whether a state was found.
        bool hasCurrentState = GameController.Instance.config.gameStateBySceneName.TryGetValue(SceneManager.GetActiveScene().name, out GameState currentGameState);

        bool hasNextState = GameController.Instance.config.gameStateBySceneName.TryGetValue(sceneName, out GameState nextGameState);

        CutsceneController.Instance.IsPlayingCutscene = true;

        // The save step depends on the state of the scene being left, not on the target. The
        // switch is skipped entirely when the active scene is unmapped.
        if (hasCurrentState)
        switch (currentGameState)
        {
            case GameState.Invasion:
                SaveLoadController.Instance.SaveInvasionScene();
                // The invasion-cleared counter is raised after the scene save, so it lands in the
                // profile saved at the end of this method.
                PlayerProfileController.Instance.currentPlayerProfile.invasionCleared++;

                break;
            case GameState.Dungeon:
                SaveLoadController.Instance.SaveDungeonScene();

                break;
            case GameState.Boss:
                // Leaving the boss scene named "Santa" deletes the saved games and resets dungeon
                // progress instead of saving.
                if (SceneManager.GetActiveScene().name != "Santa")
                {
                    SaveLoadController.Instance.SaveBossScene();
                }
                else
                {
                    SaveLoadController.Instance.DeleteSaveGames();
                    PlayerProfileController.Instance.ResetDungeonProgress();
                }

                break;
            case GameState.Tutorial:
                PlayerProfileController.Instance.currentPlayerProfile.tutorialPlayed = true;
                PlayerProfileController.Instance.ResetDungeonProgress();
                break;
            case GameState.Normal:
                SaveLoadController.Instance.SaveNormalScene();
                break;
            default:
                break;

        }


        // Rewards depend on the target state. Entering a Boss scene adds 500 run experience, and
        // entering a Dungeon increments both dungeon counters.
        if (hasNextState && nextGameState == GameState.Boss)
        {
            PlayerProfileController.Instance.currentPlayerProfile.runExperience += 500;
        }

        if (hasNextState && nextGameState == GameState.Dungeon)
        {
            PlayerProfileController.Instance.currentPlayerProfile.anyDungeonTimesPlayed += 1;
            PlayerProfileController.Instance.currentPlayerProfile.dungeonsCleared += 1;
        }


        // SetSeed runs before SavePlayerProfile, so anything it changes in the profile is written
        // by that save.
        PlayerProfileController.Instance.SetSeed();
        PlayerProfileController.Instance.SavePlayerProfile();

        // Stats are pushed to Steam only when the Steam API has been initialized.
        if (SteamManager.Initialized)
        {
            SteamUserStats.StoreStats();
        }
        StartCoroutine(ChangeSceneAsyncRoutine(sceneName));
    }

    /// <summary>
    /// The async load is started before the loading screen is shown. Until activation, the active
    /// scene is still the one being left, and the HUD check below relies on this.
    /// </summary>
    IEnumerator ChangeSceneAsyncRoutine(string sceneToLoad)
    {
        // 1. Start pre-loading the scene
        var operation = SceneManager.LoadSceneAsync(sceneToLoad);

        GetLoadingScreen();

        if (loadingScreen != null)
        {
            loadingScreen.SetActive(true);

            // The HUD is hidden only when the scene being left is mapped to a state other than
            // Menu.
            if (GameController.Instance.config.gameStateBySceneName.TryGetValue(SceneManager.GetActiveScene().name, out GameState leavingState) && leavingState != GameState.Menu)
            {
                CanvasController.Instance.HUDPanel.SetActive(false);
            }
        }

        isLoadingScene = true;
        string nextLevelText = sceneToLoad;

        // Progress is polled once per frame. If no loading text was found, the loop ends at once
        // and LoadScene runs without waiting for isDone.
        while (!operation.isDone && loadingText != null)
        {
            // Round 0.891666698 to 0.89
            float progress = (float)(System.Math.Round(operation.progress, 2) * 100) + 9;

            loadingText.text = "Loading... " + (progress) + "%";
            yield return null;
        }

        isLoadingScene = false;
        // Once isDone is true, the new scene is active, so LoadScene's lookups refer to the loaded
        // scene.
        LoadScene(sceneToLoad);
    }

    private void LoadScene(string sceneName)
    {
        if (GameController.Instance.config.gameStateBySceneName.ContainsKey(sceneName) == false)
        {
            if (GameController.Instance.config.gameStateBySceneName.ContainsKey(SceneManager.GetActiveScene().name) == true)
            {
                Debug.LogError("There is no valid next scene.");

                return;
            }
        }

        GameState currentGameState = GameController.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name];

        // The load step is selected from GameController.Instance.currentGameState. Invasion,
        // Dungeon and Boss each mark the run as started.
        switch (GameController.Instance.currentGameState)
        {
            case GameState.Invasion:
                SaveLoadController.Instance.LoadInvasionScene();
                PlayerProfileController.Instance.currentPlayerProfile.runStarted = true;

                break;
            case GameState.Dungeon:
                SaveLoadController.Instance.LoadDungeonScene();
                NotificationController.Instance.ShowNotification(NotificationType.Info, "Find the exit!", 3f, 3.5f);
                PlayerProfileController.Instance.currentPlayerProfile.runStarted = true;

                break;
            case GameState.Boss:
                SaveLoadController.Instance.LoadBossScene();
                // The boss scene named "Wizco" shows a different alert text. Every other boss
                // scene shows the generic one.
                if (SceneManager.GetActiveScene().name == "Wizco")
                {
                    NotificationController.Instance.ShowNotification(NotificationType.Alert, "Save Prascilla!", 3f, 3.5f);
                }
                else
                {
                    NotificationController.Instance.ShowNotification(NotificationType.Alert, "Defeat the boss!", 3f, 3.5f);
                }

                PlayerProfileController.Instance.currentPlayerProfile.runStarted = true;
                break;
            case GameState.Normal:
                // Normal scenes restore their save, except the scene named "Foen".
                if (SceneManager.GetActiveScene().name != "Foen")
                {
                    SaveLoadController.Instance.LoadNormalScene();
                }

                break;
            case GameState.Tutorial:
                break;
            default:
                break;
        }

        // Saving after the switch persists any runStarted flag set above.
        PlayerProfileController.Instance.SavePlayerProfile();
    }

    /// <summary>
    /// Loads the scene named by boss.ToString() synchronously. This bypasses the loading screen,
    /// the saves and the LoadScene step used by the other paths.
    /// </summary>
    public void LoadBossScene(Boss boss)
    {
        SceneManager.LoadScene(boss.ToString());
    }
}
