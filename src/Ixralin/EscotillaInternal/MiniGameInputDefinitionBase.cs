/*
 * Asset base for one minigame input: a subclass supplies the InputBase, Init registers it with an
 * input component, and the Id string is the key MiniGameInput translates for display.
 */
using Ixralin.Inputs;
using UnityEngine;

namespace Ixralin.EscotillaInternal
{
    public abstract class MiniGameInputDefinitionBase : ScriptableObject
    {
        [SerializeField] private string Id_;

        protected abstract InputBase GetInputBase();

        public string GetId()
        {
            return Id_;
        }

        public void Init(InputComponent input_component)
        {
            input_component.AllInputs.Add(GetInputBase());
        }

        public abstract bool Pressed();
    }
}
