/*
 * A floor plate that turns on when the player steps onto it, swapping its sprite and playing a
 * sound. Each plate registers itself with the shared PressurePlateController. When the player
 * steps off a plate and no registered plate is still inactive, the controller sets its zoeSummoned
 * flag and summons Zoe once at that plate.
 */
using System.Linq;
using UnityEngine;

public class PressurePlate : MonoBehaviour
{
    private SpriteRenderer mySpriteRenderer;

    private bool m_isActive;

    public PressurePlateType pressurePlateType;
    public Sprite activeSprite;
    public Sprite inactiveSprite;
    public AudioClip activatePressurePlateSFX;
    public AudioClip deactivatePressurePlateSFX;
    public bool IsActivated
    {
        // The setter swaps the sprite, so the visual always follows the state.
        get => m_isActive;
        set
        {
            m_isActive = value;
            mySpriteRenderer.sprite = !m_isActive ? inactiveSprite : activeSprite;
        }
    }

    private void Awake()
    {
        // Registration in Awake puts every plate in the list before any trigger event can check
        // it.
        Singleton<PressurePlateController>.Instance.pressurePlates.Add(this);
        mySpriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D target)
    {
        if (target.CompareTag("Player"))
        {
            // Only the off-to-on change is handled; nothing here sets a plate back to false.
            if (!IsActivated)
            {
                IsActivated = true;

                if (IsActivated && activatePressurePlateSFX != null)
                {
                    Singleton<SoundController>.Instance.PlaySFX(activatePressurePlateSFX);
                }

                if (!IsActivated && deactivatePressurePlateSFX != null)
                {
                    Singleton<SoundController>.Instance.PlaySFX(deactivatePressurePlateSFX);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D target)
    {
        if (target.CompareTag("Player"))
        {
            // The flag is set before SummonZoe, so later exits cannot summon a second time.
            if (!Singleton<PressurePlateController>.Instance.zoeSummoned)
            {
                // FirstOrDefault returns null only when no plate is inactive. With three plates
                // and one still off, nothing happens.
                if (Singleton<PressurePlateController>.Instance.pressurePlates.Where(plate => !plate.IsActivated).FirstOrDefault() == null)
                {
                    Singleton<PressurePlateController>.Instance.zoeSummoned = true;
                    Singleton<PressurePlateController>.Instance.SummonZoe(gameObject);
                }
            }
        }
    }
}
