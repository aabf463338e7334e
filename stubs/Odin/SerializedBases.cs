// Stand-in for Odin Inspector's serialized base classes (Sirenix.OdinInspector): Odin serializes what Unity
// cannot (dictionaries, interfaces); the engine stand-in's Instantiate and asset loader already handle those,
// so these bases add nothing.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }
}

namespace Sirenix.Serialization
{
    // src/ only names this namespace in a using; a namespace exists only if it holds a type.
    internal static class NamespacePlaceholder
    {
    }
}
