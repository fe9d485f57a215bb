/*
 * A MonoBehaviour that drives a list of inputs. Update calls Get on each input with the current
 * input type, and OnGUI switches that type between keyboard and controller. Forbid and
 * UnforceAllow first check that the input belongs to AllInputs. They then run the input's
 * coroutine with StartCoroutine on this component, so any reset that spans frames runs on this
 * object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InControl;

namespace Ixralin.Inputs
{
    public abstract class InputComponent : MonoBehaviour
    {
        public InputType inputType;
        public List<InputBase> AllInputs;

        protected virtual void Update()
        {
            foreach (InputBase input in AllInputs)
            {
                input.Get(inputType);
            }
        }

        protected virtual void OnGUI()
        {
            UpdateInputType();
        }

        private void UpdateInputType()
        {
            // With no real controller the active device is InControl's null device, so the
            // keyboard type is forced.
            if (InputManager.ActiveDevice.Name == "NullInputDevice")
            {
                inputType = InputType.Keyboard;
                return;
            }

            // The type switches only when the other kind of device gives input, so an idle
            // keyboard does not pull the type back from the controller.
            if (inputType == InputType.Keyboard)
            {
                if(InputManager.CheckControllerInput())
                {
                    inputType = InputType.Controller;
                }
            }
            else if (inputType == InputType.Controller)
            {
                if(InputManager.CheckKeyboardInput())
                {
                    inputType = InputType.Keyboard;
                }
            }
        }

        /// <summary>
        /// Unforbid needs no coroutine, because lifting a forbidder never triggers ForbidInternal.
        /// </summary>
        public void Unforbid(IForbidder forbidder)
        {
            foreach(InputBase input in AllInputs)
            {
                input.Unforbid(forbidder);
            }
        }

        public void Forbid(IForbidder forbidder, bool resetValues = true)
        {
            foreach(InputBase input in AllInputs)
            {
                Forbid(input, forbidder, resetValues);
            }
        }

        public void Forbid(InputBase inputBase, IForbidder forbidder, bool resetValues = true)
        {
            if(AllInputs.Contains(inputBase))
            {
                StartCoroutine(inputBase.ForbidCR(forbidder, resetValues));
            }
            else
            {
                Debug.LogError("Forbidding invalid input");
            }
        }

        public void UnforceAllow(InputBase inputBase, IAllower allower, bool resetValues = true)
        {
            if (AllInputs.Contains(inputBase))
            {
                StartCoroutine(inputBase.UnforceAllowCR(allower, resetValues));
            }
            else
            {
                Debug.LogError("Unallowing invalid input");
            }
        }

        public List<string> GetDebugForbidders()
        {
            // Builds one line per input: the input's ToString followed by each forbidder's string,
            // separated by spaces. A null AllInputs gives an empty list.
            List<string> forbidders = new List<string>();
            if (AllInputs != null)
            {
                foreach (InputBase input in AllInputs)
                {
                    string dump_line = input.ToString();
                    foreach (string forbidder in input.GetDebugForbidders())
                    {
                        dump_line += " " + forbidder;
                    }
                    forbidders.Add(dump_line);
                }
            }
            return forbidders;
        }
    }
}
