/*
 * Derives a rune type from Rune, inheriting all its fields and effect hook.
 */
using UnityEngine;

public class UtilityRune : Rune
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
