/*
 * An interactable station that opens a panel listing the current player profile's achievements or
 * items, chosen by unlockableType. Start finds the panel's elements under "_Canvas" by path and
 * then closes the panel. Interact registers this instance with the UnlockableController so slots
 * write into its fields, rebuilds the slots from the profile and starts a coroutine that closes
 * the panel once "RangedAttack" is pressed. While the panel is open the cutscene flag is raised,
 * and closing clears it. Slots are destroyed and recreated on every open and destroyed again on
 * close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class UnlockableSystem : InteractItem
{
    /// <summary>
    /// Picks both the profile list shown and which slot update path, achievement or item, fills the
    /// panel.
    /// </summary>
    public UnlockableType unlockableType;
    public string unlockableName;

    public GameObject unlockablePanel;
    public GameObject unlockableUI;
    public GameObject unlockableInfoUI;
    public GameObject closeUnlockableUI;
    public GameObject closeElementUI;
    public TextMeshProUGUI selectUnlockableUIText;
    public TextMeshProUGUI assignUnlockableUIText;
    public TextMeshProUGUI closeUnlockableUIText;

    private GameObject unlockableNamePanel;
    private GameObject unlockableSlotsParent;
    private GameObject unlockableSlotPrefab;
    public TextMeshProUGUI unlockableNameTextUI;
    public TextMeshProUGUI unlockableElementNameTextUI;
    public TextMeshProUGUI unlockableDescriptionTextUI;
    public TextMeshProUGUI unlockableElementPriceTextUI;
    public Scrollbar descriptionScrollbar;
    public Slider unlockableProgress;
    public Image unlockableIcon;

    [HideInInspector]
    public bool unlockablePanelOpened = false;

    public List<Unlockable> unlockables = new List<Unlockable>();
    public List<UnlockableSlot> unlockableSlots = new List<UnlockableSlot>();

    private Character character;
    public UnlockableSlot currentlySelectedUnlockableSlot;

    private void Start()
    {
        GetReferences();

        CloseShopPanel();
    }

    public override void Interact(Character character)
    {
        OnInteract.Invoke();
        Singleton<PlayerInteractionController>.Instance.cloudBulb.GetComponent<InteractCloud>().HideCloud();

        this.character = character;
        // Must happen before OpenUnlockablesPanel, because selecting the first slot there runs its
        // OnSelect at once, and that reads the controller's unlockableSystem.
        Singleton<UnlockableController>.Instance.unlockableSystem = this;

        OpenUnlockablesPanel();
        StartCoroutine(CheckForClose());
    }

    private IEnumerator CheckForClose()
    {
        // GetButtonDown is true only on the frame of the press, so the loop checks once per frame
        // until then and the coroutine ends after closing.
        while(!character.player.GetButtonDown("RangedAttack"))
        {
            yield return null;
        }
        CloseShopPanel();
    }

    private void GetReferences()
    {
        // GameObject.Find only returns active objects, so "_Canvas" must be active; Transform.Find
        // also reaches inactive children such as a hidden panel.
        unlockablePanel = GameObject.Find("_Canvas").transform.Find("UnlockablePanel").gameObject;
        unlockableNamePanel = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableName").gameObject;
        unlockableNameTextUI = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableName/UnlockableNameText").gameObject.GetComponent<TextMeshProUGUI>();

        // The panel is shown here and hidden again by the CloseShopPanel call in Start.
        unlockablePanel.SetActive(true);
        // Loads the slot prefab from a Resources folder at "UI/UnlockableSlot".
        unlockableSlotPrefab = Resources.Load<GameObject>("UI/UnlockableSlot").gameObject;

        unlockableUI = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI").gameObject;
        unlockableInfoUI = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/ControlInfo").gameObject;
        closeUnlockableUI = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/ControlInfo/CloseElement").gameObject;
        closeUnlockableUIText = closeUnlockableUI.transform.Find("InfoText").gameObject.GetComponent<TextMeshProUGUI>();
        unlockableSlotsParent = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/Content/Unlockables/UnlockableSlots").gameObject;
        unlockableElementNameTextUI = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/Content/Info/UnlockableName/UnlockableNameText").GetComponent<TextMeshProUGUI>();
        unlockableDescriptionTextUI = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/Content/Info/UnlockableDescription/UnlockableDescriptionText").GetComponent<TextMeshProUGUI>();
        unlockableElementPriceTextUI = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/Content/Info/UnlockablePrice/UnlockablePriceText").GetComponent<TextMeshProUGUI>();
        descriptionScrollbar = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/Content/Info/UnlockableDescription/Scrollbar").GetComponent<Scrollbar>();
        unlockableProgress = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/Content/Info/UnlockablePrice/UnlockableSlider").GetComponent<Slider>();
        unlockableIcon = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/Content/Info/UnlockableImage/UnlockableIcon").GetComponent<Image>();
    }

    /// <summary>
    /// Rebuilds the slots: destroys the old ones, copies the profile's list for the current type,
    /// sorts the copies by id and makes one slot per entry.
    /// </summary>
    public void PopulateUnlockables()
    {
        if (unlockableSlots != null)
        {
            unlockableSlots.ForEach(slot => 
            {
                if (slot != null)
                {
                    Destroy(slot.gameObject);
                }
            });
            unlockableSlots.Clear();
        }

        // A type not handled by the switch keeps this empty list, so no slots are made.
        List<Unlockable> loadedUnlockables = new List<Unlockable>();
        switch (unlockableType)
        {
            case UnlockableType.Achievement:
                loadedUnlockables = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.achievements;
                break;
            case UnlockableType.Item:
                loadedUnlockables = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.items;
                break;
            default:
                break;
        }

        unlockables = new List<Unlockable>();
        for (int i = 0; i < loadedUnlockables.Count; i++)
        {
            // Scalar fields are copied into a new object, but the two condition lists are assigned
            // by reference, so they stay shared with the profile's entry.
            Unlockable unlockable = new Unlockable();
            unlockable.id = loadedUnlockables[i].id;
            unlockable.name = loadedUnlockables[i].name;
            unlockable.description = loadedUnlockables[i].description;
            unlockable.unlocked = loadedUnlockables[i].unlocked;
            unlockable.pointsToUnlock = loadedUnlockables[i].pointsToUnlock;
            unlockable.currentPoints = loadedUnlockables[i].currentPoints;
            unlockable.otherConditionsToUnlock = loadedUnlockables[i].otherConditionsToUnlock;
            unlockable.fulfilledOtherConditions = loadedUnlockables[i].fulfilledOtherConditions;

            unlockables.Add(unlockable);
        }

        // OrderBy is a stable sort: ids 3, 1, 2 become 1, 2, 3, and equal ids keep the profile's
        // order.
        unlockables = unlockables.OrderBy(item => item.id).ToList();

        for (int i = 0; i < unlockables.Count; i++)
        {
            // This local shadows the component's own gameObject property for the rest of the loop.
            GameObject gameObject = Instantiate(unlockableSlotPrefab);
            UnlockableSlot unlockableSlot = gameObject.GetComponent<UnlockableSlot>();
            // Passing false keeps the prefab's local layout values under the new parent; the scale
            // is then forced to one.
            gameObject.transform.SetParent(unlockableSlotsParent.transform, false);
            gameObject.transform.localScale = Vector3.one;
            // Slot ids start at 1, so the first sorted unlockable gets slotId 1.
            unlockableSlot.slotId = i + 1;
            unlockableSlot.unlockable = unlockables[i];
            unlockableSlot.name.text = unlockables[i].name;
            unlockableSlots.Add(unlockableSlot);
        }
    }

    /// <summary>
    /// Hides the building shop, rebuilds the slots, shows the panel with this station's title and
    /// raises the cutscene flag before selecting a slot.
    /// </summary>
    public void OpenUnlockablesPanel()
    {
        Singleton<BuildController>.Instance.HideBuildingShop();
        PopulateUnlockables();
        unlockablePanel.SetActive(true);
        unlockableNamePanel.SetActive(true);
        unlockableNameTextUI.text = unlockableName;
        unlockablePanelOpened = true;
        Singleton<CutsceneController>.Instance.IsPlayingCutscene = true;

        // Clearing first makes the next call count as a new selection, so OnSelect runs even on
        // the same object. With an empty list nothing is selected.
        EventSystem.current.SetSelectedGameObject(null);
        if (unlockableSlots.Count > 0)
        {
            EventSystem.current.SetSelectedGameObject(unlockableSlots[0].gameObject);
        }
    }

    /// <summary>
    /// Waits one frame between clearing and setting the selection.
    /// </summary>
    private IEnumerator SelectFirstSlot()
    {
        EventSystem.current.SetSelectedGameObject(null);
        yield return null;
        EventSystem.current.SetSelectedGameObject(unlockableSlots.FirstOrDefault().gameObject);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old slot objects linger until then
    /// while the list is emptied at once.
    /// </summary>
    public void CloseShopPanel()
    {
        Singleton<CutsceneController>.Instance.IsPlayingCutscene = false;

        if (unlockableSlots != null)
        {
            unlockableSlots.ForEach(slot =>
            {
                if (slot != null)
                {
                    Destroy(slot.gameObject);
                }
            });
            unlockableSlots.Clear();
        }
        unlockablePanel.SetActive(false);
        unlockablePanelOpened = false;
    }

    /// <summary>
    /// This station can be interacted with at any time.
    /// </summary>
    public override bool CanBeInteracted()
    {
        return true;
    }

    /// <summary>
    /// Stops a running CheckForClose, so a button press after disabling does not close the panel.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
