    /*
     * Starts a daily run when interacted with: it flags the profile as a daily run, seeds it from
     * the local date, then loads the dungeon scene and saves.
     */
    using System;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class DailyRunPortal : InteractItem
    {
        public override void Interact(Character character)
        {
            StartDailyRun();
        }

        public void StartDailyRun()
        {
            SetRunSeed();
            Singleton<SceneController>.Instance.ChangeSceneAsyncAndSaveGame("Dungeon");
        }

        private void SetRunSeed()
        {
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.isDailyRun = true;

            // The date formats as eight digits, year then month then day, so each calendar day
            // yields one integer seed shared by every player on it; startingRunSeed keeps a copy
            // of that value.
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runSeed = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.startingRunSeed = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runSeed;
        }

        public override bool CanBeInteracted() => true;
    }
