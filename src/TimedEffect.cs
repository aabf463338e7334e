using UnityEngine;

/// <summary>
/// Base of the effects that run on their own holder object for a while: StartEffect once,
/// ApplyEffect after startTime and then every repeatTime seconds (once if repeatTime is 0), and
/// EndEffect after duration, which destroys the holder. Subclasses set target and duration before
/// Start runs.
/// </summary>
public abstract class TimedEffect : MonoBehaviour
{
    public Character target;
    public float duration;
    public bool spread;
    public bool stackable;
    public float startTime = 0f;
    public float repeatTime = 1f;
    // Seconds until EndEffect; counts down from duration once the effect has started.
    public float timeLeft;

    public virtual void Start()
    {
        StartEffect();
        if (repeatTime > 0)
        {
            InvokeRepeating("ApplyEffect", startTime, repeatTime);
        }
        else
        {
            Invoke("ApplyEffect", startTime);
        }
        Invoke("EndEffect", duration);
    }

    private void Update()
    {
        timeLeft -= Time.deltaTime;
    }

    protected virtual void StartEffect()
    {
        timeLeft = duration;
    }

    protected virtual void ApplyEffect()
    {
    }

    protected virtual void EndEffect()
    {
        Destroy(gameObject);
    }
}
