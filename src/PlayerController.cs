/*
 * Places the player when a scene loads, choosing what to do from the game state the configuration
 * maps to the active scene's name. Awake first adopts an object tagged Player if none is assigned
 * and caches its Character. In a dungeon it then replaces that object with a fresh prefab instance
 * at the starting room's center, and in a boss scene it turns the player to face up. Invasion
 * scenes wait until Start and move the existing player one unit above the object tagged Base.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : Singleton<PlayerController>
{

    //Global variables
    public GameObject playerPrefab;
    public GameObject playerGO;
    public Character playerCharacter;
    public Vector3 playerStartingPosition;
    GameObject floatingTextGO;

    //Methods
    public override void Awake()
    {
        base.Awake();

        if (playerGO == null)
        {
            playerGO = GameObject.FindGameObjectWithTag("Player");
        }

        if (playerGO != null)
        {
            playerCharacter = playerGO.GetComponent<Character>();
        }

        // The dictionary indexer throws if the active scene's name has no entry in the
        // configuration, so every scene using this controller must be listed there.
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Dungeon)
        {
            SpawnPlayerInTheStartingRoom();
        }

        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Boss)
        {
            SetFacingPositionOfPlayerToTop();
        }
    }

    private void Start()
    {
        if(Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Invasion)
        {
            PositionPlayerNearBase();
        }
    }


    public void SpawnPlayerInTheStartingRoom()
    {
        // Takes the first generated room whose role is the starting room; First throws if there is
        // none, so dungeon generation must finish before this Awake runs.
        playerStartingPosition = Singleton<DungeonController>.Instance.generatedRooms.Where(generatedRoomGameObject => generatedRoomGameObject.GetComponent<Room>().roomRole == RoomRole.StartingRoom).First().GetComponent<Room>().roomsCenterInWorldPosition;
        playerGO = Instantiate(playerPrefab);
        playerGO.transform.position = playerStartingPosition;
        playerGO.name = "Reynard";
        playerCharacter = playerGO.GetComponent<Character>();

    }

    public void PositionPlayerNearBase()
    {
        Vector2 basePosition = GameObject.FindGameObjectWithTag("Base").transform.position;
        playerStartingPosition = new Vector2(basePosition.x, basePosition.y + 1);
        playerGO.transform.position = playerStartingPosition;
        playerGO.name = "Reynard";
    }

    public void SetFacingPositionOfPlayerToTop()
    {
        if(playerCharacter == null)
        {
            return;
        }
        playerCharacter.animationSystem.myAnimator.SetFloat("MoveY", 1);
        playerCharacter.animationSystem.myAnimator.SetFloat("LastMoveY", 1);
    }
}
