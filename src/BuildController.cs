/*
 * Runs the building shop and the grid of build slots placed in the scene. On Awake it finds the
 * HUD build panel by path and hides it. On Start it collects every BuildSlot, links each slot to a
 * neighbour in four directions, and fills the shop with unlocked items. Opening the shop refills
 * it, shows the panel and, a frame later, gives UI focus to a shop slot and scrolls the list to
 * it. The chosen shop slot and the chosen build slot are shared state: setting selectedBuildSlot
 * hands the current shop slot to the new build slot.
 */
using Rewired;
using System;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.U2D;
using UnityEngine.UI;

public class BuildController : Singleton<BuildController>
{
    [HideInInspector]
    public GameObject buildingPanel;

    [HideInInspector]
    public GameObject buildingInfoPanel;

    [HideInInspector]
    public TextMeshProUGUI buildingInfoPanelText;

    [HideInInspector]
    public ScrollRect scrollRect;

    [HideInInspector]
    public GameObject scrollRectBuildingsParent;

    [HideInInspector]
    public bool isBuildShopOpened = false;

    [SerializeField]
    public ShopDatabaseGO shopItemsDB;

    /// <summary>
    /// Loaded from Resources in GetReferences; PopulateShop clones it once per unlocked item that
    /// has no slot yet.
    /// </summary>
    private GameObject buildingShopSlotPrefab;

    /// <summary>
    /// Shop slots created so far; PopulateShop checks this list by shop item id, so reopening the
    /// shop adds only items that do not yet have a slot.
    /// </summary>
    public List<BuildingShopSlot> buildingShopSlots;

    public BuildingShopSlot selectedBuildingShopSlot;

    public List<BuildSlot> buildSlots;

    private BuildSlot m_selectedBuildSlot;
    /// <summary>
    /// Setting a slot first unselects the previous one, then selects the new one with the current
    /// shop slot, so only one build slot is selected through this property at a time. Assigning the
    /// same slot again unselects it and then reselects it.
    /// </summary>
    public BuildSlot selectedBuildSlot
    {
        get
        {
            return m_selectedBuildSlot;
        }
        set
        {
            if (m_selectedBuildSlot != null)
            {
                m_selectedBuildSlot.UnselectSlot();
            }

            m_selectedBuildSlot = value;
            m_selectedBuildSlot.SelectSlot(selectedBuildingShopSlot);
        }
    }

    void Awake()
    {
        GetReferences();
    }

    void Start()
    {
        // Slots are gathered in Start, after every Awake has run. The list must be filled before
        // adjacency is computed, because SetAdjectentSlotsByPosition reads it.
        buildSlots = GameObject.FindObjectsOfType<BuildSlot>().ToList();
        SetAdjectentSlotsByPosition();
        PopulateShop();
    }

    void GetReferences()
    {
        // Every lookup below needs an object named _Canvas with this exact child path; if any
        // piece is missing, Awake throws here.
        buildingShopSlotPrefab = Resources.Load<GameObject>("UI/" + "BuildingShopSlot").gameObject;
        buildingPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/BuildPanel").gameObject;
        buildingInfoPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/BuildPanel/BuildingInfoPanel").gameObject;
        buildingInfoPanelText = GameObject.Find("_Canvas").transform.Find("HUDPanel/BuildPanel/BuildingInfoPanel/BuildingInfoPanelText").GetComponent<TextMeshProUGUI>();
        scrollRect = GameObject.Find("_Canvas").transform.Find("HUDPanel/BuildPanel/ScrollView").GetComponent<ScrollRect>();
        scrollRectBuildingsParent = GameObject.Find("_Canvas").transform.Find("HUDPanel/BuildPanel/ScrollView/Buildings").gameObject;

        // The panel is switched on and then hidden, so it ends inactive with isBuildShopOpened
        // false whatever its saved state.
        buildingPanel.SetActive(true);
        HideBuildingShop();
    }

    public void SelectBuildSlot()
    {
        StartCoroutine(SelectBuildSlotRoutine());
    }

    public void SellAllBuildings()
    {
        StartCoroutine(SellAllBuildingsRoutine());
    }

    private IEnumerator SellAllBuildingsRoutine()
    {
        // One WaitForSeconds is reused. The pause follows only slots that held a building, so 3
        // built slots out of 10 take about 0.6 seconds.
        WaitForSeconds sellPause = new WaitForSeconds(0.2f);
        foreach (BuildSlot slot in buildSlots)
        {
            if (slot != null && slot.currentBuiltObject != null)
            {
                slot.SellObject();
                yield return sellPause;
            }
        }

    }

    private IEnumerator SelectBuildSlotRoutine()
    {
        // Waits one frame so the panel activated in ShowBuildingShop is active before focus is
        // set. The selection is cleared first, so setting the slot again counts as a new selection
        // even if it was already selected.
        yield return null;
        EventSystem.current.SetSelectedGameObject(null);

        if (selectedBuildingShopSlot == null)
        {
            // If no shop slot has been chosen yet, the first created slot is used; this needs at
            // least one unlocked item.
            selectedBuildingShopSlot = buildingShopSlots.FirstOrDefault().GetComponent<BuildingShopSlot>();
        }

        EventSystem.current.SetSelectedGameObject(selectedBuildingShopSlot.gameObject);

        yield return null;

        // The scroll target is a neighbour when the selection is at either end of the list. With
        // slot ids 1 to 5, selecting 1 scrolls to slot 2, selecting 5 scrolls to slot 4, and
        // selecting 3 scrolls to slot 3 itself. snapToOther keeps the second rule from replacing
        // the first. With only slot 1, neither neighbour exists and the selected slot is used.
        RectTransform rectoToSnapOn = null;
        bool snapToOther = false;
        if (selectedBuildingShopSlot.slotId == 1)
        {
            if (buildingShopSlots.Where(slot => slot.slotId == 2).FirstOrDefault() != null)
            {
                rectoToSnapOn = buildingShopSlots.Where(slot => slot.slotId == 2).FirstOrDefault().GetComponent<RectTransform>();
                snapToOther = true;
            }
        }

        if (selectedBuildingShopSlot.slotId == buildingShopSlots.Max(slot => slot.slotId) && snapToOther == false)
        {
            if (buildingShopSlots.Where(slot => slot.slotId == selectedBuildingShopSlot.slotId - 1).FirstOrDefault() != null)
            {
                rectoToSnapOn = buildingShopSlots.Where(slot => slot.slotId == selectedBuildingShopSlot.slotId - 1).FirstOrDefault().GetComponent<RectTransform>();
            }
        }

        if (rectoToSnapOn == null)
        {
            rectoToSnapOn = selectedBuildingShopSlot.GetComponent<RectTransform>();
        }

        SnapTo(rectoToSnapOn);
        selectedBuildingShopSlot.GetComponent<Button>().Select();

    }

    /// <summary>
    /// For each slot and each of four directions, takes the slot that Utility.GetNearestItem
    /// returns for a point one unit away in that direction. If that is the slot itself, it instead
    /// picks the closest slot by straight-line distance among those strictly beyond it on that
    /// axis. If no slot lies beyond, the slot stays its own neighbour there. Example: for a slot at
    /// (0,0) with others at (3,0) and (5,1), the right-hand fallback finds distances 3 and about
    /// 5.1, so it picks (3,0).
    /// </summary>
    private void SetAdjectentSlotsByPosition()
    {
        List<GameObject> buildSlotGOs = new List<GameObject>();
        // The slots' game objects are listed once, in the same order, and used as the search input
        // for every lookup.
        buildSlots.ForEach(slot => buildSlotGOs.Add(slot.gameObject));
        foreach(BuildSlot slot in buildSlots)
        {
            // UP
            slot.adjecentSlotsByDirection[Direction.U] = Utility.GetNearestItem(slot.gameObject.transform.position + Vector3.up, buildSlotGOs, 100f).GetComponent<BuildSlot>();
            // if the slot chosen is on the same position as the main slot, then move on to find the other slot in that direction.
            if (slot.adjecentSlotsByDirection[Direction.U] == slot)
            {
                List<BuildSlot> otherSlots = buildSlots.Where(bslot => bslot.transform.position.y > slot.transform.position.y).ToList();
                Dictionary<BuildSlot, float> distancesByBuildSlots = new Dictionary<BuildSlot, float>();
                otherSlots.ForEach(slo => distancesByBuildSlots.Add(slo, Vector3.Distance(slo.transform.position, slot.transform.position)));
                if (distancesByBuildSlots.Count > 0)
                {
                    // OrderBy sorts from smallest to biggest, the nearest will always have the smallest distance
                    BuildSlot nearestGo = distancesByBuildSlots.OrderBy(slo => slo.Value).FirstOrDefault().Key;
                    slot.adjecentSlotsByDirection[Direction.U] = nearestGo;
                }
                    
            }

            // RIGHT
            slot.adjecentSlotsByDirection[Direction.R] = Utility.GetNearestItem(slot.gameObject.transform.position + Vector3.right, buildSlotGOs, 100f).GetComponent<BuildSlot>();
            if (slot.adjecentSlotsByDirection[Direction.R] == slot)
            {
                List<BuildSlot> otherSlots = buildSlots.Where(bslot => bslot.transform.position.x > slot.transform.position.x).ToList();
                Dictionary<BuildSlot, float> distancesByBuildSlots = new Dictionary<BuildSlot, float>();
                otherSlots.ForEach(slo => distancesByBuildSlots.Add(slo, Vector3.Distance(slo.transform.position, slot.transform.position)));
                if (distancesByBuildSlots.Count > 0)
                {
                    // OrderBy sorts from smallest to biggest, the nearest will always have the smallest distance
                    BuildSlot nearestGo = distancesByBuildSlots.OrderBy(slo => slo.Value).FirstOrDefault().Key;
                    slot.adjecentSlotsByDirection[Direction.R] = nearestGo;
                }
                    
            }

            // DOWN
            slot.adjecentSlotsByDirection[Direction.D] = Utility.GetNearestItem(slot.gameObject.transform.position + Vector3.down, buildSlotGOs, 100f).GetComponent<BuildSlot>();
            if (slot.adjecentSlotsByDirection[Direction.D] == slot)
            {
                List<BuildSlot> otherSlots = buildSlots.Where(bslot => bslot.transform.position.y < slot.transform.position.y).ToList();
                Dictionary<BuildSlot, float> distancesByBuildSlots = new Dictionary<BuildSlot, float>();
                otherSlots.ForEach(slo => distancesByBuildSlots.Add(slo, Vector3.Distance(slo.transform.position, slot.transform.position)));
                if (distancesByBuildSlots.Count > 0)
                {
                    // OrderBy sorts from smallest to biggest, the nearest will always have the smallest distance
                    BuildSlot nearestGo = distancesByBuildSlots.OrderBy(slo => slo.Value).FirstOrDefault().Key;
                    slot.adjecentSlotsByDirection[Direction.D] = nearestGo;
                }
                    
            }

            // LEFT
            slot.adjecentSlotsByDirection[Direction.L] = Utility.GetNearestItem(slot.gameObject.transform.position + Vector3.left, buildSlotGOs, 100f).GetComponent<BuildSlot>();
            if (slot.adjecentSlotsByDirection[Direction.L] == slot)
            {
                List<BuildSlot> otherSlots = buildSlots.Where(bslot => bslot.transform.position.x < slot.transform.position.x).ToList();
                Dictionary<BuildSlot, float> distancesByBuildSlots = new Dictionary<BuildSlot, float>();
                otherSlots.ForEach(slo => distancesByBuildSlots.Add(slo, Vector3.Distance(slo.transform.position, slot.transform.position)));
                if (distancesByBuildSlots.Count > 0)
                {
                    // OrderBy sorts from smallest to biggest, the nearest will always have the smallest distance
                    BuildSlot nearestGo = distancesByBuildSlots.OrderBy(slo => slo.Value).FirstOrDefault().Key;
                    slot.adjecentSlotsByDirection[Direction.L] = nearestGo;
                }
                    
            }
            
        }
    }

    public void UnlockBuildSlots()
    {
        foreach(BuildSlot bslot in buildSlots)
        {
            bslot.locked = false;
        }
    }

    /// <summary>
    /// Unlike UnlockBuildSlots, which only clears the flag, locking also unselects each slot.
    /// m_selectedBuildSlot still points at the last slot.
    /// </summary>
    public void LockBuildSlots()
    {
        foreach(BuildSlot bslot in buildSlots)
        {
            bslot.locked = true;
            bslot.UnselectSlot();
        }
    }

    /// <summary>
    /// Fills in a selection only when none exists, using the first slot in the order
    /// FindObjectsOfType returned; buildSlots must not be empty.
    /// </summary>
    public void SetPrimarySlot()
    {
        if (selectedBuildSlot == null)
        {
            selectedBuildSlot = buildSlots[0];
        }
    }

    /// <summary>
    /// The shop is populated before the panel is shown, so newly unlocked items appear. Focus is
    /// set a frame later by the coroutine.
    /// </summary>
    public void ShowBuildingShop()
    {
        PopulateShop();
        buildingPanel.SetActive(true);
        isBuildShopOpened = true;
        SelectBuildSlot();
    }

    public void HideBuildingShop()
    {
        buildingPanel.SetActive(false);
        isBuildShopOpened = false;
    }

    /// <summary>
    /// An item is shown if its name is in the config's starting blueprints, or if the profile's
    /// progress for that name has reached the item's unlock price. slotId counts shown items in
    /// database order, starting at 1. It also advances for items that already have a slot. Example:
    /// with A unlocked, B locked and C unlocked, on first fill A gets id 1 and C gets id 2.
    /// </summary>
    private void PopulateShop()
    {
        PlayerProfile currentProfile = Singleton<PlayerProfileController>.Instance.currentPlayerProfile;
        int slotId = 0;
        for (int slotItemId = 0; slotItemId < shopItemsDB.shopItems.Count; slotItemId++)
        {
            if (Singleton<GameController>.Instance.config.startingUnlockedBlueprints.Contains(shopItemsDB.shopItems[slotItemId].itemName) || (currentProfile.progressByShopItem.ContainsKey(shopItemsDB.shopItems[slotItemId].itemName) && currentProfile.progressByShopItem[shopItemsDB.shopItems[slotItemId].itemName] >= shopItemsDB.shopItems[slotItemId].unlockPrice))
            {
                slotId++;
                if (buildingShopSlots.Where(slot => slot.shopItem.id == shopItemsDB.shopItems[slotItemId].id).FirstOrDefault() == null)
                {
                    GameObject buildingShopSlot = GameObject.Instantiate(buildingShopSlotPrefab);
                    // Parenting with worldPositionStays false keeps the prefab's local values
                    // under the scroll content; the scale is then set to one.
                    buildingShopSlot.transform.SetParent(scrollRectBuildingsParent.transform, false);
                    buildingShopSlot.transform.localScale = Vector3.one;

                    BuildingShopSlot buildingShopSlotEntity = buildingShopSlot.GetComponent<BuildingShopSlot>();
                    buildingShopSlotEntity.slotId = slotId;
                    // Fields are copied one by one from the database item into the slot's own
                    // shopItem, so the prefab's component must already hold a shopItem instance.
                    buildingShopSlotEntity.shopItem.id = shopItemsDB.shopItems[slotItemId].id;
                    buildingShopSlotEntity.shopItem.itemName = shopItemsDB.shopItems[slotItemId].itemName;
                    buildingShopSlotEntity.shopItem.itemDescription = shopItemsDB.shopItems[slotItemId].itemDescription;
                    buildingShopSlotEntity.shopItem.itemSprite = shopItemsDB.shopItems[slotItemId].itemSprite;
                    buildingShopSlotEntity.shopItem.purchasePrice = shopItemsDB.shopItems[slotItemId].purchasePrice;
                    buildingShopSlotEntity.shopItem.itemPrefab = shopItemsDB.shopItems[slotItemId].itemPrefab;

                    buildingShopSlots.Add(buildingShopSlotEntity);
                    buildingShopSlotEntity.SetContentImage();
                }
            }
        }
    }

    /// <summary>
    /// Forces a canvas update so layout-driven positions are current before they are read. The
    /// first term is the content's own position in its local space, which is its origin. The result
    /// is therefore the target's content-local position negated: a target at local (0, -300) sets
    /// anchoredPosition to (0, 300).
    /// </summary>
    public void SnapTo(RectTransform target)
    {
        Canvas.ForceUpdateCanvases();

        RectTransform scrollRectBuildingsParentTransform = scrollRectBuildingsParent.GetComponent<RectTransform>();

        scrollRectBuildingsParentTransform.anchoredPosition =
            (Vector2)scrollRectBuildingsParent.transform.InverseTransformPoint(scrollRectBuildingsParent.transform.position)
            - (Vector2)scrollRectBuildingsParent.transform.InverseTransformPoint(target.position);
    }
}
