// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI): the base of UI images and texts,
// holding the colour it would be drawn with. As in Unity, a graphic lives on a RectTransform and has a
// CanvasRenderer.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
