/*
 * Fires the character's equipped special weapon in the direction it last moved, then finishes at
 * once with success.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

[Category("✫ IXLANO")]
public class UseSpecialWeaponAction : ActionTask
{
    public BBParameter<Character> character;

    protected override void OnExecute()
    {
        UseSpecialWeapon();

        EndAction(true);
    }

    void UseSpecialWeapon()
    {
        // The aim comes from the LastMoveX and LastMoveY animator floats, taken as the facing
        // direction.
        character.value.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().UseSpecialWeapon(character.value.animationSystem.myAnimator.GetFloat("LastMoveX"), character.value.animationSystem.myAnimator.GetFloat("LastMoveY"));
    }

}
