/*
 * An input component with its own static instance, separate from UIInput, that offers accept and
 * cancel buttons plus horizontal and vertical axes. Each button is bound to one key and one
 * controller button. Each axis is driven by two keys per direction or by the left stick. The
 * component also implements IForbidder.
 */
using Ixralin.Inputs;
using UnityEngine;

namespace Ixralin
{
    public class UISystemInput : InputComponent, IForbidder
    {
        public static UISystemInput Instance;

        public InputButton Accept = new InputButton(KeyCode.E, XboxControllerButtons.A);
        public InputButton Cancel = new InputButton(KeyCode.X, XboxControllerButtons.B);
        /// <summary>
        /// The first key set holds the right (or up) keys and the second the left (or down) keys,
        /// each paired with the matching left-stick axis.
        /// </summary>
        public InputAxis Horizontal = new InputAxis(
            new KeyCode[] { KeyCode.D, KeyCode.RightArrow },
            new KeyCode[] { KeyCode.A, KeyCode.LeftArrow },
            XboxControllerAxes.LeftstickHorizontal);
        public InputAxis Vertical = new InputAxis(
            new KeyCode[] { KeyCode.W, KeyCode.UpArrow },
            new KeyCode[] { KeyCode.S, KeyCode.DownArrow },
            XboxControllerAxes.LeftstickVertical);

        private void Awake()
        {
            // A later instance takes over, and the earlier one's whole GameObject is destroyed.
            if (Instance)
            {
                Destroy(Instance.gameObject);
            }
            Instance = this;
            // AllInputs holds exactly these four inputs.
            AllInputs = new System.Collections.Generic.List<InputBase>()
            {
                Accept,
                Cancel,
                Horizontal,
                Vertical
            };
        }
    }
}
