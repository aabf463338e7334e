/*
 * A shop stand built on the chest behaviour: it starts opened, so interacting buys its item
 * instead of revealing it. Awake can roll a payment type and then a price for that type, and that
 * order matters because the price range depends on the type. Interact calls Buy, which checks
 * inventory space and takes the payment. Only on success does it hand the item over through
 * GiveItemToCharacter and remove the displayed item. Depending on the type, the price is an amount
 * of a currency or stat, a count of items to remove, or zero.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;

public class MiniShop : Chest
{
    
    /// <summary>
    /// Rolled in Awake when randomPaymentType is set; otherwise the inspector value is kept.
    /// </summary>
    public PaymentType paymentType;

    /// <summary>
    /// Its meaning depends on paymentType: an amount of gold, coins, health or stamina, a number of
    /// items to take, or zero where one whole item or the score is the price.
    /// </summary>
    public int itemPrice;

    /// <summary>
    /// Each min/max pair bounds the roll in SetItemPrice for one payment type. The integer
    /// Random.Range is used, so each max is exclusive.
    /// </summary>
    [FoldoutGroup("Prices")]
    public int minGoldPrice;
    [FoldoutGroup("Prices")]

    public int maxGoldPrice;
    [FoldoutGroup("Prices")]

    public int minBossCoinPrice;
    [FoldoutGroup("Prices")]

    public int maxBossCoinPrice;
    [FoldoutGroup("Prices")]

    public int minHealthPrice;
    [FoldoutGroup("Prices")]

    public int maxHealthPrice;
    [FoldoutGroup("Prices")]

    public int minMaxHealthPrice;
    [FoldoutGroup("Prices")]

    public int maxMaxHealthPrice;
    [FoldoutGroup("Prices")]

    public int minStaminaPrice;
    [FoldoutGroup("Prices")]

    public int maxStaminaPrice;
    [FoldoutGroup("Prices")]

    public int minMaxStaminaPrice;
    [FoldoutGroup("Prices")]

    public int maxMaxStaminaPrice;
    [FoldoutGroup("Prices")]

    public int minRelicPrice;
    [FoldoutGroup("Prices")]

    public int maxRelicPrice;
    [FoldoutGroup("Prices")]

    public int minRandomRunePrice;
    [FoldoutGroup("Prices")]
    public int maxRandomRunePrice;
    [FoldoutGroup("Prices")]
    public int minRandomWeaponRunePrice;
    [FoldoutGroup("Prices")]
    public int maxRandomWeaponRunePrice;
    [FoldoutGroup("Prices")]
    public int minRandomArmorRunePrice;
    [FoldoutGroup("Prices")]
    public int maxRandomArmorRunePrice;
    [FoldoutGroup("Prices")]
    public int minRandomConsumablePrice;
    [FoldoutGroup("Prices")]
    public int maxRandomConsumablePrice;
    /// <summary>
    /// These types are removed from the candidates when a payment type is rolled; boss coins are
    /// excluded by default. The list is shown in the inspector only while randomPaymentType is on.
    /// </summary>
    [ShowIf("randomPaymentType", true)]
    public List<PaymentType> forbiddenPaymentTypes = new List<PaymentType>()
    {

        PaymentType.BossCoin

    };

    public bool randomPaymentType = true;
    public bool randomPrice = true;

    /// <summary>
    /// Marks the chest as already opened so Interact goes straight to buying, and keeps the stand
    /// after a sale. SetPaymentType must run before SetItemPrice, since the price roll reads
    /// paymentType.
    /// </summary>
    private void Awake()
    {
        myCollider2D = GetComponent<Collider2D>();
        chestOpened = true;
        destroyOnPickup = false;

        if (randomPaymentType)
        {
            SetPaymentType();
        }

        if (randomPrice)
        {
            SetItemPrice();
        }
    }

    public override void Interact(Character character)
    {
        Singleton<PlayerInteractionController>.Instance.HideInteractCloud();

        // Reveal path: swaps to the opened sprite, spawns the display item and starts the preview.
        // After this, the next interaction buys.
        if (!chestOpened)
        {
            GetComponent<SpriteRenderer>().sprite = openedChestSprite;
            CreateDecorationItem(chestsItem);
            chestOpened = true;
            StartCoroutine(ShowItemPreviewOnChestOpen());
        }
        else
        {

            // Payment is taken inside Buy before the item is given. When Buy returns false,
            // nothing has been charged.
            if (Buy(character))
            {
                if (GiveItemToCharacter(character))
                {
                   
                    // After a successful hand-over, both the sold item and its display copy are
                    // destroyed, leaving the stand empty. The stand itself stays unless
                    // destroyOnPickup has been set.
                    Destroy(chestsItem.gameObject);
                    Destroy(decorationItem);

                    if (destroyOnPickup)
                    {
                        Destroy(gameObject);
                    }

                    Singleton<ItemPreviewController>.Instance.HideItemPreview();
                }
            }
        }
    }

    /// <summary>
    /// Checks and charges in one step: every refusal returns before anything is deducted, and true
    /// means the payment has been taken. The non-null items from all inventory slots are gathered
    /// first, so the item-based cases can pick from them.
    /// </summary>
    private bool Buy(Character buyer)
    {
        // Refuses up front when the inventory has no space for the item's type, before any payment
        // is considered.
        if (buyer == null || buyer.inventorySystem == null || !buyer.inventorySystem.HasSpaceForItemInInventory(chestsItem.itemType))
        {
            return false;
        }

        var buyersInventory = buyer.inventorySystem;
        var buyersItem = new List<Item>();
        buyersInventory.inventorySlots.ForEach(slot =>
        {
            if (slot.currentItem != null)
            {
                buyersItem.Add(slot.currentItem);
            }
        });

        switch (paymentType)
        {
            case PaymentType.Gold:
                if (Singleton<GoldController>.Instance.GetGold() < itemPrice)
                {
                    return false;
                }

                Singleton<GoldController>.Instance.RemoveGold(itemPrice);

                return true;
            case PaymentType.BossCoin:
                if (Singleton<BossCoinController>.Instance.BossCoins < itemPrice)
                {
                    return false;
                }

                Singleton<BossCoinController>.Instance.BossCoins -= itemPrice;

                return true;
            case PaymentType.Health:
                // Current health must be strictly greater than the price, so the buyer keeps at
                // least one health. With 5 health, a price of 5 is refused and a price of 4 leaves
                // 1.
                if (buyer.healthSystem.CurrentHealth <= itemPrice)
                {
                    return false;
                }

                buyer.healthSystem.CurrentHealth -= itemPrice;

                return true;
            case PaymentType.MaxHealth:
                if (buyer.healthSystem.MaxHealth <= itemPrice)
                {
                    return false;
                }

                // Both the current and the starting maximum drop by the price, and current health
                // is clamped to the new maximum. Maximum 10, current 10 and price 3 gives maximum
                // 7 and current 7.
                buyer.healthSystem.MaxHealth -= itemPrice;
                buyer.healthSystem.startingMaxHealth -= itemPrice;

                if (buyer.healthSystem.CurrentHealth > buyer.healthSystem.MaxHealth)
                {
                    buyer.healthSystem.CurrentHealth = buyer.healthSystem.MaxHealth;
                }
                return true;
            case PaymentType.MaxStamina:
                if (buyer.staminaSystem.MaxStamina <= itemPrice)
                {
                    return false;
                }

                // Same rule as max health: the maximum must stay above zero, and current stamina
                // is clamped down to the new maximum.
                buyer.staminaSystem.MaxStamina -= itemPrice;
                buyer.staminaSystem.startingMaxStamina -= itemPrice;

                if (buyer.staminaSystem.CurrentStamina > buyer.staminaSystem.MaxStamina)
                {
                    buyer.staminaSystem.CurrentStamina = buyer.staminaSystem.MaxStamina;
                }
                return true;
            case PaymentType.RandomItemFromInventory:
                if (buyersItem == null || buyersItem.Count < 1)
                {
                    return false;
                }

                // One non-null item is taken, chosen uniformly at random; itemPrice plays no part
                // here.
                buyersInventory.DestroyItem(buyersItem[Random.Range(0, buyersItem.Count)]);
                return true;
            case PaymentType.ScoreReset:
                // Always succeeds: resetting the score is the whole price.
                Singleton<ScoreController>.Instance.ResetScore();

                return true;
            case PaymentType.MeleeWeapon:
                if (buyersInventory.EquippedMeleeWeapon == null)
                {
                    return false;
                }

                // Takes the Item component of whatever is equipped in that slot. The ranged,
                // special and armour cases follow the same pattern.
                buyersInventory.DestroyItem(buyersInventory.EquippedMeleeWeapon.GetComponent<Item>());


                return true;
            case PaymentType.RangedWeapon:
                if (buyersInventory.EquippedRangedWeapon == null)
                {
                    return false;
                }

                buyersInventory.DestroyItem(buyersInventory.EquippedRangedWeapon.GetComponent<Item>());
                return true;
            case PaymentType.SpecialWeapon:
                if (buyersInventory.EquippedSpecialWeapon == null)
                {
                    return false;
                }

                buyersInventory.DestroyItem(buyersInventory.EquippedSpecialWeapon.GetComponent<Item>());
                return true;
            case PaymentType.Armor:
                if (buyersInventory.EquippedArmor == null)
                {
                    return false;
                }

                buyersInventory.DestroyItem(buyersInventory.EquippedArmor.GetComponent<Item>());

                return true;
            case PaymentType.RandomWeapon:
                // Filters the gathered items to melee, ranged and special weapons and takes one at
                // random. RandomEquipment below also counts armour.
                var buyersWeapons = new List<Item>();
                buyersItem.ForEach(item =>
                {
                    if (item.itemType == ItemType.MeleeWeapon || item.itemType == ItemType.RangedWeapon || item.itemType == ItemType.SpecialWeapon)
                    {
                        buyersWeapons.Add(item);
                    }
                });

                if (buyersWeapons == null || buyersWeapons.Count <= 0)
                {
                    return false;
                }

                buyersInventory.DestroyItem(buyersWeapons[Random.Range(0, buyersWeapons.Count)]);

                return true;
            case PaymentType.RandomEquipment:
                var buyersEquipment = new List<Item>();
                buyersItem.ForEach(item =>
                {
                    if (item.itemType == ItemType.MeleeWeapon || item.itemType == ItemType.RangedWeapon || item.itemType == ItemType.SpecialWeapon || item.itemType == ItemType.Armor)
                    {
                        buyersEquipment.Add(item);
                    }
                });

                if (buyersEquipment == null || buyersEquipment.Count <= 0)
                {
                    return false;
                }

                buyersInventory.DestroyItem(buyersEquipment[Random.Range(0, buyersEquipment.Count)]);

                return true;
            case PaymentType.Relic:
                var buyersRelics = new List<Item>();
                buyersItem.ForEach(item =>
                {
                    if (item.itemType == ItemType.Relic)
                    {
                        buyersRelics.Add(item);
                    }
                });

                // Here itemPrice is a count of relics. A price of 2 needs at least 2 relics and
                // removes 2 chosen at random; a price of 0 always passes and removes nothing.
                if (buyersRelics == null || buyersRelics.Count < itemPrice)
                {
                    return false;
                }

                for(int i = 0; i < itemPrice; i++)
                {
                    // Each pass reshuffles with random sort keys, destroys the first entry, then
                    // drops entries that now compare equal to null. The rune and consumable cases
                    // below repeat this loop with their own item types.
                    buyersRelics = buyersRelics.OrderBy(item => Random.value).ToList();
                    buyersInventory.DestroyItem(buyersRelics[0]);
                    buyersRelics.RemoveAll(item => item == null);

                }

                return true;
            case PaymentType.RandomRune:
                // Counts both weapon and armour runes; the next two cases each narrow to one rune
                // type.
                var buyersRunes = new List<Item>();
                buyersItem.ForEach(item =>
                {
                    if (item.itemType == ItemType.WeaponRune || item.itemType == ItemType.ArmorRune)
                    {
                        buyersRunes.Add(item);
                    }
                });

                if (buyersRunes == null || buyersRunes.Count < itemPrice)
                {
                    return false;
                }

                for (int i = 0; i < itemPrice; i++)
                {
                    buyersRunes = buyersRunes.OrderBy(item => Random.value).ToList();
                    buyersInventory.DestroyItem(buyersRunes[0]);
                    buyersRunes.RemoveAll(item => item == null);

                }

                return true;
            case PaymentType.RandomWeaponRune:
                var buyersWeaponRunes = new List<Item>();
                buyersItem.ForEach(item =>
                {
                    if (item.itemType == ItemType.WeaponRune)
                    {
                        buyersWeaponRunes.Add(item);
                    }
                });

                if (buyersWeaponRunes == null || buyersWeaponRunes.Count < itemPrice)
                {
                    return false;
                }

                for (int i = 0; i < itemPrice; i++)
                {
                    buyersWeaponRunes = buyersWeaponRunes.OrderBy(item => Random.value).ToList();
                    buyersInventory.DestroyItem(buyersWeaponRunes[0]);
                    buyersWeaponRunes.RemoveAll(item => item == null);

                }

                return true;

            case PaymentType.RandomArmorRune:

                var buyersArmorRunes = new List<Item>();
                buyersItem.ForEach(item =>
                {
                    if (item.itemType == ItemType.ArmorRune)
                    {
                        buyersArmorRunes.Add(item);
                    }
                });

                if (buyersArmorRunes == null || buyersArmorRunes.Count < itemPrice)
                {
                    return false;
                }

                for (int i = 0; i < itemPrice; i++)
                {
                    buyersArmorRunes = buyersArmorRunes.OrderBy(item => Random.value).ToList();
                    buyersInventory.DestroyItem(buyersArmorRunes[0]);
                    buyersArmorRunes.RemoveAll(item => item == null);

                }

                return true;
            case PaymentType.RandomConsumable:
                var buyersConsumables = new List<Item>();
                buyersItem.ForEach(item =>
                {
                    if (item.itemType == ItemType.Consumable)
                    {
                        buyersConsumables.Add(item);
                    }
                });

                if (buyersConsumables == null || buyersConsumables.Count < itemPrice)
                {
                    return false;
                }

                for (int i = 0; i < itemPrice; i++)
                {
                    buyersConsumables = buyersConsumables.OrderBy(item => Random.value).ToList();
                    buyersInventory.DestroyItem(buyersConsumables[0]);
                    buyersConsumables.RemoveAll(item => item == null);

                }

                return true;
            // Any payment type without a case here, None included, can never be paid.
            default:
                return false;
        }
    }


    /// <summary>
    /// Picks uniformly from all enum values minus the forbidden ones, and a roll of None becomes
    /// Gold. If every value is forbidden, the current paymentType is kept, except that None still
    /// becomes Gold.
    /// </summary>
    private void SetPaymentType()
    {
        var availablePaymentTypes = ((PaymentType[])System.Enum.GetValues(typeof(PaymentType))).Cast<PaymentType>().ToList();
        if(forbiddenPaymentTypes != null && forbiddenPaymentTypes.Count > 0)
        {
            availablePaymentTypes = availablePaymentTypes.Except(forbiddenPaymentTypes).ToList();
        }

        if(availablePaymentTypes.Count > 0)
        {
            paymentType = availablePaymentTypes[Random.Range(0, availablePaymentTypes.Count)];
        }

        if(paymentType == PaymentType.None)
        {
            paymentType = PaymentType.Gold;
        }

    }

    /// <summary>
    /// Rolls within the range for the current payment type using the integer Random.Range, whose
    /// upper bound is exclusive. Min 10 and max 20 gives 10 to 19, and equal bounds give that
    /// value. Types that take whole items or reset the score cost 0.
    /// </summary>
    private void SetItemPrice()
    {
        switch (paymentType)
        {
            case PaymentType.None:
                itemPrice = 0;
                break;
            case PaymentType.Gold:
                itemPrice = Random.Range(minGoldPrice, maxGoldPrice);
                break;
            case PaymentType.BossCoin:
                itemPrice = Random.Range(minBossCoinPrice, maxBossCoinPrice);
                break;
            case PaymentType.Health:
                itemPrice = Random.Range(minHealthPrice, maxHealthPrice);
                break;
            case PaymentType.MaxHealth:
                itemPrice = Random.Range(minMaxHealthPrice, maxMaxHealthPrice);
                break;
            case PaymentType.MaxStamina:
                itemPrice = Random.Range(minMaxStaminaPrice, maxMaxStaminaPrice);
                break;
            case PaymentType.RandomItemFromInventory:
                itemPrice = 0;
                break;
            case PaymentType.ScoreReset:
                itemPrice = 0;
                break;
            case PaymentType.MeleeWeapon:
                itemPrice = 0;
                break;
            case PaymentType.RangedWeapon:
                itemPrice = 0;
                break;
            case PaymentType.SpecialWeapon:
                itemPrice = 0;
                break;
            case PaymentType.Armor:
                itemPrice = 0;
                break;
            case PaymentType.RandomWeapon:
                itemPrice = 0;
                break;
            case PaymentType.RandomEquipment:
                itemPrice = 0;
                break;
            case PaymentType.Relic:
                itemPrice = Random.Range(minRelicPrice, maxRelicPrice);
                break;
            case PaymentType.RandomRune:
                itemPrice = Random.Range(minRandomRunePrice, maxRandomRunePrice);
                break;
            case PaymentType.RandomWeaponRune:
                itemPrice = Random.Range(minRandomWeaponRunePrice, maxRandomWeaponRunePrice);
                break;
            case PaymentType.RandomArmorRune:
                itemPrice = Random.Range(minRandomArmorRunePrice, maxRandomArmorRunePrice);
                break;
            case PaymentType.RandomConsumable:
                itemPrice = Random.Range(minRandomConsumablePrice, maxRandomConsumablePrice);
                break;
        }
    }


    /// <summary>
    /// Overrides the chest preview to include the payment type and price. In a dungeon scene whose
    /// current room still has unfinished goals, it waits half a second first; otherwise it shows at
    /// once. The active scene's name must have an entry in gameStateBySceneName.
    /// </summary>
    public override IEnumerator ShowItemPreviewOnChestOpen()
    {
        if(Singleton<GameController>.Instance.config.gameStateBySceneName[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name] == GameState.Dungeon && Singleton<PlayerLocationController>.Instance.CurrentRoom != null && !Singleton<PlayerLocationController>.Instance.CurrentRoom.AreAllRoomGoalsComplete())
        {
            yield return new WaitForSeconds(0.5f);
        }

        // Nothing is shown when there is no interact system or no item left to sell.
        if (interactSystem != null && chestsItem != null)
        {
            Singleton<PlayerInteractionController>.Instance.HideInteractCloud();
            Singleton<ItemPreviewController>.Instance.ShowItemPreview(chestsItem, transform.position, paymentType, itemPrice);
        }
    }
}
