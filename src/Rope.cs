/*
 * Leash on a rescuable ally. The first player contact cuts it once and fires OnRopeCut. For a
 * character with a companion system, that contact also adds the object as a companion and an
 * achievement point. Contacts in the first second after Start skip the allies-rescued counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Rope : MonoBehaviour
{
    public UnityEvent OnRopeCut;
    public GameObject RopeDecorationGO;
    private bool countsAsRescue = false;
    private bool isLeashed = true;

    void Start()
    {
        StartCoroutine(CountAsRescueRoutine());
    }

    public void RemoveRope()
    {
        if(RopeDecorationGO != null)
        {
            Destroy(RopeDecorationGO);
            // Removes only this component, leaving the GameObject; with no decoration, neither is
            // destroyed.
            Destroy(this);
        } 
    }

    public void OnTriggerEnter2D(Collider2D target)
    {
        if (!target.CompareTag("Player") || !isLeashed) return;

        // Cleared first, so later trigger entries return early and the rope is cut only once.
        isLeashed = false;

        OnRopeCut.Invoke();

        var character = target.GetComponent<Character>();

        if (character != null && character.companionSystem != null)
        {
            character.companionSystem.AddCompanion(this.gameObject);
            PlayerProfileController.Instance.AddPointToAchivement("Saviour", 1);

            if (countsAsRescue)
            {
                PlayerProfileController.Instance.currentPlayerProfile.totalAlliesRescued++;
            }  
        }
    }

    private IEnumerator CountAsRescueRoutine()
    {
        yield return new WaitForSeconds(1f);
        countsAsRescue = true;
    }
}
