/*
 * Stairs that choose their destination from run progress and, when a boss is chosen, replace
 * themselves with a boss portal. Start loads the two replacement prefabs, then starts a coroutine
 * that waits one frame. Boss scenes keep their nextScene. Invasion scenes go to Wizco after three
 * bosses, and to the dungeon otherwise. In dungeons, the profile's difficulty sets how many bosses
 * must already be dead before a random undefeated boss is drawn and removed from the list. That
 * difficulty's play counter is then incremented. LoadCorrectDoors then swaps this object for a
 * prefab when the destination is a boss scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StairsToLowerLevel : Portal
{
    public SpriteRenderer mySpriteRenderer;
    /// <summary>
    /// When false, nextScene keeps whatever value it was given.
    /// </summary>
    public bool assignBasedOnProgress = true;
    private GameObject bossStairsPrefab;
    private GameObject portalPrefab;

    void Start()
    {
        // The prefabs are loaded here by path because LoadCorrectDoors instantiates them, and must
        // be present before it runs.
        bossStairsPrefab = (GameObject)Resources.Load("StairsToBossLevel");
        portalPrefab = (GameObject)Resources.Load("Portal");

        if (assignBasedOnProgress)
        {
            UpdateStairsDestinationsBasedOnPlayersProgress();
        }
    }


    #region AssignPortalBaseOnRunProgress
    private void UpdateStairsDestinationsBasedOnPlayersProgress()
    {
        StartCoroutine(UpdateStairsDestinationsBasedOnPlayersProgressRoutine());
    }

    private IEnumerator UpdateStairsDestinationsBasedOnPlayersProgressRoutine()
    {
        // Everything after this runs one frame after Start, not within it.
        yield return null;
        // In a boss scene the stairs keep whatever destination they already have.
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Boss) { yield break; }

        Difficulty currentDifficulty = Singleton<SaveLoadController>.Instance.LoadDungeonDifficulty();
        PlayerProfile playerProfile = Singleton<PlayerProfileController>.Instance.currentPlayerProfile;

        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Invasion)
        {
            // Wizco only replaces the stairs if the game-state map marks it as Boss, since
            // LoadCorrectDoors checks that.
            if (playerProfile.currentBossesKilled >= 3)
            {
                nextScene = "Wizco";
                LoadCorrectDoors();
            }
            else
            {
                nextScene = "Dungeon";
            }
        }
        else
        {
            switch (playerProfile.dungeonDifficulty)
            {
                case Difficulty.Easy:
                    // currentBossesKilled is never negative here, so on Easy any dungeon after the
                    // first leads to a boss while any boss remains.
                    if (playerProfile.easyDungeonTimesPlayed >= 1 && playerProfile.currentBossesKilled >= 0 && playerProfile.notDefeatedBosses.Count > 0)
                    {
                        // Random.Range with int bounds excludes the upper value, so any index is
                        // valid; the check above keeps an empty list out.
                        nextScene = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.notDefeatedBosses[Random.Range(0, Singleton<PlayerProfileController>.Instance.currentPlayerProfile.notDefeatedBosses.Count)];
                        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.notDefeatedBosses.Remove(nextScene);

                    }
                    else
                    {
                        nextScene = "Dungeon";
                    }

                    // The counter goes up after the choice, so the first Easy visit sees 0 and
                    // leads to Dungeon.
                    playerProfile.easyDungeonTimesPlayed++;
                    break;
                case Difficulty.Normal:
                    // For example, a second Normal visit with one boss killed and three bosses
                    // left draws one of those three.
                    if (playerProfile.normalDungeonTimesPlayed >= 1 && playerProfile.currentBossesKilled >= 1 && playerProfile.notDefeatedBosses.Count > 0)
                    {
                        nextScene = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.notDefeatedBosses[Random.Range(0, Singleton<PlayerProfileController>.Instance.currentPlayerProfile.notDefeatedBosses.Count)];
                        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.notDefeatedBosses.Remove(nextScene);
                    }
                    else
                    {
                        nextScene = "Dungeon";
                    }

                    playerProfile.normalDungeonTimesPlayed++;
                    break;
                case Difficulty.Hard:
                    // Hard needs at least two bosses killed, as well as a prior visit.
                    if (playerProfile.hardDungeonTimesPlayed >= 1  && playerProfile.currentBossesKilled >= 2 && playerProfile.notDefeatedBosses.Count > 0)
                    {
                        nextScene = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.notDefeatedBosses[Random.Range(0, Singleton<PlayerProfileController>.Instance.currentPlayerProfile.notDefeatedBosses.Count)];
                        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.notDefeatedBosses.Remove(nextScene);
                    }
                    else
                    {
                        nextScene = "Dungeon";
                    }

                    playerProfile.hardDungeonTimesPlayed++;
                    break;
            }

            LoadCorrectDoors();
        }
    }


    public void LoadCorrectDoors()
    {
        // The destination must be a key in the game-state map; the next lines depend on its state.
        GameState nextSceneType = Singleton<GameController>.Instance.config.gameStateBySceneName[nextScene];
        GameObject newPortal = null;

        if(nextSceneType != GameState.Boss)
        {
            // A non-boss destination leaves these stairs in place with the nextScene already set.
            return;
        }
        else
        {
            if (nextScene != "Wizco")
            {
                // The replacement takes this position and destination before this object is
                // destroyed.
                newPortal = Instantiate(bossStairsPrefab);
                newPortal.transform.position = transform.position;
                newPortal.GetComponent<Portal>().nextScene = nextScene;

                Destroy(gameObject);
            }
            else
            {
                // Wizco gets the plain portal prefab rather than boss stairs.
                newPortal = Instantiate(portalPrefab);
                newPortal.transform.position = transform.position;
                newPortal.GetComponent<Portal>().nextScene = nextScene;

                Destroy(gameObject);
            }
        }
    }
    #endregion
}
