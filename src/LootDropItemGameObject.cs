/*
 * Serializable loot drop entry whose weighted item is a GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class LootDropItemGameObject :  GenericLootDropItem<GameObject>
{
}
