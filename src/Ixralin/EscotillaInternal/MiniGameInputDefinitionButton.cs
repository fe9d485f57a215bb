/*
 * Input definition backed by a single button, X key or Xbox A by default; it counts as pressed
 * when that button's Down is true, and the same button is what gets registered with the input
 * component.
 */
using Ixralin.Inputs;
using UnityEngine;

namespace Ixralin.EscotillaInternal
{
    [CreateAssetMenu(fileName = "NewMiniGameInputButton", menuName = "Ixralin Pressets/Escotilla/MiniGameInputButton")]
    public class MiniGameInputDefinitionButton : MiniGameInputDefinitionBase
    {
        [SerializeField] private InputButton button_ = new InputButton(KeyCode.X, XboxControllerButtons.A);

        public override bool Pressed()
        {
            return button_.Down;
        }

        protected override InputBase GetInputBase()
        {
            return button_;
        }
    }
}
