/*
 * A Bomb that starts its own Explode routine, hosted on the player controller, right after the
 * base Start.
 */
using UnityEngine;

public class SelfDetonateBomb : Bomb
{
    public override void Start()
    {
        base.Start();
        PlayerController.Instance.StartCoroutine(Explode(this.gameObject));
    }
}
