/*
 * Event asset that forwards subscribing, cancelling and notifying to the shared AssetEventManager,
 * using itself as the key, so every listener of this asset is called on Notify.
 */
using UnityEngine;

namespace Ixralin.Events
{
    [CreateAssetMenu(fileName = "NewBasicEvent", menuName = "Ixralin Pressets/Events/Basic Event")]
    public class AssetBasicEvent : AssetEvent
    {
        public override void Suscribe(System.Action listener)
        {
            AssetEventManager.Instance.Suscribe(this, listener);
        }

        public override void Cancel(System.Action listener)
        {
            AssetEventManager.Instance.Cancel(this, listener);
        }

        public override void Notify()
        {
            AssetEventManager.Instance?.Notify(this);
        }
    }
}
