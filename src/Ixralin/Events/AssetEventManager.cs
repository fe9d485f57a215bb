/*
 * Keeps one multicast delegate per basic event asset: Suscribe adds a listener, Cancel removes it
 * and drops the entry once none remain, and Notify invokes whatever is stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.Events
{
    public class AssetEventManager : IAssetEventManager
    {
        public static IAssetEventManager Instance { get { return instance_; } }

        private Dictionary<AssetBasicEvent, System.Action> events_map_ = new Dictionary<AssetBasicEvent, System.Action>();
        private static AssetEventManager instance_ = new AssetEventManager();

        public void Suscribe(AssetBasicEvent asset_event, System.Action listener)
        {
            if (listener == null)
                return;

            // The same listener added twice is called twice and needs two Cancel calls to go.
            if (events_map_.ContainsKey(asset_event))
                events_map_[asset_event] += listener;
            else
                events_map_.Add(asset_event, listener);
        }

        public void Cancel(AssetBasicEvent asset_event, System.Action listener)
        {
            if (events_map_.ContainsKey(asset_event))
            {
                events_map_[asset_event] -= listener;
                // Delegate subtraction gives null when the last listener goes, which is when the
                // key is removed.
                if (events_map_[asset_event] == null)
                    events_map_.Remove(asset_event);
            }
        }

        public void Notify(AssetBasicEvent asset_event)
        {
            if (events_map_.TryGetValue(asset_event, out var evt) && evt != null)
                evt.Invoke();
        }
    }
}
