/*
 * Manages a character's three weapon slots (melee, ranged, special), holding each equipped weapon
 * as a GameObject placed under that slot's parent object. On Start, a character tagged "Player"
 * receives each starting weapon through its inventory system, but only when the slot is empty, the
 * inventory exists and the player profile does not mark that slot's weapon as dropped. Any other
 * character has its starting weapons equipped directly as new copies. Each Equip method destroys
 * the slot's current object, parents and positions the new one and, for the player, updates the
 * matching HUD image. It then re-runs SetWeaponsOwner so every equipped weapon refers back to this
 * character.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AttackSystem : MonoBehaviour
{
    #region Unity_Events
    public UnityEvent OnAttackChargedEvent;
    public UnityEvent OnMeleeWeaponHitTargetEvent;
    public UnityEvent OnRangeWeaponHitTargetEvent;
    public UnityEvent OnSpecialWeaponHitTargetEvent;
    #endregion

    #region Variables
    [Required] public Character character;
    
    //Weapons
    private bool m_isAttackCharged = false;
    
    public Weapon startingMeleeWeapon = null;
    public GameObject equipedMeleeWeapon = null;
    public List<int> validTargetLayers = new List<int>();
    public GameObject meleeWeaponParent;

    public Weapon startingRangedWeapon = null;
    public GameObject equipedRangedWeapon = null;
    public GameObject rangedWeaponParent;

    public Weapon startingSpecialWeapon = null;
    public GameObject equipedSpecialWeapon = null;
    public GameObject specialWeaponParent;

    [Header("Bonuses and Penalties")] 
    public float chargedWeaponBonus = 5f;
    public float noStaminaPenaltyKoeficient = 0.1f;

    private float m_attackSpeed = 2f;
    #endregion

    #region Getters_and_Setters
    /// <summary>
    /// The setter fires OnAttackChargedEvent only on a false-to-true change, so setting true twice
    /// in a row fires it once. The event runs before the field is stored, so listeners that read
    /// IsAttackCharged during it still see false.
    /// </summary>
    public bool IsAttackCharged
    {
        get { return m_isAttackCharged; }
        set
        {
            if (value && !m_isAttackCharged && OnAttackChargedEvent != null)
            {
                OnAttackChargedEvent.Invoke();
            }

            m_isAttackCharged = value;
        }
    }

    public float AttackSpeed
    {
        get { return m_attackSpeed; }

        set { m_attackSpeed = value; }
    }
    #endregion

    private void Awake()
    {
        // Runs before any Start, so weapons already assigned in the inspector get their owner
        // early. For non-player characters, each later call invokes OnEquip again on every
        // equipped weapon.
        SetWeaponsOwner();
    }

    private void Start()
    {
        // The tag chooses the route: the player goes through the inventory, other characters equip
        // directly.
        if (character.CompareTag("Player"))
        {
            PlayerLoadStartingWeapons();
        }
        else
        {
            AgentLoadStartingWeapons();
        }
    }

    private void PlayerLoadStartingWeapons()
    {
        if (equipedMeleeWeapon == null && startingMeleeWeapon != null && character.inventorySystem != null &&
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.meleeWeaponDropped == false)
        {
            // Here the weapon is handed to the inventory rather than equipped by this method, so
            // equipedMeleeWeapon may still be null when this method returns.
            character.inventorySystem.AddItem(startingMeleeWeapon.GetComponent<Item>(), -1, false, ItemSource.Pickup);
        }

        if (equipedRangedWeapon == null && startingRangedWeapon != null && character.inventorySystem != null && Singleton<PlayerProfileController>.Instance.currentPlayerProfile.rangeWeaponDropped == false)
        {
            character.inventorySystem.AddItem(startingRangedWeapon.GetComponent<Item>(), -1, false, ItemSource.Pickup);
        }

        if (equipedSpecialWeapon == null && startingSpecialWeapon != null && character.inventorySystem != null && Singleton<PlayerProfileController>.Instance.currentPlayerProfile.specialWeaponDropped == false)
        {
            character.inventorySystem.AddItem(startingSpecialWeapon.GetComponent<Item>(), -1, false, ItemSource.Pickup);
        }
        
        // Sets owners on whatever slots are filled by now.
        SetWeaponsOwner();
    }
    private void AgentLoadStartingWeapons()
    {
        if (equipedMeleeWeapon == null && startingMeleeWeapon != null)
        {
            // Passing true makes the Equip method clone the starting weapon rather than move the
            // referenced object itself under this character.
            EquipMeleeWeapon(startingMeleeWeapon.GetComponent<Weapon>(), true);
        }

        if (equipedRangedWeapon == null && startingRangedWeapon != null)
        {
            EquipRangedWeapon(startingRangedWeapon.GetComponent<Weapon>(), true);
        }

        if (equipedSpecialWeapon == null && startingSpecialWeapon != null)
        {
            EquipSpecialWeapon(startingSpecialWeapon.GetComponent<Weapon>(), true);
        }
        
        SetWeaponsOwner();
    }

    /// <summary>
    /// With the flag false, the passed object itself is moved under meleeWeaponParent and stored.
    /// With it true, a clone is stored and takes the source's name, without the "(Clone)" suffix
    /// Instantiate adds. Destroy on the old weapon takes effect at the end of the frame. The method
    /// returns the object now stored in the slot.
    /// </summary>
    public GameObject EquipMeleeWeapon(Weapon newWeapon, bool intantiateNewWeapon = false)
    {
        //Unequip current weapon if equiped
        if (equipedMeleeWeapon != null)
        {
            Destroy(equipedMeleeWeapon);
        }

        if (intantiateNewWeapon)
        {
            equipedMeleeWeapon = Instantiate(newWeapon.gameObject);
            equipedMeleeWeapon.name = newWeapon.name;
        }
        else
        {
            equipedMeleeWeapon = newWeapon.gameObject;
        }

        equipedMeleeWeapon.SetActive(true);
        equipedMeleeWeapon.transform.SetParent(meleeWeaponParent.transform);
        equipedMeleeWeapon.transform.localPosition = Vector3.zero;
        // Melee aligns the weapon with this object's parent rotation, so this component needs a
        // parent transform. The ranged and special slots leave rotation as it is.
        equipedMeleeWeapon.transform.rotation = transform.parent.rotation; 

        // The HUD shows the sprite from newWeapon, the source, not from a clone. That source needs
        // a SpriteRenderer.
        if (character.gameObject.tag == "Player")
        {
            Singleton<HUDController>.Instance.meleeWeaponHUDImage.enabled = true;
            Singleton<HUDController>.Instance.meleeWeaponHUDImage.sprite = newWeapon.GetComponent<SpriteRenderer>().sprite;
            Singleton<HUDController>.Instance.meleeWeaponHUDImage.SetNativeSize();
        }
        
        SetWeaponsOwner();
        return equipedMeleeWeapon;
    }

    public GameObject EquipRangedWeapon(Weapon newWeapon, bool instantiateNewWeapon = false)
    {
        //Unequip current weapon if equiped
        if (equipedRangedWeapon != null)
        {
            Destroy(equipedRangedWeapon);
        }

        if (instantiateNewWeapon)
        {
            equipedRangedWeapon = Instantiate(newWeapon.gameObject);
            equipedRangedWeapon.name = newWeapon.name;
        }
        else
        {
            equipedRangedWeapon = newWeapon.gameObject;
        }

        equipedRangedWeapon.SetActive(true);
        equipedRangedWeapon.transform.SetParent(rangedWeaponParent.transform);
        // The world position is set and then the local one, so the weapon ends at its parent's
        // origin. Only the local value has lasting effect.
        equipedRangedWeapon.transform.position = Vector3.zero;
        equipedRangedWeapon.transform.localPosition = Vector3.zero;
        
        if (character.gameObject.tag == "Player")
        {
            Singleton<HUDController>.Instance.rangedWeaponHUDImage.enabled = true;
            Singleton<HUDController>.Instance.rangedWeaponHUDImage.sprite = newWeapon.GetComponent<SpriteRenderer>().sprite;
            Singleton<HUDController>.Instance.rangedWeaponHUDImage.SetNativeSize();
        }
        
        SetWeaponsOwner();
        return equipedRangedWeapon;
        
    }

    public GameObject EquipSpecialWeapon(Weapon newWeapon, bool instantiateNewWeapon = false)
    {
        //Unequip current weapon if equiped
        if (equipedSpecialWeapon != null)
        {
            Destroy(equipedSpecialWeapon);
        }

        if (instantiateNewWeapon)
        {
            equipedSpecialWeapon = Instantiate(newWeapon.gameObject);
            // The name is taken from the GameObject, which gives the same string as newWeapon.name
            // in the other two slots.
            equipedSpecialWeapon.name = newWeapon.gameObject.name;
        }
        else
        {
            equipedSpecialWeapon = newWeapon.gameObject;
        }

        equipedSpecialWeapon.SetActive(true);
        equipedSpecialWeapon.transform.SetParent(specialWeaponParent.transform);
        equipedSpecialWeapon.transform.position = Vector3.zero;
        equipedSpecialWeapon.transform.localPosition = Vector3.zero;
        
        if (character.gameObject.tag == "Player")
        {
            Singleton<HUDController>.Instance.specialWeaponHUDImage.enabled = true;
            Singleton<HUDController>.Instance.specialWeaponHUDImage.sprite = newWeapon.GetComponent<SpriteRenderer>().sprite;
            Singleton<HUDController>.Instance.specialWeaponHUDImage.SetNativeSize();
        }
        
        SetWeaponsOwner();
        return equipedSpecialWeapon;
    }

    /// <summary>
    /// Each equipped object is expected to carry a Weapon component. Only non-player characters get
    /// OnEquip invoked here.
    /// </summary>
    private void SetWeaponsOwner()
    {
        if (equipedMeleeWeapon != null)
        {
            Weapon weapon = equipedMeleeWeapon.GetComponent<Weapon>();
            weapon.weaponOwner = character;
            if (!character.CompareTag("Player"))
            {
                weapon.OnEquip.Invoke();
            }
        }

        if (equipedRangedWeapon != null)
        {
            Weapon weapon = equipedRangedWeapon.GetComponent<Weapon>();
            weapon.weaponOwner = character;
            if (!character.CompareTag("Player"))
            {
                weapon.OnEquip.Invoke();
            }
        }

        if (equipedSpecialWeapon != null)
        {
            Weapon weapon = equipedSpecialWeapon.GetComponent<Weapon>();
            weapon.weaponOwner = character;
            if (!character.CompareTag("Player"))
            {
                weapon.OnEquip.Invoke();
            }

        }

    }

    /// <summary>
    /// Scales the attack speed by multiplication, so repeated calls compound. Starting from 2, a
    /// factor of 0.5 gives 1, and applying it again gives 0.5.
    /// </summary>
    private void ModifyAttackSpeed(float koeficient)
    {
        m_attackSpeed *= koeficient;
    }

    private void OnDestroy()
    {
        // Stops any coroutines this behaviour started, so none of them keep running after it is
        // gone.
        StopAllCoroutines();
    }
}
