// Stand-in for UnityEngine.UI.Image (Unity UI): a graphic showing a sprite.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Sizes the graphic to the sprite's pixels; with no pixels to measure, the size stays.</summary>
        public virtual void SetNativeSize()
        {
        }
    }
}
