/*
 * A menu slot for one perk. On Awake it unlocks only when a perk with a sprite is set and the
 * profile's unlockedPerks contains its perkName. Locked slots keep their image as it is. Selecting
 * a slot shows the perk's name and description, or clears both when the slot is locked or empty.
 * Submitting an unlocked slot makes its perk the active one.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class PerkSlot : MonoBehaviour, ISelectHandler, ISubmitHandler
{
    [MinValue(0)]
    public int slotId;

    public Image perkImageUI;
    public Perk perk;
    public bool isLocked = true;

    private void Awake() 
    {
        SetStartingState();
    }

    private void SetStartingState()
    {
        if (perk == null || perk.perkSprite == null || !Singleton<PlayerProfileController>.Instance.currentPlayerProfile.unlockedPerks.Contains(perk.perkName))
        {
            isLocked = true;
            return;
        }

        isLocked = false;
        perkImageUI.enabled = true;
        perkImageUI.sprite = perk.perkSprite;
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (perk == null || isLocked)
        {
            Singleton<PerkController>.Instance.perkSystem.shopItemNameTextUI.text = string.Empty;
            Singleton<PerkController>.Instance.perkSystem.shopItemDescriptionTextUI.text = string.Empty;
            return;
        }

        Singleton<PerkController>.Instance.perkSystem.shopItemNameTextUI.text = perk.perkName;
        Singleton<PerkController>.Instance.perkSystem.shopItemDescriptionTextUI.text = perk.perkDescription;
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (!isLocked)
        {
            Singleton<PerkController>.Instance.activePerkPrefab = perk;
            // Records the perk's object name, not perkName.
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.lastSelectedPerk = perk.name;
        }
    }
}
