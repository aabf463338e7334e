// Stand-in for UnityEngine.EventSystems.BaseInputModule (Unity UI): the input module on the event system's
// object, which the event system asks each frame to move its selection and to submit the selected object.

namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : MonoBehaviour
    {
        public abstract void Process();

        /// <summary>Selects the interactable control nearest the selected one in that direction, as automatic navigation does.</summary>
        protected static void Move(EventSystem eventSystem, Vector3 direction)
        {
            UI.Selectable next = eventSystem.currentSelectedGameObject.GetComponent<UI.Selectable>()?.FindSelectable(direction);
            if (next != null) next.Select();
        }

        /// <summary>Sends OnSubmit to every enabled submit handler of the selected object.</summary>
        protected static void Submit(EventSystem eventSystem)
        {
            var eventData = new BaseEventData(eventSystem);
            EventSystem.Execute<ISubmitHandler>(eventSystem.currentSelectedGameObject, handler => handler.OnSubmit(eventData));
        }
    }
}
