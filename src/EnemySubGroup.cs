using UnityEngine;

/// <summary>
/// Snippet of enemy group
/// Contains enemy and amount
/// </summary>
public class EnemySubGroup
{
    public GameObject enemy;

    /// <summary>
    /// Number of copies of the enemy in this sub group.
    /// </summary>
    public int amount;
}
