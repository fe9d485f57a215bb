/*
 * Lets help UI states switch to a UIHelpState subtype and reach the root, TextMeshPro text and
 * timings.
 */
using TMPro;
using UnityEngine;

namespace Ixralin.UIHelpInternal
{
    public interface IController
    {
        public void SetState<StateType>() where StateType : UIHelpState;
        public GameObject GetRoot();
        public TextMeshProUGUI GetText();
        public UIHelp.Timings GetTimings();
    }

}
