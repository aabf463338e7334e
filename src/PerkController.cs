/*
 * Keeps one chosen perk alive across scene loads and gives starting items for the chosen
 * difficulty. Awake makes the object persistent, loads the last selected perk prefab and
 * subscribes to scene changes. On each scene change the handler destroys this object in MainMenu
 * or Credits scenes. When the profile's anyDungeonTimesPlayed equals 1, it also creates the perk
 * instance and adds starting items a frame later. In Dungeon scenes an existing perk gets its
 * scene-change hooks. OnDestroy removes the subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PerkController : Singleton<PerkController>
{
    public ShopSystem perkSystem;
    public Perk activePerkPrefab;
    public Perk activePerk;
    public event OnActivatePerk onActivatePerkEvent;
    public delegate void OnActivatePerk();

    public override void Awake()
    {
        // The object survives scene loads until a MainMenu or Credits scene destroys it in
        // OnSceneChanged.
        DontDestroyOnLoad(gameObject);
        base.Awake();
        perkSystem = FindObjectOfType<ShopSystem>();
        LoadLastSelectedPerk();
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    void LoadLastSelectedPerk() 
    {
        if (string.IsNullOrEmpty(Singleton<PlayerProfileController>.Instance.currentPlayerProfile.lastSelectedPerk))
        {
            return;
        }
        // The saved name picks a prefab under Resources/Perks, and its Perk component is kept as
        // the template for ActivatePerk.
        activePerkPrefab = Resources.Load<GameObject>("Perks/" + Singleton<PlayerProfileController>.Instance.currentPlayerProfile.lastSelectedPerk).gameObject.GetComponent<Perk>();
    }

    void OnSceneChanged(Scene current, Scene next)
    {
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.MainMenu ||
            Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Credits)
        {
            // Destroy takes effect at the end of the frame, so the rest of this handler still runs
            // for the new scene.
            Destroy(gameObject);
        }

        perkSystem = FindObjectOfType<ShopSystem>();
        if (activePerkPrefab == null)
        {
            return;
        }
        // Perk creation and starting items happen only while anyDungeonTimesPlayed is exactly 1.
        if(Singleton<PlayerProfileController>.Instance.currentPlayerProfile.anyDungeonTimesPlayed == 1)
        {
            ActivatePerk(activePerkPrefab);
        }
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Dungeon)
        {
            if (activePerk != null)
            {
                activePerk.OnSceneChanged();
                StartCoroutine(activePerk.OnSceneChangedRoutine());
            }
        }

        if(Singleton<PlayerProfileController>.Instance.currentPlayerProfile.anyDungeonTimesPlayed == 1)
        {
            ApplyGameDifficulty();
        }
    }

    void ActivatePerk(Perk activePerkPrefab)
    {
        if (activePerk != null)
        {
            Destroy(activePerk);
        }
        if (activePerkPrefab == null)
        {
            return;
        }
        // The perk is parented under this persistent object, so it survives later scene loads too.
        activePerk = Instantiate(activePerkPrefab);
        activePerk.transform.SetParent(gameObject.transform);
        activePerk.OnPerkCreated();
        StartCoroutine(activePerk.OnPerkCreatedRoutine());
    }

    void ApplyGameDifficulty()
    {
        StartCoroutine(ApplyGameDifficultyRoutine());
    }

    IEnumerator ApplyGameDifficultyRoutine()
    {
        // Starting items are added one frame after the scene change, not inside the event handler.
        yield return null;
        AddStartingItemsBasedOnDifficulty();
    }

    void AddStartingItemsBasedOnDifficulty()
    {
        Difficulty difficulty = Singleton<OptionsController>.Instance.GetGameDifficulty();
        // A missing table, a missing difficulty key or a null list adds nothing, and null entries
        // are skipped.
        if ((Singleton<GameController>.Instance.config.startingItemsByDifficulty != null)
            && Singleton<GameController>.Instance.config.startingItemsByDifficulty.ContainsKey(difficulty)
            && Singleton<GameController>.Instance.config.startingItemsByDifficulty[difficulty] != null)
        {
            foreach (Item item in Singleton<GameController>.Instance.config.startingItemsByDifficulty[difficulty])
            {
                if (item == null)
                {
                    continue;
                }
                Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(item);
            }
        }
    }

    void OnDestroy() 
    {
        // activeSceneChanged is a static event, so the handler must be removed or it would keep
        // being called on this destroyed object.
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }
}
