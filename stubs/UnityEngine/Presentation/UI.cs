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
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_PreserveAspect;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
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

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual bool IsInteractable() => m_Interactable;

        /// <summary>Selects this object through the current EventSystem, unless it is already changing selection.</summary>
        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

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

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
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

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        /// <summary>Invokes onClick when the button is active, enabled and interactable.</summary>
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
    }
}
