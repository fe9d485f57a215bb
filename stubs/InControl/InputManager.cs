// Stand-in for InControl's InputManager (with this project's input-type additions): a machine with a keyboard and at most one game pad, which the host attaches.
using System;
using Ixralin.Inputs;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Gives the active device and tells which kind of input was seen last. The active device is
    /// the attached game pad, else the null device; the last input type changes only when a check
    /// sees input of the other kind, and each change is announced once.
    /// </summary>
    public static class InputManager
    {
        static InputType last_input_type_ = InputType.Keyboard;
        static InputDevice active_device_ = InputDevice.Null;

        public static event Action<InputType> OnLastInputTypeChanged;

        public static InputDevice ActiveDevice { get { return active_device_; } }

        /// <summary>
        /// The host plugs in a game pad; it replaces the one attached before.
        /// </summary>
        public static void AttachDevice(InputDevice device)
        {
            active_device_ = device;
        }

        /// <summary>
        /// Unplugging the active pad leaves the keyboard, and the change is announced as a check does.
        /// </summary>
        public static void DetachDevice(InputDevice device)
        {
            if (active_device_ != device)
                return;
            active_device_ = InputDevice.Null;
            SetLastInputType(InputType.Keyboard);
        }

        /// <summary>
        /// True when a control of the active device went down this frame.
        /// </summary>
        public static bool CheckControllerInput()
        {
            bool pressed = ActiveDevice.AnyControlWasPressed;
            if (pressed)
                SetLastInputType(InputType.Controller);
            return pressed;
        }

        /// <summary>
        /// True when a key went down this frame.
        /// </summary>
        public static bool CheckKeyboardInput()
        {
            bool pressed = Input.anyKeyDown;
            if (pressed)
                SetLastInputType(InputType.Keyboard);
            return pressed;
        }

        static void SetLastInputType(InputType input_type)
        {
            if (input_type == last_input_type_)
                return;
            last_input_type_ = input_type;
            if (OnLastInputTypeChanged != null)
                OnLastInputTypeChanged(input_type);
        }
    }
}
