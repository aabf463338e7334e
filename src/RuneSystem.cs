/*
 * Component holding a serialized list of runes of any type T.
 */
using System.Collections.Generic;
using UnityEngine;


public class RuneSystem<T> : MonoBehaviour
{
    #region Attributes

    public List<T> runes;
    #endregion

    #region Augmenters

    public void AddRune(T rune)
    {
        
    }
    #endregion
}
