/*
 * Keeps an NPC hidden until run progress calls for it, and records in the profile when it has been
 * used. Awake hides the collider, animator, sprite and shadow. Start then branches on the active
 * scene's game state. In a dungeon it waits for the boss room to be cleared. In an invasion it
 * checks right away. Show re-enables everything and moves the shared enemy-spawn particles onto
 * the NPC.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PapaJohn : MonoBehaviour
{
    private Collider2D myCollider2D;
    private Animator myAnimator;
    private SpriteRenderer mySpriterenderer;
    public GameObject shadow;

    void Awake()
    {
        myCollider2D = GetComponent<Collider2D>();
        myAnimator = GetComponent<Animator>();
        mySpriterenderer = GetComponent<SpriteRenderer>();
        // Hiding in Awake keeps the NPC invisible and not collidable until a rule below calls
        // Show.
        Hide();
    }
    void Start()
    {
        SubscribeToEvents();

        HandleInvasionPapaJohn();
    }
    public void Show()
    {
        myCollider2D.enabled = true;
        myAnimator.enabled = true;
        mySpriterenderer.enabled = true;
        shadow.SetActive(true);

        // The spawn particles come from a shared controller and are only repositioned here, not
        // activated.
        Singleton<ParticleController>.Instance.GetEnemySpawnParticles().transform.position = gameObject.transform.position;
    }
    public void Hide()
    {
        myCollider2D.enabled = false;
        myAnimator.enabled = false;
        mySpriterenderer.enabled = false;
        shadow.SetActive(false);
    }

    public void UsePapaJohn()
    {
        // Once this flag is set, HandleDungeonPapaJohn never shows the NPC again for this profile.
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.papaJohnUsed = true;
    }

    private void SubscribeToEvents()
    {
        if( Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Dungeon)
        {
            // The subscription is made only in dungeon scenes, so HandleDungeonPapaJohn runs when
            // the boss room's cleared event fires.
            Singleton<DungeonController>.Instance.bossRoom.GetComponent<Room>().OnRoomClearedEvent.AddListener(HandleDungeonPapaJohn);
        }
    }

    private void HandleDungeonPapaJohn()
    {
        // Rechecked at event time, so a handler still attached when the scene is no longer a
        // dungeon does nothing.
        if( Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.Dungeon) { return; }

        if ( !Singleton<PlayerProfileController>.Instance.currentPlayerProfile.papaJohnUsed )
        {
            PlayerProfile playerProfile = Singleton<PlayerProfileController>.Instance.currentPlayerProfile;
            // Each clause pairs a difficulty with a boss count. For example, two or more Normal
            // dungeons played with exactly one boss killed shows the NPC, while the same count
            // with two bosses killed does not.
            if ( ( playerProfile.easyDungeonTimesPlayed >= 2 && playerProfile.currentBossesKilled == 0 )
                || ( playerProfile.normalDungeonTimesPlayed >= 2 && playerProfile.currentBossesKilled == 1 )
                || ( playerProfile.hardDungeonTimesPlayed >= 2 && playerProfile.currentBossesKilled == 2 ) )
            {
                Show();
            }
        }
    }

    private void HandleInvasionPapaJohn()
    {
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.Invasion) { return; }

        // In an invasion scene the NPC appears only when exactly one boss has been killed.
        if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentBossesKilled == 1)
        {
            Show();
        }
    }
}
