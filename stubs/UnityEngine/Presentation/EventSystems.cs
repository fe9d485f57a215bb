// Stand-in for UnityEngine.EventSystems: UIBehaviour, event data, handler interfaces, the EventSystem (selected
// object, select/deselect messages) and the standalone input module (Submit presses the selected Button, the
// Horizontal/Vertical axes move the selection to the next or previous Selectable among its siblings, the pointer
// that the host moves over an object sends it the pointer's enter, and the exit to the object it leaves).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }

        public bool used { get; private set; }
        public void Reset() => used = false;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] bool m_SelectionGuard;

        /// <summary>The first enabled EventSystem (the latest one set as current is moved to the front).</summary>
        public static EventSystem current
        {
            get => s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            set
            {
                int i = s_EventSystems.IndexOf(value);
                if (i < 0) return;
                s_EventSystems.RemoveAt(i);
                s_EventSystems.Insert(0, value);
            }
        }
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting => m_SelectionGuard;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>Deselects the current object (IDeselectHandler) and selects the new one (ISelectHandler).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(pointer));
                m_CurrentSelected = selected;
                Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(pointer));
            }
            finally { m_SelectionGuard = false; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        /// <summary>Each frame the current EventSystem lets its first active input module process input.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            foreach (var module in GetComponents<BaseInputModule>())
                if (module.isActiveAndEnabled)
                {
                    module.Process();
                    break;
                }
        }

        /// <summary>
        /// Calls the handlers of type T on the target's components; components that are Behaviours must be active
        /// and enabled. Returns whether any handler was called.
        /// </summary>
        internal static bool Execute<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = new List<T>();
            foreach (var h in target.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled) handlers.Add(h);
            foreach (var h in handlers)
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
    }

    /// <summary>Input read by the UI modules; by default the legacy UnityEngine.Input.</summary>
    public class BaseInput : UIBehaviour
    {
        public virtual bool GetMouseButtonDown(int button) => Input.GetMouseButtonDown(button);
        public virtual bool GetMouseButtonUp(int button) => Input.GetMouseButtonUp(button);
        public virtual bool GetMouseButton(int button) => Input.GetMouseButton(button);
        public virtual float GetAxisRaw(string axisName) => Input.GetAxisRaw(axisName);
        public virtual bool GetButtonDown(string buttonName) => Input.GetButtonDown(buttonName);
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        [SerializeField] BaseInput m_InputOverride;
        [NonSerialized] BaseInput m_DefaultInput;

        public BaseInput inputOverride { get => m_InputOverride; set => m_InputOverride = value; }

        /// <summary>The override when set, else a plain BaseInput on this object (added when missing).</summary>
        public BaseInput input
        {
            get
            {
                if (m_InputOverride != null) return m_InputOverride;
                if (m_DefaultInput == null)
                {
                    foreach (var candidate in GetComponents<BaseInput>())
                        if (candidate.GetType() == typeof(BaseInput)) { m_DefaultInput = candidate; break; }
                    if (m_DefaultInput == null) m_DefaultInput = gameObject.AddComponent<BaseInput>();
                }
                return m_DefaultInput;
            }
        }

        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();
    }

    public class StandaloneInputModule : BaseInputModule
    {
        [SerializeField] string m_HorizontalAxis = "Horizontal";
        [SerializeField] string m_VerticalAxis = "Vertical";
        [SerializeField] string m_SubmitButton = "Submit";
        [SerializeField] float m_InputActionsPerSecond = 1f / 0.3f;
        [SerializeField] float m_RepeatDelay = 0.3f;

        [NonSerialized] int m_LastMove;          // -1 previous, +1 next, 0 none
        [NonSerialized] int m_ConsecutiveMoveCount;
        [NonSerialized] float m_NextMoveTime;    // unscaled time
        [NonSerialized] GameObject m_PointerOver;

        const float k_MoveDeadZone = 0.6f;

        public override void Process()
        {
            EventSystem es = eventSystem;
            if (es == null) return;
            SendPointerEvents(es);
            if (es.currentSelectedGameObject == null) return;
            SendMoveEventToSelectedObject(es);
            SendSubmitEventToSelectedObject(es);
        }

        void SendPointerEvents(EventSystem es)
        {
            GameObject over = Input.pointerOver;
            if (over == m_PointerOver) return;
            var data = new PointerEventData(es);
            EventSystem.Execute<IPointerExitHandler>(m_PointerOver, h => h.OnPointerExit(data));
            m_PointerOver = over;
            EventSystem.Execute<IPointerEnterHandler>(over, h => h.OnPointerEnter(data));
        }

        void SendSubmitEventToSelectedObject(EventSystem es)
        {
            if (!input.GetButtonDown(m_SubmitButton)) return;
            var data = new BaseEventData(es);
            EventSystem.Execute<ISubmitHandler>(es.currentSelectedGameObject, h => h.OnSubmit(data));
        }

        /// <summary>
        /// Down or right selects the next sibling Selectable, up or left the previous one. A new press moves at once;
        /// while held it repeats after repeatDelay, then at inputActionsPerSecond (unscaled time).
        /// </summary>
        void SendMoveEventToSelectedObject(EventSystem es)
        {
            float x = input.GetAxisRaw(m_HorizontalAxis);
            float y = input.GetAxisRaw(m_VerticalAxis);
            int move = 0;
            if (Mathf.Abs(x) > Mathf.Abs(y)) { if (Mathf.Abs(x) >= k_MoveDeadZone) move = x > 0 ? 1 : -1; }
            else if (Mathf.Abs(y) >= k_MoveDeadZone) move = y < 0 ? 1 : -1;

            if (move == 0)
            {
                m_LastMove = 0;
                m_ConsecutiveMoveCount = 0;
                return;
            }

            float now = Time.unscaledTime;
            if (move == m_LastMove && now < m_NextMoveTime) return;
            if (move != m_LastMove) m_ConsecutiveMoveCount = 0;
            m_NextMoveTime = now + (m_ConsecutiveMoveCount == 0 ? m_RepeatDelay : 1f / m_InputActionsPerSecond);
            m_ConsecutiveMoveCount++;
            m_LastMove = move;

            foreach (var selectable in es.currentSelectedGameObject.GetComponents<Selectable>())
            {
                if (!selectable.isActiveAndEnabled) continue;
                Selectable target = selectable.FindSibling(move);
                if (target != null) es.SetSelectedGameObject(target.gameObject);
                break;
            }
        }
    }
}
