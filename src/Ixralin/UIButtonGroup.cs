/*
 * Collects the Buttons of the direct children at Awake. Focus enables them and pushes the first
 * one as the selection; Unfocus pops the selection and disables them. The on_focus_ flag turns
 * repeated calls into no-ops, which keeps every push paired with one pop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixralin
{

    public class UIButtonGroup : MonoBehaviour
    {
        List<Button> buttons_ = new List<Button>();

        bool on_focus_;

        void Awake()
        {
            // Only direct children are checked, in hierarchy order; a child without a Button is
            // skipped.
            for (int i = 0; i < transform.childCount; ++i)
            {
                var button = transform.GetChild(i).gameObject.GetComponent<Button>();
                if(button)
                {
                    buttons_.Add(button);
                }
            }
        }

        public void Focus()
        {
            if(on_focus_)
            {
                return;
            }
            on_focus_ = true;

            foreach (var button in buttons_)
            {
                button.enabled = true;
            }

            // Needs at least one collected button; the first child with a Button receives the
            // selection.
            UIEventSystemWrapper.PushSelected_( buttons_[ 0 ].gameObject );
        }

        public void Unfocus()
        {
            if (!on_focus_)
            {
                return;
            }
            on_focus_ = false;

            UIEventSystemWrapper.PopSelected_() ;

            foreach (var button in buttons_)
            {
                button.enabled = false;
            }
        }

    }

}
