using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Road To Goal")]
public class RoadToGoalSO : SerializedScriptableObject
{
    /// <summary>
    /// Levels in list order make up the road.
    /// </summary>
    public List<Level> levels = new List<Level>();
}
