/*
 * Configuration asset holding data references, lookup tables and colors, with no logic of its own.
 * It derives from Odin's SerializedScriptableObject, which lets its many dictionary fields be
 * saved and edited in the inspector. Unity's own serializer does not handle dictionaries.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds a "Config" entry to the Assets create menu for making instances of this
/// asset.
/// </summary>
[CreateAssetMenu(menuName = "Config")]
public class ConfigSO : SerializedScriptableObject
{
    /// <summary>
    /// The keys are plain strings, so a lookup finds a scene's GameState only when the scene name
    /// is spelled exactly the same.
    /// </summary>
    public Dictionary<string, GameState> gameStateBySceneName;
    public List<ItemType> notDropableItemTypes;
    public List<int> damageSpreaderLayers;
    public SoundsSO sounds;
    public WeaknessSystemSO weaknessSystem;
    public RecipeBookSO recipeBook;
    public EnemyDifficutlySO enemyDifficutlySO;
    public DatabaseLootDropTableGameObject allItems;
    public DatabaseLootDropTableGameObject bossesLootDrops;
    public UnlockableSO achievementsSO;
    public UnlockableSO unlockableWeaponsSO;
    public List<Perk> allAvailablePerks;
    public Dictionary<Difficulty, List<Item>> startingItemsByDifficulty;
    public Dictionary<RoomDimension, Sprite> roomDimensionIcons;
    public Dictionary<RoomRole, Sprite> roomRoleIcons;
    public Dictionary<NotificationType, Sprite> notificationIcons;
    public Dictionary<PaymentType, Sprite> spriteByPaymentType;
    public InputDeviceGlyphMapSO inputGlyphs;
    public List<string> startingUnlockedBlueprints;
    /// <summary>
    /// These three collections start out empty. The fields without an initializer get their
    /// contents only from the asset's saved data.
    /// </summary>
    public List<int> obstacleLayers = new List<int>();
    public Color unclearedRoomMinimapIconColor;
    public Color clearedRoomMinimapIconColor;
    public Color playerOccupiedMinimapIconColor;
    public Dictionary<EnemyBuffType, Color> colorByEnemyBuff = new Dictionary<EnemyBuffType, Color>();
    public Dictionary<string, string> statNameByAchievementName = new Dictionary<string, string>();
    public Color normalDamageColor;
    public Color playerDamageColor;
    public Color criticalDamageColor;
    public Color lifestealColor;
    public Color missColor;
    /// <summary>
    /// Holds four tables of integer weights per ItemQuality, one for each dungeon kind, grouped
    /// under a "Weights" foldout in the inspector.
    /// </summary>
    [FoldoutGroup("Weights")]
    public Dictionary<ItemQuality, int> weightsByItemQualityEasyDungeon;
    [FoldoutGroup("Weights")]
    public Dictionary<ItemQuality, int> weightsByItemQualityNormalDungeon;
    [FoldoutGroup("Weights")]
    public Dictionary<ItemQuality, int> weightsByItemQualityHardDungeon;
    [FoldoutGroup("Weights")]
    public Dictionary<ItemQuality, int> weightsByItemQualityFoxLikeDungeon;
}
