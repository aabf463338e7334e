// Stand-in for Rewired.Player (Rewired input system): a player's actions read the buttons and axes that the
// start presses and holds (UnityEngine.Headless.InputState); its only controller is one keyboard.
using System.Collections.Generic;
using UnityEngine.Headless;

namespace Rewired
{
    public sealed class Player
    {
        internal Player()
        {
        }

        public ControllerHelper controllers { get; } = new ControllerHelper();

        public bool GetButtonDown(string actionName)
        {
            ReInput.mapping.GetAction(actionName);
            return InputState.GetButtonDown(actionName);
        }

        public bool GetButton(string actionName)
        {
            ReInput.mapping.GetAction(actionName);
            return InputState.GetButton(actionName);
        }

        public bool GetButtonUp(string actionName)
        {
            ReInput.mapping.GetAction(actionName);
            return InputState.GetButtonUp(actionName);
        }

        public float GetAxisRaw(string actionName)
        {
            ReInput.mapping.GetAction(actionName);
            return InputState.GetAxis(actionName);
        }

        public sealed class ControllerHelper
        {
            readonly List<Joystick> m_joysticks = new List<Joystick>();

            internal ControllerHelper()
            {
                maps = new MapHelper(this);
            }

            public Keyboard Keyboard { get; } = new Keyboard();

            public int joystickCount
            {
                get { return m_joysticks.Count; }
            }

            public IList<Joystick> Joysticks
            {
                get { return m_joysticks.AsReadOnly(); }
            }

            public MapHelper maps { get; }

            // The start types every command on the keyboard, the player's only controller.
            public Controller GetLastActiveController()
            {
                return Keyboard;
            }

            public sealed class MapHelper
            {
                readonly ControllerHelper m_controllers;

                internal MapHelper(ControllerHelper controllers)
                {
                    m_controllers = controllers;
                }

                // The keyboard maps each action to the key named as the start types it: the action's name.
                public ActionElementMap GetFirstElementMapWithAction(ControllerType controllerType, int actionId, bool skipDisabledMaps)
                {
                    if (controllerType != ControllerType.Keyboard || m_controllers.Keyboard == null) return null;
                    InputAction action = ReInput.mapping.GetAction(actionId);
                    return action == null ? null : new ActionElementMap(action.id, action.m_name);
                }
            }
        }
    }
}
