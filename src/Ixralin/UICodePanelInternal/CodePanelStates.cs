/*
 * Runs a numeric code panel: a button grid navigated by directional input, a row of digit slots,
 * and the states that drive them. ButtonGrid reads its rows and buttons from the scene hierarchy
 * and moves a hover highlight through them. Display fills digit slots in child order and erases
 * them from the end. The states poll UIInput each frame and report presses, cancels and moves to
 * the controller, which also supplies the grid and carries out state changes.
 */
using System.Collections;


using UnityEngine;

namespace Ixralin.UICodePanelInternal
{
    public class ButtonGrid : MonoBehaviour
    {
        public const int DEL_BTN = -1;

        [SerializeField]
        private int init_btn_row_ = 1;
        [SerializeField]
        private int init_btn_column_ = 1;

        [SerializeField]
        private GameObject buttons_grid_parent_;

        private static AnimBoolParam anim_hovered = new AnimBoolParam("Hovered");
        private static AnimTriggerParam anim_press = new AnimTriggerParam("Press");

        private Animator current_btn_;

        private int row_;
        private int col_;

        /// <summary>
        /// Each child of the grid parent becomes a row and each grandchild a button, so
        /// buttons_grid[row][col] follows hierarchy order; the list itself comes from its field
        /// initializer, which runs before Awake.
        /// </summary>
        private void Awake()
        {
            for (int i = 0; i < buttons_grid_parent_.transform.childCount; i++)
            {
                Transform row_transform = buttons_grid_parent_.transform.GetChild(i);
                var new_row = new System.Collections.Generic.List<GameObject>();
                for (int j = 0; j < row_transform.childCount; j++)
                {
                    GameObject button = row_transform.GetChild(j).gameObject;
                    new_row.Add(button);
                }

                buttons_grid.Add(new_row);
            }
        }

        public bool SelectRight()
        {
            if (col_ >= buttons_grid[row_].Count - 1)
                return false;

            col_++;
            UpdateSelection();
            return true;
        }

        public bool SelectLeft()
        {
            if (col_ <= 0)
                return false;

            col_--;
            UpdateSelection();
            return true;
        }

        public bool SelectUp()
        {
            if (row_ <= 0)
                return false;

            row_--;
            // Moving into a shorter row clamps the column to that row's last button: from column 3
            // into a row of 2 buttons, the selection lands on column 1.
            col_ = Mathf.Min(col_, buttons_grid[row_].Count - 1);
            UpdateSelection();
            return true;
        }

        public bool SelectDown()
        {
            if (row_ >= buttons_grid.Count - 1)
                return false;

            row_++;
            col_ = Mathf.Min(col_, buttons_grid[row_].Count - 1);
            UpdateSelection();
            return true;
        }

        void UpdateSelection()
        {
            // Un-hovers the old button before hovering the new one, so the highlight moves rather
            // than accumulating.
            anim_hovered.Set(current_btn_, false);
            current_btn_ = buttons_grid[row_][col_].GetComponent<Animator>();
            anim_hovered.Set(current_btn_, true);
        }

        /// <summary>
        /// The configured start row and column must lie within the grid built in Awake.
        /// </summary>
        public void Show()
        {
            row_ = init_btn_row_;
            col_ = init_btn_column_;
            current_btn_ = buttons_grid[row_][col_].GetComponent<Animator>();
            anim_hovered.Set(current_btn_, true);
        }

        /// <summary>
        /// Returns the integer written on the button's label, or DEL_BTN (-1) when the button has
        /// no TextMeshProUGUI child; label text must parse as an integer.
        /// </summary>
        public int Press()
        {
            anim_press.Set(current_btn_);
            TMPro.TextMeshProUGUI tmp = current_btn_.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            if (tmp)
                return int.Parse(tmp.text);
            return DEL_BTN;
        }

        public void ClearSelection()
        {
            anim_hovered.Set(current_btn_, false);
        }

        private System.Collections.Generic.List<System.Collections.Generic.List<GameObject>> buttons_grid
            = new System.Collections.Generic.List<System.Collections.Generic.List<GameObject>>();
    }

    // ===========================

    public class Display : MonoBehaviour
    {
        private System.Collections.Generic.List<DisplayDigit> digits_ = new System.Collections.Generic.List<DisplayDigit>();

        public Transform DisplayDigitsParent;

        private int current_digit_ = 0;

        private void Awake()
        {
            // Children without a DisplayDigit are skipped, so digits_ indexes only real slots, in
            // hierarchy order.
            for (int i = 0; i < DisplayDigitsParent.childCount; i++)
            {
                DisplayDigit dd = DisplayDigitsParent.GetChild(i).GetComponent<DisplayDigit>();
                if (dd) digits_.Add(dd);
            }
        }

        public void Clear()
        {
            foreach (var d in digits_)
            {
                d.Clear();
            }
            current_digit_ = 0;
        }

        /// <summary>
        /// Writes into the next free slot and advances; callers must not push more values than
        /// there are slots, since the index is not checked against digits_.Count.
        /// </summary>
        public void PushValue(int value)
        {
            digits_[current_digit_].SetValue(value);
            current_digit_++;
        }

        public void PopValue()
        {
            // Popping with nothing pushed does nothing; otherwise the last written slot is emptied
            // and becomes the next write position.
            if (current_digit_ > 0)
            {
                current_digit_--;
                digits_[current_digit_].Clear();
            }
        }
    }

    // ========================

    public class DisplayDigit : MonoBehaviour
    {
        private TMPro.TextMeshProUGUI textmesh_;

        private void Awake()
        {
            textmesh_ = GetComponentInChildren<TMPro.TextMeshProUGUI>();
        }

        public void Clear()
        {
            textmesh_.text = "";
        }

        public void SetValue(int value)
        {
            textmesh_.text = value.ToString();
        }
    }

    // ===========================

    public class StChanging : UICodePanelState
    {
        protected override IEnumerator _Update()
        {
            // Holds until accept or cancel goes down or both axes return to zero, so a direction
            // still held in this state causes no further moves until it is released.
            yield return new WaitUntil(() =>
            {
                return UIInput.Instance.Accept.Down || UIInput.Instance.Cancel.Down ||
                    (UIInput.Instance.Vertical.Value == 0 && UIInput.Instance.Horizontal.Value == 0);
            });
            SetState<StIdle>();
        }
    }

    // ======================

    public class StHidden : UICodePanelState
    {
        protected override void _Enter()
        {
            // The null-conditional skips clearing when the controller has no grid.
            Buttons?.ClearSelection();
        }
    }

    // =====================

    public class StIdle : UICodePanelState
    {
        protected override IEnumerator _Update()
        {
            UIInput input = UIInput.Instance;
            // Polls once per frame while the input singleton exists; accept is checked before
            // cancel, and both before navigation, and the first action found ends the coroutine.
            while (input)
            {
                if (input.Accept.Down)
                {
                    int digit = Buttons.Press();
                    Controller.OnDigitPressed(digit);
                    break;
                }
                else if (input.Cancel.Down)
                {
                    Controller.OnCancel();
                    break;
                }

                // Each Select call runs only when its axis points that way; a move blocked at the
                // grid edge returns false, so the next direction is tried.
                if ((input.Horizontal.Value < 0 && Buttons.SelectLeft()) ||
                    (input.Horizontal.Value > 0 && Buttons.SelectRight()) ||
                    (input.Vertical.Value > 0 && Buttons.SelectUp()) ||
                    (input.Vertical.Value < 0 && Buttons.SelectDown()))
                {
                    Controller.OnSelectionChanged();
                    break;
                }

                yield return null;
            }
        }
    }

    // ===================

    public class StPressing : UICodePanelState
    {
        protected override IEnumerator _Update()
        {
            // Uses realtime seconds, so the 0.2 second press delay also elapses while
            // Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.2f);
            SetState<StIdle>();
        }
    }

    // ================================

    // ================================
    // === FSM ========================
    // ================================

    public class FSM : MonoBehaviourFSM<UICodePanel, IController, UICodePanelState>
    {
        public FSM(UICodePanel code_panel) : base(code_panel)
        {
            Add(new StHidden());
            Add(new StIdle());
            Add(new StChanging());
            Add(new StPressing());
            SetState<StHidden>();
        }
    }

    // ================================

    public abstract class UICodePanelState : MonoBehaviourState<UICodePanel, IController>
    {
        public ButtonGrid Buttons { get { return Controller.GetButtonGrid(); } }

        protected void SetState<StateType>() where StateType : UICodePanelState
        {
            Controller.SetState<StateType>();
        }
    }
}
