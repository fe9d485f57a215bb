using Gamekit2D;
using UnityEngine;

namespace Ixralin.ItemEffects
{
    /// <summary>
    /// Simple effect on consumbale items
    /// </summary>
    public class DUXEffect : IItemEffectResolver
    {
        IItemEffectListener m_Listener;
        DUX duxPrefab;
        public DUXEffect(DUX prefab)
        {
            duxPrefab = prefab;
        }

        /// <summary>
        /// The inventory is hidden before the device is used; the listener is told once it is
        /// placed.
        /// </summary>
        void IItemEffectResolver.Resolve(string item_category, string item_key, IItemEffectListener listener)
        {
            Ixralin.Inventory.InventoryUI.Instance.Hide();
            DUXManager.Instance.UseDUX(duxPrefab);

            if (listener != null)
            {
                listener.OnResolved();
            }
        }

        bool IItemEffectResolver.ConsumeWhenUse()
        {
            return true;
        }
    }
}
