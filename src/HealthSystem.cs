/*
 * Tracks one character's hit points and turns every change into events, visuals, sounds and death
 * handling. Most changes go through the CurrentHealth setter, which clamps the value between zero
 * and the maximum, fires the heal, full, damage and change events, refreshes the health-based
 * sprite, and calls NoHealthLeft once health is 0.01 or below. TakeDamage feeds that setter after
 * immunity, armor and a per-health-type damage multiplier table have reshaped the hit; heals, flat
 * damage and the regeneration coroutine also write through it. Awake must run before Start,
 * because it resolves the owning Character and captures the sprite shader and color that the
 * damage flash later restores. Update drives regeneration, each damage event cancels it, and a new
 * run waits one second after the last health change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using Pathfinding;
using PathologicalGames;
using Sirenix.Serialization;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class HealthSystem : SerializedMonoBehaviour {
    public bool healthAlreadyLeeched;

    public List<DamageOverTime> currentDOTEffects = new List<DamageOverTime>();

    public List<HealOverTime> currentHOTEffects = new List<HealOverTime>();

    /// <summary>
    /// Multiplier table taken from the game config in InitData; TakeDamage indexes it first by
    /// healthType, then by the hit's damage type.
    /// </summary>
    [BoxGroup("Weaknesses")]
    private WeaknessSystemSO weaknessSystem;
    
    [BoxGroup("Weaknesses")]
    public float timeToRecoverFromDamage = 0f;

    /// <summary>
    /// A damage type in this list makes TakeDamage return 0 before armor or multipliers run, so
    /// health, sound and shake are left alone.
    /// </summary>
    [BoxGroup("Weaknesses")]
    public List<DamageType> immuneTo;

    public delegate void OnBeingHealed();

    public delegate void OnFullyHealed();

    public delegate void OnDamageTaken();

    public delegate void OnNoHealthLeft();

    public delegate void OnHealthChanged();

    public delegate void OnMaxHealthChanged();

    public event OnBeingHealed beingHealedEvent;

    public event OnFullyHealed fullyHealedEvent;

    public event OnDamageTaken damageTakenEvent;

    public event OnNoHealthLeft noHealthLeftEvent;

    public event OnHealthChanged onHealthChangedEvent;

    public event OnMaxHealthChanged onMaxHealthChangedEvent;

    /// <summary>
    /// The setter invokes this only when health fell and damageTakenEvent has subscribers; InitData
    /// and Start add subscribers, so once they have run it fires on every drop.
    /// </summary>
    public UnityEvent OnDamageTakenAction;

    /// <summary>
    /// Invoked before noHealthLeftEvent on every assignment that leaves health at 0.01 or below, so
    /// it can fire repeatedly even though NoHealthLeft acts only once.
    /// </summary>
    public UnityEvent OnNoHealthLeftAction;

    // Health owner related stuff
    public Character healthOwner; //If empty, this Game Objects Character script will be taken as Owner

    // Audio stuff
    public AudioClip hurtSound;
    public AudioClip destroySound;
    public bool shakeCameraOnHurt;
    /// <summary>
    /// Read only by the inspector attributes that show isImmortal and immortalTime; no method here
    /// checks it.
    /// </summary>
    public bool canBeImmortal = true;
    /// <summary>
    /// Selects the row of the multiplier table used by TakeDamage.
    /// </summary>
    public HealthType healthType;
    [ShowIf("canBeImmortal", true)]
    public bool isImmortal;

    [ShowIf("canBeImmortal", true)]
    public float immortalTime = 1.0f;

    [SerializeField] private float maxHealth;
    public float startingMaxHealth = 10;
    /// <summary>
    /// Captured at the start of each CurrentHealth assignment and compared with the clamped result
    /// to decide which events fire.
    /// </summary>
    private float oldHealth;
    /// <summary>
    /// Only DiscretelySetHealth writes this directly, skipping the setter's clamping and events.
    /// </summary>
    [SerializeField] private float currentHealth;

    public float MaxHealth {
        get => maxHealth;
        // The setter does not clamp currentHealth, so lowering MaxHealth below current health
        // leaves the excess until the next CurrentHealth assignment clamps it. Both events fire
        // even when the value is unchanged.
        set {
            maxHealth = value;
            if (onMaxHealthChangedEvent != null) onMaxHealthChangedEvent();
            if (onHealthChangedEvent != null) onHealthChangedEvent();
        }
    }

    public float CurrentHealth {
        get => currentHealth;
        set {
            // Must be read before the overwrite below, or every comparison would see equal values.
            oldHealth = currentHealth;
            currentHealth = value;
            // Every assignment, heals and regeneration ticks included, resets the moment the
            // regeneration pause is measured from.
            timeWhenLostHealth = Time.time;

            // Clamping runs before any event check: with a maximum of 10, assigning 15 stores 10,
            // and a hit of 8 on 3 health stores 0 rather than -5.
            if (currentHealth > MaxHealth) {
                currentHealth = MaxHealth;
            }

            if (currentHealth < 0) {
                currentHealth = 0;
            }

            if (oldHealth < currentHealth) {
                if (beingHealedEvent != null) beingHealedEvent();
            }

            // Fires on every assignment that ends at the maximum, even when health was already
            // full.
            if (currentHealth >= MaxHealth) {
                if (fullyHealedEvent != null) fullyHealedEvent();
            }

            if (oldHealth > currentHealth && damageTakenEvent != null) {
                OnDamageTakenAction.Invoke();
                damageTakenEvent();
            }

            if (oldHealth != currentHealth) {
                if (onHealthChangedEvent != null) onHealthChangedEvent();
            }

            // Runs on every assignment, whether or not the value changed.
            UpdateSpriteOrAnimation();

            // After clamping health is never negative, so any value from 0 to 0.01 counts as dead.
            // Assigning again at zero repeats the events, while NoHealthLeft guards itself.
            if (currentHealth <= 0.01f) {
                OnNoHealthLeftAction.Invoke();
                if (noHealthLeftEvent != null) noHealthLeftEvent();
                NoHealthLeft();
            }
        }
    }

    /// <summary>
    /// For example 4 of 10 gives 40; UpdateSpriteIfNeeded picks the sprite stage from this value.
    /// </summary>
    public float CurrentHealthInPercent => CurrentHealth / MaxHealth * 100;

    public List<HealthStatus> currentHealthStatus;
    public bool canAutoRegenerateHealth;
    [ShowIf("canAutoRegenerateHealth", true)]
    public bool isRegeneratingHealth = false; // current status
    /// <summary>
    /// PauseBeforeHealthRegenerationRoutine waits until pauseBeforeHealthRegenerationStart seconds
    /// have passed since this time.
    /// </summary>
    private float timeWhenLostHealth;
    private bool pauseReached;
    private float pauseBeforeHealthRegenerationStart = 1f;
    [ShowIf("canAutoRegenerateHealth", true)]
    public float healthRegenerationPerSecond; // The amount of health to regenerate every tick
    public float healthRegenerationTick = 1f; // Regenerate every x seconds

    public bool isDamaged {
        get {
            if (CurrentHealth < MaxHealth) {
                return true;
            }

            return false;
        }
    }

    // Get floatingText prefab
    private static GameObject floatingTextGO;


    //------------UNITY METHODS-------------//
    private void Awake() {
        InitData();
    }

    /// <summary>
    /// StopAutoRegeneratingHealth clears the running flag. Subscribing it to damageTakenEvent
    /// cancels regeneration on every hit, so Update starts a fresh routine that waits through the
    /// pause again.
    /// </summary>
    private void Start() {
        SetMaterialColorableMaterial();
        SetHealthOwnerIfNull();
        CheckIfDamaged();
        UpdateSpriteOrAnimation();
        CreateHealthBar();
        StopAutoRegeneratingHealth();
        damageTakenEvent += StopAutoRegeneratingHealth;
    }

    private void Update() {
        // Polled every frame; the isRegeneratingHealth flag keeps a second routine from starting
        // while one runs.
        AutoRegenerateHealth();
    }

    /// <summary>
    /// This runs in Awake, before Start, so healthOwner is resolved here first when it was left
    /// empty in the inspector.
    /// </summary>
    private void InitData() {
        SetHealthOwnerIfNull();
        // The GameController singleton and its config must already exist when this Awake runs.
        weaknessSystem = Singleton<GameController>.Instance.config.weaknessSystem;
        // The renderer chosen here matches the one GetFlashRenderer picks, so the flash restores
        // that renderer's own shader and color.
        if (healthOwner.spriteSystem != null) {
            originalShader = healthOwner.spriteSystem.mySpriteRenderer.material.shader;
            originalColor = healthOwner.spriteSystem.mySpriteRenderer.material.color;
        } else {
            originalShader = healthOwner.GetComponent<SpriteRenderer>().material.shader;
            originalColor = healthOwner.GetComponent<SpriteRenderer>().material.color;
        }

        // The sensor is found by child name; without that child the field is set to null.
        if (transform.Find("SpreadDamageSensor") != null) {
            spreadDamagePerceptionSensor = transform.Find("SpreadDamageSensor").gameObject.GetComponent<SpreadDamageSensor>();
        } else {
            spreadDamagePerceptionSensor = null;
        }

        // The subscriptions made here are removed again in OnDestroy.
        SubscribeToEvents();
    }

    /// <summary>
    /// Writes the backing field directly, with no clamping, events, sprite refresh or death check,
    /// then asks PlayerHealthController to redraw its UI.
    /// </summary>
    public void DiscretelySetHealth(float health)
    {
        currentHealth = health;
        Singleton<PlayerHealthController>.Instance.UpdateHealthUI();
    }

    public float GetCurrentHealth() {
        return CurrentHealth;
    }

    public float GetCurrentHealthInPercent() {
        return CurrentHealthInPercent;
    }

    public void SetMaterialColorableMaterial() {
    }

    public void SetHealthOwnerIfNull() {
        // Unity's object truth test treats a destroyed Character as missing too, so the local
        // component replaces it.
        if (!healthOwner) healthOwner = GetComponent<Character>();
    }

    public void HealInstantly() {
        CurrentHealth = MaxHealth;
    }

    /// <summary>
    /// Loads the prefab from Resources, links the bar back to this health system and gives it the
    /// anchor object to follow.
    /// </summary>
    public void CreateHealthBar() {
        if (!hasToHaveHealthBar)
            return;
        var health = (GameObject) Instantiate(Resources.Load("UI/HealthBar"));
            healthBar = health.GetComponent<HealthBar>();
            healthBar.GetComponent<HealthBar>().targetHealthSystem =this;
            healthBar.targetPosition = healthBarPosition;
    }

    public void HealForAmount(float healAmount) {
        // Rounding comes first, so 2.4 heals 2 and 0.4 heals nothing and shows no text. The setter
        // still clamps, so the number shown can exceed the health actually gained.
        healAmount = Mathf.RoundToInt(healAmount);
        CurrentHealth += healAmount;
        if(healAmount > 0)
            ShowHealthText(healAmount, healthOwner.gameObject, Singleton<GameController>.Instance.config.lifestealColor, Vector2.zero);
    }


    /// <summary>
    /// One step per second for duration steps. For example, 10 over 4 gives 2.5 per step and four
    /// steps. Steps at full health are clamped, but the loop still runs until the sum of steps
    /// reaches healAmount.
    /// </summary>
    public IEnumerator HealOverTime(float healAmount, int duration) {
        healAmount = Mathf.RoundToInt(healAmount);
        float healtPerSecond = healAmount / duration;

        float healthHealed = 0;

        while(healthHealed < healAmount)
        {
            CurrentHealth = Mathf.Clamp(CurrentHealth + healtPerSecond, 0f, MaxHealth);
            healthHealed += healtPerSecond;
            // This invoke is skipped when beingHealedEvent has no subscriber.
            beingHealedEvent?.Invoke();
            yield return new WaitForSeconds(1.0f);
        }
    }


    // Reduce health
    // Return damage to affect some things like Lifesteal etc.
    public float TakeDamage(float damage, DamageType damageType, Character attacker = null, ItemType typeOfItemDealingDamage = ItemType.MeleeWeapon, bool showHealthText = false) {
        // Each stage rounds again: base damage, the armor result and the multiplied value. For
        // example, 4 damage, unchanged by armor, times 1.5 gives 6. The final number is returned
        // for callers.
        damage = Mathf.RoundToInt(damage);

        // Immune hits optionally show a 0 in the miss color, then return before any sound, shake
        // or health change.
        if (immuneTo.Contains(damageType)) {
            if(showHealthText) ShowHealthText(0, healthOwner.gameObject, Singleton<GameController>.Instance.config.missColor, Vector2.zero);
            return 0;
        }

        // Damage is reflected only for melee hits from a different character that has a health
        // system, but the armor reduces every hit through TakeAHit, whatever the item type.
        if (equippedArmor != null) {
            if(attacker != null) {
                if(attacker != healthOwner) {
                    if(attacker.healthSystem != null) {
                        if(typeOfItemDealingDamage == ItemType.MeleeWeapon) {
                            equippedArmor.ReflectDamage(attacker.healthSystem);
                        }
                    }
                }
            }
            damage = equippedArmor.TakeAHit(damage,damageType, attacker);
            damage = Mathf.RoundToInt(damage);
        }

        //Check weaknesses
        damage *= weaknessSystem.weaknessTableByHealthType[healthType].damageByDamageType[damageType];
        // Mathf.RoundToInt rounds halves to the even neighbour, so 3 × 1.5 = 4.5 becomes 4.
        damage = Mathf.RoundToInt(damage);
        // While immortal, health is untouched, yet the computed damage is still returned and still
        // drives the hurt sound, the camera shake and the floating text below.
        if (!isImmortal) {
            if (hasToHaveHealthBar && healthBar != null) {
                healthBar.gameObject.SetActive(true);
            }

            // Records the hit after all reductions and multipliers.
            lastBlowDamage = damage;
            lastBlowDamageType = damageType;

            // Shake camera if the owner is killed when taking damage
            if (CurrentHealth > 0 && ((CurrentHealth - damage) <= 0) && healthOwner != null) {
                // Reached only on the killing blow: health above 0 before and at or below 0 after.
                // It shakes only for owners on the two listed layers.
                if (healthOwner.gameObject.layer == 9 || healthOwner.gameObject.layer == 20)
                {
                    Singleton<CameraController>.Instance.MiniShakeCamera();
                }
            }

            // Goes through the setter, so clamping, events and death handling apply here.
            CurrentHealth -= damage;
        }

        //Check if should play hurt sound
        if(damage > 0 && this.CurrentHealth > 0) {
            // A killing blow leaves health at 0, so the hurt sound is skipped and only the destroy
            // sound plays.
            if (hurtSound != null) Singleton<SoundController>.Instance.PlaySFX(hurtSound, false, 1f, 1f, false, 0f);
        }
        
        if(damage > 0) {
            if (shakeCameraOnHurt) {
                Singleton<CameraController>.Instance.NormalShakeCamera();
            }
        }

        // Shows the final number, even when it is 0.
        if(showHealthText) ShowHealthText(damage, healthOwner.gameObject, Singleton<GameController>.Instance.config.normalDamageColor, Vector2.zero);
        return damage;
    }

    /// <summary>
    /// For Player-tagged owners with an active perk, the buff and debuff damage multipliers apply
    /// in turn, so 10 × 1.2 × 0.5 gives 6.
    /// </summary>
    private float ApplyPlayerDamageBuffs(float damage) {
        if (healthOwner != null && healthOwner.CompareTag("Player")) {
            if (Singleton<PerkController>.Instance.activePerk != null) {
                if (Singleton<PerkController>.Instance.activePerk.perkBuffs != null && Singleton<PerkController>.Instance.activePerk.perkBuffs.ContainsKey(PerkBoost.Damage)) {
                    damage = damage * Singleton<PerkController>.Instance.activePerk.perkBuffs[PerkBoost.Damage];
                }

                if (Singleton<PerkController>.Instance.activePerk.perkDebuffs != null && Singleton<PerkController>.Instance.activePerk.perkDebuffs.ContainsKey(PerkBoost.Damage)) {
                    damage = damage * Singleton<PerkController>.Instance.activePerk.perkDebuffs[PerkBoost.Damage];
                }
            }
        }
        return damage;
    }

    /// <summary>
    /// Skips rounding, immunity, armor, multipliers and immortality, but still uses the setter, so
    /// events and death apply.
    /// </summary>
    public void TakeFlatDamage(float damage) {
        CurrentHealth -= damage;
    }

    //Sprite and animation
    public void CheckIfDamaged() {
        if (CurrentHealth < maxHealth) {
            UpdateSpriteOrAnimation();
        }
    }

    /// <summary>
    /// Latch that keeps NoHealthLeft's kill callback, spawn, sound, achievements and destruction to
    /// a single run per instance.
    /// </summary>
    private bool noHealthLeftTriggered;

    public void NoHealthLeft() {
        if (noHealthLeftTriggered)
            return;
        noHealthLeftTriggered = true;
        // The weapon kill callback runs only when lastAttacker has a Character with a last used
        // weapon and the owner still exists.
        if (lastAttacker != null) {
            if (lastAttacker.GetComponent<Character>().lastUsedWeapon != null) {
                if (healthOwner != null) {
                    lastAttacker.GetComponent<Character>().lastUsedWeapon.OnVictimKilled(healthOwner.gameObject);
                }
            }
        }

        // Spawn destroyed GO instead
        if (onNoHealthSpawnNewItem) {
            // A missing prefab only logs an error, and the rest of the death sequence continues.
            if (onNoHealthSpawnItem != null) {
                Instantiate(onNoHealthSpawnItem, gameObject.transform.position, Quaternion.identity);
            }
            else {
                Debug.LogError("No item set to spawn in place of depleted health");
            }
        }

        // Disable GO
        if (onNoHealthDisable) {
            healthOwner.gameObject.SetActive(false);
        }

        //Play destroy sound
        if (destroySound != null) Singleton<SoundController>.Instance.PlaySFX(destroySound, true, 0.9f, 1.1f, false, 0f);

        // Refreshes companion UI so it reflects the companion's death.
        if (healthOwner.CompareTag("Companion")) {
            Singleton<CompanionController>.Instance.UpdateUI();
        }

        //Spawn destroy particle
        GameObject particle = Singleton<ParticleController>.Instance.GetDestroyParticles();
        // The particle is taken from ParticleController and moved to this object's position.
        particle.transform.position = gameObject.transform.position;

        //Check the achievement for HealthType of a healthsystem(killing trees, killing a pot, etc)
        CheckHealthBasedAchievements();

        // Unity defers Destroy to the end of the frame, so the owner checks below still see the
        // object this frame.
        if (onNoHealthDestroy) {
            GameObject.Destroy(healthOwner.gameObject);
        }

        if(healthOwner != null) {
            if (healthOwner.CompareTag("Enemy")) {
                // Enemy-tagged owners are scheduled for removal 3 seconds later.
                GameObject.Destroy(healthOwner.gameObject, 3f);
            }
        }
    }

    /// <summary>
    /// Awards achievement points and profile counters chosen by the owner's name, tag, the scene,
    /// boss time, run time, difficulty and perk.
    /// </summary>
    private void CheckHealthBasedAchievements() {
        if (healthOwner == null) return;
        if (healthOwner.characterName.Equals("Pot")) {
            Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Pot hater", 1, string.Empty);
        }

        if (healthOwner.CompareTag("Player")) {
            if (SceneManager.GetActiveScene().name == "Wizco") {
                Singleton<PlayerProfileController>.Instance.AddPointToAchivement("I'll be back", 1, string.Empty);
            }
        }

        // Every enemy kill adds to three achievements and to both the lifetime and current kill
        // counters.
        if (healthOwner.CompareTag("Enemy")) {
            //Pest control
            Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Pest control!", 1, string.Empty);
            //The Exterminator
            Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Exterminator", 1, string.Empty);
            //God of war
            Singleton<PlayerProfileController>.Instance.AddPointToAchivement("The god of war!", 1, string.Empty);
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.enemiesKilled = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.enemiesKilled + 1;
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentEnemiesKilled = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentEnemiesKilled + 1;
        } else if (healthOwner.CompareTag("Boss")) {
            // Boss kills add to the shared boss achievements, and the third call passes the
            // owner's name with 0 points.
            Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Prascilla I'm coming!", 1, string.Empty);
            Singleton<PlayerProfileController>.Instance.AddPointToAchivement("They fall like bricks!", 1, string.Empty);
            Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Maximus",0, healthOwner.name);

            //Eeny meeny miny moe achievement
            if (Singleton<BossHealthController>.Instance.timeInBossScene < 60) {
                Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Eeny", 1, string.Empty);
            }

            if (Singleton<BossHealthController>.Instance.timeInBossScene < 50) {
                Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Meeny", 1, string.Empty);
            }

            if (Singleton<BossHealthController>.Instance.timeInBossScene < 40) {
                Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Miny", 1, string.Empty);
            }

            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.bossesKilled = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.bossesKilled + 1;

            // The run-time and difficulty awards below apply only to the boss object with this
            // name.
            if (healthOwner.name == "Wizco") {
                Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Red Cape",1,"Wizco");
                //Moe will only be unlocked for killing Wizco within 90 seconds after entering the scene (as oppose to the original 60s)
                if (Singleton<BossHealthController>.Instance.timeInBossScene < 90) {
                    Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Moe!", 1, string.Empty);
                }
                //Check if they have killed wizzco on HARD difficulty(Achievement 'Spartan')
                if (Singleton<OptionsController>.Instance.GameDifficulty == Difficulty.Hard) {
                    Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Spartan", 1, "Wizco");
                }

                //Checking to see if player's timer is inside 2400 seconds
                if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runPlayTime < 2400f) {
                    Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Runner", 1, string.Empty);

                    //Checking to see if the user finished in hard mode with 2400 seconds (Achievement 'Bronze gauntle')
                    if (Singleton<OptionsController>.Instance.GameDifficulty == Difficulty.Hard) {
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Bronze gauntlet", 1, string.Empty);
                    }

                    //Award a bonus score of 10000 points for daily run players
                    if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.isDailyRun) {
                        Singleton<ScoreController>.Instance.AddScore(10000);
                    }
                }
                //Checking to see if player's timer is inside 2100 seconds
                if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runPlayTime < 2100f) {
                    //Checking to see if the user finished in hard mode with 2100 seconds (Achievement 'Silver gauntle')
                    if (Singleton<OptionsController>.Instance.GameDifficulty == Difficulty.Hard) {
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Silver gauntlet", 1, string.Empty);

                        //Award a bonus score of 10000 points for daily run players
                        if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.isDailyRun) {
                            Singleton<ScoreController>.Instance.AddScore(10000);
                        }
                    }
                }

                if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runPlayTime < 1800) {
                    //award achievement 'Speed runner'
                    Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Speed runner", 1, string.Empty);
                    if (Singleton<OptionsController>.Instance.GameDifficulty == Difficulty.Hard) {
                        //award achievement 'Indigo gauntlet'
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Indigo gauntlet", 1, string.Empty);

                        //Award a bonus score of 10000 points for daily run players
                        if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.isDailyRun) {
                            Singleton<ScoreController>.Instance.AddScore(10000);
                        }
                    }
                }


                if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runPlayTime < 1500) {
                    //award achievement 'Flash'
                    Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Flash", 1, string.Empty);

                    //Award a bonus score of 10000 points for daily run players
                    if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.isDailyRun) {
                        Singleton<ScoreController>.Instance.AddScore(10000);
                    }
                }

                if(Singleton<PerkController>.Instance.activePerk == null) {
                    //Award achievememts 'Traditional'
                    Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Traditional", 1, string.Empty);
                    //Award a bonus score of 10000 points for daily run players
                    if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.isDailyRun) {
                        Singleton<ScoreController>.Instance.AddScore(10000);
                    }
                }
            }

        }
    }

    public void EnableImmortality() {
        isImmortal = true;
    }

    public void DisableImmortality() {
        isImmortal = false;
    }

    /// <summary>
    /// Timed immortality. Overlapping calls share one flag, so with immortalTime 1, calls at 0 and
    /// 0.5 seconds end immortality at 1 second.
    /// </summary>
    public void BeImmortal() {
        StartCoroutine(BeImmortalRoutine());
    }

    IEnumerator BeImmortalRoutine() {
        isImmortal = true;
        yield return new WaitForSeconds(immortalTime);
        isImmortal = false;
    }

    //Healthbased sprites and animations
    [BoxGroup("Health based sprite")]
    [DisableIf("hasHealthBasedAnimation")]
    public bool hasHealthBasedSprite;
    /// <summary>
    /// Maps the health percentage to a sprite for UpdateSpriteIfNeeded.
    /// </summary>
    [BoxGroup("Health based sprite")]
    [DisableIf("hasHealthBasedAnimation")]
    public ProgressSystemSprite progressSystemSprite;
    [BoxGroup("Health based animation")]
    [DisableIf("hasHealthBasedSprite")]
    public bool hasHealthBasedAnimation;

    // What to do if
    #region What to do if Condition
    [BoxGroup("When no health left")]
    [DisableIf("onNoHealthSpawnNewItem")]
    public bool onNoHealthDestroy;

    /// <summary>
    /// Disables the owner's GameObject, not only this component's object.
    /// </summary>
    [BoxGroup("When no health left")]
    [DisableIf("onNoHealthSpawnNewItem")]
    public bool onNoHealthDisable;

    /// <summary>
    /// Spawns onNoHealthSpawnItem at this position; the inspector disables the destroy and disable
    /// options while this is set.
    /// </summary>
    [BoxGroup("When no health left")]
    public bool onNoHealthSpawnNewItem;
    [BoxGroup("When no health left")]
    [EnableIf("onNoHealthSpawnNewItem")]
    public GameObject onNoHealthSpawnItem;
    #endregion What to do if Condition

    #region Armor
    //Armor
    [BoxGroup("Armor")]
    public Armor equippedArmor;
    [BoxGroup("Armor")]
    public Armor auraArmor;
    #endregion Armor

    #region On Damage
    //What to do when when damaged
    [BoxGroup("On Damage")]
    public bool onDamageTakenFlashColor = true;
    /// <summary>
    /// Color the sprite is painted during the 0.05-second flash.
    /// </summary>
    [BoxGroup("On Damage")]
    [ShowIf("onDamageTakenFlashColor", true)]
    public Color damageColor = Color.white;

    /// <summary>
    /// Assigned in InitData from the child named SpreadDamageSensor, or set to null.
    /// </summary>
    [BoxGroup("On Damage")]
    public PerceptionSensor spreadDamagePerceptionSensor;
    #endregion On Damage
    #region Health Bar
    /// <summary>
    /// Gates bar creation in Start, showing the bar on hit, the wobble, and destroying the bar in
    /// OnDestroy.
    /// </summary>
    [BoxGroup("Health Bar")]
    public bool hasToHaveHealthBar = true;
    [ShowIf("hasToHaveHealthBar", true)]
    [BoxGroup("Health Bar")]
    public HealthBar healthBar;
    [ShowIf("hasToHaveHealthBar", true)]
    [BoxGroup("Health Bar")]
    public GameObject healthBarPosition;
    #endregion

    // Flash Color
    private Shader originalShader;
    private Color originalColor;
    /// <summary>
    /// NoHealthLeft reads this for the weapon kill callback and TrackAttackerInBT for the AI
    /// target.
    /// </summary>
    public GameObject lastAttacker;

    #region Lifesteal Flags And Variables
    /// <summary>
    /// Last hit after all reductions, together with its damage type.
    /// </summary>
    private float lastBlowDamage;
    private DamageType lastBlowDamageType;
    #endregion Lifesteal Flags And Variables

    // Update Sprite if changes are needed for health based sprite
    public void UpdateSpriteOrAnimation() {
        UpdateSpriteIfNeeded();
        UpdateAnimationIfNeeded();
    }

    #region Generate health over time
    /// <summary>
    /// Stopping by name affects only routines started with the string name, which is how
    /// AutoRegenerateHealth starts it.
    /// </summary>
    private void StopAutoRegeneratingHealth() {
        StopCoroutine("RegenerateHealthRoutine");
        isRegeneratingHealth = false;
    }

    private void AutoRegenerateHealth() {
        // Starts only when enabled, not already running and below the maximum.
        if(canAutoRegenerateHealth && !isRegeneratingHealth && CurrentHealth < MaxHealth) {
            StartCoroutine("RegenerateHealthRoutine");
        }
    }

    private IEnumerator PauseBeforeHealthRegenerationRoutine() {
        // Yields one frame at a time until the pause since the last health change has passed.
        while ((Time.time - timeWhenLostHealth) < pauseBeforeHealthRegenerationStart) {
            yield return null;
        }
    }

    private IEnumerator RegenerateHealthRoutine() {
        isRegeneratingHealth = true;
        yield return PauseBeforeHealthRegenerationRoutine();
        // The setter clamps at the maximum, so the exact equality is reached once a tick
        // overshoots. For example, 7 of 10 with 2 per tick goes 9, then 11, stored as 10.
        while(CurrentHealth != MaxHealth) {
            yield return new WaitForSeconds(healthRegenerationTick);
            CurrentHealth += healthRegenerationPerSecond;
            if(CurrentHealth > MaxHealth) {
                CurrentHealth = MaxHealth;
            }
        }
        isRegeneratingHealth = false;
    }

    #endregion generate health over time



    // When we are attacked towards last Attacker
    private void TrackAttackerInBT() {
        // Redirects the owner's behaviour tree to lastAttacker. This happens only when the
        // blackboard already has a targetToAttack variable, the owner has a perception system, and
        // lastAttacker is a Character with a health system.
        Blackboard blackboard = healthOwner.GetComponent<Blackboard>();
        //if attacker has AI
        if (blackboard != null && blackboard.GetVariable("targetToAttack",null) != null &&
            healthOwner.perceptionSystem != null && lastAttacker != null &&
            lastAttacker.GetComponent<Character>() != null &&
            lastAttacker.GetComponent<Character>().healthSystem != null)
        {
            blackboard.SetValue("targetToAttack", lastAttacker);
        }
    }

    private void WoobleHealthBar() {
        if (!hasToHaveHealthBar || healthBar == null)
            return;
        // Replays the bar's configured tween from its start on each hit.
        healthBar.GetComponent<DOTweenAnimation>().DORestart(false);
    }

    //Update sprite if changes are needed for health based sprite
    public void UpdateSpriteIfNeeded() {
        if (!hasHealthBasedSprite) {
            return;
        }

        Sprite spriteRenderer = healthOwner.gameObject.GetComponent<SpriteRenderer>().sprite;
        // The sprite is replaced only when a stage exists for this percentage and differs from the
        // current one.
        Sprite item = progressSystemSprite.ReturnCorrectItemBasedOnProgress(CurrentHealthInPercent);
        if (item != null && spriteRenderer != item) {
            healthOwner.gameObject.GetComponent<SpriteRenderer>().sprite = item;
        }
    }

    public void UpdateAnimationIfNeeded() {
    }

    private void FlashColor() {
        StartCoroutine(FlashColorRoutine());
    }

    private IEnumerator FlashColorRoutine() {
        SpriteRenderer flashRenderer = GetFlashRenderer();
        // The text shader draws the sprite as a flat silhouette in the material color until the
        // originals are restored.
        flashRenderer.material.shader = Shader.Find("GUI/Text Shader");
        flashRenderer.material.color = damageColor;

        yield return new WaitForSeconds(0.05f);

        flashRenderer.material.shader = originalShader;
        flashRenderer.material.color = originalColor;
    }

    private SpriteRenderer GetFlashRenderer() {
        if (healthOwner.spriteSystem != null) {
            return healthOwner.spriteSystem.mySpriteRenderer;
        }
        return healthOwner.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Static, so kills and heals from any source can show numbers. The offset is added to the
    /// random horizontal jitter and to the fixed lift.
    /// </summary>
    public static void ShowHealthText(float amount, GameObject target, Color color, Vector2 offest) {
        if (!Singleton<OptionsController>.Instance.DamageNumbersEnabled) {
            return;
        }

        if(target != null) {
            // Only these four tags get numbers; a null target passes this filter.
            if (!target.CompareTag("Player") && !target.CompareTag("Enemy") && !target.CompareTag("Companion") &&
                !target.CompareTag("Boss")) {
                return;
            }
        }

        // A pooled text object is reused rather than created for each number.
        floatingTextGO = Singleton<PoolController>.Instance.GetOrCreateFromPool(Resources.Load<GameObject>("UI/FloatingText"), string.Empty);
        TMPro.TextMeshPro tempTextmesh = floatingTextGO.GetComponent<TMPro.TextMeshPro>();
        tempTextmesh.text = amount.ToString();
        tempTextmesh.color = color;
        // Example: a target at (2, 3) with zero offset places text between x 1.5 and 2.5, at y 4.
        floatingTextGO.transform.position = new Vector3(target.transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f) + offest.x, target.transform.position.y + 1f + offest.y, 0);
        floatingTextGO.transform.DOMoveY(floatingTextGO.transform.position.y + 0.5f, 0.5f).SetEase(Ease.OutBack).SetLoops(1);
        floatingTextGO.transform.DOPunchScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f, 1, 1f).SetEase(Ease.OutBack).SetLoops(1);
        // The alpha fades to zero over 0.4 seconds, starting after the 0.2-second punch.
        tempTextmesh.DOColor(new Color(tempTextmesh.color.r, tempTextmesh.color.g, tempTextmesh.color.b, 0), 0.4f).SetDelay(0.2f);
    }

    /// <summary>
    /// FlashColor is added only when the flag is set; UnsubscribeFromEvents reads the same flag to
    /// remove it.
    /// </summary>
    private void SubscribeToEvents() {
        if (onDamageTakenFlashColor) {
            damageTakenEvent += FlashColor;
        }

        damageTakenEvent += TrackAttackerInBT;
        damageTakenEvent += WoobleHealthBar;
    }

    private void UnsubscribeFromEvents() {
        if (onDamageTakenFlashColor) {
            damageTakenEvent -= FlashColor;
        }

        damageTakenEvent -= TrackAttackerInBT;
        damageTakenEvent -= WoobleHealthBar;
    }

    private void OnDestroy() {
        // Coroutines stop first, so no flash or regeneration step runs against a destroyed owner;
        // the separately instantiated bar is destroyed with this component.
        StopAllCoroutines();
        if (hasToHaveHealthBar && healthBar != null)
            GameObject.Destroy(healthBar.gameObject);
        UnsubscribeFromEvents();
    }
}
