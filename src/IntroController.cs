/*
 * Shows the intro text cards one after another on first launch, then fades the background out and
 * records that the intro was played. Start chooses between the full sequence and going straight to
 * the fade. The fade routine is the single exit: it marks the profile, saves, ends the cutscene
 * state and disables the object, whose OnDisable stops any coroutines still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroController : Singleton<IntroController>
{
    public bool isPlayingIntro = false;
    public GameObject Bg;
    public GameObject texts;
    public List<GameObject> textGOs = new List<GameObject>();
    public float textUncloakTime = 1f;
    public float textHideTime = 1f;
    bool skipIntroPressed = false;
    bool timerReached = false;

    private void Awake()
    {
        Bg = GameObject.Find("BG");
        GetTextsGOs();
    }

    void Start()
    {
        if (!Singleton<PlayerProfileController>.Instance.currentPlayerProfile.introPlayed)
        {
            StartIntroSequence();
        }
        else
        {
            FadeOutIntroScreen();
        }
    }

    void Update()
    {
        if (skipIntroPressed)
        {
            FadeOutIntroScreen();
        }
    }
    
    /// <summary>
    /// Every direct child of the Texts child becomes one card, in hierarchy order.
    /// </summary>
    void GetTextsGOs()
    {
        texts = transform.Find("Texts").gameObject;
        foreach (Transform t in texts.transform)
        {
            textGOs.Add(t.gameObject);
        }
    }

    void StartIntroSequence()
    {
        Singleton<CutsceneController>.Instance.IsPlayingCutscene = true;
        StartCoroutine(StartIntroSequenceRoutine());
    }

    IEnumerator StartIntroSequenceRoutine()
    {
        isPlayingIntro = true;
        yield return null;
        yield return null;

        for (int i=0; i < textGOs.Count; i++)
        {
            timerReached = false;
            textGOs[i].SetActive(true);
            Coroutine waitRoutine = StartCoroutine(Wait(5));
            // Each card stays until five seconds pass or Dash is pressed, whichever comes first.
            // The inner check breaks on either, and the pending timer is stopped so it cannot set
            // timerReached while the next card is showing.
            while (!Input.GetButtonDown("Dash") || !timerReached)
            {
                if (timerReached || Input.GetButtonDown("Dash"))
                {
                    StopCoroutine(waitRoutine);
                    break;
                }

                yield return null;
            }
            Input.ResetInputAxes();
            textGOs[i].SetActive(false);
            yield return null;
        }

        FadeOutIntroScreen();
    }

    IEnumerator Wait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        timerReached = true;
    }

    void FadeOutIntroScreen()
    {
        StartCoroutine(FadeOutIntroScreenRoutine());
    }

    IEnumerator FadeOutIntroScreenRoutine()
    {
        Image bgImage = Bg.GetComponent<Image>();
        Color bgImageColor = new Color(bgImage.color.r, bgImage.color.g, bgImage.color.b, bgImage.color.a);

        // Alpha drops by 0.1 every 0.1 seconds, so a fully opaque start takes about ten steps,
        // roughly one second. The loop stops once alpha reaches zero or below.
        while (bgImage.color.a > 0)
        {
            yield return new WaitForSeconds(.1f);
            bgImageColor.a -= .1f;
            bgImage.color = bgImageColor;
        }

        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.introPlayed = true;
        Singleton<SaveLoadController>.Instance.SaveNormalScene();
        Singleton<CutsceneController>.Instance.IsPlayingCutscene = false;
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
