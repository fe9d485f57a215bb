/*
 * Polls UIInput every frame and fires an asset event whenever Accept reports Down. It needs
 * UIInput.Instance to exist.
 */
using UnityEngine;

namespace Ixralin
{
    public class UIInputNotifier : MonoBehaviour
    {
        [SerializeField]
        private Events.AssetEvent on_accept_down_;

        private void Update()
        {
            if (UIInput.Instance.Accept.Down)
            {
                on_accept_down_.Notify();
            }
        }
    }
}
