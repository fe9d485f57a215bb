/*
 * Waiter that finishes when the map next opens, if constructed with true, or closes, if false; the
 * map input is force-allowed for the wait and released, keyed by this waiter, when it ends.
 */
using Gamekit2D;

namespace Ixralin.GEW
{
    public class Map : GameEventWaiter
    {
        private readonly bool on_;

        public Map(bool on)
        {
            on_ = on;
        }

        protected override void _Cancel()
        {
        }

        protected override void _Wait()
        {
            if (on_)
                UIMap.OnNextMapOpened += OnMapDone;
            else
                UIMap.OnNextMapClosed += OnMapDone;

            PlayerInput.Instance?.Map.ForceAllow(this);
        }

        private void OnMapDone()
        {
            PlayerInput.Instance?.UnforceAllow(PlayerInput.Instance.Map, this);
            Finish();
        }
    }
}
