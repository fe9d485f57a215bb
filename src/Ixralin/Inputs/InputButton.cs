/*
 * Reports Down, Held and Up for one button each frame. On the keyboard these come from the primary
 * key plus extra_keys; on a controller they come from one control of InControl's active device.
 * Get leaves the flags untouched while input is forbidden, and ForbidInternal can end a press with
 * a one-frame Up.
 */
using UnityEngine;
using InControl;
using System.Collections;
using System.Collections.Generic;

namespace Ixralin.Inputs
{
    [System.Serializable]
    public class InputButton : InputBase
    {
        public KeyCode key;
        public List<KeyCode> extra_keys;
        public XboxControllerButtons controllerButton;
        public bool Down { get; protected set; }
        public bool Held { get; protected set; }
        public bool Up { get; protected set; }

        public InputButton(KeyCode key, XboxControllerButtons controllerButton)
        {
            this.key = key;
            this.controllerButton = controllerButton;
        }

        public override void Get(InputType inputType)
        {
            // Disabling clears all three flags at once, so no Up is reported for a press that was
            // under way.
            if (!Enabled)
            {
                Down = false;
                Held = false;
                Up = false;
                return;
            }

            if(!GettingInput)
            {
                return;
            }

            if (inputType == InputType.Controller)
            {
                UpdateControllerButtonState(controllerButton);
            }
            else if(inputType == InputType.Keyboard)
            {
                // The extra keys are OR'd in, so Down and Held are true if any key qualifies. Up
                // can be true alongside Held when one key is released while another is still held.
                Down = Input.GetKeyDown(key);
                Held = Input.GetKey(key);
                Up = Input.GetKeyUp(key);
                foreach (KeyCode extra_key in extra_keys)
                {
                    Down |= Input.GetKeyDown(extra_key);
                    Held |= Input.GetKey(extra_key);
                    Up |= Input.GetKeyUp(extra_key);
                }
            }
        }

        /// <summary>
        /// Maps the button enum to a control on the active device and copies that control's
        /// pressed-this-frame, held and released-this-frame states.
        /// </summary>
        private void UpdateControllerButtonState(XboxControllerButtons controllerButton)
        {
            //Get input from controller buttons
            InputDevice inputDevice = InputManager.ActiveDevice;
            InputControl inputControl = null;
            switch (controllerButton)
            {
                case XboxControllerButtons.A:
                    inputControl = inputDevice.Action1;
                    break;
                case XboxControllerButtons.B:
                    inputControl = inputDevice.Action2;
                    break;
                case XboxControllerButtons.X:
                    inputControl = inputDevice.Action3;
                    break;
                case XboxControllerButtons.Y:
                    inputControl = inputDevice.Action4;
                    break;
                case XboxControllerButtons.Leftstick:
                    inputControl = inputDevice.LeftStickButton;
                    break;
                case XboxControllerButtons.Rightstick:
                    inputControl = inputDevice.RightStickButton;
                    break;
                // View and Menu report only Down, from the Share or View control or from the
                // device's menu press, and always set Held and Up to false. inputControl stays
                // null for them, so the copy below is skipped.
                case XboxControllerButtons.View:
                    Down = inputDevice.GetControl(InputControlType.Share).WasPressed || inputDevice.GetControl(InputControlType.View).WasPressed;
                    Held = false;
                    Up = false;
                    break;
                case XboxControllerButtons.Menu:
                    Down = inputDevice.MenuWasPressed;
                    Held = false;
                    Up = false;
                    break;
                case XboxControllerButtons.LeftBumper:
                    inputControl = inputDevice.LeftBumper;
                    break;
                case XboxControllerButtons.RightBumper:
                    inputControl = inputDevice.RightBumper;
                    break;
                case XboxControllerButtons.DPadLeft:
                    inputControl = inputDevice.DPadLeft;
                    break;
                case XboxControllerButtons.DPadRight:
                    inputControl = inputDevice.DPadRight;
                    break;
                case XboxControllerButtons.DPadUp:
                    inputControl = inputDevice.DPadUp;
                    break;
                case XboxControllerButtons.DPadDown:
                    inputControl = inputDevice.DPadDown;
                    break;
                // With None, or any enum value that has no case, inputControl stays null and all
                // three flags keep whatever they held before.
                case XboxControllerButtons.None:
                    inputControl = null;
                    break;
            }

            if (inputControl != null)
            {
                Down = inputControl.WasPressed;
                Held = inputControl.IsPressed;
                Up = inputControl.WasReleased;
            }
        }

        public override IEnumerator ForbidInternal(bool resetValues)
        {
            // Without resetValues the coroutine ends at once and the flags stay as last read,
            // because Get skips updates while the input is forbidden.
            if(resetValues)
            {
                // A button released mid-press, on its first frame or held since, reports Up for one
                // frame so that listeners see it end, then Up clears after the yield.
                if(Down || Held)
                {
                    Up = true;
                }
                Down = false;
                Held = false;
                yield return null;
                Up = false;
            }
        }
    }
}
