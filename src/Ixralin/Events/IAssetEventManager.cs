/*
 * Declares subscribing and cancelling Action callbacks per AssetBasicEvent, and notifying one
 * event.
 */
using System;

namespace Ixralin.Events
{
    public interface IAssetEventManager
    {
        public void Suscribe(AssetBasicEvent asset_event, Action action);
        public void Cancel(AssetBasicEvent asset_event, Action action);
        public void Notify(AssetBasicEvent asset_event);


    }
}
