/*
 * Waiter that finishes when the chest light changes to the wanted state, keeping the chest-light
 * input force-allowed until then; a change to the other state is ignored, so waiting for on skips
 * a switch off.
 */
using Gamekit2D;

namespace Ixralin.GEW
{
    public class Torch : GameEventWaiter
    {
        private readonly bool on_;

        public Torch(bool on)
        {
            on_ = on;
        }

        protected override void _Cancel()
        {
            ChestLight.OnTorchChanged -= OnTorchChanged;
        }

        protected override void _Wait()
        {
            ChestLight.OnTorchChanged += OnTorchChanged;
            PlayerInput.Instance?.ChestLight.ForceAllow(this);
        }

        private void OnTorchChanged(bool isOn)
        {
            if (isOn == on_)
            {
                PlayerInput.Instance?.UnforceAllow(PlayerInput.Instance.ChestLight, this);
                Finish();
            }
        }
    }
}
