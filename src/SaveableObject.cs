/*
 * An abstract Odin-serialized component whose Save and Load have empty bodies.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public abstract class SaveableObject : SerializedMonoBehaviour
{
    public void Save()
    {
    }

    public void Load()
    {
    }
}
