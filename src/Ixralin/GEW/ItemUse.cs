/*
 * Waiter that finishes when the item manager reports the given item as used, or any item if the id
 * is null or blank, forbidding UI input with Accept force-allowed until then.
 */
using Ixralin;
using System;

namespace Ixralin.GEW
{
    public class ItemUse : GameEventWaiter
    {
        private readonly string id_;

        public ItemUse(string id)
        {
            id_ = id;
        }

        protected override void _Cancel()
        {
            ItemManager.OnItemUsed -= OnItemUsed;
        }

        protected override void _Wait()
        {
            ItemManager.OnItemUsed += OnItemUsed;
            UIInput ui_input = UIInput.Instance;
            ui_input?.Forbid(this, true);
            ui_input?.Accept.ForceAllow(this);
        }

        private void OnItemUsed(string id)
        {
            // A different id, when one is set, leaves the wait and the input restrictions in
            // place.
            if (id_ == id || String.IsNullOrWhiteSpace(id_))
            {
                UIInput ui_input = UIInput.Instance;
                ui_input?.Unforbid(this);
                ui_input?.UnforceAllow(ui_input.Accept, this);
                Finish();
            }
        }
    }
}
