/*
 * Drives a four-digit code entry panel. ReadCode stores the listener and code asset, clears the
 * display, plays the show animation and pauses time. Digit and cancel input come back through
 * IController, while the FSM switches between idle, pressing, changing and hidden states. Once
 * four digits are entered, the number is compared with the asset's value, the matching command
 * runs, and its callback resumes time, reports the result to the listener and hides the panel.
 */
using Ixralin.Commands;
using UnityEngine;

namespace Ixralin
{
  [RequireComponent(typeof(UICodePanelInternal.ButtonGrid))]
  [RequireComponent(typeof(UICodePanelInternal.Display))]
  [RequireComponent(typeof(Animator))]
  public class UICodePanel : MonoBehaviour, ICodePanel, UICodePanelInternal.IController
  {
    // Events actions
    [SerializeField]
    CmdDefinition on_show_panel;
    [SerializeField]
    CmdDefinition on_cancel;
    [SerializeField]
    CmdDefinition on_code_ok;
    [SerializeField]
    CmdDefinition on_code_ko;
    [SerializeField]
    CmdDefinition on_digit_pressed;
    [SerializeField]
    CmdDefinition on_selection_changed_;

    static UICodePanel instance_;
    public static ICodePanel Instance
    {
      get
      {
        return instance_;
      }
    }

    ICodePanelListener listener_ = null;

    DoorCodeAsset     code_asset_;
    int current_code_ = 1234;

    UICodePanelInternal.FSM          fsm_         = null;
    UICodePanelInternal.ButtonGrid   button_grid_ = null;
    UICodePanelInternal.Display      display_     = null;

    Animator            animator_;
    AnimTriggerController anim_show;
    AnimTriggerController anim_hide;

    int entered_digits_ = 0;

    Utils.TimePauser time_pauser_;

    void Awake()
    {
      // The newest panel replaces any earlier one and destroys that one's GameObject, so Instance
      // refers to the last panel to Awake.
      if (instance_)
        Destroy(instance_.gameObject);
      instance_ = this;

      fsm_ = new UICodePanelInternal.FSM(this);
      button_grid_ = GetComponent<UICodePanelInternal.ButtonGrid>();
      display_     = GetComponent<UICodePanelInternal.Display>();

      animator_ = GetComponent<Animator>();
      anim_show = new AnimTriggerController(animator_, "Show");
      anim_hide = new AnimTriggerController(animator_, "Hide");
    }

    void ICodePanel.ReadCode(ICodePanelListener listener, DoorCodeAsset code_asset)
    {
      listener_ = listener;
      code_asset_ = code_asset;
      // Clears the 1234 default, so digits are accumulated from zero.
      current_code_ = entered_digits_ = 0;

      display_.Clear();

      anim_show.Set();

      // The FSM enters idle and the grid appears only in the callback passed to ExecSafe, after
      // the show-panel command.
      on_show_panel.ExecSafe(null, () =>
      {
        fsm_.SetState<UICodePanelInternal.StIdle>();
        button_grid_.Show();
      });

      // Time stays paused until the callback of the result or cancel command resumes it.
      time_pauser_.Pause();
    }

    void UICodePanelInternal.IController.OnDigitPressed(int digit)
    {
      on_digit_pressed?.Invoke();

      // Deletion drops the last digit by integer division, for example 123 / 10 = 12. With no
      // digits entered, it does nothing.
      if (digit == UICodePanelInternal.ButtonGrid.DEL_BTN)
      {
        if (entered_digits_ > 0)
        {
          current_code_ /= 10;
          entered_digits_--;
          display_.PopValue();
        }
      }
      else
      {
        // Digits build the number in decimal: 12 followed by 5 gives 125. Leading zeros vanish, so
        // 0,1,2,3 gives 123, which is compared numerically with GetValue.
        current_code_ *= 10;
        current_code_ += digit;
        entered_digits_++;
        display_.PushValue(digit);
      }

      // entered_digits_ remains 4 after the check until ReadCode resets it.
      if (entered_digits_ == 4)
      {
        bool is_ok = (current_code_ == code_asset_.GetValue());

        (is_ok ? on_code_ok : on_code_ko).ExecSafe(null, () => {
          time_pauser_.Resume();
          listener_.OnCodeReaded(is_ok);
          fsm_.SetState<UICodePanelInternal.StHidden>();
        });
      }
      else
      {
        // Any entry short of four digits, including a deletion, moves the FSM to the pressing
        // state.
        fsm_.SetState<UICodePanelInternal.StPressing>();
      }
    }

    void UICodePanelInternal.IController.OnSelectionChanged()
    {
      on_selection_changed_?.Invoke();

      fsm_.SetState<UICodePanelInternal.StChanging>();
    }

    void UICodePanelInternal.IController.OnCancel()
    {
      // Cancelling reports to the listener and hides the panel only in the callback passed to
      // ExecSafe, after the cancel command.
      on_cancel.ExecSafe(null, () => {
        time_pauser_.Resume();
        listener_.OnCodeCancelled();
        fsm_.SetState<UICodePanelInternal.StHidden>();
      });
    }

    void UICodePanelInternal.IController.SetState<StateType>()
    {
      fsm_.SetState<StateType>();
    }


    public void AnimHide()
    {
      anim_hide.Set();
    }

    UICodePanelInternal.ButtonGrid UICodePanelInternal.IController.GetButtonGrid()
    {
      return button_grid_;
    }
  }
}
