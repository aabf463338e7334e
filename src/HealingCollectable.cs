/*
 * Pickup that heals the Character of any Player-tagged collider by healAmount on contact and then
 * destroys itself. Other colliders are ignored.
 */
using UnityEngine;

public class HealingCollectable : MonoBehaviour
{
    public float healAmount = 1;

    private void OnTriggerEnter2D(Collider2D target)
    {
        if (target.CompareTag("Player"))
        {
            var targetCharacter = target.GetComponent<Character>();
            targetCharacter.healthSystem.HealForAmount(this.healAmount);
            Destroy(gameObject);
        }
    }
}
