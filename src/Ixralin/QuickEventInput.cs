/*
 * An input component that exposes two buttons through a static instance. Each button is bound to
 * one keyboard key and one Xbox controller button.
 */
using Ixralin.Inputs;
using UnityEngine;

namespace Ixralin
{
    public class QuickEventInput : InputComponent
    {
        public static QuickEventInput Instance;

        public InputButton Main = new InputButton(KeyCode.X, XboxControllerButtons.A);
        public InputButton Finish = new InputButton(KeyCode.Space, XboxControllerButtons.Y);

        private void Awake()
        {
            // A later instance takes over: the earlier instance's whole GameObject, including any
            // other components on it, is destroyed.
            if (Instance)
            {
                Destroy(Instance.gameObject);
            }
            Instance = this;
            // AllInputs is rebuilt to hold exactly the two buttons declared above.
            AllInputs = new System.Collections.Generic.List<InputBase>()
            {
                Main,
                Finish
            };
        }
    }
}
