/*
 * Holds a required Character reference with current and maximum chip counts, and has no logic of
 * its own.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ChipSystem : MonoBehaviour
{
    [Required]
    public Character character;
    public int currentCarryingChips;
    public int maxCarryingChips;
}
