/*
 * Waiter that finishes on the first notification of an event asset; Done unsubscribes before
 * finishing so later notifications are ignored, and _Cancel unsubscribes if the wait is abandoned.
 */
using Gamekit2D;

namespace Ixralin.GEW
{
    public class AssetEvent : GameEventWaiter
    {
        private Events.AssetEvent event_;

        public AssetEvent(Events.AssetEvent @event)
        {
            event_ = @event;
        }

        protected override void _Cancel()
        {
            event_.Cancel(Done);
        }

        protected override void _Wait()
        {
            event_.Suscribe(Done);
        }

        private void Done()
        {
            event_.Cancel(Done);
            Finish();
        }
    }
}
