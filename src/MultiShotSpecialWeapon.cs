/*
 * Routes special-weapon use into the MultiShot ranged path, including its cooldown check.
 */
using UnityEngine;

public class MultiShotSpecialWeapon : MultiShot
{
    public override void UseSpecialWeapon(float lastMoveX, float lastMoveY)
    {
        base.UseRangedWeapon(lastMoveX, lastMoveY);
    }
    
}
