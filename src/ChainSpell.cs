/*
 * Declares a Weapon subclass that adds no fields or behavior.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class ChainSpell : Weapon
{
    
}
