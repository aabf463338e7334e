/*
 * Keeps the HUD health text and slider in step with the player's health system and handles the
 * player's death. Awake finds the UI elements under the canvas. Start takes the health system from
 * the player object, which the player controller must already hold, then draws the UI once and
 * subscribes, so every later health change redraws it and checks for death.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealthController : Singleton<PlayerHealthController>
{
    //Global variables
    [HideInInspector]
    public HealthSystem playersHealthSystem;
    public TextMeshProUGUI healthText;
    public Slider healthSlider;
    public bool isPlayerDead;

    //Methods
    private void Awake()
    {
        base.Awake();
        GetReferences();
    }

    void Start()
    {
        playersHealthSystem = Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().healthSystem;
        UpdateHealthUI();
        SubscribeToHealthEvents();
    }

    void GetReferences()
    {
        healthText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/HealthPanel/HealthInText").GetComponent<TextMeshProUGUI>();
        healthSlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/HealthPanel/HealthSlider").GetComponent<Slider>();
    }

    public void UpdateHealthUI()
    {
        if(healthText == null || healthSlider == null || playersHealthSystem == null)
        {
            return;
        }
        // Example: 7.456 of 10 health shows as "7.46/10", and the slider gets 0.7456, the fraction
        // of max health.
        healthText.text = Math.Round(playersHealthSystem.CurrentHealth, 2).ToString() + "/" + playersHealthSystem.MaxHealth;
        healthSlider.value = playersHealthSystem.CurrentHealth / playersHealthSystem.MaxHealth;
    }

    private void SubscribeToHealthEvents()
    {
        playersHealthSystem.onHealthChangedEvent += OnHealthChanged;
    }

    private void OnHealthChanged()
    {
        UpdateHealthUI();

        // A small threshold instead of zero also counts near-zero float health as dead; on death
        // the save games are deleted and the game-over music starts.
        if(playersHealthSystem.CurrentHealth <= 0.01f)
        {
            isPlayerDead = true;
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.deaths++;
            playersHealthSystem.isImmortal = true;
            Singleton<SaveLoadController>.Instance.DeleteSaveGames();
            Singleton<SoundController>.Instance.PlayBackgroundMusic(Singleton<GameController>.Instance.config.sounds.gameoverMusic, false, 1f);
        }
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
}
