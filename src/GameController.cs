/*
 * Persistent singleton holding two assigned assets. It looks up a GameState by the active scene's
 * name and loads the player profile as it awakes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : Singleton<GameController>
{
    public WeaknessSystemSO weaknessSystem;
    public ConfigSO config;

    public GameState currentGameState
    {
        get { return this.config.gameStateBySceneName[SceneManager.GetActiveScene().name]; }
    }

    public override void Awake()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(base.gameObject);
        base.Awake();

        Singleton<PlayerProfileController>.Instance.LoadPlayerProfile();
    }

    void Start()
    {
    }

    private void DisableCursor()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }
}
