/*
 * Drives one particle system whose texture-sheet sprite list holds the effects active at a moment.
 * Each status category (damage, movement, restoration, charge) looks up its sprites in the
 * configured weakness system. Activating a category adds those sprites and starts playback.
 * Deactivating it removes any sprite in the sheet that matches one of them, then stops playback
 * when the sheet is nearly empty. The per-category lists and the charge flag stop the same effect
 * being added twice. Starting and stopping also toggles this GameObject and the SpriteToParticles
 * emitter together. The last two methods position pooled particles from the shared
 * ParticleController.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffectSystem : Sirenix.OdinInspector.SerializedMonoBehaviour
{
    /// <summary>
    /// Needed only by ActivateChargeParticle, which reads the owner's equipped items and returns
    /// without it.
    /// </summary>
    [SerializeField]
    public Character particleSystemOwner;
    private ParticleSystem myParticleSystem;
    private SpriteToParticlesAsset.SpriteToParticles mySpriteToParticles;

    /// <summary>
    /// Each list records which types have sprites in the sheet, so the Activate methods can skip
    /// repeats.
    /// </summary>
    private List<DamageType> currentDamageParticles = new List<DamageType>();
    /// <summary>
    /// Damage types listed here never get particles, because ActivateDamageParticle returns early
    /// for them.
    /// </summary>
    public List<DamageType> hiddenDamageParticles = new List<DamageType>();
    private List<MovementManipulationType> currentMovementParticles = new List<MovementManipulationType>();
    private List<RestorationType> currentRestorationParticles = new List<RestorationType>();
    private bool chargedParticlesActive = false;

    void Awake()
    {
        myParticleSystem = GetComponent<ParticleSystem>();
        mySpriteToParticles = GetComponent<SpriteToParticlesAsset.SpriteToParticles>();
    }
    void Start()
    {
        // Both emitters start stopped, so nothing shows until an Activate method calls
        // PlayParticles.
        myParticleSystem.Stop();
        mySpriteToParticles.Stop();
    }

    public void ActivateDamageParticle(DamageType damageType)
    {
        // Returning here prevents the same sprites being appended a second time for an active
        // type.
        if (currentDamageParticles.Contains(damageType) || hiddenDamageParticles.Contains(damageType)) { return; }
        List<Sprite> particles = null;
        switch (damageType)
        {
            case DamageType.Acid:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.acidParticles;
                break;
            case DamageType.Fire:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.fireParticles;
                break;
            case DamageType.Ice:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.iceParticles;
                break;
            case DamageType.Poison:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.poisonParticles;
                break;
        }

        // Damage types outside the four cases leave particles null, so nothing is added or
        // recorded.
        if (particles == null) { return; }
        for (int i = 0; i < particles.Count; i++)
        {
            // Sprites are appended to the one shared sheet, so several active types show mixed
            // together.
            myParticleSystem.textureSheetAnimation.AddSprite(particles[i]);
        }
        // The type is recorded only after its sprites are in, so it stays unrecorded when the
        // config list is null.
        currentDamageParticles.Add(damageType);

        PlayParticles();
    }

    /// <summary>
    /// Works even for a type that was never activated: its sprites just match nothing, and
    /// StopParticlesIfNeeded still runs.
    /// </summary>
    public void DeactivateDamageParticle(DamageType damageType)
    {
        List<Sprite> particles = null;
        switch (damageType)
        {
            case DamageType.Acid:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.acidParticles;
                break;
            case DamageType.Fire:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.fireParticles;
                break;
            case DamageType.Ice:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.iceParticles;
                break;
            case DamageType.Poison:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.poisonParticles;
                break;
        }

        if (particles == null) { return; }
        for (int i = 0; i < particles.Count; i++)
        {
            for (int j = 0; j < myParticleSystem.textureSheetAnimation.spriteCount; j++)
            {
                Sprite sprite = myParticleSystem.textureSheetAnimation.GetSprite(j);
                // Sprites are matched by reference against the configured list, so only the exact
                // assets that were added are found.
                if (sprite == particles[i])
                {
                    myParticleSystem.textureSheetAnimation.RemoveSprite(j);
                }
            }
        }

        currentDamageParticles.Remove(damageType);
        StopParticlesIfNeeded();
    }

    public void ActivateMovementParticle(MovementManipulationType movementManipulation)
    {
        // Same duplicate guard as for damage, without a hidden list.
        if (currentMovementParticles.Contains(movementManipulation)) { return; }
        List<Sprite> particles = null;
        switch (movementManipulation)
        {
            case MovementManipulationType.Haste:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.hasteParticles;
                break;
            case MovementManipulationType.Slow:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.slowParticles;
                break;
            case MovementManipulationType.Stun:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.stunParticles;
                break;
        }

        if (particles == null) { return; }
        for (int i = 0; i < particles.Count; i++)
        {
            myParticleSystem.textureSheetAnimation.AddSprite(particles[i]);
        }
        currentMovementParticles.Add(movementManipulation);

        PlayParticles();

    }

    public void DeactivateMovementParticle(MovementManipulationType movementManipulation)
    {
        List<Sprite> particles = null;
        switch (movementManipulation)
        {
            case MovementManipulationType.Haste:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.hasteParticles;
                break;
            case MovementManipulationType.Slow:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.slowParticles;
                break;
            case MovementManipulationType.Stun:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.stunParticles;
                break;
        }

        if (particles == null) { return; }
        for (int i = 0; i < particles.Count; i++)
        {
            for (int j = 0; j < myParticleSystem.textureSheetAnimation.spriteCount; j++)
            {
                Sprite sprite = myParticleSystem.textureSheetAnimation.GetSprite(j);
                if (sprite == particles[i])
                {
                    myParticleSystem.textureSheetAnimation.RemoveSprite(j);
                }
            }
        }

        currentMovementParticles.Remove(movementManipulation);
        StopParticlesIfNeeded();
    }

    public void ActivateRestorationParticle(RestorationType restorationType)
    {
        // Same duplicate guard; only Health and Stamina have sprite lists.
        if (currentRestorationParticles.Contains(restorationType)) { return; }
        List<Sprite> particles = null;
        switch (restorationType)
        {
            case RestorationType.Health:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.healParticles;
                break;
            case RestorationType.Stamina:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.staminaRestoreParticles;
                break;
        }

        if (particles == null) { return; }
        for (int i = 0; i < particles.Count; i++)
        {
            myParticleSystem.textureSheetAnimation.AddSprite(particles[i]);
        }
        currentRestorationParticles.Add(restorationType);

        PlayParticles();

    }

    public void DeactivateRestorationParticle(RestorationType restorationType)
    {
        List<Sprite> particles = null;
        switch (restorationType)
        {
            case RestorationType.Health:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.healParticles;
                break;
            case RestorationType.Stamina:
                particles = Singleton<GameController>.Instance.config.weaknessSystem.staminaRestoreParticles;
                break;
        }

        if (particles == null) { return; }
        for (int i = 0; i < particles.Count; i++)
        {
            for (int j = 0; j < myParticleSystem.textureSheetAnimation.spriteCount; j++)
            {
                Sprite sprite = myParticleSystem.textureSheetAnimation.GetSprite(j);
                if (sprite == particles[i])
                {
                    myParticleSystem.textureSheetAnimation.RemoveSprite(j);
                }
            }
        }

        currentRestorationParticles.Remove(restorationType);
        StopParticlesIfNeeded();
    }

    public void ActivateChargeParticle()
    {
        // The boolean stands in for a list, since there is only one charge effect.
        if (chargedParticlesActive) { return; }

        List<Sprite> chargeParticles = Singleton<GameController>.Instance.config.weaknessSystem.chargeParticles;
        if (particleSystemOwner == null || chargeParticles == null) { return; }

        // The chargeParticles indices map to slots: 0 melee, 1 ranged, 2 special, 3 armor. With
        // only a melee and a ranged weapon equipped, entries 0 and 1 are added. The list needs an
        // entry for each slot that has an item.
        if (particleSystemOwner.inventorySystem.EquippedMeleeWeapon != null) { myParticleSystem.textureSheetAnimation.AddSprite(chargeParticles[0]); }
        if (particleSystemOwner.inventorySystem.EquippedRangedWeapon != null) { myParticleSystem.textureSheetAnimation.AddSprite(chargeParticles[1]); }
        if (particleSystemOwner.inventorySystem.EquippedSpecialWeapon != null) { myParticleSystem.textureSheetAnimation.AddSprite(chargeParticles[2]); }
        if (particleSystemOwner.inventorySystem.EquippedArmor != null) { myParticleSystem.textureSheetAnimation.AddSprite(chargeParticles[3]); }

        // Set even when no slot has an item, so a second call adds nothing until
        // DeactivateChargeParticle clears it.
        chargedParticlesActive = true;

        PlayParticles();
    }

    public void DeactivateChargeParticle()
    {
        // All charge sprites are searched for, whatever was equipped at activation time.
        List<Sprite> chargeParticles = Singleton<GameController>.Instance.config.weaknessSystem.chargeParticles;
        if (chargeParticles == null) { return; }
        for (int i = 0; i < chargeParticles.Count; i++)
        {
            for (int j = 0; j < myParticleSystem.textureSheetAnimation.spriteCount; j++)
            {
                Sprite sprite = myParticleSystem.textureSheetAnimation.GetSprite(j);
                if (sprite == chargeParticles[i])
                {
                    myParticleSystem.textureSheetAnimation.RemoveSprite(j);
                }
            }
        }

        chargedParticlesActive = false;
        StopParticlesIfNeeded();
    }

    private void PlayParticles()
    {
        // The GameObject is activated before Play, because a particle system on an inactive object
        // does not run.
        gameObject.SetActive(true);

        myParticleSystem.Play();
        mySpriteToParticles.Play();
        // A fixed rate of 15 while any effect is active; StopParticles sets it back to 0.
        mySpriteToParticles.EmissionRate = 15;
    }

    private void StopParticles()
    {
        gameObject.SetActive(false);

        myParticleSystem.Stop();
        mySpriteToParticles.Stop();
        mySpriteToParticles.EmissionRate = 0;
    }

    private void StopParticlesIfNeeded()
    {
        // Playback continues while the sheet holds two or more sprites. With one or none left,
        // everything stops and the object is deactivated.
        if (myParticleSystem.textureSheetAnimation.spriteCount > 1) { return; }

        StopParticles();
    }

    public void ActivateSpawnParticles()
    {
        // Unlike PapaJohn.Show, this also activates the pooled spawn particles after moving them
        // here.
        GameObject spawnParticleSystem = Singleton<ParticleController>.Instance.GetEnemySpawnParticles();
        spawnParticleSystem.transform.position = transform.position;
        spawnParticleSystem.SetActive(true);
    }

    public void CastSmoke(GameObject targetObject)
    {
        // The smoke object is only moved to the target; it is not activated here.
        GameObject smoke = Singleton<ParticleController>.Instance.GetCastSmokeParticles();

        smoke.transform.position = targetObject.transform.position;
    }
}
