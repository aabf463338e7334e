/*
 * Measures the straight-line distance from the agent's Transform to a target GameObject and stores
 * it in a blackboard float. With no target, the action ends without writing, so saveAs keeps its
 * old value.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class GetDistanceAction : ActionTask<Transform> 
{
    [RequiredField]
    public BBParameter<GameObject> target;

    [BlackboardOnly]
    public BBParameter<float> saveAs;

    /// <summary>
    /// Label shown for this task in the graph editor.
    /// </summary>
    protected override string info {
        get { return string.Format("Get Distance to {0}", target.ToString()); }
    }

    protected override void OnExecute() 
    {
        if (target.value == null)
        {
            EndAction(true);
            return;
        }

        saveAs.value = Vector3.Distance(agent.position, target.value.transform.position);
        EndAction();
    }
}
