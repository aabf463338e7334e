/*
 * Asset collecting the game's audio clips, which Odin's BoxGroup sorts into Music, Menu and Item
 * boxes in the inspector. It holds references only and plays nothing itself.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Sounds")]
public class SoundsSO : SerializedScriptableObject
{
    /// <summary>
    /// Background tracks for each area or mode, plus the boss and game over themes.
    /// </summary>
    [BoxGroup("Music")]
    public AudioClip mainMenuBackgroundMusic;
    [BoxGroup("Music")]
    public AudioClip foenBackgroundMusic;
    [BoxGroup("Music")]
    public AudioClip basementDungeonBackgroundMusic;
    [BoxGroup("Music")]
    public AudioClip desertDungeonBackgroundMusic;
    [BoxGroup("Music")]
    public AudioClip winterDungeonBackgroundMusic;
    [BoxGroup("Music")]
    public AudioClip bossBackgroundMusic;
    [BoxGroup("Music")]
    public AudioClip invasionBuildModeBackgroundMusic;
    [BoxGroup("Music")]
    public AudioClip invasionWaveModeBackgroundMusic;
    [BoxGroup("Music")]
    public AudioClip gameoverMusic;
    /// <summary>
    /// Interface sounds for menu navigation, use and the experience bar.
    /// </summary>
    [BoxGroup("Menu")]
    public AudioClip menuMoveSFX;
    [BoxGroup("Menu")]
    public AudioClip menuSelectSFX;
    [BoxGroup("Menu")]
    public AudioClip menuCancelSFX;
    [BoxGroup("Menu")]
    public AudioClip useSFX;
    [BoxGroup("Menu")]
    public AudioClip experienceBarSFX;
    /// <summary>
    /// Gameplay effects for hits, breaking, explosions, pickups and selling.
    /// </summary>
    [BoxGroup("Item")]
    public AudioClip targetHit;
    [BoxGroup("Item")]
    public AudioClip itemBreak;
    [BoxGroup("Item")]
    public AudioClip explosion;
    [BoxGroup("Item")]
    public AudioClip bossCoinEarned;
    [BoxGroup("Item")]
    public AudioClip keyPickup;
    [BoxGroup("Item")]
    public AudioClip sellSFX;
}
