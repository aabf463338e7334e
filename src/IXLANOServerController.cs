/*
 * Talks to a remote leaderboard over HTTP with UnityWebRequest coroutines, with one endpoint per
 * difficulty. Each request routine first runs LoginRoutine, which posts the stored credentials and
 * keeps the returned token, then sends its request with that token as a Bearer header. Submitting
 * a daily run fetches the player's existing record for the current seed and then either posts a
 * new one or updates the old one. The query routines store their parsed results in public arrays
 * that other code reads after the coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class IXLANOServerController : Singleton<IXLANOServerController>
{
    /// <summary>
    /// Holds the result of the latest lookup of the player's own record; UpdateDailyRunRecord edits
    /// and sends its first entry.
    /// </summary>
    public PlayerFromServer[] playerFromServer;

    /// <summary>
    /// This array and the two below are filled by GetTopPlayers, GetTop8PlayersDaily and
    /// GetTop8PlayersAllTime in that order, each with the parsed reply of its query.
    /// </summary>
    public PlayerFromServer[] topFivePlayersOfDailyRun;

    public PlayerFromServer[] topEightPlayersOfDailyRun;
    
    public PlayerFromServer[] topEightPlayersOfAllTime;

    private Token token = null;
    private Highscore[] highScore;
    private Count count;

    // The server's address, a setting of the start.
    public static string baseURL = "https://leaderboard.example";
    /// <summary>
    /// Each difficulty has its own endpoint under baseURL. These strings are built when the
    /// instance is created, so changing baseURL later does not move them.
    /// </summary>
    private string easyLeaderboardURL = baseURL + "/reynardEasy";
    private string normalLeaderboardURL = baseURL + "/reynard";
    private string hardLeaderboardURL = baseURL + "/reynardHard";
    private string username = "<username>";
    private string password = "<password>";

    private void Awake()
    {
        base.Awake();
        // Kept across scene loads, so routines started here and the stored leaderboard arrays
        // outlive the scene that asked for them.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Posts the identifier and password as a form and parses the JSON reply into a Token, whose
    /// jwt field every later request sends. It runs again before each request rather than reusing
    /// an earlier token.
    /// </summary>
    private IEnumerator LoginRoutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("identifier", username);
        form.AddField("password", password);
        UnityWebRequest www = UnityWebRequest.Post(baseURL + "/auth/local", form);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error: " + www.error);
            // Without a login the requests below go out unauthorised and report their own error.
            token = new Token();
        }
        else
        {
            token = JsonUtility.FromJson<Token>(www.downloadHandler.text); 
        }
    }

    /// <summary>
    /// Looks up at most one record matching the player's name and run seed. If one exists and the
    /// current score is at least its score, that record is updated. If none exists, a new record is
    /// added. A lower score leaves the server unchanged: a stored 1200 with a current 1500 updates,
    /// while a current 900 does nothing.
    /// </summary>
    public IEnumerator SubmitDailyRunRoutine(EnemyAI.Difficulty gameDifficulty)
    {
        yield return LoginRoutine();
        
        using (UnityWebRequest www = UnityWebRequest.Get(LeaderboardUrl(gameDifficulty) + "?player_name=" + Singleton<PlayerProfileController>.Instance.currentPlayerProfile.playersName + "&_limit=1&seed=" + Singleton<PlayerProfileController>.Instance.currentPlayerProfile.startingRunSeed))
        {
            www.SetRequestHeader("Authorization", "Bearer " + token.jwt);            
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("Error: " + www.downloadHandler.text);
            }
            else
            {
                playerFromServer = JsonHelper.FromJson<PlayerFromServer>(fixJson(www.downloadHandler.text));

                if (playerFromServer != null && playerFromServer.Length > 0 && Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentScore >= playerFromServer[0].player_score)
                {
                    // The nested yields make this routine finish only after the update or add has
                    // completed.
                    yield return UpdateDailyRunRecord(gameDifficulty);
                }
                else if (playerFromServer == null || playerFromServer.Length == 0)
                {
                    yield return AddDailyRunRecord(gameDifficulty);
                }
            }

        }      
    }

    /// <summary>
    /// Posts a new record with name, score, seed and the local clock formatted as year-month-day
    /// hour:minute:second.
    /// </summary>
    private IEnumerator AddDailyRunRecord(EnemyAI.Difficulty gameDifficulty)
    {
        yield return LoginRoutine();
        
        WWWForm form = new WWWForm();
        form.AddField("player_name", Singleton<PlayerProfileController>.Instance.currentPlayerProfile.playersName);
        form.AddField("player_score", Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentScore);
        form.AddField("seed", Singleton<PlayerProfileController>.Instance.currentPlayerProfile.startingRunSeed);
        form.AddField("date", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

        using (UnityWebRequest www = UnityWebRequest.Post(LeaderboardUrl(gameDifficulty), form))
        {
            www.SetRequestHeader("Authorization", "Bearer " + token.jwt);
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
            }
        }
    }

    /// <summary>
    /// Writes the current score into the fetched record, serialises the whole record with
    /// JsonUtility and PUTs it as JSON to the record's id under the difficulty endpoint. Does
    /// nothing when no record was fetched.
    /// </summary>
    private IEnumerator UpdateDailyRunRecord(EnemyAI.Difficulty gameDifficulty)
    {
        yield return LoginRoutine();
        
        if(playerFromServer != null && playerFromServer.Length > 0)
        {
            playerFromServer[0].player_score = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentScore;
            string player = JsonUtility.ToJson(playerFromServer[0]);

            using (UnityWebRequest www = UnityWebRequest.Put(LeaderboardUrl(gameDifficulty) + "/" + playerFromServer[0].id, player))
            {
                www.SetRequestHeader("Authorization", "Bearer " + token.jwt);
                www.SetRequestHeader("Content-Type", "application/json");
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.downloadHandler.text);
                }
                else
                {
                    Debug.Log("Daily run updated!");
                }
            }
        }
    }

    public IEnumerator GetTopPlayers(EnemyAI.Difficulty gameDifficulty)
    {
        yield return LoginRoutine();

        using (UnityWebRequest www = UnityWebRequest.Get(LeaderboardUrl(gameDifficulty) + "?_limit=5&_sort=player_score:desc&seed=" + Singleton<PlayerProfileController>.Instance.currentPlayerProfile.startingRunSeed))
        {
            www.SetRequestHeader("Authorization", "Bearer " + token.jwt);
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("Error: " + www.downloadHandler.text);
            }
            else
            {
                topFivePlayersOfDailyRun = JsonHelper.FromJson<PlayerFromServer>(fixJson(www.downloadHandler.text));
            }

        }
    }

    public IEnumerator GetTop8PlayersAllTime(EnemyAI.Difficulty gameDifficulty)
    {
        yield return LoginRoutine();

        using (UnityWebRequest www = UnityWebRequest.Get(LeaderboardUrl(gameDifficulty) + "?_limit=8&_sort=player_score:desc"))
        {
            www.SetRequestHeader("Authorization", "Bearer " + token.jwt);
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("Error: " + www.downloadHandler.text);
            }
            else
            {
                topEightPlayersOfAllTime = JsonHelper.FromJson<PlayerFromServer>(fixJson(www.downloadHandler.text));
            }
        }
    }


    public IEnumerator GetTop8PlayersDaily(EnemyAI.Difficulty gameDifficulty)
    {
        yield return LoginRoutine();

        // The seed filter here is today's local date as eight digits, year then month then day, so
        // this table only matches records whose seed equals that date number.
        using (UnityWebRequest www = UnityWebRequest.Get(LeaderboardUrl(gameDifficulty) + "?_limit=8&_sort=player_score:desc&seed=" + System.DateTime.Now.ToString("yyyyMMdd")))
        {
            www.SetRequestHeader("Authorization", "Bearer " + token.jwt);
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("Error: " + www.downloadHandler.text);
            }
            else
            {
                topEightPlayersOfDailyRun = JsonHelper.FromJson<PlayerFromServer>(fixJson(www.downloadHandler.text));
            }
        }
    }

    /// <summary>
    /// Wraps the reply as the value of an Items field, since JsonUtility cannot parse a top-level
    /// JSON array; a reply of [] becomes {"Items":[]}.
    /// </summary>
    private string fixJson(string value)
    {
        value = "{\"Items\":" + value + "}";
        return value;
    }

    /// <summary>
    /// Returns the token's jwt, read as ISO-8859-1 bytes and Base64 encoded. It needs a completed
    /// login, because token is null before the first one.
    /// </summary>
    public string CreateHeaders()
    {
        string headers = System.Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(token.jwt));
        return headers;
    }

    /// <summary>
    /// Maps a difficulty to its endpoint; Foxlike shares the hard table and any other value falls
    /// back to normal.
    /// </summary>
    private string LeaderboardUrl(EnemyAI.Difficulty gameDifficulty)
    {
        switch (gameDifficulty)
        {
            case EnemyAI.Difficulty.Easy:
                return easyLeaderboardURL;
            case EnemyAI.Difficulty.Normal:
                return normalLeaderboardURL;
            case EnemyAI.Difficulty.Hard:
                return hardLeaderboardURL;
            case EnemyAI.Difficulty.Foxlike:
                return hardLeaderboardURL;
            default:
                return normalLeaderboardURL;
        }
    }
}

[System.Serializable]
public class Token
{
    public string jwt;
    public string user;
}

[System.Serializable]
public class Count
{
    public int count;
}

[System.Serializable]
public class Highscore
{
    public int seed;
    public int highscore;
    public string player_name;
    public string timestamp;
    public string id;
}
