// Stand-in for UnityEngine.Renderer, SpriteRenderer, LineRenderer, Material and Shader (Unity engine): nothing is
// drawn; renderers hold what they would draw with (sprite, colour, sorting, material, line points).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingLayerID;
        // Whether m_Material is this renderer's own copy, made on the first read of material.
        bool m_materialInstanced;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>Without cameras that cull, a renderer is visible while it is enabled on an active object.</summary>
        public bool isVisible
        {
            get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>This renderer's own material: a copy of the shared one, made on first use as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!m_materialInstanced)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
                    m_Material.name += " (Instance)";
                    m_materialInstanced = true;
                }
                return m_Material;
            }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] bool m_UseWorldSpace = true;
        // A new line has two points, as in Unity; SetPositions fills as many as the line has.
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

        public bool useWorldSpace
        {
            get { return m_UseWorldSpace; }
            set { m_UseWorldSpace = value; }
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Length; i++)
            {
                m_Positions[i] = positions[i];
            }
        }
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        [SerializeField] Color m_Color = Color.white;

        Material()
        {
        }

        internal Material(Shader shader)
        {
            m_Shader = shader;
        }

        internal Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
            name = source.name;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        Shader()
        {
        }

        /// <summary>The shader of that name; the same object for every call with the name.</summary>
        public static Shader Find(string name)
        {
            if (!s_shaders.TryGetValue(name, out Shader shader))
            {
                s_shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }
    }
}
