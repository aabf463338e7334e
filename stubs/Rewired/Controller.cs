// Stand-in for Rewired's controllers and element maps (Rewired input system): a keyboard, joysticks and the
// map entry that binds an action to a controller element.
using System;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Joystick
    }

    public abstract class Controller
    {
        internal Controller(ControllerType type)
        {
            this.type = type;
        }

        public ControllerType type { get; }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard)
        {
        }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(Guid hardwareTypeGuid) : base(ControllerType.Joystick)
        {
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public Guid hardwareTypeGuid { get; }
    }

    public sealed class ActionElementMap
    {
        internal ActionElementMap(int elementIdentifierId, string elementIdentifierName)
        {
            this.elementIdentifierId = elementIdentifierId;
            this.elementIdentifierName = elementIdentifierName;
        }

        public int elementIdentifierId { get; }

        public string elementIdentifierName { get; }
    }
}
