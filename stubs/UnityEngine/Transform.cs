// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): the object hierarchy with local
// position, rotation and scale, world-space conversions, paths (Find) and parenting.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
        [SerializeField] Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_LocalScale : Scale(m_parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_LocalPosition : m_parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_LocalRotation : m_parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        // The game is 2D: setting the right or up axis turns the object about z.
        public Vector3 right
        {
            get { return rotation * new Vector3(1f, 0f, 0f); }
            set { rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
        }

        public Vector3 up
        {
            get { return rotation * new Vector3(0f, 1f, 0f); }
            set { rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
        }

        /// <summary>
        /// Unity's parent property also has a setter. Here reparenting goes only through SetParent.
        /// </summary>
        public Transform parent
        {
            get { return m_parent; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public int GetSiblingIndex()
        {
            // Every root object answers 0 here. Unity gives a root object its index among the
            // scene's roots.
            return m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
        }

        public IEnumerator GetEnumerator()
        {
            // Iterates a copy of the children, so reparenting or destroying a child inside a
            // foreach does not shift the iteration. Unity's enumerator reads the live child list
            // by index.
            return m_children.ToArray().GetEnumerator();
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            return rotation * Scale(lossyScale, vector);
        }

        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent) return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;

            m_parent?.m_children.Remove(this);
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
                gameObject.MoveToScene(parent.gameObject.m_scene);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }

            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.ActiveChanged(gameObject, !wasActive);
            }
        }

        /// <summary>Finds a descendant by a path of child names separated by '/', inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.TrimEnd('/').Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.name == part && !child.gameObject.m_destroyed)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchoredPosition;
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_OffsetMin;
        [SerializeField] Vector2 m_OffsetMax;

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 offsetMin
        {
            get { return m_OffsetMin; }
            set { m_OffsetMin = value; }
        }

        public Vector2 offsetMax
        {
            get { return m_OffsetMax; }
            set { m_OffsetMax = value; }
        }

        internal void ReplaceTransform(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            m_parent = old.m_parent;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
            m_children.AddRange(old.m_children);
            foreach (Transform child in m_children) child.m_parent = this;
        }

        public Rect rect
        {
            // Always centred on the pivot: a sizeDelta of (100, 100) gives x = -50, y = -50, width
            // 100, height 100. Unity derives rect from the anchors and the pivot, so the result
            // differs unless the pivot is centred and the anchors meet.
            get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); }
        }
    }
}
