/*
 * Turns the character's AIPath component on or off according to enablePathfinding, and ends the
 * action.
 */
using NodeCanvas.Framework;
using Pathfinding;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class PathfindingEnablerAction : ActionTask
{
    public BBParameter<Character> character;
    public BBParameter<bool> enablePathfinding = true;
    protected override void OnExecute()
    {
        if (character.value.GetComponent<AIPath>() != null)
        {
            // The component is looked up twice, once to test for it and once to set enabled.
            character.value.GetComponent<AIPath>().enabled = enablePathfinding.value;
            EndAction(true);
        }
        EndAction(false);
    }
}
