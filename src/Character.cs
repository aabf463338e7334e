/*
 * Central component for a character, holding its subsystem references, filling its NodeCanvas
 * blackboard with the global controllers and keeping the A* pathfinding graph in step with its
 * collider. Awake binds the Rewired player for playerId and, outside the MainMenu scene, fills the
 * blackboard. Start records the collider bounds and updates the graph over them, then spawns
 * particles for Enemy-tagged objects outside the Dungeon scene. On destroy it runs a graph update
 * over the same stored bounds and may count a boss kill.
 */
using UnityEngine;
using NodeCanvas.Framework;
using Rewired;
using Pathfinding;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;

[System.Serializable]

public class Character : MonoBehaviour
{
    public event Character.OnBeingHealed beingHealedEvent;

    public delegate void OnBeingHealed();

    [BoxGroup("Personal stuff")]
    public string characterName;

    [BoxGroup("Personal stuff")]
    [TextArea]
    public string characterDescription;

    public bool isInTransitionBetweenRooms = false;

    /// <summary>
    /// Stays null when Init is skipped in the MainMenu scene or no Blackboard component exists, and
    /// SetOrCreateBBVar then does nothing.
    /// </summary>
    [BoxGroup("BB")]
    Blackboard characterBlackboard;

    [BoxGroup("Personal stuff")]
    public bool spawnParticlesOnSpawn = true;

    [BoxGroup("Systems")]
    public int playerId;

    [BoxGroup("Systems")]
    public Player player;

    [BoxGroup("Systems")]
    public SpriteSystem spriteSystem;

    [BoxGroup("Systems")]
    public MovementSystem movementSystem;

    [BoxGroup("Systems")]
    public StaminaSystem staminaSystem;

    [BoxGroup("Systems")]
    public AnimationSystem animationSystem;

    [BoxGroup("Systems")]
    public SoundSystem soundSystem;

    [BoxGroup("Systems")]
    public PerceptionSystem perceptionSystem;

    [BoxGroup("Systems")]
    public AttackSystem attackSystem;

    [BoxGroup("Systems")]
    public HealthSystem healthSystem;

    [BoxGroup("Systems")]
    public InteractSystem interactSystem;

    [BoxGroup("Systems")]
    public InventorySystem inventorySystem;

    [BoxGroup("Systems")]
    public TrackingSystem trackingSystem;

    [BoxGroup("Systems")]
    public ParticleEffectSystem particleEffectSystem;

    [BoxGroup("Systems")]
    public MaterialSystem materialSystem;

    [BoxGroup("Systems")]
    public SFXSystem SFXSystem;

    [BoxGroup("Systems")]
    public CompanionSystem companionSystem;

    Bounds bounds;

    Collider2D myCollider2D;

    public DoorTransitionDirection lastDoorTransitionDirection;

    public Weapon lastUsedWeapon;

    public bool isInvisible;

    private void Awake()
    {
        myCollider2D = GetComponent<Collider2D>();
        // The Rewired player is bound once here, so changing playerId afterwards does not change
        // player.
        player = ReInput.players.GetPlayer(playerId);

        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            Init();
        }
    }

    private void Start()
    {
        // Bounds must be stored before the graph update, which builds its GraphUpdateObject from
        // them; with no collider they stay at the default zero-size bounds.
        SetTheCharactersBoundsForNavmeshTracking();
        OnStartUpdateTheNavMesh();

        if (spawnParticlesOnSpawn && gameObject.CompareTag("Enemy"))
        {
            if (SceneManager.GetActiveScene().name != "Dungeon")
            {
                SpawnParticles();
            }
        }
    }

    private void Init()
    {
        characterBlackboard = GetComponent<Blackboard>();
        this.SetOrCreateBBVar("GameController", Singleton<GameController>.Instance);
        this.SetOrCreateBBVar("SoundController", Singleton<SoundController>.Instance);
        this.SetOrCreateBBVar("CutsceneController", Singleton<CutsceneController>.Instance);
        this.SetOrCreateBBVar("PauseController", Singleton<PauseController>.Instance);
        this.SetOrCreateBBVar("ParticleController", Singleton<ParticleController>.Instance);
    }

    /// <summary>
    /// Writes the value under varName, first adding a variable typed by T when the blackboard has
    /// none of that name; T comes from the argument's static type, so each controller entry is
    /// typed as its controller class.
    /// </summary>
    public void SetOrCreateBBVar<T>(string varName, T varType)
    {
        if (characterBlackboard == null)
        {
            return;
        }

        if (characterBlackboard.GetVariable(varName) != null)
        {
            characterBlackboard.SetValue(varName, varType);
        }
        else if (characterBlackboard.GetVariable(varName) == null)
        {
            characterBlackboard.AddVariable(varName, typeof(T));
            characterBlackboard.SetValue(varName, varType);
        }
    }

    // A lil bit of shoddy coding. But the fact that we have the collider attached to the character will dictade the bounds the user wishes to update.
    // This won't work for specific use. We need to expand the bounds so they can cross dimensions.
    private void SetTheCharactersBoundsForNavmeshTracking()
    {
        if (myCollider2D == null)
        {
            return;
        }

        bounds = myCollider2D.bounds;
        // Grows the depth by 2000 units, 1000 on each side of the centre along z, so the flat 2D
        // bounds still overlap graph nodes lying at other z positions.
        bounds.Expand(Vector3.forward * 2000f);
    }
    
    private void OnStartUpdateTheNavMesh()
    {
        Collider2D thingsCollider = GetComponent<Collider2D>();
        GraphUpdateObject guo = new GraphUpdateObject(bounds);
        guo.updatePhysics = true;

        // Start needs an active AstarPath in the scene; updatePhysics makes the graph rerun its
        // physics checks on nodes inside the bounds.
        AstarPath.active.UpdateGraphs(guo);
    }

    private void SpawnParticles()
    {
        // Only moves the object returned by the ParticleController to this character's position.
        GameObject spawnParticles = Singleton<ParticleController>.Instance.GetEnemySpawnParticles();
        spawnParticles.transform.position = gameObject.transform.position;
    }

    public void Destroy()
    {
        // Destroys the whole GameObject, not just this component, so OnDestroy runs afterwards and
        // updates the graph.
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        OnDisableUpdateTheNavMesh();

        // A boss kill is counted only when a profile controller exists and this object is tagged
        // Boss, and not while a scene loads, as the stage being left destroys a boss still alive.
        if (!SceneController.isLoadingScene && Singleton<PlayerProfileController>.Instance != null &&
            CompareTag("Boss"))
        {
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentBossesKilled++;
        }
    }
    private void OnDisableUpdateTheNavMesh()
    {
        Collider2D thingsCollider = GetComponent<Collider2D>();
        GraphUpdateObject guo = new GraphUpdateObject(bounds);
        guo.updatePhysics = true;

        // The pathfinder may already be gone, for example while a scene unloads, so the update is
        // skipped then.
        if (AstarPath.active != null)
        {
            AstarPath.active.UpdateGraphs(guo);
        }
    }
}
