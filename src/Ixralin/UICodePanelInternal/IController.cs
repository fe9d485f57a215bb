/*
 * Code panel controller: switches to a UICodePanelState subtype, takes digit, selection and cancel
 * input, and exposes its ButtonGrid.
 */
using UnityEngine;

namespace Ixralin.UICodePanelInternal
{
    public interface IController
    {
        public void SetState<StateType>() where StateType : UICodePanelState;
        public void OnDigitPressed(int digit);
        public void OnSelectionChanged();
        public void OnCancel();
        public ButtonGrid GetButtonGrid();
    }
}
