/*
 * Manages music and sound effects from one object that persists across scenes. Mixer volumes are
 * set from OptionsController in Awake. Background music is chosen by the active scene's name both
 * at Start and on every activeSceneChanged event. Sound effects play on the first idle source in
 * the SFXSources pool. Music helpers fade the volume in and out with coroutines or a DOTween
 * tween, and each frame the object moves to the main camera's position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Handling music and sound
/// </summary>
public class SoundController : Singleton<SoundController>
{
    public bool muteMusic = false;
    public bool muteSFX = false;

    public AudioMixer audioMixer;

    [Range(0f, 1f)]
    public float musicVolume = 0.5f;

    [Range(0f, 1f)]
    public float fxVolume = 1f;

    public AudioSource backgroundMusicSource;
    public AudioSource SFXSource;
    public List<AudioSource> SFXSources;


    public float lowPitch = 1f;
    public float highPitch = 1f;


    // Singleton pattern and initialize components
    private void Awake()
    {
        // Singleton pattern init
        base.Awake();

        // Staying loaded keeps the music playing through scene changes and keeps the scene-change
        // subscription alive.
        DontDestroyOnLoad(this.gameObject);

        GetReferences();
        SubscribeToEvents();
        // GetReferences must run first, because it loads the mixer that SetStartingVolumes writes
        // to. OptionsController must already exist when this Awake runs.
        SetStartingVolumes();
    }

    // Start playing music at the right time
    private void Start()
    {
        PlayScenesDefaultBackgroundMusic();
    }

    private void Update()
    {
        StayOnMainCamera();
    }

    void GetReferences()
    {
        audioMixer = Resources.Load("AudioMixer/MainMixer") as AudioMixer;
        backgroundMusicSource = transform.Find("BackgroundMusicSource").gameObject.GetComponent<AudioSource>();
        SFXSource = transform.Find("SFXSource").gameObject.GetComponent<AudioSource>();
    }

    void SetStartingVolumes()
    {
        // These names must match exposed parameters on the MainMixer asset. The values are passed
        // through exactly as OptionsController returns them.
        audioMixer.SetFloat("masterVol", OptionsController.Instance.GetMasterVolume());
        audioMixer.SetFloat("musicVol", OptionsController.Instance.GetMusicVolume());
        audioMixer.SetFloat("sfxVol", OptionsController.Instance.GetSfxVolume());
    }

    void SubscribeToEvents()
    {
        // The handler is removed again in OnDestroy, so a destroyed instance is not left on the
        // static event.
        SceneManager.activeSceneChanged += OnSceneChange;
    }
    void UnsubscribeFromEvents()
    {
        SceneManager.activeSceneChanged -= OnSceneChange;
    }

    void OnSceneChange(Scene current, Scene next)
    {
        PlayScenesDefaultBackgroundMusic();
    }

    private void StayOnMainCamera()
    {
        // This runs every frame and throws if no camera is tagged MainCamera.
        gameObject.transform.position = Camera.main.transform.position;
    }

    #region Sound effects

    /// <summary>
    /// Play sound effect. You can play not repeating, just one time, or repeating with loop.
    /// </summary>
    /// <param name="clip">SFX sound</param>
    public AudioSource PlaySFX(AudioClip clip, bool randomPitch = false, float minPitch = 1f, float maxPitch = 1f, bool loop = false, float loopSeconds = 0)
    {
        //If SFX Source or Clip is null, or SFX is muted return
        if (SFXSource == null || clip == null || muteSFX == true)
            return null;

        // SFXSource is only null-checked. Playback uses the first pooled source that is not
        // playing, and when every source is busy the clip is dropped and null is returned.
        AudioSource sourceToUse = SFXSources.Where(source => source.isPlaying == false).FirstOrDefault();

        if (sourceToUse == null)
        {
            return null;
        }

        // One-shot sounds return null. Callers receive a source only for looping sounds, which
        // they need in order to stop them.
        if (loop == false)
        {
            sourceToUse.loop = false;
            // The pitch is drawn between minPitch and maxPitch. With the defaults of 1 and 1, it
            // is always 1.
            sourceToUse.pitch = Random.Range(minPitch, maxPitch);
            sourceToUse.PlayOneShot(clip);

            return null;
        }
        else
        {
            sourceToUse.pitch = Random.Range(minPitch, maxPitch);
            sourceToUse.clip = clip;
            sourceToUse.loop = true;
            sourceToUse.Play();

            // A loopSeconds of -1 loops until StopSFX is called. With the default of 0, StopSFX
            // stops the loop immediately. Any other value stops it after that many seconds.
            if (loopSeconds != -1)
                StopSFX(sourceToUse, loopSeconds);

            return sourceToUse;
        }
    }

    /// <summary>
    /// Stop sound effect that is repeating in loop.
    /// </summary>
    public void StopSFX(AudioSource activeSource, float timeToStop = 0f)
    {
        if (activeSource == null)
        {
            return;
        }

        // A time of zero stops the source now. Otherwise a coroutine on this object waits and then
        // stops it.
        if(timeToStop == 0)
        {
            activeSource.loop = false;
            activeSource.Stop();
        }
        else
        {
            StartCoroutine(StopSFXRoutine(activeSource, timeToStop));
        }
    }

    public void StopRepeating (AudioSource activeSource)
    {
        // Only clears looping, so the current pass finishes and is not repeated. There is no null
        // check here.
        activeSource.loop = false;
    }


    public void StopAllSFX()
    {
        // Stops every pooled source, whether it is looping or playing a one-shot.
        SFXSources.ForEach(source => { source.Stop(); });
    }

    IEnumerator StopSFXRoutine(AudioSource activeSource, float timeToStop)
    {
        yield return new WaitForSeconds(timeToStop);

        activeSource.loop = false;
        activeSource.Stop();
    }

    #endregion

    #region Background Music
    /// <summary>
    /// Play current scene default background music
    /// </summary>
    public void PlayScenesDefaultBackgroundMusic()
    {
        // Each case compares the current clip first, so re-entering a scene with the same music
        // does not restart it. All boss scenes share one clip, so music continues between them.
        // "Dungeon" and unlisted scenes leave whatever is playing. Only the main menu fades in,
        // over 5 seconds.
        switch (SceneManager.GetActiveScene().name)
        {
            case "MainMenu":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.mainMenuBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.mainMenuBackgroundMusic, true, 5f);
                }
                break;
            case "Tutorial":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.basementDungeonBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.basementDungeonBackgroundMusic, false, 1f);
                }
                break;
            case "Foen":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.foenBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.foenBackgroundMusic, false);
                }
                break;
            case "Dungeon":
                break;
            case "Serpentino":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.bossBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.bossBackgroundMusic, false);
                }
                break;
            case "Dexter":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.bossBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.bossBackgroundMusic, false);
                }
                break;
            case "DoctorPlague":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.bossBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.bossBackgroundMusic, false);
                }
                break;
            case "Ferdinand":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.bossBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.bossBackgroundMusic, false);
                }
                break;
            case "Wilson":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.bossBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.bossBackgroundMusic, false);
                }
                break;
            case "Noc":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.bossBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.bossBackgroundMusic, false);
                }
                break;
            case "Wizco":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.bossBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.bossBackgroundMusic, false);
                }
                break;
            case "Santa":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.bossBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.bossBackgroundMusic, false);
                }
                break;
            case "Invasion":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.invasionBuildModeBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.invasionBuildModeBackgroundMusic, false);
                }
                break;
            case "Credits":
                if (backgroundMusicSource.clip != GameController.Instance.config.sounds.mainMenuBackgroundMusic)
                {
                    PlayBackgroundMusic(GameController.Instance.config.sounds.mainMenuBackgroundMusic, false);
                }
                break;
            default:
        
                break;
        }
    }

    public void PlayBackgroundMusic(AudioClip clip, bool fadeIn = false, float fadeInDuration = 1f)
    {
        
        //If new clip is missing, do not allow to play and return
        if (backgroundMusicSource == null || clip == null || muteMusic == true || backgroundMusicSource.clip == clip)
            return;

        backgroundMusicSource.clip = clip;

        if (fadeIn)
        {
            backgroundMusicSource.volume = 0;
            // The fade-in tweens the volume from 0 up to 0.5 over fadeInDuration. Without a fade,
            // the source keeps its current volume.
            DOTween.To(() => backgroundMusicSource.volume, x => backgroundMusicSource.volume = x, 0.5f, fadeInDuration);
        }



        backgroundMusicSource.Play();
    }


    /// <summary>
    /// Stop background music. Clear music Audio Clip.
    /// </summary>
    public void StopBackgroundMusic()
    {
        if (backgroundMusicSource != null)
        {
            // Clearing the clip means any later PlayBackgroundMusic call passes the same-clip
            // check.
            backgroundMusicSource.clip = null;
        }
    }

    /// <summary>
    /// Smooth transition between clip currently playing to fade out and new clip to fade in.
    /// </summary>
    public void FadeOutBackgroundMusic()
    {
        StartCoroutine(FadeOutBackgroundMusicRoutine());
    }

    /// <summary>
    /// Coroutine for fading out of current clip.
    /// </summary>
    private IEnumerator FadeOutBackgroundMusicRoutine()
    {
        if (backgroundMusicSource == null)
            yield break;

        // The volume drops by 0.1 per wait, so a full-volume source reaches 0 in about ten steps.
        // The clip is then cleared.
        while (backgroundMusicSource.volume > 0)
        {
            yield return new WaitForSeconds(0.01f);
            backgroundMusicSource.volume -= 0.1f;
        }
        backgroundMusicSource.clip = null;
    }

    public void FadeInBackgroundMusic()
    {
        StartCoroutine(FadeInBackgroundMusicRoutine());
    }

    /// <summary>
    /// Coroutine for fading in of new clip.
    /// </summary>
    private IEnumerator FadeInBackgroundMusicRoutine()
    {
        if (backgroundMusicSource == null)
        {
            Debug.Log("No source");
            yield break;
        }

        // Fades up to 1, which is higher than the 0.5 that PlayBackgroundMusic's own fade-in
        // reaches.
        while (backgroundMusicSource.volume < 1)
        {
            yield return new WaitForSeconds(0.01f);
            backgroundMusicSource.volume += 0.1f;
        }
    }

    public void SmoothChangeBackgroundMusic(AudioClip musicToPlay)
    {
        StartCoroutine(SmoothChangeBackgroundMusicRoutine(musicToPlay));
    }

    private IEnumerator SmoothChangeBackgroundMusicRoutine(AudioClip musicToPlay)
    {
        // The fade-out leaves the volume at 0 and the clip cleared, so the new clip passes the
        // same-clip check. It starts silent until the fade-in below raises it.
        yield return FadeOutBackgroundMusicRoutine();

        Debug.Log("1");

        PlayBackgroundMusic(musicToPlay);

        yield return FadeInBackgroundMusicRoutine();

        Debug.Log("2");
    }

    #endregion

    private void OnDestroy()
    {
        // Paired with SubscribeToEvents in Awake.
        UnsubscribeFromEvents();
    }
}
