/*
 * Holds an energy pool clamped to [0, max] that ConsumeEnergy drains; drains are ignored while
 * blocked unless ignore_block is set. Every actual change is reported to the HUD. A rolling window
 * of five frames records amounts consumed and frame durations, and Update turns it into an average
 * rate per second for the HUD. Current energy, max and the blocked flag are saved.
 */
using Ixralin.Commands;
using UnityEngine;
using Gamekit2D;
using System.Linq;
using Ixralin;

public class Energy : MonoBehaviour, IScenePersister {
    public float m_MaxEnergy = 100f;
    [SerializeField]
    [ReadOnly]
    private float m_Energy = 100f;
    public float CurrentEnergy { get { return m_Energy; } }
    public float MaxEnergy { get { return m_MaxEnergy; } }
    [SerializeField]
    private float m_LowEnergy = 5.5f;
    public bool m_Blocked = true;
    public string DATA_TAG = "";

    /// <summary>
    /// Ring-buffer slot written by the next Update.
    /// </summary>
    private int frame_module_ = 0;
    private const int NumConsumeFrames = 5;
    /// <summary>
    /// Parallel arrays: slot i holds the energy requested and the deltaTime of the same frame.
    /// </summary>
    private float[] consume_frames_ = Enumerable.Repeat(0f, NumConsumeFrames).ToArray();
    private float[] consume_times_ = Enumerable.Repeat(0f, NumConsumeFrames).ToArray();
    /// <summary>
    /// Adds the requested amount before clamping, so drains asked for at zero still count toward
    /// the displayed rate.
    /// </summary>
    private float frame_consume_ = 0;

    void Awake() {
        m_Blocked = true;
    }

    public void SetBlocked(bool blocked) {
        m_Blocked = blocked;
    }
    public void ConsumeEnergy(float energyAmount, bool ignore_block = false) {
        if (!ignore_block && m_Blocked)
            return;
        frame_consume_ += energyAmount;
        SetInternal(m_Energy - energyAmount);
    }

    protected void SetInternal(float newEnergy) {
        newEnergy = Mathf.Clamp(newEnergy, 0, m_MaxEnergy);
        if (m_Energy != newEnergy) {
            m_Energy = newEnergy;
            PlayerHud.Instance.OnEnergyChanged(this);
        }
    }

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
        return new Data<float, float, bool>(m_Energy, m_MaxEnergy, m_Blocked);
    }

    public Data DeserializeData(Data data) {
        return data.Deserialize<float, float, bool>();
    }

    public void LoadData(Data data) {
        var cast = data.Cast<float, float, bool>();
        m_Energy = cast.value0;
        // Loading also restores max, overriding the inspector value; it bypasses SetInternal, so
        // the HUD is not told.
        m_MaxEnergy = cast.value1;
        m_Blocked = cast.value2;
    }

    public void LoadNoData() {}

    void IScenePersister.PostLoad() {}

    [ContextMenu("SetMax")]
    public void SetMax() {
        SetInternal(m_MaxEnergy);
    }

    [ContextMenu("SetLow")]
    public void SetLow() {
        SetInternal(m_LowEnergy);
    }

    public void Update() {
        // While paused the window stands still and requested amounts stay in frame_consume_ until
        // the next counted frame.
        if (Time.timeScale <= 0)
            return; // Don't count consume if game is paused
        consume_frames_[frame_module_] = frame_consume_;
        consume_times_[frame_module_] = Time.deltaTime;
        frame_consume_ = 0;

        // Example: five frames of 0.02 s each consuming 0.002 give 0.01 / 0.1 = 0.1 per second.
        PlayerHud.Instance?.SetEnergyConsumeAnim(consume_frames_.Sum() / consume_times_.Sum());
        frame_module_ = (frame_module_ + 1) % NumConsumeFrames;
    }
}
