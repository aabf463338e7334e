/*
 * A serializable record of one unlockable: its point progress toward a target, plus named extra
 * conditions and the ones already fulfilled.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Unlockable
{
    public int id;
    public string name;
    public string description;
    public bool unlocked;
    public int pointsToUnlock;
    public int currentPoints;
    public List<string> otherConditionsToUnlock = new List<string>();
    public List<string> fulfilledOtherConditions = new List<string>();

    /// <summary>
    /// Leaves both condition lists as the empty lists created by their initializers.
    /// </summary>
    public Unlockable() { }

    /// <summary>
    /// The two condition lists are copied into new lists, so later edits to the caller's lists do
    /// not reach this instance; null lists make the List constructor throw.
    /// </summary>
    public Unlockable(int id, string name, string description, bool unlocked, int pointsToUnlock, int currentPoints, List<string> otherConditionsToUnlock, List<string> fulfilledOtherConditions)
    {
        this.id = id;
        this.name = name;
        this.description = description;
        this.unlocked = unlocked;
        this.pointsToUnlock = pointsToUnlock;
        this.currentPoints = currentPoints;
        this.otherConditionsToUnlock = new List<string>(otherConditionsToUnlock);
        this.fulfilledOtherConditions = new List<string>(fulfilledOtherConditions);
    }

    /// <summary>
    /// Goes through the copying constructor, so the clone's condition lists are separate from this
    /// instance's.
    /// </summary>
    public Unlockable Clone()
    {
        return new Unlockable(id, name, description, unlocked, pointsToUnlock, currentPoints, otherConditionsToUnlock, fulfilledOtherConditions);
    }
}
