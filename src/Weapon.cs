/*
 * Models a weapon, or a projectile fired by one, that deals damage through its runes when its
 * trigger collider touches a character on a valid layer. Runes in the base and equipped lists add
 * their costs and projectile speed to the weapon's own values, and each rune's Attack call
 * supplies the damage, life steal and self-damage of a hit. InitData runs on the OnEquip event and
 * sets up target layers, cloned base runes and a shared projectile pool, in that order. Firing
 * takes a projectile from the pool and copies the firing weapon's owner, layers and rune lists
 * onto it. A cooldown coroutine and a short hit list limit how often damage can be dealt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Extends Item, whose itemType, durability fields and sprite and collider references decide the
/// melee, ranged or special paths below.
/// </summary>
[Serializable]
public class Weapon : Item
{


    // General Info
    [BoxGroup("General", centerLabel: true)] public bool dealDamageOnTrigger = true;
    /// <summary>
    /// Read at the start of DealDamage and OnTriggerEnter2D; when false, touches and direct calls
    /// deal no damage.
    /// </summary>
    [BoxGroup("General", centerLabel: true)] public bool isWeaponActive = true;
    /// <summary>
    /// Set in GetReferences and cleared to zero velocity in OnDisable, so a pooled projectile does
    /// not keep moving when it is reused.
    /// </summary>
    [BoxGroup("General", centerLabel: true)] private Rigidbody2D myRigidBody2D;
    [BoxGroup("General", centerLabel: true)] public AudioClip attackSound;
    [BoxGroup("General", centerLabel: true)] public Character weaponOwner;
    /// <summary>
    /// Forced to true for ranged weapons in InitData; it gates pool creation and the syncing of
    /// runes onto pooled projectiles.
    /// </summary>
    [BoxGroup("General", centerLabel: true)] public bool poolableProjectiles;
    /// <summary>
    /// Base stamina cost before runes are added; StaminaCost sums this with every rune's cost.
    /// </summary>
    [BoxGroup("General", centerLabel: true)] [HideInInspector] private float m_staminaCost = 0;
    [BoxGroup("General", centerLabel: true)] [HideInInspector] private float m_healthCost = 0;
    /// <summary>
    /// Layers this weapon may damage; SetTargetLayers replaces the list with the owner's attack
    /// system list when one exists.
    /// </summary>
    public List<int> validTargetLayers = new List<int>() { 9, 19, 20 };

    // Weapon Runes
    [TabGroup("Weapon Runes")] public int weaponRunesLimit;
    /// <summary>
    /// Not read in this class apart from being copied to pooled projectiles.
    /// </summary>
    [TabGroup("Weapon Runes")] public float runePowerAbsorption = 1f;
    /// <summary>
    /// Runes built into the weapon; InitBaseWeaponRunes replaces each entry with a child clone, and
    /// in a charged attack these runes attack a second time.
    /// </summary>
    [TabGroup("Weapon Runes")] public List<WeaponRune> baseWeaponRunesSlots = new List<WeaponRune>();
    /// <summary>
    /// Runes the user slots in, capped by weaponRunesLimit in AddRune; pooled projectiles share
    /// this same list instance.
    /// </summary>
    [TabGroup("Weapon Runes")] public List<WeaponRune> weaponRunesSlots = new List<WeaponRune>();

    /// <summary>
    /// Characters hit within the last 0.2 seconds; OnTriggerEnter2D skips them so one overlap
    /// cannot damage the same target twice.
    /// </summary>
    public List<Character> hitCharacters = new List<Character>();

    // Projectile Handling
    [BoxGroup("Projectile", centerLabel: true)] public GameObject projectileGameObject;
    /// <summary>
    /// When true, 135 degrees is taken off the aim angle so a sprite drawn pointing diagonally
    /// faces the direction of travel.
    /// </summary>
    [BoxGroup("Projectile", centerLabel: true)] public bool isProjectileSpriteDrawedDiagonaly = true;
    /// <summary>
    /// Pool key, built in CreateProjectilePoolIfNeeded as the owner's characterName and itemName
    /// joined by a space.
    /// </summary>
    [ShowIf("IsRangedWeapon")] [BoxGroup("Projectile", centerLabel: true)] [HideInInspector] public string projectilePoolIdentifier;
    private int pooledProjectiles = 0;
    /// <summary>
    /// Base projectile speed; ProjectileSpeed adds every rune's projectileSpeed to it.
    /// </summary>
    [ShowIf("IsRangedWeapon")] [BoxGroup("Projectile", centerLabel: true)] [SerializeField] private float m_projectileSpeed = 0;
    [ShowIf("IsRangedWeapon")] [BoxGroup("Projectile", centerLabel: true)] [SerializeField] private float m_projectileRange = 0;
    /// <summary>
    /// Enables the FollowTarget coroutine on fired projectiles; FollowTarget also reads this flag
    /// from the firing weapon.
    /// </summary>
    [ShowIf("IsRangedWeapon")] [BoxGroup("Projectile", centerLabel: true)] public bool hasHomingEffect;
    [ShowIf("IsRangedWeapon")] [BoxGroup("Projectile", centerLabel: true)] public HomingEffect homingEffect;
    /// <summary>
    /// The projectile's sensor; UseRangedWeapon gives it the firing weapon's target layers.
    /// </summary>
    [BoxGroup("Projectile", centerLabel: true)] public PerceptionSensor utilityProjectileSensor;

    // Condition To Use Handling
    [BoxGroup("ConditionsToUse", centerLabel: true)] public bool hasCooldown;
    /// <summary>
    /// When true, IsWeaponReadyToUse also requires the owner's current stamina to be at least
    /// StaminaCost.
    /// </summary>
    [BoxGroup("ConditionsToUse", centerLabel: true)] public bool hasToHaveEnoughStamina = true;

    // CoolDown Handling
    [ShowIf("hasCooldown")] [BoxGroup("Cooldown", centerLabel: true)] public float cooldown = 1f;
    /// <summary>
    /// Cleared by StartCoolDown and set again when StartCoolDownRoutine finishes; firing and
    /// IsWeaponReadyToUse check it.
    /// </summary>
    [ShowIf("hasCooldown")] [BoxGroup("Cooldown", centerLabel: true)] public bool cooldownReached = true;
    /// <summary>
    /// When true, the collider is disabled for the length of the cooldown and enabled again at its
    /// end.
    /// </summary>
    [ShowIf("hasCooldown")] [BoxGroup("Cooldown", centerLabel: true)] public bool reenableColliderOnCooldown;

    // Destroy    
    [BoxGroup("Destroy On", centerLabel: true)] public bool destroyOnCollision;

    // How many enemies this weapon has killed
    public int currentKills = 0;

    // Private  
    private List<bool> conditionsToUse = new List<bool>();
    /// <summary>
    /// Holds the floating text object most recently shown by ShowDamageText or ShowLifeStealText.
    /// </summary>
    private GameObject floatingTextGO;

    // Useful Links
    [FoldoutGroup("Events")] public UnityEvent OnCooldownStarted;
    [FoldoutGroup("Events")] public UnityEvent OnCooldownReached;  // Raised when the weapon cooldown is reached
    /// <summary>
    /// Awake subscribes InitData to this event, so data setup runs on each equip rather than on
    /// Awake.
    /// </summary>
    [HideInInspector] public UnityEvent OnEquip;
    [HideInInspector] public UnityEvent OnUnequip;
    [HideInInspector] public UnityEvent OnRuneAdded;
    [HideInInspector] public UnityEvent OnRuneRemoved;

    /// <summary>
    /// Scales the attack system's chargedWeaponBonus into knockback power; a bonus of 2 adds 100.
    /// </summary>
    public const int KNOCKBACK_MULTIPLIER = 50;

    /// <summary>
    /// Recomputed on each read by summing the base value with both rune lists, so rune changes show
    /// up at once.
    /// </summary>
    public float StaminaCost => GetStaminaCost();
    public float HealthCost => GetHealthCost();

    /// <summary>
    /// Unlike speed, range takes no rune bonuses; GetProjectileRange returns the serialized value
    /// as it stands.
    /// </summary>
    [ShowIf("IsRangedWeapon")] [BoxGroup("Projectile", centerLabel: true)]
    public float ProjectileSpeed => GetProjectileSpeed();

    [ShowIf("IsRangedWeapon")] [BoxGroup("Projectile", centerLabel: true)]
    public float ProjectileRange => GetProjectileRange();

    // General


    #region GETTERS AND SETTERS
    private float GetStaminaCost()
    {
        // Adds the base runes, then the equipped runes, to the weapon's own cost; a cost of 5 with
        // runes costing 2 and 3 gives 10.
        float totalStaminaCost = m_staminaCost;

        // Add Weapon Runes - Base Weapon (Combination of Symbiosis and First Grid Slot Symbiosis)
        baseWeaponRunesSlots.ForEach(delegate (WeaponRune rune)
        {
            totalStaminaCost += rune.staminaCost;
        });

        // Add Weapon Runes - User Equiped Runes
        weaponRunesSlots.ForEach(delegate (WeaponRune rune)
        {
            totalStaminaCost += rune.staminaCost;
        });

        return totalStaminaCost;
    }
    private float GetHealthCost()
    {
        // Same summing as GetStaminaCost, using each rune's healthCost.
        float totalHealthCostCost = m_healthCost;

        // Add Weapon Runes - Base Weapon (Combination of Symbiosis and First Grid Slot Symbiosis)
        baseWeaponRunesSlots.ForEach(delegate (WeaponRune rune)
        {
            totalHealthCostCost += rune.healthCost;
        });

        // Add Weapon Runes - User Equiped Runes
        weaponRunesSlots.ForEach(delegate (WeaponRune rune)
        {
            totalHealthCostCost += rune.healthCost;
        });

        return totalHealthCostCost;
    }
    private float GetProjectileSpeed()
    {
        // Same summing for speed; a base of 8 with one rune of +2 gives a projectile speed of 10.
        float totalSpeed = m_projectileSpeed;

        // Add Weapon Runes - Base Weapon (Combination of Symbiosis and First Grid Slot Symbiosis)
        baseWeaponRunesSlots.ForEach(delegate (WeaponRune rune)
        {
            totalSpeed += rune.projectileSpeed;
        });

        // Add Weapon Runes - User Equiped Runes
        weaponRunesSlots.ForEach(delegate (WeaponRune rune)
        {
            totalSpeed += rune.projectileSpeed;
        });

        return totalSpeed;
    }
    private float GetProjectileRange()
    {
        // This is the final range
        return m_projectileRange;
    }
    #endregion

    // MonoBehaviour
    #region MONOBEHAVIOUR

    public virtual void Awake()
    {
        // References are taken before InitData can run, since InitData waits for OnEquip rather
        // than running here.
        GetReferences();
        OnEquip.AddListener(InitData);
    }

    public virtual void Start()
    {

    }

    public virtual void GetReferences()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        myCollider2D = GetComponent<Collider2D>();
        myRigidBody2D = GetComponent<Rigidbody2D>();
    }

    public void InitData()
    {
        // Make it poolable if it's a projectile
        if (itemType == ItemType.RangedWeapon) poolableProjectiles = true;
        // Order matters: layers and base rune clones must be ready before the pool is made,
        // because UpdatePoolProjectiles copies both onto each pooled projectile.
        SetTargetLayers();
        InitBaseWeaponRunes();
        CreateProjectilePoolIfNeeded();
        SubscribeToEvents();

        if (weaponOwner != null && weaponOwner.CompareTag("Player"))
        {
            if (breakable)
            {
                // Only a player-owned weapon updates the HUD; a breakable weapon shows its
                // remaining durability fraction and any other weapon shows a full bar.
                Singleton<HUDController>.Instance.UpdateItemDurabilitySlider(itemType, currentDurability/maxDurability);
            }
            else
            {
                Singleton<HUDController>.Instance.UpdateItemDurabilitySlider(itemType, 1);
            }
        }
    }

    public virtual void SubscribeToEvents()
    {
        // Returns early for weapons not owned by the player; no subscriptions follow for any
        // owner.
        if (weaponOwner == null || !weaponOwner.gameObject.CompareTag("Player")) return;
    }
    private void UnsubscribeFromEvents()
    {

    }

    /// <summary>
    /// Adds run experience for a player-owned weapon when the victim has a ScoreChanger.
    /// </summary>
    public virtual void OnVictimKilled(GameObject victim)
    {
        if (weaponOwner == null || !weaponOwner.CompareTag("Player")) return;

        if (victim.GetComponent<ScoreChanger>() != null)
        {
            int experienceWorthAmount = victim.GetComponent<ScoreChanger>().experienceWorth;
            var victimFitness = victim.GetComponent<EnemyFitness>();
            if (victimFitness != null && victimFitness.enemyBuffs != null && victimFitness.enemyBuffs.Count > 0)
            {
                // Each buff on the victim adds one more multiple of its worth; a worth of 10 with
                // 2 buffs gives 30.
                experienceWorthAmount = experienceWorthAmount * (victimFitness.enemyBuffs.Count + 1);
            }
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runExperience += experienceWorthAmount;
        }
    }
    #endregion

    private void SetTargetLayers()
    {
        if (weaponOwner != null && weaponOwner.attackSystem != null && weaponOwner.attackSystem.validTargetLayers != null)
        {
            // Assigns the owner's list itself, so later changes to the owner's layers are seen by
            // this weapon and by projectiles that receive it.
            validTargetLayers = weaponOwner.attackSystem.validTargetLayers;
        }
    }

    // Weapon Runes
    #region RUNES
    public void InitBaseWeaponRunes()
    {
        // Init weapon Runes on the parent object
        int runesCount = baseWeaponRunesSlots.Count;
        // Each pass clones the entry at index 0, appends the clone and removes index 0, so after
        // runesCount passes every original has been replaced by its clone in the same order; with
        // runes A and B the list becomes clone A, clone B.
        for (int i = 0; i < runesCount; i++)
        {
            // Instantiate the weapon
            WeaponRune newRune = Instantiate(baseWeaponRunesSlots[0]);
            newRune.name = baseWeaponRunesSlots[0].name;
            // Clones are kept inactive and parented to the weapon at its origin, so they carry
            // rune data without acting in the scene.
            newRune.gameObject.SetActive(false);
            newRune.gameObject.transform.SetParent(gameObject.transform);
            newRune.transform.localPosition = Vector3.zero;
            newRune.GetComponent<WeaponRune>().parentWeapon = this;

            baseWeaponRunesSlots.Add(newRune);
            // Remove the base weapon from the list
            baseWeaponRunesSlots.Remove(baseWeaponRunesSlots[0]);
        }
    }
    /// <summary>
    /// Creates an inactive child clone of each equipped rune, with parentWeapon set to this weapon.
    /// </summary>
    public void InitRunes()
    {
        // Init weapon Runes on the parent object
        int runesCount = weaponRunesSlots.Count;
        List<WeaponRune> tempRunes = new List<WeaponRune>();
        for (int i = 0; i < runesCount; i++)
        {
            // Instantiate the weapon
            WeaponRune newRune = Instantiate(weaponRunesSlots[i]);
            newRune.name = weaponRunesSlots[i].name;
            newRune.gameObject.SetActive(false);
            newRune.gameObject.transform.SetParent(gameObject.transform);
            newRune.transform.localPosition = Vector3.zero;
            newRune.GetComponent<WeaponRune>().parentWeapon = this;
            tempRunes.Add(weaponRunesSlots[i]);
            Debug.Log(newRune.name);
        }
        weaponRunesSlots = tempRunes;
    }
    #endregion

    // Projectile
    #region PROJECTILE
    private void CreateProjectile()
    {
        if (projectileGameObject != null)
        {
            projectileGameObject = Instantiate(projectileGameObject);
        }
    }
    private void CreateProjectilePoolIfNeeded()
    {
        if (!poolableProjectiles) return;
        if (projectileGameObject == null) return;
        if (weaponOwner == null) return;

        // With an owner named Archer and an item named Bow the key is "Archer Bow", so weapons
        // whose owner and item names match share one pool.
        projectilePoolIdentifier = weaponOwner.characterName + " " + itemName;

        // An existing pool is reused as it is; UpdatePoolProjectiles is not run for it here.
        if (Singleton<PoolController>.Instance.pools.ContainsKey(projectilePoolIdentifier)) return;

        Singleton<PoolController>.Instance.CreatePool(projectileGameObject, projectilePoolIdentifier);
        UpdatePoolProjectiles();
    }
    public void UpdatePoolProjectiles()
    {
        // Copies owner, layers and settings onto every pooled projectile; the rune lists are
        // assigned by reference, so rune changes made later on this weapon reach them as well.
        Singleton<PoolController>.Instance.GetAllFromPool(projectileGameObject, projectilePoolIdentifier).ForEach(delegate (GameObject poolProjectile)
        {
            Weapon poolProjectileWeapon = poolProjectile.GetComponent<Weapon>();
            poolProjectileWeapon.weaponOwner = weaponOwner;
            poolProjectileWeapon.validTargetLayers = validTargetLayers;
            poolProjectileWeapon.destroyOnCollision = destroyOnCollision;
            poolProjectileWeapon.runePowerAbsorption = runePowerAbsorption;
            poolProjectileWeapon.weaponRunesLimit = weaponRunesLimit;
            poolProjectileWeapon.baseWeaponRunesSlots = baseWeaponRunesSlots;
            poolProjectileWeapon.weaponRunesSlots = weaponRunesSlots;
        });
    }
    /// <summary>
    /// Single-projectile form of UpdatePoolProjectiles, used just after a projectile is taken from
    /// the pool so it carries the current owner and runes.
    /// </summary>
    public void UpdatePoolProjectile(Weapon projectileWeapon)
    {
        projectileWeapon.weaponOwner = weaponOwner;
        projectileWeapon.validTargetLayers = validTargetLayers;
        projectileWeapon.destroyOnCollision = destroyOnCollision;
        projectileWeapon.runePowerAbsorption = runePowerAbsorption;
        projectileWeapon.weaponRunesLimit = weaponRunesLimit;
        projectileWeapon.baseWeaponRunesSlots = baseWeaponRunesSlots;
        projectileWeapon.weaponRunesSlots = weaponRunesSlots;
    }
    #endregion

    // Use Handling 
    #region USAGE
    public virtual void DealDamage(Character targetCharacter)
    {
        // Applies a hit through DealInstantDamage only when the target's layer is valid and it has
        // a health system, then starts the cooldown if the weapon has one.
        if (!isWeaponActive) return;

        HealthSystem healthSystem = null;

        if (targetCharacter != null)
        {
            healthSystem = targetCharacter.healthSystem;
        }

        if (validTargetLayers.Contains(targetCharacter.gameObject.layer) && healthSystem != null)
        {
            if (healthSystem != null)
            {
                DealInstantDamage(targetCharacter);
                if (hasCooldown) StartCoolDown();

            }

            // Deactivating, rather than destroying, returns a pooled projectile for reuse;
            // OnDisable then stops its coroutines.
            if (destroyOnCollision)
            {
                gameObject.SetActive(false);
            }
        }


        // Runs whether or not the hit landed, so a charged attack is spent on any touch that
        // reaches this point.
        ClearCharge();
    }
    private void TriggerHitEventsOnAttackSystem()
    {
        // Raises the owner's hit event that matches this weapon's item type; other item types
        // raise nothing.
        if (weaponOwner != null && weaponOwner.attackSystem != null)
        {
            switch (itemType)
            {
                case ItemType.MeleeWeapon:
                    weaponOwner.attackSystem.OnMeleeWeaponHitTargetEvent.Invoke();
                    break;
                case ItemType.RangedWeapon:
                    weaponOwner.attackSystem.OnRangeWeaponHitTargetEvent.Invoke();
                    break;
                case ItemType.SpecialWeapon:
                    weaponOwner.attackSystem.OnSpecialWeaponHitTargetEvent.Invoke();
                    break;
            }
        }
    }

    /// <summary>
    /// Applies one hit: the runes supply damage and life steal, then knockback, hit events, life
    /// steal on a kill, immortality, sounds and charged-attack effects follow in that order.
    /// </summary>
    public void DealInstantDamage(Character targetCharacter)
    {
        // Exit if the target is null or inmortal or doesnt have an healthsystem
        if (targetCharacter == null || targetCharacter.healthSystem == null || targetCharacter.healthSystem.isImmortal) return;

        // The three totals are built only from the runes; the weapon itself adds no damage beyond
        // them.
        float lifeToSteal = 0;
        float damageToSelf = 0;
        float totalDamageDealt = 0;

        if (weaponOwner != null)
        {
            // Records the owner as the last attacker before any rune attacks run.
            targetCharacter.healthSystem.lastAttacker = weaponOwner.gameObject;
        }

        // Add Weapon Runes - Base Weapon (Combination of Symbiosis and First Grid Slot Symbiosis)
        baseWeaponRunesSlots.ForEach(delegate (WeaponRune rune)
        {
            // Every LifeSteal rune adds its effect power to the amount healed if this hit kills
            // the target.
            if (rune.effectType == RuneEffect.LifeSteal)
            {
                lifeToSteal += rune.runeEffectPower;
            }

            // Damage comes from each rune's Attack return value; self-damage adds only positive
            // health costs.
            totalDamageDealt += rune.Attack(targetCharacter);
            if (rune.healthCost > 0) damageToSelf += rune.healthCost;
        });

        // Add Weapon Runes - User Equiped Runes
        weaponRunesSlots.ForEach(delegate (WeaponRune rune)
        {
            if (rune.effectType == RuneEffect.LifeSteal)
            {
                lifeToSteal += rune.runeEffectPower;
            }

            totalDamageDealt += rune.Attack(targetCharacter);
            if (rune.healthCost > 0) damageToSelf += rune.healthCost;
        });

        // Check Charged attack
        if (weaponOwner != null && weaponOwner.attackSystem != null && weaponOwner.attackSystem.IsAttackCharged)
        {
            // Add Weapon Runes - Base Weapon (Combination of Symbiosis and First Grid Slot Symbiosis)
            baseWeaponRunesSlots.ForEach(delegate (WeaponRune rune)
            {
                // In a charged attack the base runes attack a second time, doubling their damage
                // and life steal; equipped runes and self-damage are not repeated.
                if (rune.effectType == RuneEffect.LifeSteal)
                {
                    lifeToSteal += rune.runeEffectPower;
                }

                totalDamageDealt += rune.Attack(targetCharacter);
            });
        }

        // Show Damage Text base on the amount attack by our weapons
        if (totalDamageDealt > 0)
        {
            // The number is shown only when damage is positive; a player target uses the player
            // damage color and any other target uses the normal damage color.
            if (targetCharacter.gameObject.CompareTag("Player"))
            {
                HealthSystem.ShowHealthText(totalDamageDealt, targetCharacter.gameObject, Singleton<GameController>.Instance.config.playerDamageColor, Vector3.zero);
            }
            else
            {
                HealthSystem.ShowHealthText(totalDamageDealt, targetCharacter.gameObject, Singleton<GameController>.Instance.config.normalDamageColor, Vector3.zero);
            }
        }

        // Apply knockback
        if (targetCharacter.movementSystem != null)
        {
            // Despite its name, this holds the weapon's world position, which is used as the
            // knockback origin for ranged hits.
            Vector3 weaponDirection = gameObject.transform.position;
            Vector3 knockbackDirectionToApply = Vector3.zero;

            // Melee hits push away from the owner and ranged hits push away from the projectile;
            // without an owner, or for other item types, the direction stays zero.
            if (itemType == ItemType.MeleeWeapon && weaponOwner != null)
            {
                Vector3 direction = targetCharacter.transform.position - weaponOwner.transform.position;
                knockbackDirectionToApply = direction.normalized;
            }
            else if (itemType == ItemType.RangedWeapon && weaponOwner != null)
            {
                knockbackDirectionToApply = (targetCharacter.transform.position - weaponDirection).normalized;
            }

            // The hit time is recorded together with the direction; knockback runs only when the
            // target allows it and has positive power.
            targetCharacter.movementSystem.knockDirection = knockbackDirectionToApply;
            targetCharacter.movementSystem.knockedBackTime = Time.time;

            // Adjust knockback for charged attacks
            if (weaponOwner != null && weaponOwner.attackSystem != null && weaponOwner.attackSystem.IsAttackCharged)
            {
                // Adds to the target's stored knockback power rather than replacing it.
                targetCharacter.movementSystem.knockbackPower += weaponOwner.attackSystem.chargedWeaponBonus * KNOCKBACK_MULTIPLIER;
            }

            // Apply the knockback below the speed limit
            if (targetCharacter.movementSystem.canGetKnockedback && targetCharacter.movementSystem.knockbackPower > 0)
            {
                targetCharacter.movementSystem.isUnderKnockbackEffect = true;
                targetCharacter.movementSystem.HandleKnockback();
            }
        }

        // Hit events fire after knockback and before the kill check, for every hit that gets past
        // the immortality check at the top.
        TriggerHitEventsOnAttackSystem();

        // Add Lifesteal to the parents weapon
        if (targetCharacter.gameObject.layer != 19)
        {
            // Life steal heals the owner only when this hit left the target at zero or less
            // health, and the leech flag makes sure each kill heals once.
            if (weaponOwner != null && weaponOwner.healthSystem != null && targetCharacter.healthSystem.CurrentHealth <= 0 && !targetCharacter.healthSystem.healthAlreadyLeeched)
            {
                targetCharacter.healthSystem.healthAlreadyLeeched = true;
                weaponOwner.healthSystem.HealForAmount(lifeToSteal);

                // Subtract health because of any rune self damage
                if (damageToSelf > 0) HealthSystem.ShowHealthText(damageToSelf, weaponOwner.gameObject, Singleton<GameController>.Instance.config.playerDamageColor, Vector3.zero);

                // A kill made by a weapon whose owner is tagged Companion adds one point to the
                // Commander achievement.
                if (weaponOwner != null && weaponOwner.CompareTag("Companion"))
                {
                    Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Commander", 1, string.Empty);
                }
            }
        }

        // HANDLE INMORTALITY
        if (!targetCharacter.healthSystem.isImmortal && targetCharacter.healthSystem.canBeImmortal)
        {
            // The target becomes immortal after the hit if allowed; the immortality check at the
            // top then ignores further hits until that ends.
            targetCharacter.healthSystem.BeImmortal();
        }

        // Play attack sound
        if (attackSound != null) Singleton<SoundController>.Instance.PlaySFX(attackSound, true, 0.9f, 1.1f, false, 0f);

        // Play target hit sound
        if (weaponOwner != null && weaponOwner.soundSystem != null && weaponOwner.soundSystem.targetHit != null)
        {
            Singleton<SoundController>.Instance.PlaySFX(weaponOwner.soundSystem.targetHit, true, 0.9f, 1.1f, false, 0f);
        }


        // Charged attack sound and shake
        if (weaponOwner != null && weaponOwner.CompareTag("Player") && weaponOwner.attackSystem.IsAttackCharged)
        {
            Singleton<SoundController>.Instance.PlaySFX(weaponOwner.soundSystem.chargeAttackHit, false, 1f, 1f, false, 0f);
            Singleton<CameraController>.Instance.MiniShakeCamera();
        }
    }
    /// <summary>
    /// Fires one pooled projectile toward (targetX, targetY), which is a direction rather than a
    /// world position, and does nothing while the cooldown is still running.
    /// </summary>
    public virtual void UseRangedWeapon(float targetX, float targetY)
    {
        // If we can use the weapon, start the attack or enable the target detection
        if (hasCooldown && !cooldownReached) return;

        // The pooled object must carry a Rigidbody2D and a Weapon, since both are used below
        // without null checks.
        GameObject projectile = Singleton<PoolController>.Instance.GetOrCreateFromPool(projectileGameObject, projectilePoolIdentifier);
        Rigidbody2D projectileRB = projectile.GetComponent<Rigidbody2D>();
        Weapon projectileWeapon = projectile.GetComponent<Weapon>();

        // The projectile is activated before its owner and runes are copied, and its position is
        // set after that.
        projectile.SetActive(true);

        // Gives the projectile the current owner, layers and runes, so its own hits use the firing
        // weapon's runes.
        UpdatePoolProjectile(projectile.GetComponent<Weapon>());

        // Projectile position
        Vector3 projectilePosition = weaponOwner.attackSystem.rangedWeaponParent.transform.position;
        projectile.transform.position = projectilePosition;

        // Get the normalized direction of where the shoot needs to be done
        Vector3 targetDirection = new Vector3(targetX, targetY).normalized;

        // If the normalized values are zero
        if (targetDirection == Vector3.zero)
        {
            // Down is the default direction
            targetDirection = Vector3.down;
        }

        // Get a target positino based on the range of the projectile
        Vector3 targetPosition = projectilePosition + targetDirection * ProjectileRange;

        // Calculate the rotation for the projectile 
        Vector3 projectileTargetDirection = targetPosition - projectileRB.transform.position;
        // Input (3, 4) normalizes to (0.6, 0.8), about 53.13 degrees; a diagonal sprite then gets
        // -81.87 degrees. Zero input falls back to down, giving -90 or -225.
        float projectileAngle = (isProjectileSpriteDrawedDiagonaly) ? 135f : 0f;
        // The rigidbody was just moved to projectilePosition, so this direction is the aim
        // direction scaled by range; with a range of 0 it is zero and Atan2 gives 0.
        float finalAngle = Mathf.Atan2(projectileTargetDirection.y, projectileTargetDirection.x) * Mathf.Rad2Deg - projectileAngle;


        // Rotate the projectile or play the rotation animation
        Quaternion rotation = Quaternion.AngleAxis(finalAngle, Vector3.forward);
        projectile.transform.rotation = rotation;


        // Assign its perception sensor valid layers
        if(projectileWeapon != null && projectileWeapon.utilityProjectileSensor != null)
        {
            // The projectile's sensor receives the firing weapon's layer list, so both share the
            // same targets.
            projectileWeapon.utilityProjectileSensor.validTargetLayers = validTargetLayers;
        }
        
        // Start to control the  self return if the projectile has a range
        if (ProjectileRange > 0)
        {
            // Started on the projectile's component so that disabling the projectile stops the
            // coroutine; the coroutine still reads this weapon's fields.
            projectile.GetComponent<Weapon>().StartCoroutine(DestroyAfterDistanceReachedRoutine(projectile, ProjectileRange));
        }

        // Start following a target if the proyectile has
        if (hasHomingEffect)
        {
            // Homing steers each frame until the projectile is disabled or the target it locked
            // onto is lost.
            projectile.GetComponent<Weapon>().StartCoroutine(FollowTarget(projectile, isProjectileSpriteDrawedDiagonaly));
        }

        // Velocity is set last, after rotation and coroutines; speed includes rune bonuses, for
        // example a base of 8 plus a +2 rune gives 10 units per second.
        projectileRB.velocity = targetDirection * ProjectileSpeed;

        if (hasCooldown) StartCoolDown();
    }
    /// <summary>
    /// Places a pooled object at the owner's special weapon mount and starts the cooldown; the move
    /// direction parameters are not used.
    /// </summary>
    public virtual void UseSpecialWeapon(float lastMoveX, float lastMoveY)
    {
        // If we can use the weapon, start the attack
        if (hasCooldown && !cooldownReached) return;

        // The object is taken from the pool before the owner check, so with no owner the call
        // returns after having fetched it.
        GameObject sw = Singleton<PoolController>.Instance.GetOrCreateFromPool(projectileGameObject, projectilePoolIdentifier);
        UpdatePoolProjectiles();

        // The object is not activated or aimed here; only its position changes.
        if (weaponOwner == null) return;

        // Projectile position
        Vector3 projectilePosition = weaponOwner.attackSystem.specialWeaponParent.transform.position;
        sw.transform.position = projectilePosition;

        if (hasCooldown) StartCoolDown();
    }
    #endregion

    // Cooldown Handling
    #region COOLDOWN
    public virtual bool IsWeaponReadyToUse()
    {
        // The list is rebuilt on each call; with no cooldown and no stamina check it stays empty
        // and the weapon counts as ready.
        conditionsToUse.Clear();

        // Add conditions to the list
        if (hasCooldown) conditionsToUse.Add(cooldownReached);
        // The stamina condition requires the owner to have at least the cost in stamina, as
        // HasPlayerEnoughStaminaToPerformAction does.
        if (hasToHaveEnoughStamina && weaponOwner != null && weaponOwner.staminaSystem != null) conditionsToUse.Add(weaponOwner.staminaSystem.CurrentStamina >= StaminaCost);

        // Check if any condition is not met
        if (conditionsToUse.Contains(false))
        {
            // Any single unmet condition blocks use; for example a finished cooldown with stamina
            // 4 against a cost of 5 returns false.
            return false;
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// Takes a floating text from the pool and animates it above the target with the damage amount.
    /// </summary>
    private void ShowDamageText(float totalDamageDealt, Character targetCharacter)
    {
        floatingTextGO = Singleton<PoolController>.Instance.GetOrCreateFromPool(Resources.Load<GameObject>("UI/FloatingText"), string.Empty);
        TextMeshPro floatingText = floatingTextGO.GetComponent<TextMeshPro>();
        floatingText.text = totalDamageDealt.ToString();
        floatingText.color = Singleton<GameController>.Instance.config.normalDamageColor;

        // The player damage color is used when the target is this weapon's own owner.
        if (weaponOwner != null && weaponOwner == targetCharacter)
        {
            floatingText.color = Singleton<GameController>.Instance.config.playerDamageColor;
        }

        // Starts up to half a unit to either side of the target and one unit above it, at z 0.
        floatingTextGO.transform.position = new Vector3(targetCharacter.transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f), targetCharacter.transform.position.y + 1f, 0);
        // Rises half a unit over 0.45 seconds while the fade runs, for a total of about 0.6
        // seconds.
        floatingTextGO.transform.DOMoveY(floatingTextGO.transform.position.y + 0.5f, 0.45f, false).SetEase(Ease.OutSine).SetLoops(1);
        // Fades alpha to zero over 0.4 seconds after a 0.2 second delay, keeping the rest of the
        // color.
        floatingText.DOColor(new Color(floatingText.color.r, floatingText.color.g, floatingText.color.b, 0), 0.4f).SetDelay(0.2f);
    }
    private void ShowLifeStealText(float lifeStealAmount)
    {
        // Zero or negative amounts show no text; otherwise the amount appears above the owner in
        // the life steal color.
        if (lifeStealAmount <= 0) return;

        floatingTextGO = Singleton<PoolController>.Instance.GetOrCreateFromPool(Resources.Load<GameObject>("UI/FloatingText"), string.Empty);
        TextMeshPro floatingText = floatingTextGO.GetComponent<TextMeshPro>();
        floatingText.text = lifeStealAmount.ToString();
        floatingText.color = Singleton<GameController>.Instance.config.lifestealColor;
        floatingTextGO.transform.position = new Vector3(weaponOwner.transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f), weaponOwner.transform.position.y + 1f, 0);
        floatingTextGO.transform.DOMoveY(floatingTextGO.transform.position.y + 0.5f, 0.45f, false).SetEase(Ease.OutSine).SetLoops(1);
        floatingText.DOColor(new Color(floatingText.color.r, floatingText.color.g, floatingText.color.b, 0), 0.4f).SetDelay(0.2f);
    }

    public void StartCoolDown()
    {
        // Only one cooldown can run at a time; calls made during an active cooldown are ignored.
        if (cooldownReached == true)
        {
            cooldownReached = false;

            if (reenableColliderOnCooldown)
            {
                myCollider2D.enabled = false;
            }

            OnCooldownStarted.Invoke();
            // The routine runs on the PlayerController singleton, so disabling this weapon or
            // pooling its projectile does not stop the countdown.
            Singleton<PlayerController>.Instance.StartCoroutine(StartCoolDownRoutine());
        }
    }
    /// <summary>
    /// Counts down by frame time and reports the remaining fraction to the HUD for player-owned
    /// weapons.
    /// </summary>
    private IEnumerator StartCoolDownRoutine()
    {
        // Without an owner the cooldown still counts down, but no HUD slider is updated.
        float currentCooldown = cooldown;

        // The slider starts full; with a cooldown of 2 seconds, after 0.5 seconds it shows 0.75.
        if (weaponOwner != null && weaponOwner.CompareTag("Player"))
        {
            Singleton<HUDController>.Instance.UpdateItemCooldownSlider(itemType, 1);
        }

        // With a cooldown of zero or less the loop is skipped and the weapon is ready again in the
        // same frame.
        while (currentCooldown > 0)
        {
            currentCooldown -= Time.deltaTime;

            if (weaponOwner != null && weaponOwner.CompareTag("Player"))
            {
                // On the last frame the remainder can dip below zero, so the fraction can fall
                // slightly negative before it is set to 0 below.
                Singleton<HUDController>.Instance.UpdateItemCooldownSlider(itemType, currentCooldown / cooldown);
            }

            yield return null;
        }

        // Set before the HUD reset and the OnCooldownReached event, so listeners see the weapon as
        // ready.
        cooldownReached = true;

        if (weaponOwner != null && weaponOwner.CompareTag("Player"))
        {
            Singleton<HUDController>.Instance.UpdateItemCooldownSlider(itemType, 0);
        }

        // The collider null check allows for a weapon whose collider was never found.
        if (reenableColliderOnCooldown && myCollider2D != null)
        {
            myCollider2D.enabled = true;
        }

        OnCooldownReached.Invoke();
    }
    #endregion

    // Routines
    #region ROUTINES

    public IEnumerator DestroyAfterDistanceReachedRoutine(GameObject projectile, float destroyDistance)
    {
        // Starts from this weapon's position; later steps add the projectile's movement frame by
        // frame.
        Vector3 startingPosition = gameObject.transform.position;
        float traveledDistance = 0;

        // Sums the distance moved each frame; at 0.2 units a frame, a range of 5 is reached after
        // about 25 frames.
        while (traveledDistance < destroyDistance)
        {
            traveledDistance += Vector3.Distance(projectile.transform.position, startingPosition);
            startingPosition = projectile.transform.position;
            yield return null;
        }

        // Spends any charge and deactivates the projectile, which returns it to the pool.
        ClearCharge();
        projectile.SetActive(false);
    }
    /// <summary>
    /// Steers a fired projectile toward its homing effect's current target, using this firing
    /// weapon's settings and speed.
    /// </summary>
    public IEnumerator FollowTarget(GameObject projectile, bool isProjectileSpriteDrawedDiagonaly)
    {
        // The homing component comes from the projectile, while hasHomingEffect is read from this
        // weapon.
        HomingEffect homingEffect = projectile.GetComponent<Weapon>().homingEffect;

        if (!hasHomingEffect || homingEffect == null) yield break;


        if (weaponOwner != null && weaponOwner.attackSystem != null)
        {
            // Copies the owner's target layers onto the homing effect when an owner and attack
            // system exist.
            homingEffect.validTargetLayers = weaponOwner.attackSystem.validTargetLayers;
        }

        Rigidbody2D projectileRB = projectile.GetComponent<Rigidbody2D>();
        // Negative here because it is added to the angle, matching the subtraction in
        // UseRangedWeapon.
        float projectileAngle = (isProjectileSpriteDrawedDiagonaly) ? -135f : 0f;
        bool targetFound = false;

        // Runs until the projectile is disabled; OnDisable on the projectile also stops this
        // coroutine.
        while (projectile.activeInHierarchy)
        {
            // Steering happens only while a target exists and is more than 0.1 units away; closer
            // than that, the projectile keeps its last velocity.
            if (homingEffect.currentTarget != null && Mathf.Abs(Vector3.Distance(projectile.transform.position, homingEffect.currentTarget.transform.position)) > 0.1f)
            {
                targetFound = true;

                // Obtiene la distancia en vertical y horizontal entre el projectile y el objetivo
                Vector3 vectorToTarget = homingEffect.currentTarget.transform.position - projectile.transform.position;

                // Devuelve el ángulo entre dos vectores en radianes y lo convierte a grados multiplicando por Rad2Deg
                float angleToTarget = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;

                // Get the normalized direction of where the shoot needs to be done
                Vector3 projectileDirection = homingEffect.currentTarget.transform.position - projectileRB.transform.position;


                // Homing travels at 80 percent of the firing speed; a speed of 10 becomes 8.
                projectileRB.velocity = projectileDirection.normalized * (ProjectileSpeed * 0.8f);

                // Rotate the projectile
                Quaternion rotation = Quaternion.AngleAxis(angleToTarget + projectileAngle, Vector3.forward);
                // Rotation follows the target direction each frame, with the same sprite offset
                // used when firing.
                projectile.transform.rotation = rotation;

            }
            else if (targetFound && homingEffect.currentTarget == null)
            {
                // Exit   
                projectile.SetActive(false);
                // Once a target has been followed and then becomes null, the projectile is
                // disabled instead of flying on.
                yield break;
            }

            yield return null;
        }
    }

    #endregion

    // Utility
    #region UTILITY
    // AddRune is called when:
    // - A user adds a rune to the grid
    public void AddRune(GameObject weaponRuneGO, bool addingRuneThroughParentWeapon = true)
    {
        // Adds only while below the limit; extra runes are ignored and no event is raised.
        if (weaponRunesSlots.Count < weaponRunesLimit)
        {
            if (weaponRuneGO.GetComponent<WeaponRune>() == null) return;

            // The rune is linked back to this weapon so that it knows which weapon carries it.
            weaponRunesSlots.Add(weaponRuneGO.GetComponent<WeaponRune>());
            weaponRuneGO.GetComponent<WeaponRune>().parentWeapon = this;

            // Pass false when the caller updates projectiles itself, to skip resyncing the pool.
            if (addingRuneThroughParentWeapon)
            {
                AddRunesToProjectilePoolObjects();
            }

            OnRuneAdded.Invoke();
        }
    }
    // RemoveRune is called when:
    // - A user removes it from the grid
    public void RemoveRune(GameObject weaponRuneGO, bool removingRuneThroughParentWeapon = true)
    {
        // Matches by component reference; when the rune is not in the list, the removal finds
        // nothing to remove and OnRuneRemoved still fires.
        WeaponRune weaponRuneToRemove = weaponRunesSlots.Find(x => (x == weaponRuneGO.GetComponent<WeaponRune>()));
        weaponRunesSlots.Remove(weaponRuneToRemove);

        if(removingRuneThroughParentWeapon)
        {
            RemoveRunesFromProjectilePoolObjects();
        }

        OnRuneRemoved.Invoke();
    }
    /// <summary>
    /// Points every pooled projectile at this weapon's rune list after a rune is added.
    /// </summary>
    private void AddRunesToProjectilePoolObjects()
    {
        // Add runes to the pool objects of this ranged weapon
        if (poolableProjectiles || itemType == ItemType.RangedWeapon)
        {
            if (projectileGameObject != null)
            {
                // The pool is queried twice, once to check for null and once to iterate.
                if (Singleton<PoolController>.Instance.GetAllFromPool(projectileGameObject, projectilePoolIdentifier) != null)
                {
                    Singleton<PoolController>.Instance.GetAllFromPool(projectileGameObject, projectilePoolIdentifier).ForEach(delegate (GameObject pooledProjectile)
                    {
                        if (pooledProjectile != null)
                        {
                            pooledProjectile.GetComponent<Weapon>().weaponRunesSlots = weaponRunesSlots;
                        }
                    });
                }
            }
        }
    }
    /// <summary>
    /// Same resync as AddRunesToProjectilePoolObjects, run after a removal.
    /// </summary>
    private void RemoveRunesFromProjectilePoolObjects()
    {
        // Update the runes of the pool objects of this ranged weapon
        if (poolableProjectiles || itemType == ItemType.RangedWeapon)
        {
            if (Singleton<PoolController>.Instance.GetAllFromPool(projectileGameObject, projectilePoolIdentifier) != null)
            {
                Singleton<PoolController>.Instance.GetAllFromPool(projectileGameObject, projectilePoolIdentifier).ForEach(delegate (GameObject pooledProjectile)
                {
                    if (pooledProjectile != null)
                    {
                        pooledProjectile.GetComponent<Weapon>().weaponRunesSlots = weaponRunesSlots;
                    }
                });
            }
        }
    }
    #endregion

    /// <summary>
    /// Handles contact: ranged weapons deactivate on obstacle layers, then valid characters are
    /// damaged once per 0.2 second window.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D target)
    {
        // Deactivate this projectile if it impacts with the environment
        if (itemType == ItemType.RangedWeapon)
        {
            // Deactivating does not end this call; the character checks below still run for the
            // same collider.
            if (Singleton<GameController>.Instance.config.obstacleLayers.Contains(target.gameObject.layer))
            {
                gameObject.SetActive(false);
            }
        }

        // Try to get a Character component from the target
        Character targetCharacter = target.GetComponent<Character>();

        // Check if the weapon is active and if the target can receive damage
        if (!isWeaponActive || targetCharacter == null || !dealDamageOnTrigger) return;

        // Avoid self damage in the case that the player has a projectile that can affect himselft
        if(weaponOwner == targetCharacter) return;

        // Check if the target has a health system and is not immortal
        HealthSystem targetHealthSystem = targetCharacter.healthSystem;
        // Immortal targets and targets hit in the last 0.2 seconds are skipped before any damage
        // or durability change.
        if (targetHealthSystem == null || targetHealthSystem.isImmortal || hitCharacters.Contains(targetCharacter)) return;

        // Deal damage to the target 
        DealDamage(targetCharacter);

        // Handle durability 
        HandleDurability(weaponOwner);

        // Add the target to a list of hit characters to avoid dealing damage multiple times
        hitCharacters.Add(targetCharacter);
        // The whole list is cleared 0.2 seconds after each hit, so a second target hit in that
        // time also shortens the first target's block.
        Invoke("ClearHitCharactersList", 0.2f);
    }
    private void ClearHitCharactersList()
    {
        hitCharacters.Clear();
    }

    private void OnValidate()
    {
    }

    // Control if the user added more runes that the rune limit allows
    private void ValidateRunes()
    {
        // Raises the limit to the current count; for example, 4 slotted runes with a limit of 3
        // raise the limit to 4.
        if(weaponRunesSlots.Count > weaponRunesLimit)
        {
            weaponRunesLimit = weaponRunesSlots.Count;
        }
    }

    /// <summary>
    /// Clears the owner's charged state and its charge particle, so a charge applies to one hit or
    /// one expired projectile.
    /// </summary>
    private void ClearCharge()
    {
        if (weaponOwner != null && weaponOwner.attackSystem != null && weaponOwner.attackSystem.IsAttackCharged)
        {
            weaponOwner.attackSystem.IsAttackCharged = false;

            if (weaponOwner.particleEffectSystem != null)
            {
                weaponOwner.particleEffectSystem.DeactivateChargeParticle();
            }
        }
    }

    private void OnEnable()
    {
        if (weaponOwner != null)
        {
            // Each time this object is enabled, the owner's Character records it as the last used
            // weapon.
            weaponOwner.GetComponent<Character>().lastUsedWeapon = this;
        }
    }
    private void OnDisable()
    {
        // Stopping velocity and all coroutines on disable resets a pooled projectile, ending its
        // range and homing routines, before it is used again.
        if (myRigidBody2D != null)
        {
            myRigidBody2D.velocity = Vector3.zero;
        }

        StopAllCoroutines();
    }

    /// <summary>
    /// Stops coroutines started on this component; the cooldown routine, which runs on
    /// PlayerController, is not affected.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
        UnsubscribeFromEvents();
    }
    private bool IsMeleeWeapon()
    {
        if (itemType == ItemType.MeleeWeapon) return true;
        else return false;
    }
    /// <summary>
    /// Used by the ShowIf attributes to show projectile fields only for ranged weapons.
    /// </summary>
    private bool IsRangedWeapon()
    {
        if (itemType == ItemType.RangedWeapon) return true;
        else return false;
    }
}
