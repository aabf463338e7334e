/*
 * Shows an item info popup with the item's name, its rich-text description from
 * InventoryController, up to three rune slot icons and an optional price. Awake and Start both
 * look up the child objects by path under this object, and Start also spawns three hidden rune
 * slot instances from a Resources prefab. ShowItemPreview fills and shows the panel unless the
 * inventory is open, and HideItemPreview hides it again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemPreviewController : Singleton<ItemPreviewController>
{
    GameObject itemInfoPanel;
    GameObject itemName;
    GameObject itemDescription;
    GameObject itemPriceWrapper;
    GameObject itemPrice;
    TextMeshProUGUI itemPriceText;
    TextMeshProUGUI itemNameText;
    TextMeshProUGUI itemDescriptionText;
    GameObject itemRunes;
    public GameObject itemRunesPrefab;

    private void Awake()
    {
        base.Awake();
        GetReferences();
    }

    private void Start()
    {        
        // References are looked up again here, after Awake, before the rune slots are spawned.
        GetReferences();
        SpawnNeededObjects();
    }

    private void GetReferences()
    {
        itemInfoPanel = transform.Find("ItemInfoPanel").gameObject;
        itemName = transform.Find("ItemInfoPanel/ItemName").gameObject;
        itemDescription = transform.Find("ItemInfoPanel/ItemDescription").gameObject;
        itemPriceWrapper = transform.Find("ItemInfoPanel/ItemPriceWrapper/").gameObject;
        itemRunes = transform.Find("ItemInfoPanel/ItemDescription/ItemRunes/").gameObject;
        itemPrice = transform.Find("ItemInfoPanel/ItemPriceWrapper/ItemPrice").gameObject;

        itemNameText = transform.Find("ItemInfoPanel/ItemName/ItemNameText").gameObject.GetComponent<TextMeshProUGUI>();
        itemDescriptionText = transform.Find("ItemInfoPanel/ItemDescription/ItemDescriptionText").gameObject.GetComponent<TextMeshProUGUI>();
        itemPriceText = transform.Find("ItemInfoPanel/ItemPriceWrapper/ItemPrice/ItemPriceText").gameObject.GetComponent<TextMeshProUGUI>();

        itemRunesPrefab = Resources.Load<GameObject>("UI/RuneSlot");
    }

    private void SpawnNeededObjects()
    {
        // Spawns three hidden rune slot instances from the RuneSlot prefab under ItemRunes.
        // localScale is reset to one after parenting so the new slots match the UI's scale.
        for(int i = 0; i < 3; i++)
        {
            var runeSlotGO = Instantiate(itemRunesPrefab);
            runeSlotGO.transform.SetParent(itemRunes.transform);
            runeSlotGO.transform.localScale = Vector3.one;
            runeSlotGO.gameObject.SetActive(false);
        }
    }
    

    public void ShowItemPreview(Item item, Vector2 itemPosition, PaymentType paymentType = PaymentType.None, int amount = 0)
    {
        // No preview appears while the inventory screen is open.
        if (Singleton<InventoryController>.Instance.isInventoryOpened) { return; }

        // The price section stays hidden unless a payment type is given further down.
        itemPriceWrapper.SetActive(false);
        string itemNameToShow = item.itemName;
        string itemDescriptionToShow = Singleton<InventoryController>.Instance.GetItemDescription(item);
        int runeSlotsCount = 0;
        // Only weapons and armour have rune slots; every other item type keeps a count of zero.
        switch (item.itemType)
        {
            case ItemType.MeleeWeapon:
                Weapon meleeWeapon = item.GetComponent<Weapon>();
                runeSlotsCount = meleeWeapon.weaponRunesLimit;
                break;
            case ItemType.RangedWeapon:
                Weapon rangedWeapon = item.GetComponent<Weapon>();
                runeSlotsCount = rangedWeapon.weaponRunesLimit;
                break;
            case ItemType.SpecialWeapon:
                Weapon specialWeapon = item.GetComponent<Weapon>();
                runeSlotsCount = specialWeapon.weaponRunesLimit;
                break;
            case ItemType.Armor:
                Armor armor = item.GetComponent<Armor>();
                runeSlotsCount = armor.armorRunesLimit;
                break;
        }
        // The first runeSlotsCount rune slots are shown and the rest are hidden.
        foreach(Transform runeSlot in itemRunes.transform)
        {
            // Visibility follows sibling order. For example, a runes limit of 2 shows indexes 0
            // and 1 and hides index 2, and a limit above the number of children shows all of them.
            runeSlot.gameObject.SetActive(runeSlot.GetSiblingIndex() < runeSlotsCount);
        }
        itemNameText.text = itemNameToShow;
        itemDescriptionText.text = itemDescriptionToShow;
        // The panel is centred on the main camera's x and y, with z set to 0.
        itemInfoPanel.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0f);
        
        if(paymentType != PaymentType.None)
        {
            string paymentTypeSplit = Utility.SplitCamelCase(paymentType.ToString());
            itemPriceText.text = "Cost\n\n";
            // With an amount of 0, only the payment type name follows "Cost". Otherwise the line
            // reads, for example, "50 - " followed by the split payment type name.
            if(amount != 0)
            {
                itemPriceText.text += amount + " - " + paymentTypeSplit;
            }
            else
            {
                itemPriceText.text += paymentTypeSplit;
            }   
            itemPriceWrapper.SetActive(true);
        }
        
        itemInfoPanel.SetActive(true);
    }

    public void HideItemPreview()
    {
        itemInfoPanel.SetActive(false);
    }        
}
