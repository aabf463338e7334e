/*
 * A generic ScriptableObject asset holding a serialized list of T, edited through Odin's
 * serialized base class.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class Database<T> : SerializedScriptableObject
{
    public List<T> items;
}
