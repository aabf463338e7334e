// Stand-in for the Unity namespaces that src/ only names in a using (UnityEngine.AI, UnityEngine.UIElements,
// UnityEngine.Rendering.Universal): a namespace exists only if it holds a type, so each holds one internal,
// unused placeholder.
namespace UnityEngine.AI
{
    // Only named in a using (IsCloseEnoughtToTarget.cs).
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.UIElements
{
    // Only named in a using (KingsChest.cs).
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Rendering.Universal
{
    // Only named in a using (Chest.cs).
    internal static class NamespacePlaceholder
    {
    }
}
