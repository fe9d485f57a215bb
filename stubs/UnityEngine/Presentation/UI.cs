// Stand-in for UnityEngine.UI (uGUI): graphics keep plain values; Text prints what it shows (see ScreenText);
// Selectable/Button take select, pointer and submit events from the EventSystem.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>The stand-in's screen: a shown text is printed as one line naming the object's hierarchy path.</summary>
    internal static class ScreenText
    {
        internal static void Print(Component c, string text)
        {
            string flat = (text ?? "").Replace("\r\n", " | ").Replace("\n", " | ").Replace("\r", " | ");
            Engine.Print("[screen] " + c.gameObject.Path + ": " + flat);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        /// <summary>A different value while shown prints one screen line.</summary>
        public virtual string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (value == m_Text) return;
                m_Text = value;
                if (m_Shown) ScreenText.Print(this, m_Text);
            }
        }

        internal override void OnShown()
        {
            if (!string.IsNullOrEmpty(m_Text)) ScreenText.Print(this, m_Text);
        }
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;

        [NonSerialized] bool isPointerInside;
        [NonSerialized] bool hasSelection;

        public virtual bool IsInteractable() => m_Interactable;

        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;
        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;

        protected override void OnDisable()
        {
            isPointerInside = false;
            hasSelection = false;
            base.OnDisable();
        }

        /// <summary>
        /// The first active, enabled and interactable Selectable among the next (step 1) or previous (step -1)
        /// siblings, in sibling order; null when there is none.
        /// </summary>
        internal Selectable FindSibling(int step)
        {
            Transform parent = transform.parent;
            if (parent == null) return null;
            for (int i = transform.GetSiblingIndex() + step; i >= 0 && i < parent.childCount; i += step)
                foreach (var s in parent.GetChild(i).GetComponents<Selectable>())
                    if (s.isActiveAndEnabled && s.IsInteractable()) return s;
            return null;
        }
    }

    public class Button : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        /// <summary>Invokes onClick when the button is active, enabled and interactable.</summary>
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
    }
}
