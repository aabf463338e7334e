/*
 * Animation event receivers for the player: one sets the HalfAttackAnimationFinished bool, the
 * other fires the muzzle flash trigger.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PlayerAnimationEvents : MonoBehaviour
{
    public Animator myAnimator;
    public Animator muzzleFlashAnimator;

    void Start()
    {
    }

    /// <summary>
    /// Animation events pass an int, so 1 sets the bool true and any other value sets it false.
    /// </summary>
    public void HalfAttackAnimationFinished(int condition)
    {
        if (condition == 1)
        {
            myAnimator.SetBool("HalfAttackAnimationFinished", true);
        }
        else
        {
            myAnimator.SetBool("HalfAttackAnimationFinished", false);
        }
    }

    public void TriggerMuzzleFlash()
    {
        if (muzzleFlashAnimator == null) return;

        muzzleFlashAnimator.SetTrigger("Flash");
    }
}
