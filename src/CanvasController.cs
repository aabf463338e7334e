/*
 * Looks up the HUD and menu objects under the scene's _Canvas by hierarchy path and stores them in
 * public fields, where other code can reach them through the singleton. It then shows or hides HUD
 * panels according to the game state mapped to the active scene's name. Start must call
 * GetReferences before it touches any panel, because that call fills every field it toggles. Any
 * values set in the inspector are replaced by those lookups.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasController : Singleton<CanvasController>
{
    Canvas canvas;
    
    public GameObject loadingScreen;
    public GameObject HUDPanel;
    public GameObject levelInfoScreen;

    public GameObject minimapFrame;
    public GameObject numberPanel;
    public GameObject scorePanel;
    public GameObject goldPanel;
    public GameObject bossCoinPanel;
    public GameObject portalLifePanel;
    public GameObject wavePanel;
    public GameObject timerPanel;
    public GameObject bossHealthPanel;
    public GameObject buildPanel;
    public GameObject fadeScreenPanel;
    public GameObject pauseMenu;
    public GameObject runEndMenu;
    public GameObject shopPanel;
    public GameObject buildControlInfoPanel;
    
    public GameObject PotionHUD;
    public GameObject UIHealthPotion;
    public GameObject UIStaminaPotion;
    public GameObject UIEnergyPotion;

    /// <summary>
    /// Assigned from the fade screen panel's Animator in GetReferences, during Start.
    /// </summary>
    [HideInInspector]
    public Animator fadeScreenAnimator;
    
    private void Awake()
    {
        base.Awake();
    }

    
    void SetScale()
    {

    }
    
    void Start()
    {
        GetReferences();

        // Score, gold and boss coin counters are shown in every game state.
        scorePanel.SetActive(true);
        goldPanel.SetActive(true);
        bossCoinPanel.SetActive(true);
        
        // Hidden by default; only the Invasion branch turns it back on.
        buildControlInfoPanel.SetActive(false);

        // Each branch indexes the dictionary by the active scene's name, so that name must be a
        // key in gameStateBySceneName or the lookup throws KeyNotFoundException. For example, a
        // scene mapped to Invasion ends with portal life, wave and build control info shown, and
        // the minimap and boss health hidden.
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Dungeon)
        {
            minimapFrame.SetActive(true);

            portalLifePanel.SetActive(false);
            wavePanel.SetActive(false);
            bossHealthPanel.SetActive(false);
        }
        else if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Normal)
        {
            minimapFrame.SetActive(false);

            portalLifePanel.SetActive(false);
            bossHealthPanel.SetActive(false);
            wavePanel.SetActive(false);
        }
        else if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Boss)
        {
            // The timer is only switched on here; no branch turns it off, so in other states it
            // keeps whatever active state the scene saved.
            timerPanel.SetActive(true);
            
            minimapFrame.SetActive(false);

            portalLifePanel.SetActive(false);
            wavePanel.SetActive(false);
            bossHealthPanel.SetActive(true);
        }
        else if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Invasion)
        {
            minimapFrame.SetActive(false);

            portalLifePanel.SetActive(true);
            wavePanel.SetActive(true);
            bossHealthPanel.SetActive(false);
            buildControlInfoPanel.SetActive(true);
        }
        else if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Tutorial)
        {
            minimapFrame.SetActive(false);

            portalLifePanel.SetActive(false);
            bossHealthPanel.SetActive(false);
            wavePanel.SetActive(false);
        }
        else
        {
            // Any state not matched above, such as MainMenu, shows portal life and wave and leaves
            // boss health and timer untouched.
            minimapFrame.SetActive(false);

            portalLifePanel.SetActive(true);
            wavePanel.SetActive(true);
        }

        // The build panel starts hidden in every state once the branch has run.
        buildPanel.SetActive(false);
    }

    private void GetReferences()
    {
        // GameObject.Find only returns active objects, so _Canvas must be active. The
        // transform.Find paths also reach inactive children, but a missing path makes .gameObject
        // throw NullReferenceException, so moving or renaming any of these objects breaks Start.
        canvas = GameObject.Find("_Canvas").GetComponent<Canvas>();

        loadingScreen = GameObject.Find("_Canvas").transform.Find("LoadingScreen").gameObject;
        HUDPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel").gameObject;
        levelInfoScreen = GameObject.Find("_Canvas").transform.Find("LevelInfoScreen").gameObject;

        minimapFrame = GameObject.Find("_Canvas").transform.Find("HUDPanel/MinimapFrame").gameObject;

        numberPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel").gameObject;
        scorePanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/ScorePanel").gameObject;
        goldPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/GoldPanel").gameObject;
        bossCoinPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/BossCoinPanel").gameObject;

        portalLifePanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/PortalLifePanel").gameObject;
        wavePanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/WavePanel").gameObject;
        timerPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/TimerPanel").gameObject;

        bossHealthPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/BossHealthPanel").gameObject;

        buildPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/BuildPanel").gameObject;

        fadeScreenPanel = GameObject.Find("_Canvas").transform.Find("FadeScreenPanel").gameObject;
        
        pauseMenu = GameObject.Find("_Canvas").transform.Find("PauseMenu").gameObject;

        runEndMenu = GameObject.Find("_Canvas").transform.Find("RunEndMenu").gameObject;
        
        shopPanel = GameObject.Find("_Canvas").transform.Find("ShopPanel").gameObject;
        
        buildControlInfoPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/BuildControlInfoPanel").gameObject;

        // Must follow the fadeScreenPanel assignment above.
        fadeScreenAnimator = fadeScreenPanel.GetComponent<Animator>();


        // Searched relative to HUDPanel, so it must come after HUDPanel is assigned; each potion
        // slot in turn depends on PotionHUD.
        PotionHUD = HUDPanel.transform.Find("PotionHUD").gameObject;
        UIHealthPotion = PotionHUD.transform.Find("UIHealthPotion").gameObject;
        UIStaminaPotion = PotionHUD.transform.Find("UIStaminaPotion").gameObject;
        UIEnergyPotion = PotionHUD.transform.Find("UIEnergyPotion").gameObject;
    }
}
