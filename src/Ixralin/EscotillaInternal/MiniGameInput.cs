/*
 * Singleton input reader for the minigame: it registers each configured input definition and the
 * cancel button with the base InputComponent, keeps a current target index, and reports whether a
 * press hit that target.
 */
using Ixralin.Inputs;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.EscotillaInternal
{
    public class MiniGameInput : InputComponent, IMiniGameInput
    {
        public static IMiniGameInput Instance { get { return instance_; } }

        [SerializeField] private InputButton cancel_input_ = new InputButton(KeyCode.Z, XboxControllerButtons.B);
        [SerializeField] private List<MiniGameInputDefinitionBase> inputs_;

        private static MiniGameInput instance_;
        private int target_input_ = 0;
        private System.Random rnd_ = new System.Random();

        private void Awake()
        {
            // A newer instance destroys the previous component and takes over the static
            // reference.
            if (instance_)
                Destroy(instance_);
            instance_ = this;

            AllInputs = new List<InputBase>();
            foreach (var input in inputs_)
                input.Init(this);

            AllInputs.Add(cancel_input_);
        }

        void IMiniGameInput.NextInput()
        {
            // Next(1, Count) adds 1 to Count-1, so with two or more inputs the target always
            // changes; for example target 3 of 4 plus 2 gives 5 % 4 = 1.
            target_input_ += rnd_.Next(1, inputs_.Count);
            target_input_ %= inputs_.Count;
        }

        bool IMiniGameInput.CheckInput(out bool success)
        {
            success = true;
            if (CheckCancel())
                return false;

            bool any_pressed = false;
            for (int i = 0; i < inputs_.Count; i++)
            {
                if (inputs_[i].Pressed())
                {
                    any_pressed = true;
                    // Any pressed input other than the target spoils success, even if the target
                    // is pressed in the same frame.
                    if (target_input_ != i)
                        success = false;
                }
            }

            return any_pressed;
        }

        public bool CheckCancel()
        {
            return cancel_input_.Down;
        }

        public string GetInputId()
        {
            return Translator.Instance[inputs_[target_input_].GetId()];
        }
    }
}
