/*
 * Runs a timer coroutine that fires OnStart, then OnTick every tickSecondLength seconds, then
 * OnFinish, and restarts itself until timesToRepeat runs are done; -1 repeats forever. A random
 * delay, if chosen, is drawn once in Awake and reused for every run. Disabling or destroying the
 * object stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;
using Sirenix.OdinInspector;

// Just creates a timer and executes events when it runs out.
public class Countdown : MonoBehaviour
{
    public UnityEvent OnStart;
    public UnityEvent OnTick;
    public UnityEvent OnFinish;

    public bool autoStart = true;
    
    public float time;

    public float delay;
    public bool randomDelay;
    [ShowIf("randomDelay")]
    public float minDelay;
    [ShowIf("randomDelay")]
    public float maxDelay;

    public float tickSecondLength = 1;

    int timesRepeated;
    public int timesToRepeat = 1;

    void Awake()
    {
        if (randomDelay)
            delay = UnityEngine.Random.Range(minDelay, maxDelay);
    }

    void OnEnable()
    {
        if (autoStart)
        {
            StartCountdown();
        }
    }
    
    public void StartCountdown()
    {
        StartCoroutine(CountdownRoutine());
    }

    IEnumerator CountdownRoutine()
    {
        var timeStarted = Time.time;
        var timeLeft = time;
        var timeSinceTick = 0f;

        if (delay > 0)
            yield return new WaitForSeconds(delay);

        // The check comes after the delay, so with timesToRepeat 1 a second run waits out the
        // delay before stopping.
        if (timesToRepeat != -1 && timesRepeated >= timesToRepeat)
        {
            yield break;
        }

        OnStart.Invoke();

        while (timeLeft >= 0)
        {
            timeLeft -= Time.deltaTime;
            timeSinceTick += Time.deltaTime;

            if(timeSinceTick >= tickSecondLength)
            {
                OnTick.Invoke();
                // The counter resets to zero rather than subtracting tickSecondLength, so time
                // past each tick boundary is not carried over.
                timeSinceTick = 0;
            }
            
            yield return null;
        }

        OnFinish.Invoke();

        timesRepeated++;
        yield return CountdownRoutine();
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
