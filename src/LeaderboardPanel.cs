/*
 * Fills two leaderboard lists, all-time and daily, for one difficulty each time the panel is
 * enabled. A coroutine waits on the server controller's all-time request and then the daily one,
 * then hides the loading icons. It builds one row per returned player from a UI prefab and tints
 * rows whose name matches the current profile. Disabling the panel stops a pending request and
 * destroys the rows, so each enable starts from empty lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;

public class LeaderboardPanel : MonoBehaviour
{
    public GameObject allTimeLeaderboard;
    public GameObject dailyLeaderboard;
    public GameObject allTimeLoadingIcon;
    public GameObject dailyLoadingIcon;
    /// <summary>
    /// Read only in OnEnable, so a change takes effect the next time the panel is enabled.
    /// </summary>
    public Difficulty selectedDifficulty = Difficulty.Normal;

    private void OnEnable()
    {
        GetScores(selectedDifficulty);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        DestroyAllResults();
    }

    void ShowLoadingScreen()
    {
        allTimeLoadingIcon.SetActive(true);
        dailyLoadingIcon.SetActive(true);
    }

    void HideLoadingScreen()
    {
        allTimeLoadingIcon.SetActive(false);
        dailyLoadingIcon.SetActive(false);
    }

    void GetScores(Difficulty gameDifficulty)
    {
        ShowLoadingScreen();
        StartCoroutine(GetScoresRoutine(gameDifficulty));
    }

    IEnumerator GetScoresRoutine(Difficulty gameDifficulty)
    {
        yield return Singleton<IXLANOServerController>.Instance.GetTop8PlayersAllTime(gameDifficulty);
        yield return Singleton<IXLANOServerController>.Instance.GetTop8PlayersDaily(gameDifficulty);

        HideLoadingScreen();
        CreateResults(Singleton<IXLANOServerController>.Instance.topEightPlayersOfAllTime, allTimeLeaderboard);
        CreateResults(Singleton<IXLANOServerController>.Instance.topEightPlayersOfDailyRun, dailyLeaderboard);
    }

    void CreateResults(PlayerFromServer[] playersFromServer, GameObject parentObject)
    {
        // Null or empty results leave that list with no rows, though the loading icons are already
        // hidden.
        if (playersFromServer == null)
            return;

        List<PlayerFromServer> newPlayerFromServer = playersFromServer.ToList();

        if (newPlayerFromServer.Count <= 0)
            return;
        for (int i = 0; i < newPlayerFromServer.Count; i++)
        {
            GameObject leaderBoardPlayer = Instantiate(Resources.Load<GameObject>("UI/LeaderBoardPlayer"));
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            leaderBoardPlayer.transform.SetParent(parentObject.transform, false);

            TextMeshProUGUI playerName = leaderBoardPlayer.transform.Find("Name").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI playerScore = leaderBoardPlayer.transform.Find("Score").GetComponent<TextMeshProUGUI>();

            // Index 0 becomes rank 1, e.g. "1. " followed by the name.
            playerName.text = (i + 1).ToString() + ". " + newPlayerFromServer[i].player_name;
            playerScore.text = newPlayerFromServer[i].player_score.ToString();

            // Matches by name alone, so any row sharing the current profile's name is tinted.
            if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.playersName == newPlayerFromServer[i].player_name)
            {
                playerName.text = "<color=#3ABE41>" + playerName.text + "</color>";
                playerScore.text = "<color=#3ABE41>" + playerScore.text + "</color>";
            }
        }
    }

    void DestroyAllResults()
    {
        foreach (Transform gameObjectTransform in allTimeLeaderboard.transform)
        {
            if (gameObjectTransform != null)
            {
                // Destroy takes effect at the end of the frame, so removing children while
                // iterating the transform does not disturb the loop.
                Destroy(gameObjectTransform.gameObject);
            }
        }

        foreach (Transform gameObjectTransform in dailyLeaderboard.transform)
        {
            if (gameObjectTransform != null)
            {
                Destroy(gameObjectTransform.gameObject);
            }
        }
    }
}
