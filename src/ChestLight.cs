/*
 * Runs a chest light whose switch requests only set a flag. LateUpdate handles a change once per
 * frame: it plays the on or off command unless the change was marked direct, shows or hides
 * lightEffect, and raises the static OnTorchChanged. While lit it drains the linked Energy each
 * frame and turns off once energy reaches zero. ForceOn and ForceOff lay a temporary state over
 * the user's state, and Unforce restores it. Only the on flag is saved.
 */
using Gamekit2D;
using Ixralin.Commands;
using System;
using UnityEngine;

public class ChestLight : MonoBehaviour, IScenePersister {
    [Tooltip("Energy consumed per second")]
    [Range(0, 5)]
    public float consumingSpeed = 0.1f;
    public Energy m_Energy;
    protected bool m_IsLightOn = false;
    protected bool m_WasLightOn = false;
    public float m_LightRangeDetection = 2f;
    public static event Action<bool> OnTorchChanged;
    public CmdDefinition cmd_light_on_, cmd_light_off_, cmd_light_fail_;
    public GameObject lightEffect;

    /// <summary>
    /// Null when no force is active; otherwise holds the light state from just before the force.
    /// </summary>
    private bool? before_force_on_ = null;
    public bool IsTurnedOn { get { return m_IsLightOn; } }
    public float LightRangeDetection {get { return m_LightRangeDetection;}}

    private void Start() {
        lightEffect.SetActive(false);
    }

    private bool direct_set_ = false;

    public void TrySwitch(bool direct = false) {
        // A toggle is refused, with the fail command played, when energy is gone or a force is
        // active.
        if (m_Energy.CurrentEnergy > 0 && !before_force_on_.HasValue) {
            m_IsLightOn = !m_IsLightOn;
            direct_set_ = direct;
            Debug.Log("ChestLight Interaction: " + m_IsLightOn);
        } else {
            cmd_light_fail_.ExecSafe();
        }
    }

    public void ForceOn(bool direct = false) {
        // A second force before Unforce records the then-current state, so Unforce returns to that
        // one.
        before_force_on_ = m_IsLightOn;
        SetOn(direct);
    }

    public void ForceOff(bool direct = false) {
        before_force_on_ = m_IsLightOn;
        SetOff(direct);
    }

    public void Unforce(bool direct = false) {
        if (!before_force_on_.HasValue)
            return;

        // The saved state is cleared before TrySwitch, because TrySwitch refuses while a force is
        // recorded. Example: off, then ForceOn saves false and lights; Unforce sees a difference
        // and toggles back off.
        bool do_switch = before_force_on_.Value != m_IsLightOn;
        before_force_on_ = null;

        if (do_switch)
            TrySwitch(direct);
    }

    public void SetOn(bool direct = false) {
        direct_set_ = direct;
        m_IsLightOn = true;
    }

    public void SetOff(bool direct = false) {
        direct_set_ = direct;
        m_IsLightOn = false;
    }

    protected void LateUpdate() {
        // The comparison runs once per frame, so two toggles in one frame cancel out and nothing
        // fires.
        if (m_WasLightOn != m_IsLightOn) {
            m_WasLightOn = m_IsLightOn;
            // A direct change skips only the sound/command; the effect and the static event still
            // follow, and the direct mark is cleared after each handled change.
            if (!direct_set_)
                (m_IsLightOn ? cmd_light_on_ : cmd_light_off_)?.Invoke();
            direct_set_ = false;
            
            lightEffect.SetActive(m_IsLightOn);
            OnTorchChanged?.Invoke(m_IsLightOn);
        }

        if (m_IsLightOn) {
            // Drains consumingSpeed per second of frame time; Energy ignores the drain while it is
            // blocked.
            m_Energy.ConsumeEnergy(consumingSpeed * Time.deltaTime);
            if (m_Energy.CurrentEnergy <= 0) {
                // Not direct, so running dry plays the off command; the visual change happens on
                // the next LateUpdate.
                SetOff();
            }
        }
    }
    void OnEnable() {
        PersistentDataManager.RegisterScenePersister(this);
    }

    void OnDisable() {
        PersistentDataManager.UnregisterScenePersister(this);
    }

    public string DATA_TAG = "";

    public string GetDataTag() {
        if (!string.IsNullOrEmpty(DATA_TAG))
            return DATA_TAG;
        return this.GetFullName();
    }

    public Data SaveData() {
        return new Data<bool>(m_IsLightOn);
    }

    public Data DeserializeData(Data data) {
        return data.Deserialize<bool>();
    }

    public void LoadData(Data data) {
        var cast = data.Cast<bool>();
        // Both flags are set equal, so the next LateUpdate sees no change and fires no commands or
        // torch event; the effect is set here instead.
        m_IsLightOn = m_WasLightOn = cast.value;
        lightEffect.SetActive(m_IsLightOn);
    }

    public void LoadNoData() {
        m_IsLightOn = m_WasLightOn = false;
        lightEffect.SetActive(m_IsLightOn);
    }

    void IScenePersister.PostLoad() {}
}
