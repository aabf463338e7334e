// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): keeps which UI object is selected and
// sends OnSelect to the newly selected object's handlers. `current` is the most recently enabled one; each
// frame it lets the input module on its object move and submit the selection.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> s_enabled = new List<EventSystem>();

        GameObject m_CurrentSelected;
        bool m_SelectionGuard;

        /// <summary>The enabled EventSystem, or null when the scene has none (as in Unity).</summary>
        public static EventSystem current
        {
            get
            {
                s_enabled.RemoveAll(s => s == null);
                return s_enabled.Count > 0 ? s_enabled[s_enabled.Count - 1] : null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        void OnEnable()
        {
            s_enabled.Remove(this);
            s_enabled.Add(this);
        }

        void OnDisable()
        {
            s_enabled.Remove(this);
        }

        void Update()
        {
            if (current != this || m_CurrentSelected == null || !m_CurrentSelected.activeInHierarchy) return;
            GetComponent<BaseInputModule>()?.Process();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected) return;
            m_SelectionGuard = true;
            try
            {
                m_CurrentSelected = selected;
                if (selected == null || !selected.activeInHierarchy) return;
                var eventData = new BaseEventData(this);
                Execute<ISelectHandler>(selected, handler => handler.OnSelect(eventData));
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        /// <summary>Calls each enabled handler of type T on the object; as Unity's event dispatch does, a failing
        /// handler is logged and the others still run.</summary>
        internal static void Execute<T>(GameObject target, Action<T> call)
        {
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.enabled) continue;
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
