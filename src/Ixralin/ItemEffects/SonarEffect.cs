/*
 * Item effect that activates the player's sonar, or does nothing if there is no player or sonar.
 * It then reports completion at once when a listener is given, and asks for the item to be
 * consumed.
 */
using UnityEngine;
using Gamekit2D;

namespace Ixralin.ItemEffects
{
    /// <summary>
    /// Simple effect on consumbale items
    /// </summary>
    public class SonarEffect : IItemEffectResolver
    {
        protected float amount;

        public SonarEffect()
        {
        }

        void IItemEffectResolver.Resolve(string item_category, string item_key, IItemEffectListener listener)
        {
            PlayerCharacter.PlayerInstance?.sonar?.Activate();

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
