// Stand-in for UnityEngine.Camera, UnityEngine.U2D.PixelPerfectCamera and UnityEngine.Rendering.SortingGroup
// (Unity engine): nothing is rendered; a camera maps world points to the screen orthographically.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_cameras = new List<Camera>();

        // Half the height of the view in world units.
        [SerializeField] float m_OrthographicSize = 5f;

        public Camera()
        {
            s_cameras.Add(this);
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                s_cameras.RemoveAll(c => c.m_destroyed);
                return s_cameras.FirstOrDefault(c => c.enabled && c.gameObject != null && !c.gameObject.m_isAsset
                    && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
            }
        }

        /// <summary>Screen pixels of a world point: the camera's position is the screen's centre and the view's
        /// height (twice the orthographic size) fills Screen.height; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float pixelsPerUnit = Screen.height / (2f * m_OrthographicSize);
            return new Vector3((position.x - eye.x) * pixelsPerUnit + Screen.width / 2f,
                               (position.y - eye.y) * pixelsPerUnit + Screen.height / 2f,
                               position.z - eye.z);
        }
    }
}

namespace UnityEngine.U2D
{
    public class PixelPerfectCamera : MonoBehaviour
    {
        [SerializeField] int m_RefResolutionX = 320;
        [SerializeField] int m_RefResolutionY = 180;
        [SerializeField] bool m_CropFrameX;
        [SerializeField] bool m_CropFrameY;

        public bool cropFrameX
        {
            get { return m_CropFrameX; }
            set { m_CropFrameX = value; }
        }

        public bool cropFrameY
        {
            get { return m_CropFrameY; }
            set { m_CropFrameY = value; }
        }

        /// <summary>How many screen pixels one art pixel takes: the largest whole zoom at which the reference
        /// resolution fits on the screen, at least 1.</summary>
        public int pixelRatio
        {
            get
            {
                if (m_RefResolutionX <= 0 || m_RefResolutionY <= 0) return 1;
                return Mathf.Max(1, Mathf.Min(Screen.width / m_RefResolutionX, Screen.height / m_RefResolutionY));
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        [SerializeField] int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }
}
