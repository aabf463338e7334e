/*
 * Tracks a stamina value clamped between zero and MaxStamina and raises events each time the
 * CurrentStamina setter runs. Every frame, Update starts RegenerateStaminaRoutine when auto
 * regeneration is allowed, no routine is running and stamina is below max. The routine waits until
 * 0.5 s have passed since the last setter call. It then adds the base amount plus any active bonus
 * every staminaRegenerationTick seconds until full. LooseStamina stops a running regeneration
 * before subtracting, so the next regeneration starts fresh after the pause.
 */
using System.Collections;
using UnityEngine;

public class StaminaSystem : MonoBehaviour
{
    public delegate void OnStaminaBeingRegenerated();
    public delegate void OnStaminaFullyRegenerated();
    public delegate void OnStaminaLose();
    public delegate void OnNoStaminaLeft();
    public delegate void OnStaminaChanged();
    public delegate void OnMaxStaminaChanged();
    public event OnStaminaBeingRegenerated staminaBeingRegeneratedEvent;
    public event OnStaminaFullyRegenerated staminaFullyRegeneratedEvent;
    public event OnStaminaLose staminaLoseEvent;
    public event OnNoStaminaLeft noStaminaLeftEvent;
    public event OnStaminaChanged staminaChangedEvent;
    public event OnMaxStaminaChanged onMaxStaminaChangedEvent;
    public AudioClip noStaminaLeftSFX;
    public float startingMaxStamina = 30;
    [SerializeField]
    private float maxStamina;
    private float oldStamina;
    [SerializeField]
    private float currentStamina;
    public bool isRegeneratingStamina = false;
    public bool canAutoRegenerateStamina = true;
    /// <summary>
    /// Stamped by every CurrentStamina write, gains included, not only by losses.
    /// </summary>
    private float timeWhenLostStamina;
    private float pauseBeforeStaminaRegenerationStart = 0.5f;
    /// <summary>
    /// Seconds between regeneration steps. Example: tick 1, base 1 and bonus 8 active gives 9
    /// stamina per second.
    /// </summary>
    public float staminaRegenerationTick = 1f;
    //regeneration stamina per second
    public float staminaRegenerationPerSecond = 1;
    public float staminaRegenerationPerSecondBonus = 8;
    public float currentStaminaRegenerationPerSecondBonus = 0;
    private bool pauseReached;

    public float MaxStamina
    {
        // Setting max does not touch currentStamina. The next CurrentStamina write clamps to the
        // new value.
        set
        {
            maxStamina = value;
            if(onMaxStaminaChangedEvent != null)
            {
                onMaxStaminaChangedEvent();
            }
            if(staminaChangedEvent != null)
            {
                staminaChangedEvent();
            }
        }
        get { return maxStamina; }
    }

    public float CurrentStamina
    {
        set
        {
            // oldStamina is taken before clamping, and the comparisons below use the clamped
            // value. Example: max 30, current 28, adding 5 clamps to 30. The regenerating,
            // fully-regenerated and changed events fire.
            oldStamina = currentStamina;
            currentStamina = value;

            timeWhenLostStamina = Time.time;

            if (currentStamina > maxStamina)
            {
                currentStamina = maxStamina;
            }
            if (currentStamina < 0)
            {
                currentStamina = 0;
            }

            //Invoke Events
            if (oldStamina < currentStamina)
            {
                if (staminaBeingRegeneratedEvent != null)
                {
                    staminaBeingRegeneratedEvent();
                }
            }

            if (currentStamina >= MaxStamina)
            {
                if (staminaFullyRegeneratedEvent != null)
                {
                    staminaFullyRegeneratedEvent();
                }
            }

            // Uses >=, so a write that leaves the value unchanged also raises this event. Example:
            // at 30/30, RegenerateStaminaInstantly raises the lose and fully-regenerated events
            // but not the changed event.
            if (oldStamina >= currentStamina)
            {
                if (staminaLoseEvent != null)
                {
                    staminaLoseEvent();
                }
            }

            if (currentStamina <= 0)
            {
                if (noStaminaLeftEvent != null)
                {
                    noStaminaLeftEvent();
                }
            }

            if(oldStamina != currentStamina)
            {
                if (staminaChangedEvent != null)
                {
                    staminaChangedEvent();
                }
            }
        }
        get { return currentStamina; }
    }
    void Start()
    {
        noStaminaLeftEvent += new OnNoStaminaLeft(OnNoStamina);
    }

    void Update()
    {

        AutoRegenerateStamina();
    }

    public void LooseStamina(float amount)
    {
        // Regeneration stops before the subtraction. The setter's timestamp then delays the next
        // routine by the pause.
        StopAutoRegeneratignStamina();

        CurrentStamina -= amount;
    }
    
    public void RecoverStaminaForAmount(float staminaAmount)
    {
        CurrentStamina += staminaAmount;
    }

    public void RegenerateStaminaInstantly()
    {
        CurrentStamina = MaxStamina;
    }


    void StopAutoRegeneratignStamina()
    {
        // StopCoroutine with a string stops only coroutines started by that string, which is why
        // AutoRegenerateStamina starts the routine by name.
        StopCoroutine("RegenerateStaminaRoutine");
        isRegeneratingStamina = false;
    }

    void AutoRegenerateStamina()
    {


        // The isRegeneratingStamina flag keeps Update from starting a second routine every frame.
        if (canAutoRegenerateStamina && !isRegeneratingStamina && CurrentStamina < MaxStamina)
        {
            StartCoroutine("RegenerateStaminaRoutine");
        }


    }

    void OnNoStamina()
    {
    }

    IEnumerator FastRegenerateStaminaRoutine()
    {
        isRegeneratingStamina = true;
        yield return new WaitForSeconds(3f);

        float staminaRegenerationChunk = MaxStamina / 4;

        while (CurrentStamina != MaxStamina)
        {
            CurrentStamina += staminaRegenerationPerSecond;

            if (CurrentStamina > MaxStamina)
            {
                CurrentStamina = MaxStamina;
            }

            yield return new WaitForSeconds(0.25f);

        }

        isRegeneratingStamina = false;
    }

    public void ActivateFastStaminaRegeneration()
    {
        // The bonus takes effect on the next tick of RegenerateStaminaRoutine.
        currentStaminaRegenerationPerSecondBonus = staminaRegenerationPerSecondBonus;
    }

    public void DeactivateFastStaminaRegeneration()
    {
        currentStaminaRegenerationPerSecondBonus = 0;
    }

    IEnumerator RegenerateStaminaRoutine()
    {
        isRegeneratingStamina = true;
        yield return PauseBeforeStaminaRegenerationRoutine();
        // Exits only on exact equality. The setter's clamp makes the last step land on max: at
        // 29.5 of 30, adding 1 clamps to 30 and ends the loop.
        while (CurrentStamina != MaxStamina)
        {
            yield return new WaitForSeconds(staminaRegenerationTick);
            CurrentStamina += staminaRegenerationPerSecond + currentStaminaRegenerationPerSecondBonus;

            if (CurrentStamina > MaxStamina)
            {
                CurrentStamina = MaxStamina;
            }
        }

        isRegeneratingStamina = false;
    }

    IEnumerator PauseBeforeStaminaRegenerationRoutine()
    {
        // Polls each frame until the pause has passed since the last stamina write.
        while ((Time.time - timeWhenLostStamina) < pauseBeforeStaminaRegenerationStart)
        {
            yield return null;
        }
    }


}
