/*
 * Casts a short 2D ray from the character along its current rigidbody velocity. The condition
 * holds when the first collider hit is on one of the listed obstacle layers.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using UnityEngine;

[Category("✫ IXLANO")]
public class IsCollidingWithObstacle : ConditionTask
{
    [SerializeField]
    BBParameter<Character> character;
    BBParameter<float> rayLength;
    /// <summary>
    /// Layer numbers treated as obstacles. The hit object's layer must be one of these.
    /// </summary>
    BBParameter<List<int>> obstacleLayers = new List<int>() { 12, 17, 14, 13 };

    protected override string OnInit()
    {
        return string.Empty;
    }

    protected override bool OnCheck()
    {
        return IsColliding();
    }

    bool IsColliding()
    {
        // The ray length is fixed at 0.1 units from the character's position, and the velocity
        // supplies the direction.
        RaycastHit2D hit = Physics2D.Raycast(character.value.transform.position, character.value.movementSystem.myRigidbody2D.velocity, .1f);
        
        // Only the first collider along the ray counts. A hit on any layer outside the list
        // returns false.
        if(hit.collider != null)
        {
            if (obstacleLayers.value.Contains(hit.collider.gameObject.layer)) 
            {
                return true;
            }
        }

        return false;
    }
}
