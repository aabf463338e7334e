/*
 * Keeps the current player profile for the selected save slot, along with everything stored in it:
 * run progress, play time, keys and gold, achievements and discovered items. The slot choice is
 * saved too, and every load, save or delete builds its key from it, so a slot must be saved before
 * the profile is read. Loading syncs the stored achievements with the configured list, and adding
 * points can unlock achievements, report them to Steam and advance the Champion achievement. The
 * object survives scene loads, counts play time every frame and clears run progress when
 * destroyed.
 */
using BayatGames.SaveGamePro;
using FullSerializer;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class PlayerProfileController : Singleton<PlayerProfileController>
{
    //Global variables
    public PlayerProfile currentPlayerProfile;

    /// <summary>
    /// Reads the saved slot from storage on every access instead of caching it.
    /// </summary>
    public ProfileSlot CurrentSelectedProfileSlot => GetSelectedProfileSlot();



    //Methods
    private void Awake()
    {
        base.Awake();
        // Kept across scenes so the profile and its timers persist between levels.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Overall play time grows on every frame a profile is loaded; run time grows only while a run
    /// has started.
    /// </summary>
    void Update()
    {
        if(currentPlayerProfile != null)
        {
            UpdateTimePlayed();
        }

        if(currentPlayerProfile != null && currentPlayerProfile.runStarted)
        {
            UpdateRunTime();
        }
        
    }
    
    public void SetProfileSlot(string profileSlotName)
    {
        // Any name other than A, B or C falls back to slot A.
        ProfileSlot profileSlot = ProfileSlot.A;
        switch (profileSlotName)
        {
            case "A":
                profileSlot = ProfileSlot.A;
                break;
            case "B":
                profileSlot = ProfileSlot.B;
                break;
            case "C":
                profileSlot = ProfileSlot.C;
                break;
        }

        // The slot is saved first because LoadPlayerProfile reads it back to build the profile
        // key.
        SaveGame.Save<ProfileSlot>("selected_profile_slot", profileSlot);
        LoadPlayerProfile();
    }

    public ProfileSlot GetSelectedProfileSlot()
    {
        return SaveGame.Load<ProfileSlot>("selected_profile_slot");
    }

    public void CreatePlayerProfile(TextMeshProUGUI username)
    {
        // A new profile starts from the type's defaults, and existing save games are deleted
        // before it is written to the selected slot.
        currentPlayerProfile = new PlayerProfile();
        currentPlayerProfile.playersName = username.text;
        currentPlayerProfile.gameAlreadyPlayed = true;
        Singleton<SaveLoadController>.Instance.DeleteSaveGames();
        SavePlayerProfile();
    }

    public void SavePlayerProfile()
    {
        if (currentPlayerProfile == null)
        {
            return;
        }
        // The key is the slot name plus "_profile", so slot B is stored under "B_profile".
        SaveGame.Save(GetSelectedProfileSlot().ToString()+"_profile", currentPlayerProfile);
    }

    /// <summary>
    /// Clears only run-scoped values: seeds, drops, item durability, gold, keys, score, difficulty
    /// counters and run timers. Deaths, overall play time, achievements and discovered items stay,
    /// and the result is saved at once.
    /// </summary>
    public void ResetDungeonProgress()
    {
        if(currentPlayerProfile == null)
        {
            return;
        }

        currentPlayerProfile.isDailyRun = false;
        currentPlayerProfile.startingRunSeed = 0;
        currentPlayerProfile.runSeed = 0;
        currentPlayerProfile.runStarted = false;
        currentPlayerProfile.runExperience = 0;

        currentPlayerProfile.perksCreated = false;
        currentPlayerProfile.meleeWeaponDropped = false;
        currentPlayerProfile.rangeWeaponDropped = false;
        currentPlayerProfile.specialWeaponDropped = false;
        currentPlayerProfile.armorDropped = false;
        currentPlayerProfile.durabilityByItem = new Dictionary<string, int>();

        currentPlayerProfile.currentScore = 0;
        currentPlayerProfile.currentGold = 0;
        currentPlayerProfile.currentGoldKeys = 0;
        currentPlayerProfile.currentSilverKeys = 0;
        currentPlayerProfile.currentBossesKilled = 0;
        currentPlayerProfile.papaJohnUsed = false;

        currentPlayerProfile.dungeonDifficulty = Difficulty.Easy;
        currentPlayerProfile.anyDungeonTimesPlayed = 0;
        currentPlayerProfile.easyDungeonTimesPlayed = 0;
        currentPlayerProfile.normalDungeonTimesPlayed = 0;
        currentPlayerProfile.hardDungeonTimesPlayed = 0;
        currentPlayerProfile.foxlikeDungeonTimesPlayed = 0;

        // A fresh run starts with this flag set to true, not false.
        currentPlayerProfile.allStaircaseRoomsCleared = true;

        currentPlayerProfile.runPlayTime = 0;
        currentPlayerProfile.currentEnemiesKilled = 0;
        currentPlayerProfile.goldCollected = 0;
        currentPlayerProfile.itemsCollected = 0;

        currentPlayerProfile.currentRoadToGoalPosition = 0;
        // The list of undefeated bosses is refilled in full for the next run.
        currentPlayerProfile.notDefeatedBosses = new List<string>() { "Dexter", "DoctorPlague", "Serpentino", "Wilson", "Ferdinand", "Noc" };
        SavePlayerProfile();
    }

    public void LoadPlayerProfile()
    {
        // A missing profile file yields a fresh profile instead of an error, and the achievements
        // are synced in either case.
        ProfileSlot profileSlot = GetSelectedProfileSlot();
        //Is there a file with profile?
        if (SaveGame.Exists(profileSlot.ToString()+"_profile"))
        {
            currentPlayerProfile = new PlayerProfile();
            SaveGame.LoadInto(GetSelectedProfileSlot().ToString() + "_profile", currentPlayerProfile);
        }
        else
        {
            currentPlayerProfile = new PlayerProfile();
        }
        HandleAchievements();
    }

    /// <summary>
    /// Brings the profile's achievements in line with the configured list, matching by name. A null
    /// or empty list is filled with clones of every configured entry; otherwise only missing names
    /// are cloned in.
    /// </summary>
    public void HandleAchievements()
    {

        if (currentPlayerProfile.achievements == null || currentPlayerProfile.achievements.Count == 0)
        {
            currentPlayerProfile.achievements = new List<Unlockable>();
            Singleton<GameController>.Instance.config.achievementsSO.unlockables.ForEach(unl => {
                currentPlayerProfile.achievements.Add(unl.Clone()); // So that all the profiles don't point to one reference object in the so
            });
        }
        else
        {
            Singleton<GameController>.Instance.config.achievementsSO.unlockables.ForEach(unl => {
                var storedAch = currentPlayerProfile.achievements.Where(ach => ach.name == unl.name).FirstOrDefault();
                if (storedAch == null)
                {
                    currentPlayerProfile.achievements.Add(unl.Clone());
                }
            });
        }

        //Update values in the profile from the config
        Singleton<GameController>.Instance.config.achievementsSO.unlockables.ForEach(unl => {
            // Only definition fields are copied from the configuration; unlocked, currentPoints
            // and the fulfilled conditions stay as the player earned them. If a stored name
            // appears twice, only its first match is refreshed.
            var storedAch = currentPlayerProfile.achievements.Where(ach => ach.name == unl.name).FirstOrDefault();
            if (storedAch != null)
            {
                storedAch.id = unl.id;
                storedAch.name = unl.name;
                storedAch.description = unl.description;
                storedAch.pointsToUnlock = unl.pointsToUnlock;
                storedAch.otherConditionsToUnlock = unl.otherConditionsToUnlock;
            }
        });

        //Remove leftover values in the profile from the config
        List<Unlockable> achivementsForRemoval = new List<Unlockable>();
        // Stored achievements whose name no longer appears in the configuration are collected
        // during the walk and removed afterwards in one pass.
        currentPlayerProfile.achievements.ForEach(storedAchivement => {
            var confAch = Singleton<GameController>.Instance.config.achievementsSO.unlockables.Where(unl => unl.name == storedAchivement.name).FirstOrDefault();
            if (confAch == null)
            {
                achivementsForRemoval.Add(storedAchivement);
            }
        });
        if (achivementsForRemoval.Count > 0)
        {
            currentPlayerProfile.achievements = currentPlayerProfile.achievements.Except(achivementsForRemoval).ToList();
        }

        //Sort by the id
        if(currentPlayerProfile.achievements.Count > 0)
        {
            // Entries added later, such as newly configured ones, take their place among the
            // others by id instead of staying at the end.
            currentPlayerProfile.achievements = currentPlayerProfile.achievements.OrderBy(unl => unl.id).ToList();
        }
        // Runs last so that Champion is judged against the final, pruned list.
        CorrectlyUpdateChampionAchievement();
    }


    /// <summary>
    /// Champion is kept while at most one achievement is still locked; otherwise its progress
    /// is cleared.
    /// </summary>
    private void CorrectlyUpdateChampionAchievement()
    {
        // Example: 10 achievements with 8 unlocked leaves 2 locked, so Champion is reset; with 9
        // unlocked it is left as is. Null entries count toward the total but never as unlocked.
        int maxAchivements = currentPlayerProfile.achievements.Count;
        int unlockedAchivements = 0;

        currentPlayerProfile.achievements.ForEach(ac => {
            if (ac != null && ac.unlocked)
            {
                unlockedAchivements++;
            }
        });
        if(maxAchivements - unlockedAchivements > 1)
        {
            Unlockable champion = currentPlayerProfile.achievements.Where(ac => ac.name == "Champion").FirstOrDefault();
            if(champion != null)
            {
                champion.unlocked = false;
                champion.currentPoints = 0;
            }
        }
    }

    /// <summary>
    /// Only the stored file is removed; the profile held in memory is left untouched.
    /// </summary>
    public void DeleteCurrentPlayerProfile()
    {
        ProfileSlot profileSlot = GetSelectedProfileSlot();
        if (SaveGame.Exists(profileSlot.ToString() + "_profile"))
        {
            SaveGame.Delete(GetSelectedProfileSlot().ToString() + "_profile");
        }
    }

    private void UpdateTimePlayed()
    {
        currentPlayerProfile.overallTimePlayed += Time.deltaTime;
    }

    private void UpdateRunTime()
    {
        currentPlayerProfile.runPlayTime += Time.deltaTime;
    }

    /// <summary>
    /// Adds points to the named achievement in the current profile and caps them at the target. The
    /// achievement unlocks once the target is met and its extra conditions allow it. Unknown names
    /// and a missing profile are ignored.
    /// </summary>
    public void AddPointToAchivement(string achivementName, int pointsToAdd = 0, string conditionToUnlock = "")//Add also points for unlockables that does not have "post click" options. Like tag friends, like story..
    {
        if (currentPlayerProfile == null)
        {
            return;
        }

        Unlockable achivement = currentPlayerProfile.achievements.Where(ach => ach.name == achivementName).FirstOrDefault();
        bool achivementWillBeUnlocked = false;
        if (achivement == null)
        {
            return;
        }

        achivement.currentPoints += pointsToAdd;
        // Steam receives the added points only for achievements that have a stat name in the
        // configuration.
        if (SteamManager.Initialized && Singleton<GameController>.Instance.config.statNameByAchievementName.ContainsKey(achivementName))
        {
            SteamUserStats.SetStat(Singleton<GameController>.Instance.config.statNameByAchievementName[achivement.name], pointsToAdd);
        }

        if (achivement.currentPoints >= achivement.pointsToUnlock)
        {
            // Example: 8 points toward a target of 10, plus 5 added, stays at 10 and not 13.
            achivement.currentPoints = achivement.pointsToUnlock;
            achivementWillBeUnlocked = true;
        }

        // Every listed condition must be fulfilled, whether or not this call passes one.
        if (achivement.otherConditionsToUnlock != null && achivement.otherConditionsToUnlock.Count >= 1)
        {
            // A passed condition is recorded once, and only if the achievement lists it.
            if (!achivement.fulfilledOtherConditions.Contains(conditionToUnlock) && achivement.otherConditionsToUnlock.Contains(conditionToUnlock))
            {
                achivement.fulfilledOtherConditions.Add(conditionToUnlock);
            }

            foreach(string cond in achivement.otherConditionsToUnlock)
            {
                if(!achivement.fulfilledOtherConditions.Contains(cond))
                {
                    achivementWillBeUnlocked = false;
                }
            }
        }

        if (achivementWillBeUnlocked)
        {
            // The notification and the Steam unlock happen only the first time, and the three
            // named achievements here also announce a skin.
            if (!achivement.unlocked)
            {
                achivement.unlocked = true;
                Singleton<NotificationController>.Instance.ShowAchivementUnlock(achivement.name, 5f, 0f);
                if(achivement.name.Equals("Pot hater") || achivement.name.Equals("Red Cape") || achivement.name.Equals("Flash")){
                    Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Achivement, "Skin Unlocked", 5f, 5f);
                }
                if(SteamManager.Initialized)
                {
                    SteamUserStats.SetAchievement(achivement.name);
                    SteamUserStats.StoreStats();
                }
            }
            //Once the normal achievement is unlocked, add point to champion achievement... if there is any unlocked left; except champions achivement of course
            int maxAchivements = currentPlayerProfile.achievements.Count;
            int unlockedAchivements = 0;

            currentPlayerProfile.achievements.ForEach(ac => {
                if (ac != null && ac.unlocked)
                {
                    unlockedAchivements++;
                }
            });
            if(maxAchivements - unlockedAchivements == 1)
            {
                if(SteamManager.Initialized)
                {
                    SteamUserStats.SetAchievement("Champion");
                    SteamUserStats.StoreStats();
                }
                AddPointToAchivement("Champion", 1);
            }
        }
    }

    /// <summary>
    /// Applies the same points, cap and condition rules to any unlockable list passed in, and shows
    /// an info notice on first unlock. It has no Steam step, no Champion step and no skin notice.
    /// </summary>
    public void AddPointToUnlockable(List<Unlockable> unlockables, string unlockableName, int pointsToAdd = 0, string conditionToUnlock = "")//Add also points for unlockables that does not have "post click" options. Like tag friends, like story..
    {
        if(currentPlayerProfile == null)
        {
            return;
        }

        Unlockable unlockable = unlockables.Where(unl => unl.name == unlockableName).FirstOrDefault();
        bool unlockableWillBeUnlocked = false;
        if(unlockable == null)
        {
            return;
        }

        unlockable.currentPoints += pointsToAdd;
        if (unlockable.currentPoints >= unlockable.pointsToUnlock)
        {
            unlockable.currentPoints = unlockable.pointsToUnlock;
            unlockableWillBeUnlocked = true;
        }

        if (unlockable.otherConditionsToUnlock != null && unlockable.otherConditionsToUnlock.Count >= 1)
        {
            if (!unlockable.fulfilledOtherConditions.Contains(conditionToUnlock) && unlockable.otherConditionsToUnlock.Contains(conditionToUnlock))
            {
                unlockable.fulfilledOtherConditions.Add(conditionToUnlock);
            }

            foreach (string cond in unlockable.otherConditionsToUnlock)
            {
                if (!unlockable.fulfilledOtherConditions.Contains(cond))
                {
                    unlockableWillBeUnlocked = false;
                }
            }
        }

        // An entry that is already unlocked can still gain points but shows no further notice.
        if (unlockableWillBeUnlocked && !unlockable.unlocked)
        {
            unlockable.unlocked = true;
            Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Info, unlockable.name, 3f, 0f);
        }
    }

    /// <summary>
    /// Records an item the first time its name is seen; later items with the same name are ignored
    /// and raise no notice.
    /// </summary>
    public void AddItemToBookOfWisdom(Item itemToCheck)
    {
        Unlockable foundItem = currentPlayerProfile.items.Where(item => item.name == itemToCheck.itemName).FirstOrDefault();
        if(foundItem != null)
        {
            return;
        }
        else
        {
            foundItem = new Unlockable();
            foundItem.name = itemToCheck.itemName;
            foundItem.description = itemToCheck.itemDescription;
            currentPlayerProfile.items.Add(foundItem);
            Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Info, itemToCheck.itemName + " Discovered", 3f, 0f);
        }
    }

    /// <summary>
    /// For daily runs, the random generator is seeded from the stored seed, which then advances and
    /// is saved. Each call therefore starts a different but repeatable sequence, and a reload
    /// continues from the saved seed.
    /// </summary>
    public void SetSeed()
    {
        if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.isDailyRun)
        {
            UnityEngine.Random.InitState(Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runSeed);
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runSeed++;
            Singleton<PlayerProfileController>.Instance.SavePlayerProfile();
        }
    }

    /// <summary>
    /// An achievement-based skin counts as unlocked when that achievement's points reach its
    /// target, judged by points alone rather than the unlocked flag. Santa depends on a profile
    /// flag, and any other skin is locked.
    /// </summary>
    public bool PlayerSkinUnlocked(PlayerSkins skin)
    {
        switch (skin)
        {
            case PlayerSkins.Santa:
                return currentPlayerProfile.santaDefeated;
            case PlayerSkins.Racoon:
                foreach (Unlockable unl in Singleton<PlayerProfileController>.Instance.currentPlayerProfile.achievements)
                {
                    if(unl == null)
                    {
                        continue;
                    }
                    if (unl.name.Equals("They fall like bricks!") && unl.currentPoints >= unl.pointsToUnlock)
                    {
                        return true;
                    }
                }
                return false;
            case PlayerSkins.PotHater:
                foreach (Unlockable unl in Singleton<PlayerProfileController>.Instance.currentPlayerProfile.achievements)
                {
                    if (unl == null)
                    {
                        continue;
                    }
                    if (unl.name.Equals("Pot hater") && unl.currentPoints >= unl.pointsToUnlock)
                    {
                        return true;
                    }
                }
                return false;
            case PlayerSkins.Bunny:
                foreach (Unlockable unl in Singleton<PlayerProfileController>.Instance.currentPlayerProfile.achievements)
                {
                    if (unl == null)
                    {
                        continue;
                    }
                    if (unl.name.Equals("Flash") && unl.currentPoints >= unl.pointsToUnlock)
                    {
                        return true;
                    }
                }
                return false;
            default: return false;
        }
    }

    private void OnDestroy()
    {
        // Destroying the controller, for example when the application quits, clears and saves the
        // run progress.
        ResetDungeonProgress();
    }
}
