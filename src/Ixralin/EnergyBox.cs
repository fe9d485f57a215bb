/*
 * A reserve of energy that the player drains into their own Energy component, with the remaining
 * amount saved per scene. A two-state machine drives it. Idle has no update action, while
 * recharging moves energy from the reserve to the player every frame. Recharging returns to idle,
 * running the matching command, when the player cancels, the reserve runs out or the player is
 * full. Interact only runs a command chosen by whether energy remains, and StartCharge switches to
 * recharging. Start must run before Update, because it builds the states and sets idle.
 */
using System;
using Gamekit2D;
using Ixralin.Commands;
using UnityEngine;

namespace Ixralin
{
    public class EnergyBox : MonoBehaviour, IEnergyReserve, IScenePersister
    {
        Energy energy_;
        /// <summary>
        /// The remaining energy, written and restored through the scene persister methods.
        /// </summary>
        [SerializeField] private float reserve_;

        [SerializeField] float max_reserve_ = 0;
        [Tooltip("Energy units by second")]
        [SerializeField] float speed_charge_ = 0;

        /// <summary>
        /// Null until Start calls ConfigureStates.
        /// </summary>
        private State current_state_ = null;
        /// <summary>
        /// A state is just an optional per-frame action; a state with no action does nothing on
        /// Update.
        /// </summary>
        class State
        {
            Action update_ = null;
            public void SetUpdate(Action action) { update_ = action; }
            public void Update() { update_?.Invoke(); }
        };

        State st_idle_ = new State();
        State st_recharging_ = new State();

        public bool RemainEnergy { get { return reserve_ > 0; } }

        [SerializeField] CmdDefinition on_init_remain_ = null;
        [SerializeField] CmdDefinition on_init_empty_ = null;
        [SerializeField] CmdDefinition on_interact_ok_ = null;
        [SerializeField] CmdDefinition on_interact_empty_ = null;
        [SerializeField] CmdDefinition on_finish_player_full_ = null;
        [SerializeField] CmdDefinition on_finish_reserve_finished_ = null;
        [SerializeField] CmdDefinition on_cancel = null;

        void OnEnable()
        {
            PersistentDataManager.RegisterScenePersister(this);
        }

        void OnDisable()
        {
            PersistentDataManager.UnregisterScenePersister(this);
        }

        void Start()
        {
            // The player's Energy is looked up once, so a player must exist when Start runs.
            energy_ = PlayerCharacter.PlayerInstance.gameObject.GetComponentInChildren<Energy>();
            ConfigureStates();
        }

        void ConfigureStates()
        {
            current_state_ = st_idle_;

            st_recharging_.SetUpdate(() =>
            {
                if (UIInput.Instance.Cancel.Down)
                {
                    current_state_ = st_idle_;
                    on_cancel.ExecSafe();
                    return;
                }

                // Moves the smallest of three amounts: this frame's charge, the room left in the
                // player, and what remains in the reserve. Example: speed 10 and delta 0.1 with
                // the player at 95/100 and a reserve of 3 give min(1, 5, 3) = 1.
                float consuption = Mathf.Min
                (
                    speed_charge_ * Time.deltaTime,
                    energy_.MaxEnergy - energy_.CurrentEnergy,
                    reserve_
                );

                // A negative consumption adds energy to the player.
                energy_.ConsumeEnergy(-consuption, true);
                reserve_ -= consuption;

                // This is checked before the player-full case, so if both happen on the same frame
                // only the reserve-finished command runs.
                if (reserve_ <= 0)
                {
                    current_state_ = st_idle_;
                    on_finish_reserve_finished_.ExecSafe();
                    return;
                }

                // Approximately absorbs float rounding after the last top-up.
                if (Mathf.Approximately(energy_.CurrentEnergy, energy_.MaxEnergy))
                {
                    current_state_ = st_idle_;
                    on_finish_player_full_.ExecSafe();
                }
            });
        }

        public void Interact()
        {
            (RemainEnergy ? on_interact_ok_ : on_interact_empty_).ExecSafe();
        }

        public void StartCharge()
        {
            current_state_ = st_recharging_;
        }

        void Update()
        {
            current_state_.Update();
        }

        float IEnergyReserve.GetCurrentValue()
        {
            return reserve_;
        }

        float IEnergyReserve.GetMaxValue()
        {
            return max_reserve_;
        }

        string IScenePersister.GetDataTag()
        {
            return this.GetFullName();
        }

        Data IScenePersister.SaveData()
        {
            return new Data<float>(reserve_);
        }

        Data IScenePersister.DeserializeData(Data data)
        {
            return data.Deserialize<float>();
        }

        /// <summary>
        /// Only the reserve is restored here; the commands for the loaded state run later in
        /// PostLoad.
        /// </summary>
        void IScenePersister.LoadData(Data data)
        {
            reserve_ = data.Cast<float>().value;
        }

        /// <summary>
        /// With no saved data, reserve_ keeps its serialized scene value.
        /// </summary>
        void IScenePersister.LoadNoData()
        {
        }


        void IScenePersister.PostLoad()
        {
            (RemainEnergy ? on_init_remain_ : on_init_empty_).ExecSafe();
        }
    }
}
