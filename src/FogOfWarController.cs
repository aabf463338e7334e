/*
 * Moves itself onto the player every frame and shows one of two child images, chosen by LightSize,
 * while isDark is set. ActivateFogOfWar hides every area and then shows the requested one,
 * optionally fading it in with DOTween. When given a duration it starts DeactivateFogOfWarRoutine,
 * which counts timeToUncloak down and then calls DeactivateFogOfWar. While that timer runs, new
 * activations are ignored. Holding 9 or 0 turns the big area on or off.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FogOfWarController : Singleton<FogOfWarController>
{
    /// <summary>
    /// Filled from children found by name in Awake; both public methods return early if the entry
    /// for a size is null.
    /// </summary>
    Dictionary<LightSize, GameObject> lightGOByLightSize = new Dictionary<LightSize, GameObject>();
    bool isDark = false;
    bool cloakRoutineStarted = false;
    /// <summary>
    /// Seconds left before a timed fog lifts; above zero only while DeactivateFogOfWarRoutine is
    /// counting.
    /// </summary>
    float timeToUncloak;
    /// <summary>
    /// Kept so a new activation can stop a pending timed deactivation.
    /// </summary>
    Coroutine uncloakRoutine;

    void Awake()
    {
        this.lightGOByLightSize.Add(LightSize.Big, this.transform.Find("BigLightedArea").transform.gameObject);
        this.lightGOByLightSize.Add(LightSize.Small, this.transform.Find("SmallLightedArea").transform.gameObject);
    }

    void Update()
    {
        this.FollowPlayer();

        // GetKey is true every frame the key is held, so this call repeats each frame; with
        // duration 0 it never starts a timer.
        if (Input.GetKey(KeyCode.Alpha9))
        {
            //big cloak
            this.ActivateFogOfWar(LightSize.Big, false, 1.0f, 0.0f);
        }
        if (Input.GetKey(KeyCode.Alpha0))
        {
            this.DeactivateFogOfWar(LightSize.Big, false, 0.0f);
        }
    }

    void FollowPlayer()
    {
        this.gameObject.transform.position = Singleton<PlayerController>.Instance.playerGO.transform.position;
    }

    public void ActivateFogOfWar(LightSize lightSize = LightSize.Big, bool fadeIn = false, float fadeInDuration = 1.0f, float duration = 0.0f)
    {
        // Only timed fogs block here: an untimed fog leaves timeToUncloak at 0, so a later call
        // can switch it, e.g. from Big to Small.
        if (this.timeToUncloak > 0.0f && this.isDark) 
        {
            //already cloaked and still waiting to uncloak
            return;
        }

        isDark = true;

        // Reached with a live routine after a manual deactivation during a timed fog; stopping it
        // keeps that old timer from lifting the new fog.
        if (this.uncloakRoutine != null)
        {
            StopCoroutine(this.uncloakRoutine);
            this.uncloakRoutine = null;
        }
        this.timeToUncloak = 0.0f;

        // Hides all areas first so only the requested size shows.
        foreach (KeyValuePair<LightSize, GameObject> entry in this.lightGOByLightSize)
        {
            if (entry.Value != null)
            {
                entry.Value.SetActive(false);
            }
        }

        if (this.lightGOByLightSize[lightSize] == null)
        {
            return;
        }

        Image lightSizeImage = lightGOByLightSize[lightSize].GetComponent<Image>();
        if (lightSizeImage == null)
        {
            return;
        }

        this.lightGOByLightSize[lightSize].SetActive(true);
        if (fadeIn)
        {
            lightSizeImage.color = new Color(255, 255, 255, 0);
            // DOTween moves the alpha from 0 to 1 over fadeInDuration.
            lightSizeImage.DOFade(1, fadeInDuration);
        }
        else
        {
            lightSizeImage.color = new Color(255, 255, 255, 1);
        }

        if (duration > 0)
        {
            // With duration 5, the fog lifts about 5 seconds later, reusing fadeIn as the fade-out
            // flag and fadeInDuration as the fade-out time.
            this.uncloakRoutine = StartCoroutine(this.DeactivateFogOfWarRoutine(lightSize, fadeIn, fadeInDuration, duration));
        }
    }

    public void DeactivateFogOfWar(LightSize lightSize = LightSize.Big, bool fadeOut = false, float fadeOutDuration = 0.0f)
    {
        if (this.lightGOByLightSize[lightSize] == null)
        {
            return;
        }

        Image lightSizeImage = this.lightGOByLightSize[lightSize].GetComponent<Image>();
        if (lightSizeImage == null)
        {
            return;
        }

        // Does nothing when no fog is active, so repeated calls are harmless.
        if (!this.isDark)
        {
            return;
        }

        this.isDark = false;

        this.lightGOByLightSize[lightSize].SetActive(true);
        if (fadeOut && fadeOutDuration > 0.0f)
        {
            // The object is hidden only once the alpha tween reaches 0.
            lightSizeImage.DOFade(0, fadeOutDuration).OnComplete(() =>
            {
                this.lightGOByLightSize[lightSize].SetActive(false);
            });
        }
        else
        {
            this.lightGOByLightSize[lightSize].SetActive(false);
        }
    }

    public IEnumerator DeactivateFogOfWarRoutine(LightSize lightSize = LightSize.Big, bool fadeIn = false, float fadeOutDuration = 0.0f, float duration = 0.0f)
    {
        // Adds to the remaining time, which ActivateFogOfWar resets before each new fog.
        this.timeToUncloak += duration;
        // Counts down by frame time; 2 seconds at 60 fps take about 120 frames.
        while (this.timeToUncloak > 0.0f)
        {
            this.timeToUncloak -= Time.deltaTime;
            yield return null;
        }
        // Resetting the negative leftover keeps the next routine's += from starting below zero and
        // ending early.
        this.timeToUncloak = 0.0f;
        this.DeactivateFogOfWar(lightSize, fadeIn, fadeOutDuration);
    }
}
