/*
 * Keeps a HUD stamina label and slider in step with the player character's stamina system. Awake
 * finds both UI elements by hierarchy path under "_Canvas". Start then takes the stamina system
 * from the PlayerController singleton, draws it once and subscribes, so each staminaChangedEvent
 * redraws both elements.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayerStaminaController : Singleton<PlayerStaminaController>
{

    [HideInInspector]
    public StaminaSystem playersStaminaSystem;
    public TextMeshProUGUI staminaText;
    public Slider staminaSlider;

    void Awake()
    {
        base.Awake();
        GetReferences();
    }

    void Start()
    {
        playersStaminaSystem = Singleton<PlayerController>.Instance.playerCharacter.staminaSystem;
        UpdateStaminaUI();
        SubscribeToStaminaEvents();
    }

    void GetReferences()
    {
        staminaText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/StaminaPanel/StaminaInText").GetComponent<TextMeshProUGUI>();
        staminaSlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/StaminaPanel/StaminaSlider").GetComponent<Slider>();
    }

    void UpdateStaminaUI()
    {
        // The current value is rounded to two places and the maximum is not, so 7.456 of 10 shows
        // as "7.46/10".
        staminaText.text = Math.Round(playersStaminaSystem.CurrentStamina, 2) + "/" + playersStaminaSystem.MaxStamina;
        // The slider gets the ratio of current to maximum, for example 0.7456 for 7.456 of 10.
        staminaSlider.value = playersStaminaSystem.CurrentStamina / playersStaminaSystem.MaxStamina;
    }

    void SubscribeToStaminaEvents()
    {
        playersStaminaSystem.staminaChangedEvent += OnStaminaChanged;
    }

    void OnStaminaChanged()
    {
        UpdateStaminaUI();
    }
}
