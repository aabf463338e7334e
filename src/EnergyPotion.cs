/*
 * When consumed, starts a timed movement-speed change through ChangeMovementSpeed using this
 * potion's factor and duration. Does nothing if the character or its movement system is missing.
 */
using Sirenix.OdinInspector;

public class EnergyPotion : Consumable
{
    /// <summary>
    /// The inspector limits the factor to between 0 and 3.
    /// </summary>
    [BoxGroup("Energy Potion")]
    [MinValue(0)]
    [MaxValue(3)]
    public float speedKoeficient;

    [BoxGroup("Energy Potion")]
    public float durationInSeconds;


    public override void ConsumeItem(Character character)
    {
        if (character == null || character.movementSystem == null)
        {
            return;
        }

        ChangeMovementSpeed.CreateChangeMovementSpeedEffect(character, speedKoeficient, durationInSeconds);
    }
}
