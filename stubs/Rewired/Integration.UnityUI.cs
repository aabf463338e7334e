// Stand-in for the namespace Rewired.Integration.UnityUI (Rewired's Unity UI input module): src/ only names
// it in a using, and a namespace exists only while it holds a type.
namespace Rewired.Integration.UnityUI
{
    internal static class NamespacePlaceholder
    {
    }
}
