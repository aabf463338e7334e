/*
 * Moves an object to a location object's position and succeeds. If no object is given, the agent
 * running the action is moved instead.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using ParadoxNotion.Services;
using UnityEngine;

[Category("✫ IXLANO")]
public class TeleportAction : ActionTask{
    public BBParameter<GameObject> target;
    public BBParameter<GameObject> targetLocation;

    protected override void OnExecute(){
        if (target.value == null){
            agent.transform.position = targetLocation.value.transform.position;
        }
        else{
            target.value.transform.position = targetLocation.value.transform.position;
        }

        EndAction();
    }
}
