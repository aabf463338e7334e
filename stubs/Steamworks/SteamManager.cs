// Stand-in for SteamManager (the Steamworks.NET sample component that starts the Steam API): it plays a
// running Steam client, so the API is initialized while the SteamManager among the boot objects is awake;
// each start signs in a new user, with no stats or achievements yet.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;

    public static bool Initialized
    {
        get { return s_instance != null; }
    }

    void Awake()
    {
        s_instance = this;
        Steamworks.SteamUserStats.Clear();
        DontDestroyOnLoad(gameObject);
    }
}
