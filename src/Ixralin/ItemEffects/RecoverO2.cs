using UnityEngine;
using Gamekit2D;

namespace Ixralin.ItemEffects
{
    /// <summary>
    /// Simple effect on consumbale items
    /// </summary>
    public class RecoverO2 : IItemEffectResolver
    {
        /// <summary>
        /// Passed straight to the breather; the range is not checked here.
        /// </summary>
        protected float amount;
        /// <summary>
        /// Initializing O2 recovering
        /// </summary>
        /// <param name="amount">Amount of recovered O2</param>
        public RecoverO2(float amount)
        {
            this.amount = amount;
        }

        /// <summary>
        /// Refills oxygen right away and reports success at once; category and key are ignored.
        /// </summary>
        void IItemEffectResolver.Resolve(string item_category, string item_key, IItemEffectListener listener)
        {
            // Needs a player instance; unlike the sonar effect, there is no null check.
            PlayerCharacter.PlayerInstance.breather.RecoverOxygen(amount);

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
