/*
 * Serializable GenericLootDropTable of LootDropItemIntType entries with integer items.
 */
using System;

[Serializable]
public class LootDropTableIntType : GenericLootDropTable<LootDropItemIntType, int>
{

}
