/*
 * Each of the three public methods writes a BehaviourState, cast to int, into the character's
 * "behaviourState" blackboard variable, creating it if absent. Awake must cache the Character
 * before any of them is called.
 */
using UnityEngine;

public class Willy : MonoBehaviour
{
    private Character character;

    private void Awake()
    {
        this.character = GetComponent<Character>();
    }

    public void FollowWilson()
    {
        this.character.SetOrCreateBBVar<int>("behaviourState", (int)BehaviourState.Follow);
    }

    public void RoamFreelyAndShoot()
    {
        this.character.SetOrCreateBBVar<int>("behaviourState", (int)BehaviourState.Shoot);
    }

    public void ShootLaser()
    {
        this.character.SetOrCreateBBVar<int>("behaviourState", (int)BehaviourState.ShootLaser);
        
    }
}
