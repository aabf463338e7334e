/*
 * Turns the agent on the Z axis so that its up axis faces the target in one step, then succeeds.
 * With no target, it fails instead.
 */
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

[Category("✫ IXLANO")]
public class RotateTowardsTargetAction : ActionTask{
    [RequiredField] public BBParameter<GameObject> target;
    private Vector3 upVector;
    public bool waitActionFinish = false;
    public BBParameter<float> speed = 2f;
    [SliderField(1, 180)] public BBParameter<float> angleDifference = 5f;

    protected override void OnUpdate(){
        if (target.value == null){
            EndAction(false);
            return;
        }

        Vector3 direction = target.value.transform.position - agent.transform.position;
        // The angle of the direction is measured from +X. Subtracting 90° makes the agent's up
        // axis face the target: a target straight above (0,1) gives 90 − 90 = 0, and one to the
        // right (1,0) gives −90.
        float rotationAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.Euler(0f, 0f, rotationAngle - 90f);
        agent.transform.rotation = rotation;
        // EndAction with no argument ends with success.
        EndAction();
    }
}
