/*
 * Drives the player HUD from stress, oxygen and energy updates: it scales a stress animation's
 * speed, writes rounded oxygen and energy numbers, and runs configured commands when a value
 * crosses a threshold. Stress keeps its previous value in current_stress_, so its commands fire
 * only on crossings. Oxygen and energy updates each set a low flag and then call
 * RefreshEnergyAndOxygenState. That method merges both flags into one of four states, sets the
 * Animator's OxygenState and EnergyState floats to -1 or 1, and runs commands only when the state
 * changes. Awake makes the newest instance the static Instance and hides the HUD until
 * SetVisible(true).
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Ixralin.Commands;

namespace Ixralin
{
    public class PlayerHud : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the newest instance; UINotes reads it to hide and later restore the HUD.
        /// </summary>
        public static PlayerHud Instance;

        [Header("External Constants")]
        public AssetFloat MinStress;
        public AssetFloat MaxStress;

        [SerializeField]
        private float WarningThreshold = 1.5f;
        [SerializeField]
        private float DangerThreshold = 2f;

        /// <summary>
        /// Compared against rounded integers, so 10.5 makes 10 or less low oxygen, and 5.5 makes 5
        /// or less low energy.
        /// </summary>
        [SerializeField]
        private float LowO2Threshold = 10.5f;
        [SerializeField]
        private float LowEnergyThreshold = 5.5f;

        /// <summary>
        /// Speed factor reached at MaxStress; MinStress maps to a factor of 1.
        /// </summary>
        public float max_stress_anim_speed_ = 4;

        public GameObject HudBase;
        public Text StressText;
        public TextMeshProUGUI OxygenText;
        public TextMeshProUGUI EnergyText;

        public Animator stress_anim_;

        // energy
        public Animator energy_icon_;
        public Animator energy_arrow_;

        private static AnimTriggerParam Blink = new AnimTriggerParam("Blink");
        private static AnimFloatParam energy_consume_param_ = new AnimFloatParam("Consume");

        private float current_stress_ = 0;
        
        private AnimFloatController hud_anim_o2_;
        private AnimFloatController hud_anim_energy_;

        /// <summary>
        /// Null until the first energy update, so the first update never blinks the icon.
        /// </summary>
        private int? last_energy_;

        private bool is_oxygen_low_ = false;
        private bool is_energy_low_ = false;

        /// <summary>
        /// Last value given to SetEnergyConsumeAnim; low energy only counts while this is above
        /// zero.
        /// </summary>
        private float current_energy_consume_;                
        
        private static AnimFloatParam StressSpeed = new AnimFloatParam("StressSpeed");

        [SerializeField]
        private CmdDefinition on_stress_normal_;
        [SerializeField]
        private CmdDefinition on_stress_warning_;
        [SerializeField]
        private CmdDefinition on_stress_danger_;

        [SerializeField] private CmdDefinition on_oxygen_normal_;
        [SerializeField] private CmdDefinition on_oxygen_low_;

        [SerializeField] private CmdDefinition on_energy_normal_;
        [SerializeField] private CmdDefinition on_energy_low_;

        [SerializeField] private CmdDefinition on_energy_and_o2_low_;
        

        private void EnergyBlink()
        {
            Blink.Set(energy_icon_);
        }

        /// <summary>
        /// Stores the value without refreshing the low state, so a change here takes effect on the
        /// next oxygen or energy update.
        /// </summary>
        public void SetEnergyConsumeAnim(float value)
        {
            energy_consume_param_.Set(energy_arrow_, value);
            current_energy_consume_ = value;
        }

        public void Awake()
        {
            // The earlier HUD's whole GameObject is destroyed, so Instance always refers to the
            // newest HUD.
            if (Instance)
            {
                Destroy(Instance.gameObject);
            }

            Instance = this;

            // Hide HUD (to avoid first frames)
            SetVisible(false);

            var own_anim = this.GetComponent<Animator>();

            // Both controllers drive float parameters on the Animator attached to this same
            // GameObject.
            hud_anim_o2_ = new AnimFloatController(own_anim, "OxygenState");
            hud_anim_energy_ = new AnimFloatController(own_anim, "EnergyState");
        }

        public void OnStressChanged(float value)
        {
            // Maps value linearly from [MinStress, MaxStress] onto [1, max_stress_anim_speed_];
            // with Min 0, Max 3, value 1.5 and speed 4, factor = 1 + 0.5 × 3 = 2.5. Values outside
            // the range are not clamped.
            float factor = 1.0f + (value - MinStress.Value)/(MaxStress.Value - MinStress.Value) * (max_stress_anim_speed_ - 1.0f);
            StressSpeed.Set(stress_anim_, factor);

            // Branch order matters: a rise past both thresholds fires only the danger command; a
            // fall from danger to below warning hits the third branch and fires normal; a fall
            // from danger to between the thresholds reaches the last branch and fires warning.
            // Without a crossing nothing runs.
            if (current_stress_ < DangerThreshold && value >= DangerThreshold)
            {
                on_stress_danger_.ExecSafe();
            }
            else if(current_stress_ < WarningThreshold && value >= WarningThreshold)
            {
                on_stress_warning_.ExecSafe();
            }
            else if (current_stress_ >= WarningThreshold && value < WarningThreshold)
            {
                on_stress_normal_.ExecSafe();
            }
            else if (current_stress_ >= DangerThreshold && value < DangerThreshold)
            {
                on_stress_warning_.ExecSafe();
            }

            current_stress_ = value;
        }

        public void OnOxygenChanged(Breather breather)
        {
            // Rounding comes before the low check, so 10.4 becomes 10 and counts as low while 10.6
            // becomes 11; negative oxygen shows as 0.
            int rounded_value = Mathf.RoundToInt(breather.m_oxygen);
            if (rounded_value <= 0)
                rounded_value = 0;

            OxygenText.text = rounded_value.ToString();

            is_oxygen_low_ = rounded_value <= LowO2Threshold;

            RefreshEnergyAndOxygenState();
        }

        public void OnEnergyChanged(Energy energy)
        {
            int rounded_value = Mathf.RoundToInt(energy.CurrentEnergy);
            // The text is written before the negative check, so a negative energy is still
            // displayed as negative.
            EnergyText.text = rounded_value.ToString();

            // A negative reading is replaced by MaxEnergy for the blink and low checks, so it
            // never counts as low or blinks, and MaxEnergy is what gets stored in last_energy_.
            if(rounded_value < 0)
            {
                rounded_value = (int)energy.MaxEnergy;
            }
            else if (last_energy_ != null && last_energy_ != rounded_value)
            {
                EnergyBlink();
            }
            last_energy_ = rounded_value;

            is_energy_low_ = rounded_value <= LowEnergyThreshold;
            RefreshEnergyAndOxygenState();
        }

        enum EnergyO2State
        {
            Normal,
            O2Low,
            EnergyLow,
            BothLow
        }
        // Current energy and o2 state
        EnergyO2State energy_o2_state_ = EnergyO2State.Normal;
        private void RefreshEnergyAndOxygenState()
        {
            // Energy counts as low only while energy is being consumed; with zero consumption the
            // energy indicator stays normal even at 0.
            bool energy_low = is_energy_low_ && current_energy_consume_ > 0.0f;
            bool o2_low = is_oxygen_low_;

            // -1 marks low and 1 marks normal; both floats are written on every call, even when
            // the state is unchanged.
            hud_anim_energy_.Set(energy_low ? -1 : 1);
            hud_anim_o2_.Set(o2_low ? -1 : 1);

            // Check state
            EnergyO2State state;
            if(energy_low && o2_low)
            {
                state = EnergyO2State.BothLow;
            }
            else if(o2_low)
            {
                state = EnergyO2State.O2Low;
            }
            else if(energy_low)
            {
                state = EnergyO2State.EnergyLow;
            }
            else
            {
                state = EnergyO2State.Normal;
            }

            // Execute on state change
            if(state != energy_o2_state_)
            {
                switch (state) {
                    case EnergyO2State.Normal:
                        on_energy_normal_.ExecSafe();
                        on_oxygen_normal_.ExecSafe();
                        break;
                    case EnergyO2State.EnergyLow:
                        on_oxygen_normal_.ExecSafe();
                        on_energy_low_.ExecSafe();
                        break;
                    case EnergyO2State.O2Low:
                        on_oxygen_low_.ExecSafe();
                        on_energy_normal_.ExecSafe();
                        break;
                    case EnergyO2State.BothLow:
                        // BothLow runs one combined command and no per-resource commands; the two
                        // Set calls repeat the -1 values already written above.
                        on_energy_and_o2_low_.ExecSafe();
                        hud_anim_energy_.Set(-1);
                        hud_anim_o2_.Set(-1);
                        break;
                }
            }

            energy_o2_state_ = state;
        }


        public void SetVisible(bool visible)
        {
            HudBase.SetActive(visible);
        }

        public bool IsVisible()
        {
            // Reads HudBase's own active flag, whatever the state of its parents.
            return HudBase.activeSelf;
        }
    }
}
