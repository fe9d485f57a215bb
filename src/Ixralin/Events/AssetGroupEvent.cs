/*
 * Event asset that fans each operation out to its member events, so a listener subscribed to the
 * group hears any member, and Notify raises every member in turn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.Events
{
    [CreateAssetMenu(fileName = "NewGroupEvent", menuName = "Ixralin Pressets/Events/Group Event")]
    public class AssetGroupEvent : AssetEvent
    {
        public List<AssetEvent> events_ = new List<AssetEvent>();

        public override void Suscribe(System.Action listener)
        {
            foreach (var e in events_)
                e.Suscribe(listener);
        }

        public override void Cancel(System.Action listener)
        {
            foreach (var e in events_)
                e.Cancel(listener);
        }

        public override void Notify()
        {
            // A listener subscribed through the group to two basic members is therefore called
            // twice by one group Notify.
            foreach (var e in events_)
                e.Notify();
        }
    }
}
