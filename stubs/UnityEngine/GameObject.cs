// Stand-in for UnityEngine.GameObject (Unity engine): components, tag, layer, active state, scene
// membership and the scene-wide lookups (Find, FindWithTag).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal int m_scene;
        // The object's state towards the engine: awoken objects get messages; assets never do.
        internal bool m_isAsset;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_scene = Engine.NewObjectScene(out m_isAsset);
            Engine.Register(this);
            AddComponentInternal(typeof(Transform), false);
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept in this stub; Unity takes only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_tag; }
            // Any tag is kept in this stub; Unity throws for a tag not defined in the tag manager.
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return m_activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        public void SetActive(bool value)
        {
            if (value == m_activeSelf) return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.ActiveChanged(this, !wasActive);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponentInternal(typeof(T), true);
        }

        internal Component AddComponentInternal(Type componentType, bool awaken)
        {
            foreach (Type required in Engine.RequiredComponents(componentType))
            {
                if (GetComponent(required) == null)
                {
                    AddComponentInternal(required, awaken);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.m_gameObject = this;
            if (component is RectTransform rect && m_components.Count > 0)
            {
                // As in Unity, a RectTransform takes the place of the plain Transform.
                rect.ReplaceTransform(transform);
                m_components[0] = rect;
                return rect;
            }
            m_components.Add(component);
            if (awaken)
            {
                Engine.ComponentAdded(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed) return t;
            }
            return default;
        }

        internal Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        }

        public T[] GetComponents<T>()
        {
            return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        }

        internal Component[] GetComponents(Type type)
        {
            return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Descendants(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>This object and every object under it, depth first, skipping inactive ones unless asked.</summary>
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.m_children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Descendants(includeInactive))
                {
                    yield return go;
                }
            }
        }

        internal void MoveToScene(int scene)
        {
            foreach (GameObject go in Descendants(true))
            {
                go.m_scene = scene;
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.Find(name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.SceneObjects(false).FirstOrDefault(go => go.CompareTag(tag));
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects(false).Where(go => go.CompareTag(tag)).ToArray();
        }
    }
}
