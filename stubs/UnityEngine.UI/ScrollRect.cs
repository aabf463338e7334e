// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): the scroll view component; src only looks it up.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
    }
}
