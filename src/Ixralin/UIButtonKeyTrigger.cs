/*
 * Presses the Button on this object when a mapped UI input goes down. The input button is looked
 * up once on enable from the UISystemInput singleton. If that singleton is absent at that moment,
 * Update does nothing until the component is enabled again.
 */
using Ixralin.Inputs;
using UnityEngine;
using UnityEngine.UI;

namespace Ixralin
{
    public class UIButtonKeyTrigger : MonoBehaviour
    {

        public enum eKey
        {
            Cancel
        }

        public eKey triggerKey;

        Button ui_button_;

        InputButton input_button_;

        void OnEnable()
        {
            GetInputButton();
            ui_button_ = GetComponent<Button>();
        }

        void GetInputButton()
        {
            input_button_ = null;
            if (UISystemInput.Instance && triggerKey == eKey.Cancel)
            {
                input_button_ = UISystemInput.Instance.Cancel;
            }
        }

        void Update()
        {
            if (!ui_button_ || input_button_ == null)
            {
                return;
            }

            // Checks Down each frame, so a held key submits once per press.
            if (input_button_.Down)
            {
                ui_button_.OnSubmit(null);
            }
        }
    }
}
