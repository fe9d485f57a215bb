/*
 * Tracks an oxygen reserve that drains every frame and saves its level and blocked flag through
 * the scene persistence manager. The drain rate comes from max oxygen, drowning time and a set of
 * named multipliers. Every change goes through SetInternalOxygen. It drops decreases while blocked
 * unless told to ignore the block, and clamps the value to [0, max]. On a real change it notifies
 * the player HUD and OnOxygenChanged, and it raises OnOxygenEmpty on the step down to zero.
 * ForceOxygen lifts the block for a single set.
 */
using System.Collections.Generic;
using Gamekit2D;
using UnityEngine;
using UnityEngine.Events;
using Ixralin;

public class Breather : MonoBehaviour, IScenePersister {
    [ReadOnly]
    public float m_oxygen = 100f;
    [SerializeField]
    private float m_maxOxygen = 100f;
    public float MaxOxygen { get { return m_maxOxygen; } }
    /// <summary>
    /// Each named source stores its multiplier minus one, so all sources add onto a base of 1.
    /// </summary>
    private Dictionary<string, float> m_DrowningMultiplierMap = new Dictionary<string, float>();
    public bool m_Blocked = true;
    public float m_drowningTime = 60f;
    [ReadOnly]
    public float m_drowningMultiplier = 1f;
    [ReadOnly]
    public float m_drowningSpeedBase;
    [ReadOnly]
    public float m_drowningSpeedFinal;
    public UnityEvent OnOxygenEmpty;
    public UnityEvent<Breather> OnOxygenChanged;

    [SerializeField]
    private float low_o2_ = 10.5f;

    void OnEnable() {
        PersistentDataManager.RegisterScenePersister(this);
    }

    void OnDisable() {
        PersistentDataManager.UnregisterScenePersister(this);
    }

    [ContextMenu("SetMax")]
    public void SetMaxOxygen() {
        SetInternalOxygen(m_maxOxygen, true);
    }

    [ContextMenu("SetLow")]
    public void SetLowOxygen() {
        SetInternalOxygen(low_o2_, true);
    }

    public void RecoverOxygen(float amount) {
        SetInternalOxygen(m_oxygen + amount);
    }

    // Multiplies drowning by drowningMultiplier until unapplied
    public void UnapplyDrowningMultiplier(string name) {
        ApplyDrowningMultiplier(name, 1);
    }

    public void ApplyDrowningMultiplier(string name, float drowningMultiplier) {
        // Example: Apply("Stress", 1.5) stores 0.5 and takes the total from 1 to 1.5. A later
        // Apply("Stress", 2) stores 1 with delta 0.5, giving 2. Unapply stores 0 with delta -1,
        // back to 1. Two sources of 1.5 each give 2, not 2.25.
        float newMultiplier = drowningMultiplier - 1; //substract base multiplier
        float multiplierDelta = newMultiplier;
        if (m_DrowningMultiplierMap.ContainsKey(name)) {
            // Taking away the name's previous share makes a repeat call replace that share instead
            // of stacking it.
            multiplierDelta -= m_DrowningMultiplierMap[name];
        }

        m_DrowningMultiplierMap[name] = newMultiplier;
        m_drowningMultiplier += multiplierDelta;

        UpdateDerivedAttributes();
    }

    public void ForceOxygen(float value) {
        // Lifting the block lets a forced value below the current level pass the blocked check;
        // the old state comes back afterwards.
        bool wasBlocked = m_Blocked;
        m_Blocked = false;
        SetInternalOxygen(value);
        m_Blocked = wasBlocked;
    }

    void Awake() {
        m_oxygen = m_maxOxygen;
        UpdateDerivedAttributes();
        // Oxygen starts blocked whatever the inspector says; LoadData or SetBlocked can clear it
        // later.
        m_Blocked = true;
    }

    void UpdateDerivedAttributes() {
        // Example: max 100 and drowning time 60 give about 1.667 per second, so a full tank
        // empties in 60 s at multiplier 1.
        m_drowningSpeedBase = m_maxOxygen / m_drowningTime;
        m_drowningSpeedFinal = m_drowningSpeedBase * m_drowningMultiplier;
    }

    protected void Update() {
        // While blocked this request is a decrease, so SetInternalOxygen drops it and the level
        // holds.
        SetInternalOxygen(m_oxygen - m_drowningSpeedFinal * Time.deltaTime);
    }

    protected void SetInternalOxygen(float new_o2, bool ignore_blocked = false) {
        // Can't lose oxygen while blocked
        if (m_Blocked && new_o2 < m_oxygen && !ignore_blocked)
            return;

        // Clamping comes after the blocked check, so that check compares the unclamped request.
        if (new_o2 > m_maxOxygen)
            new_o2 = m_maxOxygen;
        else if (new_o2 < 0)
            new_o2 = 0;

        // With no change, nothing is notified. A full or empty tank therefore raises no events
        // every frame.
        if (new_o2 != m_oxygen) {
            float oldOxygen = m_oxygen;
            m_oxygen = new_o2;

            PlayerHud.Instance.OnOxygenChanged(this);
            OnOxygenChanged.Invoke(this);
            // Fires only when the level crosses from above zero to zero. Further drains at zero do
            // not fire it again; recovering above zero re-arms it.
            if (oldOxygen > 0 && new_o2 <= 0)
                OnOxygenEmpty.Invoke();
        }
    }

    public void SetBlocked(bool blocked) {
        m_Blocked = blocked;
    }

    public void SendOxygenDamage(float amount) {
        SetInternalOxygen(m_oxygen - amount);
    }

    public string DATA_TAG = "";

    public string GetDataTag() {
        if (!string.IsNullOrEmpty(DATA_TAG))
            return DATA_TAG;
        // With DATA_TAG empty, the object's full name is the persistence key.
        return this.GetFullName();
    }

    public Data SaveData() {
        // Order is float then bool, matching the Cast in LoadData.
        return new Data<float, bool>(m_oxygen, m_Blocked);
    }

    public Data DeserializeData(Data data) {
        return data.Deserialize<float, bool>();
    }

    public void LoadData(Data data) {
        var cast = data.Cast<float, bool>();
        // Fields are written directly, so loading raises no HUD update or events.
        m_oxygen = cast.value0;
        m_Blocked = cast.value1;
    }

    public void LoadNoData() {}

    void IScenePersister.PostLoad() {}
}
