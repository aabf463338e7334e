/*
 * An armor item that scales incoming hit damage through two lists of runes, triggers rune effects,
 * wears down durability and can reflect damage onto a health system. Awake sets the item type,
 * replaces the base runes with clones parented under this armor, and reports durability to the HUD
 * when the owner is tagged Player. TakeAHit and ReflectDamage walk the base list first and then
 * the added list, and the two cost properties sum both lists on every read. Runes added through
 * AddRune count against armorRunesLimit. The cooldown flag is cleared and later restored by a
 * coroutine hosted on the PlayerController singleton.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Armor : Item
{
    [FoldoutGroup("Events")]
    public UnityEvent OnArmorHit;

    [BoxGroup("General")]
    public Character armorOwner;

    /// <summary>
    /// Caps only armorRunesSlots through AddRune; the inspector keeps it between 0 and 3, and runes
    /// in the base list do not count against it.
    /// </summary>
    [TabGroup("Armor Runes")]
    [MinValue(0)]
    [MaxValue(3)]
    public int armorRunesLimit;

    [BoxGroup("Cooldown")]
    public bool hasCooldown;

    [BoxGroup("General")]
    public bool isArmorActive = true;

    [BoxGroup("General")]
    public float m_staminaCost = 1;

    [BoxGroup("General")]
    public float m_healthCost = 1;

    /// <summary>
    /// Runes set in the inspector; at Awake each entry is replaced by a clone parented under this
    /// armor.
    /// </summary>
    [TabGroup("Armor Runes")]
    public List<ArmorRune> baseArmorRunesSlots = new List<ArmorRune>();

    [TabGroup("Armor Runes")]
    public List<ArmorRune> armorRunesSlots = new List<ArmorRune>();
    
    #region Cooldown Variables
    [BoxGroup("Cooldown")]
    [ShowIf("hasCooldown", true)]
    public float cooldown = 1;
    [BoxGroup("Cooldown")]
    [ShowIf("hasCooldown", true)]
    public bool cooldownReached = true;
    #endregion

    /// <summary>
    /// Recomputed on every read as the base cost plus the cost of each non-null rune in both lists,
    /// so a base of 1 with runes costing 2 and 0.5 gives 3.5.
    /// </summary>
    [BoxGroup("General")]
    public float StaminaCost
    {
        get
        {
            float totalStaminaCost = m_staminaCost;
            baseArmorRunesSlots.ForEach(rune =>
            {
                if (rune != null)
                {
                    totalStaminaCost += rune.staminaCost;
                }
            });
            armorRunesSlots.ForEach(rune =>
            {
                if (rune != null)
                {
                    totalStaminaCost += rune.staminaCost;
                }
            });

            return totalStaminaCost;
        }
    }

    /// <summary>
    /// Uses the same summation as StaminaCost, with m_healthCost and each rune's healthCost.
    /// </summary>
    [BoxGroup("General")]
    public float HealthCost
    {
        get
        {
            float totalHealthCost = m_healthCost;
            baseArmorRunesSlots.ForEach(rune =>
            {
                if (rune != null)
                {
                    totalHealthCost += rune.healthCost;
                }
            });
            armorRunesSlots.ForEach(rune =>
            {
                if (rune != null)
                {
                    totalHealthCost += rune.healthCost;
                }
            });

            return totalHealthCost;
        }
    }

    private void Awake()
    {
        InitData();
    }

    private void InitData()
    {
        itemType = ItemType.Armor;
        InitBaseRunes();
        // For a Player-tagged owner the HUD shows the current-to-max durability ratio when the
        // armor is breakable and a full value of 1 when it is not; other owners skip the HUD.
        if (breakable && armorOwner != null && armorOwner.CompareTag("Player"))
        {
            Singleton<HUDController>.Instance.UpdateItemDurabilitySlider(itemType, currentDurability / maxDurability);
        }
        if (!breakable && armorOwner != null && armorOwner.CompareTag("Player"))
        {
            Singleton<HUDController>.Instance.UpdateItemDurabilitySlider(itemType, 1);
        }
    }

    private void InitBaseRunes()
    {
        int baseArmorRunesSlotsCount = baseArmorRunesSlots.Count;
        // The count is read before the loop because the list changes inside it: each pass clones
        // the front entry, appends the clone and drops the front. With runes A and B the list goes
        // A,B then B,A' then A',B', so it ends in the original order.
        for (int i = 0; i < baseArmorRunesSlotsCount; i++)
        {
            ArmorRune armorRune = Instantiate(baseArmorRunesSlots[0]);
            armorRune.name = baseArmorRunesSlots[0].name;
            // Clones start inactive, sit under this armor at its local origin and are linked back
            // to it as their parent armor.
            armorRune.gameObject.SetActive(false);
            armorRune.gameObject.transform.SetParent(gameObject.transform);
            armorRune.transform.localPosition = Vector3.zero;
            armorRune.GetComponent<ArmorRune>().parentArmor = this;
            baseArmorRunesSlots.Add(armorRune);
            baseArmorRunesSlots.Remove(baseArmorRunesSlots[0]);
        }
    }

    /// <summary>
    /// Damage is rounded to a whole number and charged to durability. Each rune whose resistance
    /// type matches then multiplies it by its coefficient, and each rune applies its effect to the
    /// attacker while the damage is still above zero, so a rune that drops it to zero stops the
    /// effects of every rune after it. For example, 10.4 becomes 10, a matching rune with
    /// coefficient 0.5 leaves 5, and 5 is returned.
    /// </summary>
    public float TakeAHit(float damage, DamageType damageType, Character attacker = null)
    {
        damage = Mathf.RoundToInt(damage);
        HandleDurability(damage, armorOwner);
        baseArmorRunesSlots.ForEach(rune =>
        {
            if (rune.damageTypeResistance == damageType)
            {
                damage *= rune.resistanceKoeficient;
            }
            if (damage > 0)
            {
                rune.ApplyEffect(attacker);
            }
        });

        armorRunesSlots.ForEach(rune =>
        {
            if (rune.damageTypeResistance == damageType)
            {
                damage *= rune.resistanceKoeficient;
            }
            if (damage > 0)
            {
                rune.ApplyEffect(attacker);
            }
        });

        // Listeners are notified on every call, even when the returned damage is zero.
        OnArmorHit.Invoke();
        return Mathf.RoundToInt(damage);
    }

    // For armors with durabilities
    public void HandleDurability(float damage, Character itemOwner)
    {
        // Unbreakable armor and hits of zero or less leave durability untouched; otherwise the
        // base Item logic runs with armorOwner.
        if (!breakable || damage <= 0)
        {
            return;
        }
        base.HandleDurability(armorOwner);
    }

    /// <summary>
    /// Each rune that can reflect and has a non-empty table hits the target once per entry, using
    /// that entry's amount and damage type, reported as melee weapon damage with no attacker. A
    /// null target does nothing.
    /// </summary>
    public void ReflectDamage(HealthSystem targetHealthSystem)
    {
        if (targetHealthSystem == null) return;
        baseArmorRunesSlots.ForEach(armorRune =>
        {
            if (armorRune != null && armorRune.canReflectDamage && armorRune.damageReflectionByDamageType != null && armorRune.damageReflectionByDamageType.Count > 0)
            {
                foreach (var damageTypeToDamage in armorRune.damageReflectionByDamageType)
                {
                    targetHealthSystem.TakeDamage(damageTypeToDamage.Value, damageTypeToDamage.Key, null, ItemType.MeleeWeapon, false);
                }
            }
        });

        armorRunesSlots.ForEach(armorRune =>
        {
            if (armorRune != null && armorRune.canReflectDamage && armorRune.damageReflectionByDamageType != null && armorRune.damageReflectionByDamageType.Count > 0)
            {
                foreach (var damageTypeToDamage in armorRune.damageReflectionByDamageType)
                {
                    targetHealthSystem.TakeDamage(damageTypeToDamage.Value, damageTypeToDamage.Key, null, ItemType.MeleeWeapon, false);
                }
            }
        });
    }

    #region Cooldown Methods
    protected void StartCoolDown()
    {
        cooldownReached = false;
        // The coroutine runs on the PlayerController singleton rather than on this object, so it
        // keeps going for as long as that object stays active.
        Singleton<PlayerController>.Instance.StartCoroutine(StartCoolDownRoutine());
    }

    protected IEnumerator StartCoolDownRoutine()
    {
        float timeStarted = Time.time;
        // Time.time is scaled time, so a timeScale of 0 holds the cooldown open. The flag turns
        // true on the first frame at or past the start time plus cooldown.
        while (Time.time < timeStarted + cooldown)
        {
            yield return null;
        }
        cooldownReached = true;
    }

    /// <summary>
    /// The added rune is linked back to this armor; objects over the limit or without an ArmorRune
    /// are ignored with no message.
    /// </summary>
    public void AddRune(GameObject armorRuneGO)
    {
        //If there are not too many runes
        if (armorRunesSlots.Count < armorRunesLimit)
        {
            //Check if the drop is an armor rune
            if (armorRuneGO.GetComponent<ArmorRune>() == null)
            {
                //Not a rune
                return;
            }
            armorRunesSlots.Add(armorRuneGO.GetComponent<ArmorRune>());
            armorRuneGO.GetComponent<ArmorRune>().parentArmor = this;
        }
    }

    public void RemoveRune(GameObject armorRuneGO)
    {
        // Matches by reference to the given object's ArmorRune component.
        ArmorRune armorRuneCompToRemove = armorRunesSlots.Find(x => x == armorRuneGO.GetComponent<ArmorRune>());
        armorRunesSlots.Remove(armorRuneCompToRemove);
    }
    #endregion

    private void OnValidate()
    {
        ValidateRunes();
    }

    private void ValidateRunes()
    {
    }
}
