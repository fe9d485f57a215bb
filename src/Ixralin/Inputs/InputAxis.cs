/*
 * Turns a pair of key lists, or one gamepad axis read through InControl's active device, into a
 * value of -1, 0 or 1 on each call to Get. While the input is forbidden, Get returns early, so
 * Value and ReceivingInput keep their last readings until ForbidInternal clears them or input is
 * allowed again. Disabling instead forces Value to 0. GetAxisValue picks the raw device reading,
 * and ResolveDoubleInputAxisValue merges the stick and D-pad for the combined axes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;

namespace Ixralin.Inputs
{
    [System.Serializable]
    public class InputAxis : InputBase
    {
        public float Value { get; protected set; }

        public KeyCode[] positiveKeys, negativeKeys;
        public XboxControllerAxes controllerAxis;
        public bool Pressed
        {
            get { return !Mathf.Approximately(Value, 0f); }
        }
        public bool ReceivingInput { get; protected set; }

        // Value of controller axis at which is considered to be in positive direction.
        public float positiveThreshold = 0.5f;

        // Value of controller axis at which is considered to be in negative direction.
        public float negativeThreshold = -0.5f;

        /// A map for getting the name of the controller axis from the enum.
        protected static readonly Dictionary<int, string> k_AxisToName = new Dictionary<int, string>
        {
            { 1, "Leftstick Horizontal" },
            { 2, "Leftstick Vertical" },
            { 3, "Dpad Horizontal" },
            { 4, "Dpad Vertical" },
            { 5, "Rightstick Horizontal" },
            { 6, "Rightstick Vertical" },
            { 7, "Left Trigger" },
            { 8, "Right Trigger" },
        };

        public InputAxis(KeyCode[] positive, KeyCode[] negative, XboxControllerAxes controllerAxis)
        {
            positiveKeys = positive;
            negativeKeys = negative;
            this.controllerAxis = controllerAxis;
        }

        public override void Get(InputType inputType)
        {
            // Disabling zeroes Value but returns before ReceivingInput is set, so ReceivingInput
            // keeps its last value.
            if (!m_Enabled)
            {
                Value = 0f;
                return;
            }

            if(!GettingInput)
            {
                return;
            }

            bool positive = false, negative = false;
            // The thresholds turn the analog reading into direction flags. With the defaults, 0.3
            // sets neither flag and gives 0, while 0.7 sets positive and gives 1.
            if (inputType == InputType.Controller)
            {
                float axisValue = GetAxisValue(controllerAxis);
                positive = axisValue >= positiveThreshold;
                negative = axisValue <= negativeThreshold;
            }
            else if(inputType == InputType.Keyboard)
            {
                positive = false;
                // One held key in a list is enough, so each scan stops at its first hit.
                foreach(KeyCode key in positiveKeys)
                {
                    if(Input.GetKey(key))
                    {
                        positive = true;
                        break;
                    }
                }

                negative = false;
                foreach (KeyCode key in negativeKeys)
                {
                    if (Input.GetKey(key))
                    {
                        negative = true;
                        break;
                    }
                }
            }
            // Opposite directions cancel, so holding a positive and a negative key together gives
            // 0. An input type other than the two handled leaves both flags false and also gives
            // 0.
            if(positive == negative)
            {
                //KeyboardAxis or controller axis are below the controller threshold
                Value = 0;
            }
            else if(positive)
            {
                Value = 1;
            }
            else
            {
                Value = -1;
            }
            // ReceivingInput is true whenever either flag is set, even when the two cancel and
            // Value is 0.
            ReceivingInput = positive || negative;
        }

        private float GetAxisValue(XboxControllerAxes controllerAxis)
        {
            InputDevice activeDevice = InputManager.ActiveDevice;
            switch (controllerAxis)
            {
                // None, and any value without a case, reads as 0, which sets no direction under
                // the default thresholds.
                case XboxControllerAxes.None:
                    return 0f;
                case XboxControllerAxes.LeftstickHorizontal:
                    return activeDevice.LeftStick.X;
                case XboxControllerAxes.DpadHorizontal:
                    return activeDevice.DPadX;
                case XboxControllerAxes.LefStickOrDpadHorizontal:
                    return ResolveDoubleInputAxisValue(activeDevice.LeftStick.X, activeDevice.DPadX);
                case XboxControllerAxes.LeftstickVertical:
                    return activeDevice.LeftStick.Y;
                case XboxControllerAxes.DpadVertical:
                    return activeDevice.DPadY;
                case XboxControllerAxes.LefStickOrDpadVertical:
                    return ResolveDoubleInputAxisValue(activeDevice.LeftStick.Y, activeDevice.DPadY);
                case XboxControllerAxes.RightstickHorizontal:
                    return activeDevice.RightStick.X;
                case XboxControllerAxes.RightstickVertical:
                    return activeDevice.RightStick.Y;
                case XboxControllerAxes.LeftTrigger:
                    return activeDevice.LeftTrigger.LastValue;
                case XboxControllerAxes.RightTrigger:
                    return activeDevice.RightTrigger.LastValue;
                default:
                    return 0f;
            }
        }

        private float ResolveDoubleInputAxisValue(float stickValue, float dpadValue)
        {
            // The stick wins unless it is near zero. Stick 0 with D-pad -1 returns -1, while stick
            // 0.4 returns 0.4 whatever the D-pad reads.
            if(!Mathf.Approximately(stickValue, 0f))
            {
                return stickValue;
            }
            return dpadValue;
        }

        public override IEnumerator ForbidInternal(bool resetValues)
        {
            // Clearing is optional, so a caller can keep the last reading frozen instead. The
            // single yield lets this run as a nested step of the ForbidCR coroutine.
            if(resetValues)
            {
                Value = 0;
                ReceivingInput = false;
            }
            yield return null;
        }
    }
}
