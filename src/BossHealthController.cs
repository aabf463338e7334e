/*
 * Shows the boss's health on a HUD slider and runs the end-of-fight reward once every listed
 * target is gone. Start gets the slider and finds the object tagged Boss. It adds that object to
 * needToDestroyToWin next to any entries set in the inspector. It then shows the boss's health,
 * subscribes to its health changes and starts polling. When polling ends it raises OnBossDefeated,
 * speeds up stamina regeneration, grants a boss coin and switches to the main menu music.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BossHealthController : Singleton<BossHealthController>
{
    public UnityEvent OnBossDefeated;
    [HideInInspector]
    public HealthSystem bossesHealthSystem;
    public TMPro.TextMeshProUGUI healthText;
    public Slider healthSlider;
    DOTweenAnimation dOTweenAnimation;
    public float timeInBossScene;

    public List<GameObject> needToDestroyToWin = new List<GameObject>();

    private void Start()
    {
        GetReferences();
        // Needs an object tagged Boss with a Character component in the scene when Start runs.
        bossesHealthSystem = GameObject.FindGameObjectWithTag("Boss").GetComponent<Character>().healthSystem;
        needToDestroyToWin.Add(bossesHealthSystem.gameObject);
        UpdateHealthUI();
        SubscribeToHealthEvents();
        StartCoroutine(CheckWinCondition());
    }

    private void Update()
    {
        // Adds up scaled frame time, in seconds, for as long as this component updates.
        timeInBossScene += Time.deltaTime;
    }


    private void GetReferences()
    {
        healthSlider = Singleton<CanvasController>.Instance.bossHealthPanel.transform.Find("HealthSlider").GetComponent<Slider>();
        dOTweenAnimation = healthSlider.GetComponent<DOTweenAnimation>();

    }
    private void UpdateHealthUI()
    {
        // The slider shows CurrentHealth divided by MaxHealth, and the slider's DOTween animation
        // restarts on every update.
        healthSlider.value = bossesHealthSystem.CurrentHealth / bossesHealthSystem.MaxHealth;
        dOTweenAnimation.DORestart(false);


    }

    private void SubscribeToHealthEvents()
    {
        bossesHealthSystem.onHealthChangedEvent += OnHealthChanged;
    }

    private void OnHealthChanged()
    {
        UpdateHealthUI();

        // Health at or below 0.01 is snapped to exactly 0.
        if (bossesHealthSystem.CurrentHealth <= 0.01f)
        {
            bossesHealthSystem.CurrentHealth = 0;
        }
    }

    private IEnumerator CheckWinCondition()
    {
        var pauseTime = new WaitForSeconds(0.2f);
        bool targetsDestroyed = false;

        // Start always adds the boss first, so the list is not empty here. With an empty list the
        // reward would run at once.
        if (needToDestroyToWin != null && needToDestroyToWin.Count > 0)
        {
            while (!targetsDestroyed)
            {
                // Stays true while any entry is non-null. Destroyed GameObjects compare equal to
                // null through Unity's overloaded operator, so the check at 0.2 s intervals ends
                // once all entries, the boss included, are destroyed.
                var istAValidTarget =
                    needToDestroyToWin.Where(target => target != null).FirstOrDefault() != null;
                if (!istAValidTarget)
                {
                    targetsDestroyed = true;
                }
                yield return pauseTime;
            }
        }

        OnBossDefeated.Invoke();
        Singleton<PlayerController>.Instance.playerCharacter.staminaSystem.ActivateFastStaminaRegeneration();

        var activeScene = SceneManager.GetActiveScene();
        // In the Santa scene the coin is granted only the first time, guarded by the santaDefeated
        // profile flag. Every other scene grants one coin per win.
        if (activeScene.name.Equals("Santa") && !Singleton<PlayerProfileController>.Instance.currentPlayerProfile.santaDefeated)
        {
            Singleton<BossCoinController>.Instance.BossCoins += 1;
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.santaDefeated = true;
        }
        else if (!SceneManager.GetActiveScene().name.Equals("Santa"))
        {
            Singleton<BossCoinController>.Instance.BossCoins += 1;
        }

        Singleton<SoundController>.Instance.PlayBackgroundMusic(Singleton<GameController>.Instance.config.sounds.mainMenuBackgroundMusic, false, 1);
    }

    private void OnHealed()
    {
    }

    private void OnHurt()
    {
    }

    private void OnHealthUpgraded()
    {
    }

    private void OnDestroy()
    {
        // Stops the win poll so that a destroyed controller cannot fire the reward later.
        StopAllCoroutines();
    }

}
