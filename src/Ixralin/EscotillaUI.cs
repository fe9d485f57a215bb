/*
 * Menu for a hatch terminal that shows the locked or unlocked view, runs the unlock minigame, and
 * opens or closes the hatch. It talks to the terminal only through IEscotillaTerminal. Show must
 * come first, since it stores the terminal that every button and the minigame callback use. Pause
 * is forbidden while the menu is shown, and the ban is lifted when the menu hides or is disabled.
 */
using UnityEngine;
using TMPro;
using Ixralin.Inputs;
using Ixralin.EscotillaInternal;
using Ixralin.Commands;

namespace Ixralin
{
    public class EscotillaUI : MonoBehaviour, IEscotillaUI, Ixralin.EscotillaInternal.IMiniGameListener, IForbidder
    {
        static AnimTriggerParam anim_locked_menu_ = new AnimTriggerParam("LockedMenu");
        static AnimTriggerParam anim_unlocked_menu_ = new AnimTriggerParam("UnlockedMenu");
        static AnimTriggerParam anim_unlocking_ = new AnimTriggerParam("Unlocking");
        static AnimTriggerParam anim_hide_ = new AnimTriggerParam("Hide");

        static EscotillaUI instance;
        public static IEscotillaUI Instance => instance;

        Animator animator_;
        IEscotillaTerminal terminal_;
        IMiniGame minigame_;

        [SerializeField] CmdDefinition on_locked_menu_ = default;
        [SerializeField] CmdDefinition on_unlocked_menu_ = default;
        [SerializeField] CmdDefinition on_unlocking_ = default;

        [SerializeField] TextMeshProUGUI txt_open_ = null;
        [SerializeField] TextMeshProUGUI txt_close_ = null;

        void Awake()
        {
            // A newer instance destroys the older one's object, so the static always points at the
            // last one to wake.
            if(instance) 
            {
                Destroy(instance.gameObject);
            }
            instance = this;
            animator_ = GetComponent<Animator>();
            // The minigame is expected on the same object, and OnPressUnlock relies on it.
            minigame_ = GetComponent<IMiniGame>();
        }

        void OnDisable() 
        {
            PauseManager.Instance?.UnforbidPause(this);
        }

        void IEscotillaUI.Show(IEscotillaTerminal terminal)
        {
            PauseManager.Instance?.ForbidPause(this);
            terminal_ = terminal;
            RefreshOpenCloseButtons();
            if(terminal.IsUnlocked())
            {
                anim_unlocked_menu_.Set(animator_);
                on_unlocked_menu_.Invoke();
                return;
            }
            anim_locked_menu_.Set(animator_);
            on_locked_menu_.Invoke();
        }

        private void RefreshOpenCloseButtons()
        {
            // Only one of the two texts is active, matching what the button will do: Close when
            // opened, Open when closed.
            txt_close_.gameObject.SetActive(terminal_.IsOpened());
            txt_open_.gameObject.SetActive(!terminal_.IsOpened());
        }

        // __ BUTTONS __

        public void OnPressCancel()
        {
            HideAndFinish();
        }
        void HideAndFinish()
        {
            // Hiding also hands input back to the player through the terminal's Finish.
            PauseManager.Instance?.UnforbidPause(this, 0.2f);
            anim_hide_.Set(animator_);
            terminal_.Finish();
        }

        public void OnPressUnlock()
        {
            // The terminal's profile configures the game before the unlocking command runs. The
            // game starts only in the callback given to that command.
            minigame_.PrepareGame(terminal_.GetMiniGameProfile());
            anim_unlocking_.Set(animator_);
            on_unlocking_.Exec(null, () => {
                minigame_.StartGame(this);
            });
        }

        public void OnPressOpenClose()
        {
            // The menu hides after either action, so the buttons are not refreshed here.
            if(terminal_.IsOpened())
            {
                terminal_.Close();
            }
            else
            {
                terminal_.Open();
            }
            HideAndFinish();
        }

        // __ MINIGAME LISTENER __

        void IMiniGameListener.GameFinished(bool achieved)
        {
            // On success, the menu switches to the unlocked view and stays open. On failure, it
            // hides only after the terminal has been told, so the alarm that Unlock raises comes
            // before input returns.
            if(achieved)
            {
                anim_unlocked_menu_.Set(animator_);
                on_unlocked_menu_.Invoke();
            }
            terminal_.Unlock(achieved);
            if(!achieved)
            {
                HideAndFinish();
            }
        }
    }
}
