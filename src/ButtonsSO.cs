/*
 * Asset holding a dictionary from string keys to sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonsSO : ScriptableObject
{
    public Dictionary<string, Sprite> imageByInput;

    public ButtonsSO()
    {
    }
}
