/*
 * Holds player settings, persisting each one through SaveGame under a fixed key. Start loads every
 * setting with its default into the properties and then passes each to its public setter, which
 * saves it again and, for volumes and the FPS limit, applies it to the audio mixer or
 * Application.targetFrameRate. Resolution and fullscreen are only stored and read here, not
 * applied. The object survives scene loads through DontDestroyOnLoad.
 */
using BayatGames.SaveGamePro;
using UnityEngine;
using UnityEngine.Audio;

public class OptionsController : Singleton<OptionsController>
{
    /// <summary>
    /// Field initial values hold only until Start replaces them with loaded ones.
    /// </summary>
    private Difficulty m_gameDifficulty = Difficulty.Normal;
    /// <summary>
    /// -1 is also the load default, and in Unity a targetFrameRate of -1 means the platform default
    /// rate.
    /// </summary>
    private int m_FPSLimit = -1;
    private float m_masterVolume;
    private float m_musicVolume;
    private float m_sfcVolume;
    private bool m_recorderEnabled;
    private bool m_screenshakeEnabled;
    private bool m_damageNumbersEnabled;

    /// <summary>
    /// The setters are private, so outside code goes through the Set methods, which also save.
    /// </summary>
    public float MasterVolume
    {
        get { return m_masterVolume; }
        private set { m_masterVolume = value; }
    }

    public float MusicVolume
    {
        get { return m_musicVolume; }
        private set { m_musicVolume = value; }
    }

    public float SfxVolume
    {
        get { return m_sfcVolume; }
        private set { m_sfcVolume = value; }
    }

    public bool RecorderEnabled
    {
        get { return m_recorderEnabled; }
        private set { m_recorderEnabled = value; }
    }

    public bool ScreenshakeEnabled
    {
        get { return m_screenshakeEnabled; }
        private set { m_screenshakeEnabled = value; }
    }

    public bool DamageNumbersEnabled
    {
        get { return m_damageNumbersEnabled; }
        private set { m_damageNumbersEnabled = value; }
    }

    public Difficulty GameDifficulty
    {
        get { return m_gameDifficulty; }
        private set { m_gameDifficulty = value; }
    }

    public int FPSLimit
    {
        get { return m_FPSLimit; }
        private set { m_FPSLimit = value; }
    }


    private void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        MasterVolume = GetMasterVolume();
        MusicVolume = GetMusicVolume();
        SfxVolume = GetSfxVolume();
        RecorderEnabled = GetRecorder();
        ScreenshakeEnabled = GetScreenshake();
        DamageNumbersEnabled = GetDamageNumbers();
        GameDifficulty = GetGameDifficulty();
        FPSLimit = GetFPSLimit();

        // An out-of-range loaded volume only logs an error here, leaving the mixer at its existing
        // value.
        SetMasterVolume(MasterVolume);
        SetMusicVolume(MusicVolume);
        SetSfxVolume(SfxVolume);
        SetRecorder(RecorderEnabled);
        SetScreenshake(ScreenshakeEnabled);
        SetDamageNumbers(DamageNumbersEnabled);
        SetGameDifficulty(GameDifficulty);
        SetFPSLimit(FPSLimit);
    }

    public void SetResolution(string resolution)
    {
        SaveGame.Save("resolution", resolution);
    }

    public string GetResolution()
    {
        // Unlike the other getters, this one and IsFullScreenEnabled pass no default value.
        return SaveGame.Load<string>("resolution");
    }

    public void SetFullScreenEnabled(bool fullscreenEnabled)
    {
        SaveGame.Save("fullscreenEnabled", fullscreenEnabled);
    }

    public bool IsFullScreenEnabled()
    {
        return SaveGame.Load<bool>("fullscreenEnabled");
    }

    public void SetRecorder(bool isEnabled)
    {
        m_recorderEnabled = isEnabled;
        SaveGame.Save("recordingEnabled", isEnabled);
    }

    public bool GetRecorder()
    {
        // When nothing has been saved, the recorder defaults to off, while screenshake and damage
        // numbers default to on.
        return SaveGame.Load("recordingEnabled", false);
    }

    public void SetScreenshake(bool isEnabled)
    {
        m_screenshakeEnabled = isEnabled;
        SaveGame.Save("screenshakeEnabled", isEnabled);
    }

    public bool GetScreenshake()
    {
        return SaveGame.Load("screenshakeEnabled", true);
    }

    public void SetDamageNumbers(bool isEnabled)
    {
        m_damageNumbersEnabled = isEnabled;
        SaveGame.Save("damageNumbersEnabled", isEnabled);
    }

    public bool GetDamageNumbers()
    {
        return SaveGame.Load("damageNumbersEnabled", true);
    }

    public Difficulty GetGameDifficulty()
    {
        return SaveGame.Load("gameDifficulty", Difficulty.Normal);
    }

    public void SetGameDifficulty(Difficulty gameDifficulty)
    {
        m_gameDifficulty = gameDifficulty;
        SaveGame.Save("gameDifficulty", gameDifficulty);
    }

    public int GetFPSLimit()
    {
        return SaveGame.Load("FPSLimit", -1);
    }

    public void SetFPSLimit(int fpsLimit)
    {
        m_FPSLimit = fpsLimit;
        SaveGame.Save("FPSLimit", fpsLimit);
        // Example: 60 caps the frame rate at 60, and -1 returns it to the platform default.
        Application.targetFrameRate = fpsLimit;
    }

    public void SetMasterVolume(float volume)
    {
        // The check is inclusive: -20 is saved and sent to the masterVol parameter, while 5 only
        // logs an error and is neither saved nor applied.
        if (volume >= -80f && volume <= 0f)
        {
            SaveGame.Save("masterVolume", volume);
            SoundController.Instance.audioMixer.SetFloat("masterVol", volume);
        }
        else
        {
            Debug.LogError("volume out of range");
        }
    }

    public float GetMasterVolume()
    {
        // The default of 0 is the top of the range the setter accepts.
        return SaveGame.Load("masterVolume", 0f);
    }

    public void SetSfxVolume(float volume)
    {
        if (volume >= -80f && volume <= 0f)
        {
            // The save key and the mixer parameter name differ, so renaming either string would
            // lose the link to previously saved values.
            SaveGame.Save("SFXVolume", volume);
            SoundController.Instance.audioMixer.SetFloat("sfxVol", volume);
        }
        else
        {
            Debug.LogError("volume out of range");
        }
    }

    public float GetSfxVolume()
    {
        return SaveGame.Load("SFXVolume", 0f);
    }

    public void SetMusicVolume(float volume)
    {
        if (volume >= -80f && volume <= 0f)
        {
            SaveGame.Save("musicVolume", volume);
            SoundController.Instance.audioMixer.SetFloat("musicVol", volume);
        }
        else
        {
            Debug.LogError("volume out of range");
        }
    }

    public float GetMusicVolume()
    {
        return SaveGame.Load("musicVolume", 0f);
    }
}
