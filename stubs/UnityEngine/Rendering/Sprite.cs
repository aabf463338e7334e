// Stand-in for UnityEngine.Sprite, Texture and Texture2D (Unity engine): art is not part of this build, so a
// texture is blank and a sprite is a named region of one.
namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] int m_Width;
        [SerializeField] int m_Height;

        internal Texture()
        {
        }

        internal int PixelCount
        {
            get { return m_Width * m_Height; }
        }
    }

    public class Texture2D : Texture
    {
        Texture2D()
        {
        }

        /// <summary>The texture's pixels, row by row: all clear, as the texture is blank.</summary>
        public Color[] GetPixels()
        {
            var pixels = new Color[PixelCount];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.clear;
            return pixels;
        }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot;
        [SerializeField] float m_PixelsPerUnit = 100f;

        Sprite()
        {
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        public Rect rect
        {
            get { return m_Rect; }
        }

        /// <summary>A sprite showing rect of texture; pivot is relative to the rect (0.5, 0.5 = centre).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_PixelsPerUnit = pixelsPerUnit };
        }
    }
}
