// Stand-in for InControl's InputDevice: a game pad's controls; on this keyboard-only machine only the null device exists.
using System.Collections.Generic;

namespace InControl
{
    public class InputDevice
    {
        /// <summary>
        /// The device that is active when no game pad is attached. Its controls are never pressed.
        /// </summary>
        public static readonly InputDevice Null = new InputDevice("NullInputDevice");

        readonly Dictionary<InputControlType, InputControl> controls_ = new Dictionary<InputControlType, InputControl>();

        public InputDevice(string name)
        {
            Name = name;
            LeftStick = new TwoAxisInputControl();
            RightStick = new TwoAxisInputControl();
        }

        public string Name { get; }

        public TwoAxisInputControl LeftStick { get; }
        public TwoAxisInputControl RightStick { get; }

        public float DPadX { get { return DPadRight.Value - DPadLeft.Value; } }
        public float DPadY { get { return DPadUp.Value - DPadDown.Value; } }

        public InputControl LeftTrigger { get { return GetControl(InputControlType.LeftTrigger); } }
        public InputControl RightTrigger { get { return GetControl(InputControlType.RightTrigger); } }
        public InputControl LeftBumper { get { return GetControl(InputControlType.LeftBumper); } }
        public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }

        public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
        public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
        public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
        public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }

        public InputControl LeftStickButton { get { return GetControl(InputControlType.LeftStickButton); } }
        public InputControl RightStickButton { get { return GetControl(InputControlType.RightStickButton); } }

        public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }
        public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }
        public InputControl DPadUp { get { return GetControl(InputControlType.DPadUp); } }
        public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }

        /// <summary>
        /// True on the frame one of the menu-like buttons goes down.
        /// </summary>
        public bool MenuWasPressed
        {
            get
            {
                return GetControl(InputControlType.Menu).WasPressed || GetControl(InputControlType.Start).WasPressed ||
                       GetControl(InputControlType.Options).WasPressed || GetControl(InputControlType.Pause).WasPressed;
            }
        }

        /// <summary>
        /// True when any control of the device went down this frame.
        /// </summary>
        public bool AnyControlWasPressed
        {
            get
            {
                foreach (InputControl control in controls_.Values)
                {
                    if (control.WasPressed)
                        return true;
                }
                return false;
            }
        }

        public InputControl GetControl(InputControlType type)
        {
            InputControl control;
            if (!controls_.TryGetValue(type, out control))
            {
                control = new InputControl(type);
                controls_[type] = control;
            }
            return control;
        }
    }
}
