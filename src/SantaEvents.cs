/*
 * Wakes the Christmas tree enemy on demand, and opens the way past the blockade once both the
 * Santa and tree characters are gone.
 */
using System.Collections;
using System.Collections.Generic;
using NodeCanvas.BehaviourTrees;
using UnityEngine;
using UnityEngine.Events;

public class SantaEvents : MonoBehaviour
{
    public Character santa;
    public Character christmasTree;
    public BehaviourTreeOwner christmasTreeBehaviour;

    public GameObject blockadeToFoen;

    public UnityEvent OnChristmasTreeEnabled;

    public void WakeUpChristmasTree()
    {
        if(christmasTree == null)
        {
            return;
        }

        this.christmasTree.animationSystem.myAnimator.SetTrigger("WakeUp");
        this.christmasTree.healthSystem.DisableImmortality();
        this.christmasTreeBehaviour.enabled = true;
    }

    private void Start()
    {
        StartCoroutine(CheckIfSantaAndTreeDefeated());
    }

    private IEnumerator CheckIfSantaAndTreeDefeated()
    {
        WaitForSeconds pauseBetweenCheck = new WaitForSeconds(0.2f);

        // Polls every 0.2 seconds with one reused wait object. Unity compares destroyed objects
        // equal to null, so the loop ends once both characters are destroyed.
        while (santa != null || christmasTree != null)
        {
            yield return pauseBetweenCheck;
        }

        blockadeToFoen.SetActive(false);
    }


}
