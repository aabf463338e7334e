using System.Collections.Generic;

/// <summary>
/// Contains custom group units
/// </summary>
public class EnemyGroup
{
    /// <summary>
    /// Each sub group pairs one enemy prefab with a count.
    /// </summary>
    public List<EnemySubGroup> subGroups;
}
