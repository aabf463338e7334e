/*
 * Spins a target object about the Z axis by a fixed step each time the action executes, then
 * succeeds.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class RotateByAction : ActionTask{
    public BBParameter<Character> character;

    public BBParameter<GameObject> victim;
    public BBParameter<float> degreesToRotate;

    /// <summary>
    /// The angle is kept on this task instance and grows with every run. With a 90° step the target
    /// is set to 90, 180, 270, 360 and so on.
    /// </summary>
    private float currentAngle;


    protected override void OnExecute(){
        if (victim.value != null){
            Rotate();
        }

        EndAction(true);
    }

    private void Rotate(){
        currentAngle += degreesToRotate.value;
        // The rotation is set absolutely from the stored angle, so any rotation the target had of
        // its own is replaced.
        Quaternion rotation = Quaternion.AngleAxis(currentAngle, Vector3.forward);
        victim.value.transform.rotation = rotation;
    }
}
