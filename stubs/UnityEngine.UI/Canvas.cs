// Stand-in for UnityEngine.Canvas and UnityEngine.CanvasRenderer (Unity engine, UI module): the root of
// a UI and the per-graphic renderer holding the alpha it would draw with. Nothing is laid out or drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>Brings every canvas's layout up to date; there is no layout to compute here.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }
    }
}
