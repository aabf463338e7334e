// Stand-in for UnityEngine.UI.Selectable, Navigation and Button (Unity UI): a control the player can select
// and use; selecting goes through the EventSystem, navigation finds the nearest control in a direction (passing
// by those whose navigation mode is None), and a submitted button calls its onClick listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Automatic = 3
        }

        [SerializeField] Mode m_Mode;

        public Mode mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual void Select()
        {
            if (EventSystem.current == null) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Automatic navigation: of the other enabled, interactable, navigable controls on screen, the one that lies
        /// most nearly in the direction and closest (the dot product over the squared distance is highest).
        /// </summary>
        public Selectable FindSelectable(Vector3 direction)
        {
            direction = direction.normalized;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable other in FindObjectsOfType<Selectable>())
            {
                if (other == this || !other.enabled || !other.interactable || other.navigation.mode == Navigation.Mode.None) continue;
                Vector3 toOther = other.transform.position - transform.position;
                float dot = Vector3.Dot(direction, toOther);
                if (dot <= 0f) continue;
                float score = dot / toOther.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }
    }

    public class Button : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>What the input module calls on the selected button when the player submits: a click.</summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!enabled || !gameObject.activeInHierarchy || !interactable) return;
            m_OnClick.Invoke();
        }
    }
}
