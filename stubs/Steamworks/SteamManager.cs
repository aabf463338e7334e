// Stand-in for SteamManager (the Steamworks.NET sample component that starts the Steam API): Steam is a
// sign-in and service platform that is not rebuilt; with no Steam client running it never initializes.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return false; }
    }
}
