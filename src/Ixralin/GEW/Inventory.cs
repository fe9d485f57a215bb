/*
 * Waiter that finishes when the inventory next opens, if constructed with true, or closes, if
 * false. While waiting it forbids UI input under this waiter's key, unforbids the Cancel input
 * when waiting for opening, and force-allows the inventory input; the forbid and the forced allow
 * are lifted when the inventory event arrives.
 */
using Gamekit2D;
using Ixralin.Inventory;
using Ixralin.Inputs;
using System.Collections.Generic;

namespace Ixralin.GEW
{
    public class Inventory : GameEventWaiter
    {
        private readonly bool on_;

        public Inventory(bool on)
        {
            on_ = on;
        }

        protected override void _Cancel()
        {
            if (on_)
                UpdateCaller.Remove(CheckInventoryInput);
        }

        protected override void _Wait()
        {
            if (on_)
            {
                // While waiting to open, the player's inventory check is polled through
                // UpdateCaller.
                UpdateCaller.Add(CheckInventoryInput);
                InventoryUI.OnNextInventoryOpened += OnInventoryDone;
            }
            else
            {
                InventoryUI.OnNextInventoryClosed += OnInventoryDone;
            }

            UIInput.Instance?.Forbid(this, true);
            if (on_)
                UIInput.Instance?.Cancel.Unforbid(this);

            PlayerInput.Instance?.Inventory.ForceAllow(this);
        }

        private void CheckInventoryInput()
        {
            PlayerCharacter.PlayerInstance?.CheckForInventory();
        }

        private void OnInventoryDone()
        {
            PlayerInput.Instance?.UnforceAllow(PlayerInput.Instance.Inventory, this);
            UIInput.Instance?.Unforbid(this);
            Finish();
        }
    }
}
