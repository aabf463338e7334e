// Stand-in for UnityEngine.UI.Selectable and Button (Unity UI): a control the player can select and
// use; selecting goes through the EventSystem, and a submitted button calls its onClick listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;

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
