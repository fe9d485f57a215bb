/*
 * An input component that exposes UI navigation through a static instance. It offers accept,
 * cancel and page buttons, each bound to one key and one controller button. It also offers
 * horizontal and vertical axes, driven by two keys in each direction or by the left stick.
 */
using Ixralin.Inputs;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Ixralin
{
    public class UIInput : InputComponent
    {
        public static UIInput Instance;

        public InputButton Accept = new InputButton(KeyCode.E, XboxControllerButtons.A);
        public InputButton Cancel = new InputButton(KeyCode.X, XboxControllerButtons.B);
        /// <summary>
        /// Page turning is bound to clicking a stick on the controller rather than to a face
        /// button.
        /// </summary>
        public InputButton PrevPage = new InputButton(KeyCode.Q, XboxControllerButtons.Leftstick);
        public InputButton NextPage = new InputButton(KeyCode.R, XboxControllerButtons.Rightstick);
        /// <summary>
        /// The first key set holds the right keys and the second the left keys, paired with the
        /// left stick's horizontal axis.
        /// </summary>
        public InputAxis Horizontal = new InputAxis(
            new KeyCode[] { KeyCode.D, KeyCode.RightArrow },
            new KeyCode[] { KeyCode.A, KeyCode.LeftArrow },
            XboxControllerAxes.LeftstickHorizontal);
        /// <summary>
        /// The first key set holds the up keys and the second the down keys, paired with the left
        /// stick's vertical axis.
        /// </summary>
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
            // AllInputs holds all six inputs declared above, buttons and axes together.
            AllInputs = new System.Collections.Generic.List<InputBase>()
            {
                Accept,
                Cancel,
                PrevPage,
                NextPage,
                Horizontal,
                Vertical
            };
        }
    }
}
