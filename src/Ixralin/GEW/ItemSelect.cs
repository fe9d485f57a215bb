/*
 * Waiter that finishes when the inventory reports the selection of the item with the given id, or
 * of any item when the id is null or blank; meanwhile UI input is forbidden with Accept
 * force-allowed, and _Cancel removes the handler and lifts both.
 */
using Ixralin;
using Ixralin.Inventory;
using System;

namespace Ixralin.GEW
{
    public class ItemSelect : GameEventWaiter
    {
        private readonly string id_;

        public ItemSelect(string id)
        {
            id_ = id;
        }

        protected override void _Cancel()
        {
            InventoryUI.OnItemSelected -= OnItemSelected;
            UIInput ui_input = UIInput.Instance;
            ui_input?.Unforbid(this);
            ui_input?.UnforceAllow(ui_input.Accept, this);
        }

        protected override void _Wait()
        {
            InventoryUI.OnItemSelected += OnItemSelected;
            UIInput ui_input = UIInput.Instance;
            ui_input?.Forbid(this, true);
            ui_input?.Accept.ForceAllow(this);
        }

        private void OnItemSelected(string id)
        {
            if (id_ == id || String.IsNullOrWhiteSpace(id_))
                Finish();
        }
    }
}
