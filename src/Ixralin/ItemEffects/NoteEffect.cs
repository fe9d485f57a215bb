/*
 * Item effects that open a note panel and hold on to the item's listener until the panel closes.
 * Resolve stores the listener and shows the panel with itself as the note listener, and OnClosed
 * passes completion on. Neither effect asks for the item to be consumed.
 */
using UnityEngine;
using Gamekit2D;

namespace Ixralin.ItemEffects
{
    /// <summary>
    /// Simple effect on consumbale items
    /// </summary>
    public class NoteEffect : IItemEffectResolver, INoteListener
    {
        IItemEffectListener m_Listener;
        public NoteEffect()
        {
        }

        void IItemEffectResolver.Resolve(string item_category, string item_key, IItemEffectListener listener)
        {
            // Stored so that OnClosed can report completion later; Resolve never calls OnResolved
            // itself.
            m_Listener = listener;

            // The body text is looked up from a translation key built from the category and the
            // item key.
            string content = Translator.Instance[ItemManager.GetIdiomaticCategoryDocContent(item_category, item_key)];
            UINotes.Instance?.Show("NORMAL NOTE", content, this);

            Debug.Log("Note effect: " + Translator.Instance[ItemManager.GetIdiomaticCategoryDocContent(item_category, item_key)]);
        }

        bool IItemEffectResolver.ConsumeWhenUse()
        {
            // Returning false keeps the note usable after reading.
            return false;
        }

        void INoteListener.OnClosed()
        {
            m_Listener.OnResolved();
        }
    }

    /// <summary>
    /// Simple effect on consumbale items
    /// </summary>
    public class ReportsEffect : IItemEffectResolver, INoteListener
    {
        IItemEffectListener m_Listener;
        public ReportsEffect()
        {
        }

        void IItemEffectResolver.Resolve(string item_category, string item_key, IItemEffectListener listener)
        {
            m_Listener = listener;

            // Same flow as NoteEffect, but with an empty body string.
            UINotes.Instance?.Show("INFORMES", "", this);
        }

        bool IItemEffectResolver.ConsumeWhenUse()
        {
            return false;
        }

        void INoteListener.OnClosed()
        {
            m_Listener.OnResolved();
        }
    }
}
