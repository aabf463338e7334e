using UnityEngine;

/// <summary>
/// GenericLootDropTable of LootDropItemRuneEffectType entries with RuneEffect items.
/// </summary>
public class LootDropTableRuneEffectType : GenericLootDropTable<LootDropItemRuneEffectType, RuneEffect>
{
}
