/*
 * Decides by game difficulty whether the condition holds: never on Easy, always on Hard, and on
 * Normal once the run's killed bosses reach number, so number 2 with one kill gives false.
 */
using UnityEngine;

public class BossLevelEnhancer : ProgressCondition
{
    public int number;

    public override bool IsConditionMet()
    {
        switch (Singleton<OptionsController>.Instance.GameDifficulty)
        {
            case Difficulty.Easy:
                return false;
            case Difficulty.Normal:
                if ( Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentBossesKilled >= number)
                {
                    return true;
                }
                break;
            case Difficulty.Hard:
                return true;
        }

        return false;
    }
}
