/*
 * Drives the game through GameRun text commands to check the options. Values set through
 * OptionsController must survive a Restart and reach the audio mixer and the frame rate. A volume
 * out of range must be refused. Each scene plays its own music clip, and quitting from the main
 * menu marks the game as quit. Each test owns one GameRun, which its using declaration disposes.
 */
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void OptionsAreSavedAndAppliedAgainAtTheNextStart()
    {
        using var run = new GameRun();
        // Every option is set through the command path, so the values below can only come back
        // after the restart if the setters stored them somewhere.
        run.Run("call OptionsController SetMasterVolume -10", "call OptionsController SetMusicVolume -20",
            "call OptionsController SetSfxVolume -30", "call OptionsController SetFPSLimit 30",
            "call OptionsController SetScreenshake false", "call OptionsController SetDamageNumbers false",
            "call OptionsController SetRecorder true", "call OptionsController SetGameDifficulty Hard",
            "call OptionsController SetResolution 1280x720", "call OptionsController SetFullScreenEnabled false");

        // Restart starts the program again on the same run, so the assertions below read values
        // loaded at startup and not values left in memory.
        run.Restart();

        OptionsController options = OptionsController.Instance;
        Assert.Equal((-10f, -20f, -30f), (options.MasterVolume, options.MusicVolume, options.SfxVolume));
        // The mixer is read apart from the controller's properties, because the controller could
        // hold a value that never reached the mixer; master volume is checked only on the
        // controller.
        SoundController.Instance.audioMixer.GetFloat("musicVol", out float mixerMusic);
        SoundController.Instance.audioMixer.GetFloat("sfxVol", out float mixerSfx);
        Assert.Equal((-20f, -30f), (mixerMusic, mixerSfx));
        // The FPS limit of 30 is checked on Application.targetFrameRate itself rather than on the
        // controller.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.False(options.ScreenshakeEnabled);
        Assert.False(options.DamageNumbersEnabled);
        Assert.True(options.RecorderEnabled);
        Assert.Equal(EnemyAI.Difficulty.Hard, options.GameDifficulty);
        Assert.Equal("1280x720", options.GetResolution());
        Assert.False(options.IsFullScreenEnabled());
    }

    [Fact]
    public void AVolumeOutOfRangeIsNeitherSavedNorApplied()
    {
        using var run = new GameRun();
        // The first call sets a valid -20; the second asks for +5, which must be refused, so -20
        // stays in both the mixer and the controller.
        run.Run("call OptionsController SetMusicVolume -20", "call OptionsController SetMusicVolume 5");

        Assert.Contains("volume out of range", run.Output);
        SoundController.Instance.audioMixer.GetFloat("musicVol", out float mixerMusic);
        Assert.Equal(-20f, mixerMusic);
        Assert.Equal(-20f, OptionsController.Instance.GetMusicVolume());
    }

    [Fact]
    public void EachScenePlaysItsMusicAndSoundEffectsUseTheEffectSource()
    {
        using var run = new GameRun();
        SoundController sound = SoundController.Instance;
        Assert.Same(GameController.Instance.config.sounds.mainMenuBackgroundMusic, sound.backgroundMusicSource.clip);
        Assert.True(sound.backgroundMusicSource.isPlaying);
        // The background source captured before the scene change is checked again afterwards, so
        // the same source has to carry the Foen clip.
        run.Run("call MainMenuController ChangeSceneAsync Foen", "wait 10");
        Assert.Same(GameController.Instance.config.sounds.foenBackgroundMusic, sound.backgroundMusicSource.clip);

        AudioClip explosion = GameController.Instance.config.sounds.explosion;
        // A looping effect with loopSeconds -1 only has to come back on the shared SFXSource with
        // its clip loaded and raise no engine exception.
        AudioSource playing = sound.PlaySFX(explosion, loop: true, loopSeconds: -1);

        Assert.Same(sound.SFXSource, playing);
        Assert.Same(explosion, sound.SFXSource.clip);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void QuitGameEndsTheProgram()
    {
        using var run = new GameRun();
        run.Run("call MainMenuController QuitGame");

        Assert.True(run.Game.HasQuit);
    }
}
