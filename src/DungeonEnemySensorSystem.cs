/*
 * A PerceptionSystem subclass that declares no members of its own.
 */
using UnityEngine;

public class DungeonEnemySensorSystem : PerceptionSystem
{
}
