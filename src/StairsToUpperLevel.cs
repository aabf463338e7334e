/*
 * Always leads back to the Dungeon scene, set when the object awakes.
 */
using UnityEngine;

public class StairsToUpperLevel : Portal
{
    void Awake()
    {
        nextScene = "Dungeon";
    }
}
