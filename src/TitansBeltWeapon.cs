/*
 * Keeps a ring of objects circling the weapon's owner. Equipping creates an orbit object that
 * follows the owner, and unequipping destroys it. Each use adds one object to the first empty
 * orbit slot, up to a cap of the base count plus one per rune of any kind.
 */
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

public class TitansBeltWeapon : Weapon
{
    [BoxGroup("Belt", true, false, 0)]
    [SerializeField]
    private GameObject orbitPrefab;

    private GameObject orbitGO;

    [BoxGroup("Belt", true, false, 0)]
    public GameObject circlingObjectPrefab;

    [BoxGroup("Belt", true, false, 0)]
    public int maxNumOfCirclingObjects;

    [BoxGroup("Belt", true, false, 0)]
    public int currentMaxNumOfCirclingObjects;

    [BoxGroup("Belt", true, false, 0)]
    private int currentNumOfCirclingObjects;

    public override void Awake()
    {
        base.Awake();
        // EquipBelt must run before any use, because UseSpecialWeapon reads orbitGO.
        OnEquip.AddListener(EquipBelt);
        OnUnequip.AddListener(OnUnequipBelt);
    }

    private void EquipBelt()
    {
        orbitGO = Instantiate(orbitPrefab);
        orbitGO.GetComponent<StayOnTarget>().target = weaponOwner.gameObject;
    }

    private void OnUnequipBelt()
    {
        Destroy(orbitGO);
    }

    public override void UseSpecialWeapon(float lastMoveX, float lastMoveY)
    {
        if ((hasCooldown && !cooldownReached) || weaponOwner == null || circlingObjectPrefab == null)
            return;

        if (weaponRunesSlots != null)
        {
            currentMaxNumOfCirclingObjects = maxNumOfCirclingObjects;

            weaponRunesSlots.ForEach((slot) => {

                // Any weapon rune counts, not just fire. For example, a base of 2 with one rune
                // allows 3 objects.
                if (slot.itemSlot.currentItem != null && slot.itemSlot.currentItem.itemType == ItemType.WeaponRune)
                {
                    currentMaxNumOfCirclingObjects++;
                }
            });
        }

        Orbit orbit = orbitGO.GetComponent<Orbit>();
        // Counts only non-null slots. Unity's equality check treats destroyed objects as null, so
        // those slots count as free.
        currentNumOfCirclingObjects = orbit.gameObjectsOnOrbit.Where(objOnOrb => objOnOrb != null).ToList().Count;

        // A full orbit returns before the cooldown starts and before durability is charged.
        if (currentNumOfCirclingObjects >= currentMaxNumOfCirclingObjects)
            return;

        if (hasCooldown)
            StartCoolDown();

        for (int i = 0; i < orbit.gameObjectsOnOrbit.Length; i++)
        {
            if (orbit.gameObjectsOnOrbit[i] == null)
            {
                GameObject obj = Instantiate(circlingObjectPrefab);
                orbit.gameObjectsOnOrbit[i] = obj;
                // Each new object follows the orbit point with the same index as its slot.
                obj.GetComponent<StayOnTarget>().target = orbit.orbitPointsOnOrbit[i];

                // Only one object is added per use.
                break;
            }
        }

        HandleDurability(weaponOwner);
    }
}
