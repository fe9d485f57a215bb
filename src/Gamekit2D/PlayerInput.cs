/*
 * Holds the player's buttons and axes with their keyboard and controller bindings, and exposes a
 * single global instance; a second instance throws. AllInputs, built in Awake, backs operations on
 * the whole set. InputSet lets inspector data pick a subset, so one forbidder's locks can be
 * lifted from just those inputs.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixralin.Inputs;
using Ixralin;

namespace Gamekit2D
{
    public class PlayerInput : InputComponent
    {
        public InputButton Map = 		new InputButton(KeyCode.M, 				XboxControllerButtons.None);
        public InputButton Interact = 	new InputButton(KeyCode.E, 				XboxControllerButtons.A);
        public InputButton ChestLight = new InputButton(KeyCode.F, 				XboxControllerButtons.Y);
        public InputButton Inventory =  new InputButton(KeyCode.Space,          XboxControllerButtons.X);
        public InputButton Reload =     new InputButton(KeyCode.D,              XboxControllerButtons.X);
        public InputAxis Aim =          new InputAxis(new KeyCode[] { KeyCode.C }, new KeyCode[] { KeyCode.None }, XboxControllerAxes.LeftTrigger);
        public InputAxis Horizontal = 	new InputAxis(new KeyCode[] { KeyCode.D, KeyCode.RightArrow }, new KeyCode[] { KeyCode.A, KeyCode.LeftArrow }, XboxControllerAxes.LeftstickHorizontal);
        public InputAxis Vertical = 	new InputAxis(new KeyCode[] { KeyCode.W, KeyCode.UpArrow }, new KeyCode[] { KeyCode.S, KeyCode.DownArrow }, XboxControllerAxes.LeftstickVertical);
        public InputAxis Gas = 		    new InputAxis(new KeyCode[] { KeyCode.LeftShift }, new KeyCode[] { KeyCode.None }, XboxControllerAxes.RightTrigger);


        protected static PlayerInput s_Instance;
        public static PlayerInput Instance => s_Instance;
        


        private void Awake()
        {
            // Only the first instance registers and builds AllInputs; any later one throws from
            // Awake.
            if (s_Instance == null)
            {
                s_Instance = this;
                AllInputs = new List<InputBase>() { Map, Interact, Inventory, ChestLight, Reload, Horizontal, Vertical, Gas, Aim };
            }
            else
                throw new UnityException("There cannot be more than one PlayerInput script.  The instances are " + s_Instance.name + " and " + name + ".");
        }

        private void OnEnable()
        {
            // OnDisable clears the singleton, so re-enabling the same component registers it
            // again, while a different live instance throws.
            if (s_Instance == null)
                s_Instance = this;
            else if (s_Instance != this)
                throw new UnityException("There cannot be more than one PlayerInput script.  The instances are " + s_Instance.name + " and " + name + ".");
        }

        private void OnDisable()
        {
            if (s_Instance == this)
                s_Instance = null;
        }

        private List<InputBase> FilterInput(InputSet s)
        {
            // With All set this returns the shared AllInputs list itself; otherwise a new list of
            // the flagged inputs, empty when none is flagged.
            if (s.All)
                return AllInputs;

            List<InputBase> chosenInputs = new List<InputBase>();
            if (s.Map)
                chosenInputs.Add(Map);
            if (s.Interact)
                chosenInputs.Add(Interact);
            if (s.ChestLight)
                chosenInputs.Add(ChestLight);
            if (s.Inventory)
                chosenInputs.Add(Inventory);
            if (s.Reload)
                chosenInputs.Add(Reload);
            if (s.Aim)
                chosenInputs.Add(Aim);
            if (s.Horizontal)
                chosenInputs.Add(Horizontal);
            if (s.Vertical)
                chosenInputs.Add(Vertical);
            if (s.Gas)
                chosenInputs.Add(Gas);

            return chosenInputs;
        }

        public void Unforbid (InputSet inputSet, IForbidder forbidder)
        {
            // With nothing selected and All off, no input is touched.
            var result = FilterInput(inputSet);
            foreach(var r in result)
                r.Unforbid(forbidder);
        }

        /// <summary>
        /// Serializable for inspector editing; HideIf hides the individual toggles while All is
        /// checked, and All defaults to true, so a fresh set selects every input.
        /// </summary>
        [System.Serializable]
        public class InputSet 
        {
            [HideIf("All", true, DrawIfAttribute.DisablingType.DontDraw)]
            public bool Map;
            [HideIf("All", true, DrawIfAttribute.DisablingType.DontDraw)]
            public bool Interact;
            [HideIf("All", true, DrawIfAttribute.DisablingType.DontDraw)]
            public bool ChestLight;
            [HideIf("All", true, DrawIfAttribute.DisablingType.DontDraw)]
            public bool Inventory;
            [HideIf("All", true, DrawIfAttribute.DisablingType.DontDraw)]
            public bool Reload;
            [HideIf("All", true, DrawIfAttribute.DisablingType.DontDraw)]
            public bool Aim;
            [HideIf("All", true, DrawIfAttribute.DisablingType.DontDraw)]
            public bool Horizontal;
            [HideIf("All", true, DrawIfAttribute.DisablingType.DontDraw)]
            public bool Vertical;
            [HideIf("All", true, DrawIfAttribute.DisablingType.DontDraw)]
            public bool Gas;
            public bool All = true;
        }
    }
}
