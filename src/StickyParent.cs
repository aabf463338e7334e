/*
 * Claims each entering object whose StickyChild has no parent yet, and each frame moves every
 * carried object onto this object's position.
 */
using System.Collections.Generic;
using UnityEngine;

public class StickyParent : MonoBehaviour
{
    public List<GameObject> pickedUpChildren = new List<GameObject>();

    private void Update()
    {
        pickedUpChildren.ForEach(child =>
        {
            child.transform.position = gameObject.transform.position;
        });   
    }

    private void OnTriggerEnter2D(Collider2D target)
    {
        var stickyChild = target.GetComponent<StickyChild>();

        if (stickyChild == null)
        {
            return;
        }
        else
        {
            // Only unclaimed children attach, so a child is carried by at most one parent.
            if (stickyChild.stickyParent == null)
            {
                stickyChild.stickyParent = this;
                pickedUpChildren.Add(target.gameObject);
            }
        }
    }

    private void OnDisable()
    {
        // Clearing leaves each child's stickyParent reference set, so those children are not
        // claimed again by any parent.
        pickedUpChildren.Clear();
    }
}
