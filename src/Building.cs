/*
 * A Character subtype that also carries a sprite for building shop slots.
 */
using UnityEngine;

public class Building : Character
{
    public Sprite buildingShopSlotSprite;
}
