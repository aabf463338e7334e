/*
 * Serializable save record for one player, created with defaults for a new game. Its fields split
 * into lasting profile data (names, unlocks, lifetime stats, shop progress) and save variables for
 * the run in progress. The scene scripts read the run fields and write to them directly.
 * DailyRunPortal sets the seeds, Portal advances currentRoadToGoalPosition and wins, and
 * StairsToLowerLevel reads and updates the dungeon play counters and notDefeatedBosses. PapaJohn
 * and BossLevelEnhancer read currentBossesKilled to decide what to show.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// The attribute lets serializers that respect it, such as Unity's, write and read this class.
/// </summary>
[Serializable]
public class PlayerProfile
{
    #region GeneralPlayerInformation
    /// <summary>
    /// FoldoutGroup only groups these fields under collapsible headers in the Odin inspector; it
    /// does not change saved data.
    /// </summary>
    [FoldoutGroup("General")] public string playersName;
    [FoldoutGroup("General")] public int playersLevel;
    [FoldoutGroup("General")] public string steamProfile;
    [FoldoutGroup("General")] public string IXLANOPlayerProfileId;
    [FoldoutGroup("General")] public bool introPlayed;
    [FoldoutGroup("General")] public bool difficultyPicked;
    [FoldoutGroup("General")] public bool tutorialPlayed;
    [FoldoutGroup("General")] public bool santaDefeated;
    [FoldoutGroup("General")] public string reynardsSkin;
    [FoldoutGroup("General")] public string lastSelectedPerk;
    [FoldoutGroup("Stats")] public int remainingExperience;
    [FoldoutGroup("Stats")] public int currentNumOfBossCoins;
    [FoldoutGroup("Stats")] public int bossCoinsSpent;
    /// <summary>
    /// The lifetime counters are doubles, although wins, for example, is only ever incremented by
    /// whole steps.
    /// </summary>
    [FoldoutGroup("Stats")] public double deaths;
    [FoldoutGroup("Stats")] public double wins;
    [FoldoutGroup("Stats")] public double bossWins;
    [FoldoutGroup("Stats")] public double bossLosses;
    [FoldoutGroup("Stats")] public double overallTimePlayed;
    [FoldoutGroup("Stats")] public double invasionCleared;
    [FoldoutGroup("Stats")] public double invasionPlayTime;
    [FoldoutGroup("Stats")] public double dungeonsCleared;
    [FoldoutGroup("Stats")] public double dungeonPlayTime;
    [FoldoutGroup("Stats")] public double runPlayTime;
    [FoldoutGroup("Stats")] public double enemiesKilled;
    [FoldoutGroup("Stats")] public double bossesKilled;
    [FoldoutGroup("Stats")] public int bestscore;
    [FoldoutGroup("Stats")] public double goldSpent;
    [FoldoutGroup("Stats")] public double totalGoldCollected;
    [FoldoutGroup("Stats")] public double totalItemsCollected;
    [FoldoutGroup("Stats")] public double totalItemsCrafted;
    [FoldoutGroup("Stats")] public double totalItemsSold;
    [FoldoutGroup("Stats")] public double totalAlliesRescued;
    [FoldoutGroup("Stats")] public double rangedKills;
    [FoldoutGroup("Stats")] public double meleeKills;
    [FoldoutGroup("Stats")] public double specialKills;

    public List<string> unlockedPerks;
    public List<string> unlockedBlueprints;
    public List<string> unlockedProgress;
    public List<Unlockable> achievements;
    public List<Unlockable> items;
    /// <summary>
    /// Values are per shop item; the constructor seeds three entries.
    /// </summary>
    public Dictionary<string, int> progressByShopItem;
    #endregion


    #region SaveVariables
    public bool gameAlreadyPlayed;
    public string lastSavedScene;
    public bool isDailyRun;
    /// <summary>
    /// DailyRunPortal sets both seeds to the same value; startingRunSeed holds the value the run
    /// began with.
    /// </summary>
    public int startingRunSeed;
    public int runSeed;
    public bool runStarted;
    public int runExperience;
    public Difficulty dungeonDifficulty;
    public Difficulty invasionDifficulty;
    /// <summary>
    /// The initializer and the constructor both set this to true.
    /// </summary>
    public bool allStaircaseRoomsCleared = true;
    public bool perksCreated = false;
    public bool meleeWeaponDropped;
    public bool rangeWeaponDropped;
    public bool specialWeaponDropped;
    public bool armorDropped;
    public Dictionary<string, int> durabilityByItem;
    /// <summary>
    /// Set by PapaJohn.UsePapaJohn; once true, the NPC no longer shows up in dungeons.
    /// </summary>
    public bool papaJohnUsed = false;

    #region Current Run Stats
    public int currentGold;
    public int currentGoldKeys;
    public int currentSilverKeys;
    public int currentScore;
    public int currentEnemiesKilled;
    /// <summary>
    /// Read by the dungeon, invasion and difficulty gates in PapaJohn, BossLevelEnhancer and
    /// StairsToLowerLevel.
    /// </summary>
    public int currentBossesKilled;
    public int anyDungeonTimesPlayed;
    /// <summary>
    /// StairsToLowerLevel adds one to the counter for the profile's dungeonDifficulty each time it
    /// picks a destination.
    /// </summary>
    public int easyDungeonTimesPlayed;
    public int normalDungeonTimesPlayed;
    public int hardDungeonTimesPlayed;
    public int foxlikeDungeonTimesPlayed;
    public int goldCollected;
    public int itemsCollected;
    public int currentRoadToGoalPosition;
    /// <summary>
    /// Holds boss scene names. StairsToLowerLevel picks one at random as its destination and
    /// removes it, so each boss is drawn at most once until the list is refilled.
    /// </summary>
    public List<string> notDefeatedBosses;
    #endregion

    #endregion

    public PlayerProfile()
    {
        playersName = string.Empty;
        // A new profile starts at level 1 rather than at the default 0.
        playersLevel = 1;
        steamProfile = string.Empty;
        IXLANOPlayerProfileId = string.Empty;
        lastSelectedPerk = string.Empty;
        unlockedPerks = new List<string>();
        unlockedBlueprints = new List<string>();
        unlockedProgress = new List<string>();
        achievements = new List<Unlockable>();
        items = new List<Unlockable>();
        // A fresh profile starts with these three shop items at the values shown.
        progressByShopItem = new Dictionary<string, int>()
        {
            { "Wooden Pill", 1 },
            { "Steel Pill", 2 },
            { "Bubble Pill", 5 },
        };
        lastSavedScene = string.Empty;
        allStaircaseRoomsCleared = true;
        durabilityByItem = new Dictionary<string, int>();
        // Six boss names, each used directly as a scene name when chosen.
        notDefeatedBosses = new List<string>{ "Dexter", "DoctorPlague", "Serpentino", "Wilson", "Ferdinand", "Noc" };
    }
}
