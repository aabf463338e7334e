using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// <summary>
/// Allows up to 3 attacks, each within 0.2 s of the previous one.
/// </summary>
[Category("✫ IXLANO")]
public class PlayerMeleeComboAction : ActionTask{
    public BBParameter<Character> character;

    private float maxComboTime = 0.2f;
    private float attackCooldown;
    private float timeLastAttackPerformed;
    private int comboStage;

    protected override void OnUpdate(){
        // The 0.2 s window is measured from the last attack's time. The first attack always
        // starts the combo.
        if (comboStage == 0 || (Time.time < timeLastAttackPerformed + maxComboTime && comboStage < 3)){
            Attack();
        } else {
            comboStage = 0;
            EndAction(true);
        }
    }

    private void Attack(){
        SetAnimation();
        comboStage++;
        timeLastAttackPerformed = Time.time;
    }

    private void SetAnimation(){
    }
}
