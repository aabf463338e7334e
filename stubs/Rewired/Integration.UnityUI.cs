// Stand-in for Rewired.Integration.UnityUI.RewiredStandaloneInputModule (Rewired's Unity UI input module):
// each frame it moves the event system's selection one step when the player's navigation axes are pushed,
// and submits the selected object when the player presses the submit button.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis = "UIHorizontal";
        public string verticalAxis = "UIVertical";
        public string submitButton = "UISubmit";

        Vector3 m_LastMove;

        public override void Process()
        {
            EventSystem eventSystem = GetComponent<EventSystem>();
            Player player = ReInput.players.GetPlayer(0);
            float x = player.GetAxisRaw(horizontalAxis), y = player.GetAxisRaw(verticalAxis);
            // One step for each push of the stick or key along its stronger axis.
            Vector3 move = Mathf.Abs(x) < 0.5f && Mathf.Abs(y) < 0.5f ? Vector3.zero
                : Mathf.Abs(x) >= Mathf.Abs(y) ? new Vector3(x > 0f ? 1f : -1f, 0f) : new Vector3(0f, y > 0f ? 1f : -1f);
            if (move != Vector3.zero && move != m_LastMove) Move(eventSystem, move);
            m_LastMove = move;
            if (player.GetButtonDown(submitButton)) Submit(eventSystem);
        }
    }
}
