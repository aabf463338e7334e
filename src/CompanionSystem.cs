/*
 * Tracks the GameObjects following an owner Character, limits how many there can be and can
 * scatter them around the owner. Destroyed entries are pruned whenever a companion is added or
 * capacity is checked. The companion UI is refreshed through CompanionController after every add,
 * and after a change to the maximum when the owner is tagged Player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CompanionSystem : MonoBehaviour
{
    public Character owner;
    private int m_maxCompanions = 3;
    public float companionRadius = 0.1f;
    public List<GameObject> currentCompanions = new List<GameObject>();
    private int m_aliveCompanionCount;

    public int MaxCompanions
    {
        get => m_maxCompanions;

        // The UI refresh only happens for a Player-tagged owner.
        set
        {
           m_maxCompanions = value; 

            if (owner.CompareTag("Player"))
            {
                Singleton<CompanionController>.Instance.UpdateUI();
            }
        }
    }

    /// <summary>
    /// Recounted on every read; an entry counts only if it is not destroyed, has a Character, and
    /// that Character's health is above zero.
    /// </summary>
    public int AliveCompanionCount
    {
        get
        {
            m_aliveCompanionCount = 0;
            currentCompanions.ForEach(cmp =>
            {
                if (cmp != null && cmp.GetComponent<Character>() != null && cmp.GetComponent<Character>().healthSystem.CurrentHealth > 0)
                {
                    m_aliveCompanionCount++;
                }
            });
            return m_aliveCompanionCount;
        }
    }

    public void AddCompanion(GameObject companion)
    {
        // Unity's null comparison also drops destroyed objects, so dead references do not take up
        // a slot.
        currentCompanions = currentCompanions.Where(cmp => cmp != null).ToList();
        if (!currentCompanions.Contains(companion))
        {
            currentCompanions.Add(companion);
        }

        // The UI is refreshed even when the companion was already in the list.
        Singleton<CompanionController>.Instance.UpdateUI();
    }

    public bool CanCompanionBeAdded()
    {
        currentCompanions = currentCompanions.Where(cmp => cmp != null).ToList();
        if (currentCompanions.Count < MaxCompanions)
        {
            return true;
        }

        return false;
    }

    public void PortCompanionsCloserToTheOwner()
    {
        // Each companion is placed at a random point in a square of side 2 × companionRadius
        // centred on this object, with z set to 0. With a radius of 0.1 and the owner at (5, 3), x
        // falls between 4.9 and 5.1 and y between 2.9 and 3.1.
        float minX = gameObject.transform.position.x - companionRadius;
        float maxX = gameObject.transform.position.x + companionRadius;
        float minY = gameObject.transform.position.y - companionRadius;
        float maxY = gameObject.transform.position.y + companionRadius;
        float randomX;
        float randomY;

        foreach (GameObject companion in currentCompanions)
        {
            if (companion != null)
            {
                randomX = Random.Range(minX, maxX);
                randomY = Random.Range(minY, maxY);
                companion.transform.position = new Vector3(randomX, randomY, 0);
            }
        }
    }
}
