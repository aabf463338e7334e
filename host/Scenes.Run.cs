using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The run's objects: the HUD counters and run-end screen of the hub's canvas; in the hub, the score counter
/// the run-end screen adds to, the leaderboards board and its panel of top scores and the portals out of the hub.
/// </summary>
static partial class Scenes
{
    /// <summary>The HUD counters and the run-end screen of every scene made with the hub's canvas.</summary>
    static void RunHud(GameObject canvas)
    {
        foreach (string counter in new[] { "Score", "BossCoin" })
        {
            Text(counter + "Text", At(canvas, "HUDPanel/NumberPanel/" + counter + "Panel"));
        }
        // The run-end screen shows its panels and buttons as the run's results come in.
        foreach (string hidden in new[] { "Buttons/FinishButton", "Buttons/RestartButton", "Buttons/QuitButton", "EarnedItemsPanel", "DailyRunPanel" })
        {
            At(canvas, "RunEndMenu/Panel/" + hidden).SetActive(false);
        }
        // The experience bar holds one level: 2000 experience.
        At(canvas, "RunEndMenu/Panel/ExperienceSlider").GetComponent<Slider>().maxValue = 2000f;
    }

    /// <summary>What the run-end screen of a built scene shows earned items with.</summary>
    static void RunEnd()
    {
        foreach (PauseController pause in Object.FindObjectsOfType<PauseController>())
        {
            pause.earnedItemPrefab = Resources.Load<GameObject>("UI/EarnedItem");
        }
    }

    static void RunInHub(GameObject canvas)
    {
        Make("ScoreController").AddComponent<ScoreController>();
        GameObject panel = At(canvas, "LeaderboardPanel");
        var leaderboardPanel = panel.AddComponent<LeaderboardPanel>();
        leaderboardPanel.allTimeLeaderboard = At(panel, "AllTime");
        leaderboardPanel.dailyLeaderboard = At(panel, "Daily");
        leaderboardPanel.allTimeLoadingIcon = At(panel, "AllTimeLoadingIcon");
        leaderboardPanel.dailyLoadingIcon = At(panel, "DailyLoadingIcon");
        panel.SetActive(false);
        // The board asks for the difficulty whose lists the panel shows.
        GameObject board = Object.Instantiate(Resources.Load<GameObject>("LeaderboardsBoard"));
        board.name = "LeaderboardsBoard";
        board.transform.position = new Vector3(0f, -3f);

        // Travel: the portal to the dungeon above the spawn and the daily run's portal to its right.
        GameObject portal = Object.Instantiate(Resources.Load<GameObject>("Portal"));
        portal.name = "DungeonPortal";
        portal.transform.position = new Vector3(0f, 3f);
        portal.GetComponent<Portal>().nextScene = "Dungeon";
        Board<DailyRunPortal>("DailyRunPortal", 4f);
    }
}
