/*
 * Asset holding a list of GameProgress entries.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Progress")]
public class ProgressSO : SerializedScriptableObject
{
    public List<GameProgress> gameProgresses = new List<GameProgress>();

    /// <summary>
    /// Odin inspector button that sets each id to its list index, so three reordered entries get
    /// ids 0, 1 and 2.
    /// </summary>
    [Button]
    public void AssignIDs()
    {
        for (int i = 0; i < gameProgresses.Count; i++)
        {
            gameProgresses[i].id = i;
        }
    }
}

[System.Serializable]
public class GameProgress
{
    public int id;
    public string name;
    public GameObject prefab;
}
