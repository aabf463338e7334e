/*
 * A selectable slot in the unlockables list. When the event system selects it, it records itself
 * as the selected slot, plays the menu move sound, scrolls the list to itself and fills the shared
 * detail panel. The panel fields belong to whichever UnlockableSystem the UnlockableController
 * currently points at, so that reference must be set before any slot is selected. Achievements and
 * items fill the icon, progress and description differently.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class UnlockableSlot : MonoBehaviour, ISelectHandler
{
    public int slotId;
    public Unlockable unlockable;
    /// <summary>
    /// Hides the inherited object name; UnlockableSystem writes the unlockable's name into this
    /// label.
    /// </summary>
    public TextMeshProUGUI name;

    private void Awake()
    {
        SetStartingState();
    }

    private void SetStartingState()
    {
        if (unlockable == null)
        {
            return;
        }
    }

    /// <summary>
    /// A slot with no unlockable blanks the panel and zeroes the slider; otherwise name and
    /// description are written first, then the type-specific method for the active system runs and
    /// may overwrite them.
    /// </summary>
    public void UpdateUI()
    {
        if (unlockable == null)
        {
            Singleton<UnlockableController>.Instance.unlockableSystem.unlockableElementNameTextUI.text = string.Empty;
            Singleton<UnlockableController>.Instance.unlockableSystem.unlockableDescriptionTextUI.text = string.Empty;
            Singleton<UnlockableController>.Instance.unlockableSystem.unlockableElementPriceTextUI.text = string.Empty;
            Singleton<UnlockableController>.Instance.unlockableSystem.unlockableProgress.value = 0;
            return;
        }
        Singleton<UnlockableController>.Instance.unlockableSystem.unlockableElementNameTextUI.text = unlockable.name;
        Singleton<UnlockableController>.Instance.unlockableSystem.unlockableDescriptionTextUI.text = unlockable.description;
        UpdateAchivementsUI();
        UpdateItemsUI();
    }

    private void UpdateAchivementsUI()
    {
        if (Singleton<UnlockableController>.Instance.unlockableSystem == null || Singleton<UnlockableController>.Instance.unlockableSystem.unlockableType != UnlockableType.Achievement)
        {
            return;
        }
        // SingleOrDefault gives null when no achievement sprite has this name and throws when more
        // than one does.
        Singleton<UnlockableController>.Instance.unlockableSystem.unlockableIcon.sprite = Singleton<UnlockableController>.Instance.achievementSprites.SingleOrDefault(s => s.name == unlockable.name);

        //jen pokud ma achievement otherconditions ukazat uspesnost splneni, jinak naopak
        if (unlockable.otherConditionsToUnlock == null || unlockable.otherConditionsToUnlock.Count == 0) 
        {
            // Point-based progress: 3 of 5 points gives a slider value of 0.6 and the text "3 /
            // 5".
            Singleton<UnlockableController>.Instance.unlockableSystem.unlockableProgress.value = (float)unlockable.currentPoints / (float)unlockable.pointsToUnlock;
            Singleton<UnlockableController>.Instance.unlockableSystem.unlockableElementPriceTextUI.text = unlockable.currentPoints + " / " + unlockable.pointsToUnlock;
        }
        else
        {
            // Condition-based progress: 2 of 4 conditions fulfilled gives 0.5 and "2 / 4"; the
            // point values are not shown in this case.
            Singleton<UnlockableController>.Instance.unlockableSystem.unlockableProgress.value = (float)unlockable.fulfilledOtherConditions.Count / (float)unlockable.otherConditionsToUnlock.Count;
            Singleton<UnlockableController>.Instance.unlockableSystem.unlockableElementPriceTextUI.text = unlockable.fulfilledOtherConditions.Count + " / " + unlockable.otherConditionsToUnlock.Count;
        }
    }

    private void UpdateItemsUI()
    {
        if (Singleton<UnlockableController>.Instance.unlockableSystem == null || Singleton<UnlockableController>.Instance.unlockableSystem.unlockableType != UnlockableType.Item)
        {
            return;
        }
        // Item icon and description come from the inventory by the unlockable's name, replacing
        // the description UpdateUI wrote; the price text and slider are not written on this path.
        Singleton<UnlockableController>.Instance.unlockableSystem.unlockableIcon.sprite = Singleton<InventoryController>.Instance.GetItemSprite(unlockable.name);
        Singleton<UnlockableController>.Instance.unlockableSystem.unlockableDescriptionTextUI.text = Singleton<InventoryController>.Instance.GetItemDescription(unlockable.name);
    }

    /// <summary>
    /// The selected slot is recorded before the panel is filled, and the snap and slide run before
    /// UpdateUI writes the new values.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        Singleton<UnlockableController>.Instance.unlockableSystem.currentlySelectedUnlockableSlot = this;
        Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.menuMoveSFX);
        Singleton<UnlockableController>.Instance.SnapTo(gameObject.GetComponent<RectTransform>());
        Singleton<UnlockableController>.Instance.SlideDescription();

        UpdateUI();
    }
}
