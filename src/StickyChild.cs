/*
 * When disabled, removes this object from its StickyParent's carried list so the parent stops
 * moving it.
 */
using UnityEngine;

public class StickyChild : MonoBehaviour
{
    public StickyParent stickyParent;

    private void OnDisable()
    {
        if(stickyParent != null)
        {
            stickyParent.pickedUpChildren.Remove(gameObject);
        }
       
    }
}
