/*
 * Maps a progress value from 0 to 100 to an item, choosing the entry whose threshold is the last
 * one reached.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using System.Linq;

public class ProgressSystem<T>
{
    public int[] progressPoints = new int[] {0, 25, 50, 75};

    /// <summary>
    /// Odin shows an inspector error when the item count differs from the number of thresholds.
    /// </summary>
    [ValidateInput("CheckIfSameLength", "Number of items have to match the progress points!", InfoMessageType.Error)]
    public T[] progressPointItems;
    
    public T ReturnCorrectItemBasedOnProgress(float currentProgress)
    {
        // Out-of-range input is only logged and not clamped. -5 returns default, and 150 returns
        // the last non-null item.
        if (currentProgress < 0 || currentProgress > 100)
        {
            Debug.Log("Passed number has to be between 0 and 100");
        }

        T setItem = default(T);

        for (int i = 0; i < progressPoints.Length; i++)
        {
            // The last matching index wins. With 0, 25, 50, 75 and a progress of 60, index 2 is
            // chosen. Null items are skipped, which keeps an earlier item.
            if (currentProgress >= progressPoints[i] && progressPointItems.ElementAtOrDefault(i) != null)
            {
                setItem = progressPointItems[i];
            }
        }

        return setItem;
    }

    private bool CheckIfSameLength(T[] progressPointItems)
    {
        if (progressPoints.Length == progressPointItems.Length)
        {
            return true;
        }

        return false;
    }      
}

[System.Serializable]
public class ProgressSystemSprite : ProgressSystem<Sprite> { }
