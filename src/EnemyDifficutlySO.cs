/*
 * Asset that maps each enemy health, movement, movement speed and behaviour type to an integer
 * difficulty score.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using static Definitions;

[CreateAssetMenu(menuName = "Database/DatabaseEnemyDifficulty")]
public class EnemyDifficutlySO : SerializedScriptableObject
{
    /// <summary>
    /// EnemyFitness adds one entry from each of these tables, so every type an enemy uses needs a
    /// key in its table.
    /// </summary>
    public Dictionary<EnemyHealthType, int> difficultyByEnemyHealthType = new Dictionary<EnemyHealthType, int>();
    public Dictionary<EnemyMovementType, int> difficultyByEnemyMovementType = new Dictionary<EnemyMovementType, int>();
    public Dictionary<EnemyMovementSpeedType, int> difficultyByEnemyMovementSpeedType = new Dictionary<EnemyMovementSpeedType, int>();
    public Dictionary<EnemyBehaviourType, int> difficultyByEnemyBehaviourType = new Dictionary<EnemyBehaviourType, int>();
}
