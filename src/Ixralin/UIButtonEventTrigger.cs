/*
 * Presses the Button on this object whenever the asset event fires, and stays subscribed only
 * while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixralin
{
    public class UIButtonEventTrigger : MonoBehaviour
    {
        public Events.AssetEvent event_;

        Button ui_button_;

        void OnEnable()
        {
            ui_button_ = GetComponent<Button>();
            event_.Suscribe(OnEventTriggered);
        }

        void OnDisable()
        {
            event_.Cancel(OnEventTriggered);
        }

        void OnEventTriggered()
        {
            // Runs the button's submit handling with no event data, which fires its click.
            ui_button_.OnSubmit(null);
        }
    }
}
