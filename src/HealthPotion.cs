/*
 * Heals the drinker by healAmount, then heals the single most injured companion by half that
 * amount.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;

public class HealthPotion : Consumable
{
    [BoxGroup("Health Potion")]
    public float healAmount;

    public override void ConsumeItem(Character character)
    {
        if (character != null && character.healthSystem != null)
        {
            character.healthSystem.HealForAmount(healAmount);

            if (character.companionSystem != null && character.companionSystem.currentCompanions.Count > 0)
            {
                var validCompanions = new List<Character>();
                foreach (var companion in character.companionSystem.currentCompanions)
                {
                    // Skips null entries and companions at exactly 100 percent health. The rest
                    // are sorted by health percent, lowest first.
                    if (companion != null && companion.GetComponent<Character>().healthSystem.CurrentHealthInPercent != 100)
                    {
                        validCompanions.Add(companion.GetComponent<Character>());
                    }
                }
                var companionWithLowestHealth = validCompanions.OrderBy(companion => companion.healthSystem.CurrentHealthInPercent).FirstOrDefault();
                if (companionWithLowestHealth != null)
                {
                    // For example, a healAmount of 40 heals the drinker for 40 and heals a
                    // companion at 30 percent for 20, picking it over one at 70 percent.
                    companionWithLowestHealth.healthSystem.HealForAmount(healAmount / 2f);
                }
            }

        }
    }
}
