/*
 * Moves a stress value toward a target at speeds derived from the Min and Max asset values and two
 * travel times. The target is the highest of MinStress and the values set by registered stressers.
 * Each changed value goes to the linked Breather as its "Stress" drowning multiplier, then to the
 * HUD and OnStressChanged. Only the blocked flag is saved; PostLoad re-announces the current
 * value.
 */
using System.Collections.Generic;
using Gamekit2D;
using UnityEngine;
using UnityEngine.Events;
using Ixralin;

public class Stress : MonoBehaviour, IScenePersister {
    public Breather breather;

    public AssetFloat MinStress;
    public AssetFloat MaxStress;

    public float current_ = 1f;
    public float target_ = 1f;

    [Tooltip("Time needed from MIN to MAX")]
    public float min_to_max_time_ = 1f;

    private float speed_up_;

    [Tooltip("Time needed from MAX to MIN")]
    public float max_to_min_time_ = 3f;

    private float speed_down_;

    public bool blocked_ = true;
    public UnityEvent<float> OnStressChanged;
    /// <summary>
    /// One floor value per stresser; the target is the largest of these and MinStress.
    /// </summary>
    private Dictionary<IStresser, float> min_stressers_ = new Dictionary<IStresser, float>();
    public string DATA_TAG = "";

    public void SetBlocked(bool blocked) {
        blocked_ = blocked;
    }

    void Awake() {
        blocked_ = true;
        CalcSpeedDownAndSpeedUp();
    }

    protected void CalcSpeedDownAndSpeedUp() {
        // Example: min 1, max 2, max_to_min 3 s and min_to_max 1 s give 0.333 per second down and
        // 1 per second up.
        speed_down_ = (MaxStress.Value - MinStress.Value) / max_to_min_time_;
        speed_up_ = (MaxStress.Value - MinStress.Value) / min_to_max_time_;
    }

    public void SetMinStressBy(IStresser stresser, float value) {
        // Registering the same stresser again replaces its value.
        if (min_stressers_.ContainsKey(stresser))
            min_stressers_[stresser] = value;
        else
            min_stressers_.Add(stresser, value);
        RecalcTarget();
    }

    public void UnsetMinStressBy(IStresser stresser) {
        if (min_stressers_.ContainsKey(stresser)) {
            min_stressers_.Remove(stresser);
            RecalcTarget();
        }
    }

    private void RecalcTarget() {
        // Example: MinStress 1 with stressers at 1.5 and 1.8 gives 1.8; with none, 1.
        float new_target = MinStress.Value;

        foreach (var stress in min_stressers_) {
            new_target = Mathf.Max(new_target, stress.Value);
        }

        target_ = new_target;
    }

    public void Update() {
        if (blocked_) return;

        float new_current = current_;

        if (target_ > current_) {
            new_current += Time.deltaTime * speed_up_;
            // Clamping to the target keeps a large step from overshooting it.
            new_current = Mathf.Clamp(new_current, MinStress.Value, target_);
        } else if (target_ < current_) {
            new_current -= Time.deltaTime * speed_down_;
            new_current = Mathf.Clamp(new_current, target_, MaxStress.Value);
        }

        // Also bounds the value when a stresser's target lies above MaxStress.
        new_current = Mathf.Clamp(new_current, MinStress.Value, MaxStress.Value);

        if (new_current != current_) {
            // The stress value is the multiplier itself, so stress 1.5 makes drowning 1.5 times
            // the base speed.
            breather.ApplyDrowningMultiplier("Stress", new_current);
            PlayerHud.Instance?.OnStressChanged(new_current);
            OnStressChanged.Invoke(new_current);
            current_ = new_current;
        }
    }

    public void Reset() {
        // Sets the values directly, with no notice to the breather or listeners.
        current_ = MinStress.Value;
        target_ = MinStress.Value;
    }

    public float TargetStress { get { return target_; } }

    #region Editor Code
    /// <summary>
    /// Runs on GUI events in play mode, so inspector edits to the two times take effect.
    /// </summary>
    void OnGUI() {
        // Update speed up and down on inspector change
        CalcSpeedDownAndSpeedUp();
    }
    #endregion

    // Save/Load
    void OnEnable() {
        PersistentDataManager.RegisterScenePersister(this);
    }

    void OnDisable() {
        PersistentDataManager.UnregisterScenePersister(this);
    }

    public string GetDataTag() {
        if (!string.IsNullOrEmpty(DATA_TAG))
            return DATA_TAG;
        return this.GetFullName();
    }

    public Data SaveData() {
        // Current and target are not saved; they resume from their serialized values.
        return new Data<bool>(blocked_);
    }

    public Data DeserializeData(Data data) {
        return data.Deserialize<bool>();
    }

    public void LoadData(Data data) {
        blocked_ = data.Cast<bool>().value;
    }

    public void LoadNoData() {}
    public void PostLoad() {
        // Re-announces current_ after loading so the HUD and listeners match it.
        PlayerHud.Instance?.OnStressChanged(current_);
        OnStressChanged.Invoke(current_);
    }
}
