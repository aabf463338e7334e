/// <summary>
/// A MultiShot that fires one projectile per rune slot plus one; two slots give three.
/// </summary>
public class EntsBow : MultiShot
{
    public override void UseRangedWeapon(float lastMoveX, float lastMoveY)
    {
        numberOfProjectiles = weaponRunesSlots.Count + 1;
        base.UseRangedWeapon(lastMoveX, lastMoveY);
    }
}
