// Stand-ins for library namespaces that src/ only names in a using and never reaches a symbol of
// (PixelCrushers.DialogueSystem, FullSerializer, PathologicalGames, RAGE.Generic, Quamerio.Helpers,
// DesignPatterns). A C# namespace exists only if it holds a type, so each holds one internal placeholder.

namespace PixelCrushers.DialogueSystem
{
    // Only named in a using (Cutscene.cs, FoenEvents.cs, WizcoEvents.cs).
    internal static class NamespacePlaceholder
    {
    }
}

namespace FullSerializer
{
    // Only named in a using (PlayerProfileController.cs).
    internal static class NamespacePlaceholder
    {
    }
}

namespace PathologicalGames
{
    // Only named in a using (HealthSystem.cs).
    internal static class NamespacePlaceholder
    {
    }
}

namespace RAGE.Generic
{
    // Only named in a using (Chest.cs).
    internal static class NamespacePlaceholder
    {
    }
}

namespace Quamerio.Helpers
{
    // Only named in a using (DirectionSystem.cs).
    internal static class NamespacePlaceholder
    {
    }
}

namespace DesignPatterns
{
    // Only named in a using (InvasionRoom.cs).
    internal static class NamespacePlaceholder
    {
    }
}
