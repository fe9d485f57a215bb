/*
 * A hatch between two scenes, with a terminal that must be unlocked through a minigame before the
 * hatch can be opened or closed. Interact forbids player input and shows the shared EscotillaUI.
 * The UI then calls back through IEscotillaTerminal: Unlock after the minigame, Open or Close, and
 * Finish to give input back. The opened flag lives in the EscotillaData asset's global variable,
 * while this component saves the unlocked flag per scene. PostLoad replays the door, panel and
 * terminal animations from both flags. Open and Close switch cross_collider_ along with the opened
 * flag, and Cross sends the player to the asset's destination for destination_.
 */
using Gamekit2D;
using Ixralin.Commands;
using UnityEngine;
using static Ixralin.EscotillaData.DestinationType;

namespace Ixralin
{
    [RequireComponent(typeof(NoiseSource))]
    public class Escotilla : MonoBehaviour, IEscotillaTerminal, ICheckOpen, IScenePersister, Ixralin.Inputs.IForbidder, Ixralin.Passages.IPassageData, IGetX
    {
        /// <summary>
        /// Chooses which of the data asset's two destinations Cross travels to.
        /// </summary>
        public EscotillaData.DestinationType destination_ = Down;

        public EscotillaData escotilla_data_;
        public EscotillaInternal.MiniGameProfile minigame_profile_;

        public Animator animator_puerta_;
        public Animator animator_panel_;
        public Animator animator_terminal_;

        public BoxCollider2D cross_collider_;

        AnimTriggerParam anim_par_open_ = new AnimTriggerParam("Open");
        AnimTriggerParam anim_par_close_ = new AnimTriggerParam("Close");
        AnimTriggerParam anim_par_unlock_ = new AnimTriggerParam("Unlock");
        AnimBoolParam anim_par_init_ = new AnimBoolParam("Initialized");

        AnimTriggerParam anim_alarm_on = new AnimTriggerParam("AlarmOn");
        AnimTriggerParam anim_alarm_off = new AnimTriggerParam("AlarmOff");

        public CmdDefinition on_unlock_;
        public CmdDefinition on_open_;
        public CmdDefinition on_close_;

        private bool unlocked_ = false;
        /// <summary>
        /// Fetched with GetComponent in Awake. Unlock and IsAlerted both use it, so an Alarm should
        /// sit on the same object.
        /// </summary>
        Alarm alarm_;

        void Awake()
        {
            alarm_ = GetComponent<Alarm>();
        }

        /// <summary>
        /// Runs after LoadData has restored unlocked_. LoadOpened also refreshes the asset's cached
        /// flag.
        /// </summary>
        void IScenePersister.PostLoad()
        {
            if(escotilla_data_.LoadOpened())
            {
                OpenDoorAnim();
                OpenPanelAnim();
                cross_collider_.enabled = true;
            }
            if(unlocked_)
            {
                UnlockTerminalAnim();
            }
        }

        public void Interact()
        {
            // Sets the Initialized bool on the door animator before the menu opens.
            SetInitializedAnim();
            // Input stays forbidden until the UI calls Finish.
            PlayerInput.Instance?.Forbid(this, true);
            EscotillaUI.Instance?.Show(this);
            // Writes the current opened flag, or the asset default, to the global variable, so
            // IsStateKnown reports true from now on.
            escotilla_data_.MarkAsKnown();
        }

        void IEscotillaTerminal.Unlock(bool achieved)
        {
            // Once the terminal is unlocked, later results are ignored, so a failed attempt can no
            // longer raise the alarm.
            if(unlocked_)
            {
                return;
            }
            if(achieved)
            {
                // achieved is true in this branch, so this sets the flag.
                unlocked_ = achieved;
                on_unlock_?.Invoke();
            }
            else
            {
                // A failed minigame on a locked terminal raises the alarm instead.
                alarm_.ActivateAlarm();
            }
        }
        void IEscotillaTerminal.Open()
        {
            // Saved before the command runs, so the command sees the hatch as opened.
            escotilla_data_.SaveOpened(true);
            on_open_.Invoke();
            cross_collider_.enabled = true;
        }

        void IEscotillaTerminal.Close()
        {
            escotilla_data_.SaveOpened(false);
            on_close_.Invoke();
            cross_collider_.enabled = false;
        }

        void IEscotillaTerminal.Finish()
        {
            PlayerInput.Instance?.Unforbid(this);
        }

        public void Cross()
        {
            escotilla_data_.Cross(destination_);
        }

        private void SetInitializedAnim()
        {
            anim_par_init_.Set(animator_puerta_, true);
        }

        public void OpenDoorAnim()
        {
            anim_par_open_.Set(animator_puerta_);
        }

        public void CloseDoorAnim()
        {
            anim_par_close_.Set(animator_puerta_);
        }

        public void OpenPanelAnim()
        {
            anim_par_open_.Set(animator_panel_);
        }

        public void ClosePanelAnim()
        {
            anim_par_close_.Set(animator_panel_);
        }

        public void UnlockTerminalAnim()
        {
            anim_par_unlock_.Set(animator_terminal_);
        }

        public void AlarmOnAnim()
        {
            anim_alarm_on.Set(animator_terminal_);
        }
        public void AlarmOffAnim()
        {
            anim_alarm_off.Set(animator_terminal_);
        }

        string IScenePersister.GetDataTag()
        {
            return this.GetFullName();
        }

        void IScenePersister.LoadData(Data data)
        {
            // Restores only the unlocked flag; the opened flag comes from the global variables.
            unlocked_ = data.Cast<bool>().value;
        }

        void IScenePersister.LoadNoData()
        {
        }

        void OnEnable()
        {
            PersistentDataManager.RegisterScenePersister(this);
        }

        void OnDisable()
        {
            PersistentDataManager.UnregisterScenePersister(this);
        }

        bool IEscotillaTerminal.IsUnlocked()
        {
            return unlocked_;
        }
        public bool IsOpened()
        {
            // Reads the global variable on every call, which also refreshes OpenedCache.
            return escotilla_data_.LoadOpened();
        }

        bool IEscotillaTerminal.IsAlerted()
        {
            return alarm_.IsRinging();
        }

        EscotillaInternal.MiniGameProfile IEscotillaTerminal.GetMiniGameProfile()
        {
            return minigame_profile_;
        }

        Data IScenePersister.SaveData()
        {
            return new Data<bool>() { value = unlocked_ };
        }

        Data IScenePersister.DeserializeData(Data data)
        {
            return data.Deserialize<bool>();
        }

        string Passages.IPassageData.GetPassageID()
        {
            return escotilla_data_.GetId();
        }

        float IGetX.GetX()
        {
            return transform.position.x;
        }

        /// <summary>
        /// Travel is possible only while the hatch is opened.
        /// </summary>
        public bool IsTravellable()
        {
            return IsOpened();
        }
    }
}
