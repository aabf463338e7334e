/*
 * Runs the on-screen side of NodeCanvas dialogue trees. While enabled it listens to the static
 * DialogueTree events. Each subtitle is either shown whole for the length of its audio clip or
 * typed out character by character. Each multiple-choice request gets one cloned button per
 * option. Each handler hands control back to the tree only when its UI is done: info.Continue
 * after a subtitle, and info.SelectOption through Finalize after a choice. The "Dash" button of
 * the player's Character is the one input for skipping text and dismissing lines.
 */
using NodeCanvas.DialogueTrees;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DialogueUIController : Singleton<DialogueUIController>
{
    /// <summary>
    /// Pauses in seconds used only when typing out subtitles that have no audio, each counted frame
    /// by frame in DelayPrint.
    /// </summary>
    [Serializable]
    public class SubtitleDelays
    {
        /// <summary>
        /// Waited before every character appears, so a 20-character line without punctuation takes
        /// at least 20 × 0.05 = 1 second.
        /// </summary>
        public float characterDelay = 0.05f;
        /// <summary>
        /// Extra pause after '.', '!' or '?', on top of characterDelay.
        /// </summary>
        public float sentenceDelay = 0.5f;
        public float commaDelay = 0.1f;
        /// <summary>
        /// Pause after the last character, applied only when waitForInput is off.
        /// </summary>
        public float finalDelay = 0.1f;
    }

    [Header("Input Options")]
    public bool skipOnInput;
    /// <summary>
    /// When set, each subtitle stays up with the input indicator until "Dash" is pressed, instead
    /// of closing after finalDelay.
    /// </summary>
    public bool waitForInput;
    /// <summary>
    /// Cleared when typing starts and set once the line is fully shown; PlayVoiceSoundsRoutine
    /// keeps looping while it is false.
    /// </summary>
    bool textComplete;

    [Header("Subtitles")]
    public RectTransform subtitlesGroup;
    public TextMeshProUGUI actorSpeech;
    public TextMeshProUGUI actorName;
    public Image actorPortrait;
    public RectTransform waitInputIndicator;
    public List<AudioClip> typingSounds;
    /// <summary>
    /// Bounds in seconds of the random gap between sounds in PlayVoiceSoundsRoutine.
    /// </summary>
    public float minTypeSoundDelay;
    public float maxTypeSoundDelay;

    public SubtitleDelays subtitleDelays = new SubtitleDelays();

    [Header("Multiple Choice")]
    public RectTransform optionsGroup;
    public Button optionButton;

    /// <summary>
    /// Maps each cloned choice button to the option value it reports to SelectOption; null when no
    /// choice has been built since the last dialogue ended.
    /// </summary>
    Dictionary<Button, int> cachedButtons;
    /// <summary>
    /// Captured in Start and restored by Finalize after a choice has moved the subtitles above the
    /// options.
    /// </summary>
    Vector2 originalSubsPosition;
    /// <summary>
    /// True while CountDown runs; Finalize clears it so a pending countdown ends without choosing a
    /// second time.
    /// </summary>
    bool isWaitingChoice;


    AudioSource _localSource;
    /// <summary>
    /// Added to this object on first use and cached, then used for voice audio when the actor has
    /// no AudioSource of its own.
    /// </summary>
    AudioSource localSource
    {
        get { return _localSource != null ? _localSource : _localSource = gameObject.AddComponent<AudioSource>(); }
    }

    /// <summary>
    /// OnDisable removes the same handlers, so a disabled controller receives no further dialogue
    /// calls.
    /// </summary>
    void OnEnable()
    {
        DialogueTree.OnDialogueStarted += OnDialogueStarted;
        DialogueTree.OnDialoguePaused += OnDialoguePaused;
        DialogueTree.OnDialogueFinished += OnDialogueFinished;
        DialogueTree.OnSubtitlesRequest += OnSubtitlesRequest;
        DialogueTree.OnMultipleChoiceRequest += OnMultipleChoiceRequest;
    }

    void OnDisable()
    {
        DialogueTree.OnDialogueStarted -= OnDialogueStarted;
        DialogueTree.OnDialoguePaused -= OnDialoguePaused;
        DialogueTree.OnDialogueFinished -= OnDialogueFinished;
        DialogueTree.OnSubtitlesRequest -= OnSubtitlesRequest;
        DialogueTree.OnMultipleChoiceRequest -= OnMultipleChoiceRequest;
    }

    /// <summary>
    /// The template optionButton stays hidden for good and is only cloned.
    /// </summary>
    void Start()
    {
        subtitlesGroup.gameObject.SetActive(false);
        optionsGroup.gameObject.SetActive(false);
        optionButton.gameObject.SetActive(false);
        waitInputIndicator.gameObject.SetActive(false);

        // Must be read before any choice request moves subtitlesGroup, or the moved position would
        // be kept as the original.
        originalSubsPosition = subtitlesGroup.transform.position;
    }

    void OnDialogueStarted(DialogueTree dlg) { }

    void OnDialoguePaused(DialogueTree dlg)
    {
        subtitlesGroup.gameObject.SetActive(false);
        optionsGroup.gameObject.SetActive(false);
    }

    void OnDialogueFinished(DialogueTree dlg)
    {
        subtitlesGroup.gameObject.SetActive(false);
        optionsGroup.gameObject.SetActive(false);

        // The null check skips buttons already destroyed by Finalize, whose keys stay in the
        // dictionary until here.
        if (cachedButtons != null)
        {
            foreach (var button in cachedButtons.Keys)
            {
                if (button != null)
                {
                    Destroy(button.gameObject);
                }
            }
            cachedButtons = null;
        }
    }

    void OnSubtitlesRequest(SubtitlesRequestInfo info)
    {
        // Runs as a coroutine so one subtitle can span many frames.
        StartCoroutine(Internal_OnSubtitlesRequestInfo(info));
    }
    IEnumerator Internal_OnSubtitlesRequestInfo(SubtitlesRequestInfo info)
    {
        var text = info.statement.text;
        var audio = info.statement.audio;
        var actor = info.actor;

        subtitlesGroup.gameObject.SetActive(true);

        var rt = subtitlesGroup.GetComponent<RectTransform>();
        // Zero offsets on both corners make the group fill exactly its anchor rectangle.
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        actorSpeech.text = string.Empty;
        actorName.text = actor.name;
        actorSpeech.color = actor.dialogueColor;
        actorPortrait.gameObject.SetActive(actor.portraitSprite != null);
        actorPortrait.sprite = actor.portraitSprite;

        // Voiced line: the full text shows at once and the coroutine waits out the clip length,
        // summed from Time.deltaTime.
        if (audio != null)
        {
            // Prefers an AudioSource on the actor's transform and falls back to localSource.
            var actorSource = actor.transform != null ? actor.transform.GetComponent<AudioSource>() : null;
            var playSource = actorSource != null ? actorSource : localSource;
            playSource.clip = audio;
            playSource.Play();

            actorSpeech.text = text;
            var timer = 0f;
            while (timer < audio.length)
            {
                if (skipOnInput && Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().player.GetButtonDown("Dash")) 
                {
                    playSource.Stop();
                    break;
                }

                timer += Time.deltaTime;
                yield return null;
            }
        }

        if (audio == null)
        {
            var tempText = string.Empty;
            var inputDown = false;

            textComplete = false;

            // CheckInput only flips inputDown; the loop checks it before each character and then
            // shows the full text.
            if (skipOnInput) StartCoroutine(CheckInput(() => inputDown = true));
            for (var i = 0; i < text.Length; i++)
            {
                if (skipOnInput)
                {
                    if (inputDown)
                    {
                        actorSpeech.text = text;
                        yield return null;
                        break;
                    }
                }

                // Stops typing if the panel was hidden meanwhile, e.g. by OnDialoguePaused; yield
                // break also skips info.Continue.
                if (!subtitlesGroup.gameObject.activeSelf) { yield break; }

                var c = text[i];
                tempText += c;
                // Each character appears only after its own delay plus any punctuation pause. With
                // the defaults, "Hi, you." takes 8 × 0.05 + 0.1 + 0.5 = 1.0 second.
                yield return StartCoroutine(DelayPrint(subtitleDelays.characterDelay));
                PlayTypeSound();
                if (c == ' ') { }
                if (c == '.' || c == '!' || c == '?') { yield return StartCoroutine(DelayPrint(subtitleDelays.sentenceDelay)); }
                if (c == ',') { yield return StartCoroutine(DelayPrint(subtitleDelays.commaDelay)); }
                actorSpeech.text = tempText;
            }

            // With waitForInput on, the wait for "Dash" takes the place of this pause.
            if (!waitForInput) { yield return StartCoroutine(DelayPrint(subtitleDelays.finalDelay)); }
        }

        textComplete = true;
        if (waitForInput)
        {
            waitInputIndicator.gameObject.SetActive(true);
            // GetButtonDown is polled once per frame until the press happens.
            while (!Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().player.GetButtonDown("Dash")) { yield return null; }
            waitInputIndicator.gameObject.SetActive(false);
        }
        yield return null;

        // Hidden before info.Continue: if continuing shows the next line at once, hiding
        // afterwards would close that new line.
        subtitlesGroup.gameObject.SetActive(false);
        info.Continue(); //tell the Dialogue Tree to proceed
    }

    void PlayTypeSound()
    {
        // Random.Range with ints excludes the upper bound, so every index from 0 to Count - 1 can
        // be picked; null entries play nothing.
        if (typingSounds.Count > 0)
        {
            AudioClip clip = typingSounds[UnityEngine.Random.Range(0, typingSounds.Count)];
            if (clip != null)
            {
                Singleton<SoundController>.Instance.PlaySFX(clip, true, 0.9f, 1.1f, false, 0f);
            }
        }
    }

    void PlayVoiceSounds()
    {
        StartCoroutine(PlayVoiceSoundsRoutine());
    }
    /// <summary>
    /// Plays a type sound at random intervals until textComplete becomes true.
    /// </summary>
    IEnumerator PlayVoiceSoundsRoutine()
    {
        while (!textComplete)
        {
            PlayTypeSound();
            yield return new WaitForSeconds(UnityEngine.Random.Range(minTypeSoundDelay, maxTypeSoundDelay));
        }
    }

    /// <summary>
    /// Polls every frame until "Dash" goes down, then calls Do once and ends.
    /// </summary>
    IEnumerator CheckInput(Action Do)
    {
        while (!Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().player.GetButtonDown("Dash")) { yield return null; }
        Do();
    }
    /// <summary>
    /// Counts whole frames until at least time seconds have passed; a zero or negative time runs no
    /// iterations.
    /// </summary>
    IEnumerator DelayPrint(float time)
    {
        var timer = 0f;
        while (timer < time)
        {
            timer += Time.deltaTime;
            yield return null;
        }
    }

    void OnMultipleChoiceRequest(MultipleChoiceRequestInfo info)
    {
        optionsGroup.gameObject.SetActive(true);
        // The template's height is the spacing used to stack clones downward.
        var optionHeight = optionButton.GetComponent<RectTransform>().rect.height;

        cachedButtons = new Dictionary<Button, int>();
        var i = 0;
        foreach (var pair in info.options)
        {
            var btn = Instantiate(optionButton);
            btn.gameObject.SetActive(true);
            btn.transform.SetParent(optionsGroup.transform, false);
            // With a 30-unit tall template, the third option (i = 2) sits 60 units below the
            // template's local position.
            btn.transform.localPosition = (Vector2)optionButton.transform.localPosition - new Vector2(0, optionHeight * i);
            btn.GetComponentInChildren<TextMeshProUGUI>().text = pair.Key.text;
            cachedButtons.Add(btn, pair.Value);
            // btn is declared inside the loop, so each listener reports its own button's option
            // value.
            btn.onClick.AddListener(() => { this.Finalize(info, cachedButtons[btn]); });

            if (i == 0)
            {
                // Clearing first makes the first button a fresh selection for keyboard or gamepad
                // navigation.
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(btn.gameObject);
            }
            ++i;
        }

        if (info.showLastStatement)
        {
            subtitlesGroup.gameObject.SetActive(true);
            // Places the subtitles just above the options group: its y plus its height plus
            // one unit.
            float newSubsPosY = optionsGroup.position.y + optionsGroup.sizeDelta.y + 1f;
            subtitlesGroup.position = new Vector2(subtitlesGroup.position.x, newSubsPosY);
        }

        // Only timed choices count down; with availableTime of zero or less the options wait for a
        // click.
        if (info.availableTime > 0)
        {
            StartCoroutine(CountDown(info));
        }
    }

    /// <summary>
    /// Fades the options from alpha 1 to 0 over availableTime: with 4 seconds, after 1 second the
    /// alpha is Lerp(1, 0, 0.25) = 0.75. On timeout it picks the last value in info.options'
    /// enumeration order.
    /// </summary>
    IEnumerator CountDown(MultipleChoiceRequestInfo info)
    {
        isWaitingChoice = true;
        var timer = 0f;
        while (timer < info.availableTime)
        {
            // A click has already run Finalize.
            if (!isWaitingChoice) { yield break; }
            timer += Time.deltaTime;
            SetMassAlpha(optionsGroup, Mathf.Lerp(1, 0, timer / info.availableTime));
            yield return null;
        }

        if (isWaitingChoice)
        {
            Finalize(info, info.options.Values.Last());
        }
    }

    /// <summary>
    /// Shared ending for a click and a timeout. It clears isWaitingChoice and restores full alpha
    /// so the next choice starts visible. It then hides the panels and destroys the buttons before
    /// reporting the option.
    /// </summary>
    void Finalize(MultipleChoiceRequestInfo info, int index)
    {
        isWaitingChoice = false;
        SetMassAlpha(optionsGroup, 1);
        optionsGroup.gameObject.SetActive(false);

        if (info.showLastStatement)
        {
            subtitlesGroup.gameObject.SetActive(false);
            subtitlesGroup.transform.position = originalSubsPosition;
        }

        foreach (var button in cachedButtons.Keys)
        {
            Destroy(button.gameObject);
        }
        info.SelectOption(index);
    }

    /// <summary>
    /// GetComponentsInChildren also includes root's own CanvasRenderer, but by default only active
    /// objects.
    /// </summary>
    void SetMassAlpha(RectTransform root, float alpha)
    {
        foreach (var canvasRenderer in root.GetComponentsInChildren<CanvasRenderer>())
        {
            canvasRenderer.SetAlpha(alpha);
        }
    }
}
