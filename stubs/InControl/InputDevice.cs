// Stand-in for InControl's InputDevice: a game pad's controls, pressed by the host; the null device when none is attached.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public class InputDevice
    {
        /// <summary>
        /// The device that is active when no game pad is attached. Its controls are never pressed.
        /// </summary>
        public static readonly InputDevice Null = new InputDevice("NullInputDevice");

        readonly Dictionary<InputControlType, InputControl> controls_ = new Dictionary<InputControlType, InputControl>();
        readonly TwoAxisInputControl left_stick_, right_stick_;
        int frame_ = -1;

        public InputDevice(string name)
        {
            Name = name;
            foreach (InputControlType type in Enum.GetValues(typeof(InputControlType)))
                controls_[type] = new InputControl(type);
            left_stick_ = new TwoAxisInputControl(controls_[InputControlType.LeftStickLeft], controls_[InputControlType.LeftStickRight],
                controls_[InputControlType.LeftStickDown], controls_[InputControlType.LeftStickUp]);
            right_stick_ = new TwoAxisInputControl(controls_[InputControlType.RightStickLeft], controls_[InputControlType.RightStickRight],
                controls_[InputControlType.RightStickDown], controls_[InputControlType.RightStickUp]);
        }

        public string Name { get; }

        public TwoAxisInputControl LeftStick { get { Update(); return left_stick_; } }
        public TwoAxisInputControl RightStick { get { Update(); return right_stick_; } }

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
                Update();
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
            Update();
            return controls_[type];
        }

        /// <summary>
        /// The host presses (true) or releases (false) a control; it counts from the next frame.
        /// </summary>
        public void SetControl(InputControlType type, bool held)
        {
            controls_[type].Set(held);
        }

        /// <summary>
        /// Once a frame, at the first read, each control takes the reading the host set.
        /// </summary>
        void Update()
        {
            if (frame_ == Time.frameCount)
                return;
            frame_ = Time.frameCount;
            foreach (InputControl control in controls_.Values)
                control.Commit();
        }
    }
}
