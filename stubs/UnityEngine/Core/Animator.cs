// Stand-in for UnityEngine.Animator: a store of parameters, and the states the host gives it (as the controller asset
// would), each a list of StateMachineBehaviours, with transitions on conditions; no clips, no blending.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Animations.AnimatorControllerPlayable controller) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Animations.AnimatorControllerPlayable controller) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Animations.AnimatorControllerPlayable controller) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Time, m_Length;
        public bool IsName(string name) => name == m_Name || (m_Name != null && name.EndsWith("." + m_Name));
        public bool IsTag(string tag) => false;
        public int shortNameHash => Animator.StringToHash(m_Name ?? "");
        public int fullPathHash => shortNameHash;
        public int nameHash => shortNameHash;
        public float length => m_Length;
        public float normalizedTime => m_Length > 0 ? m_Time / m_Length : m_Time;
        public float speed => 1f;
        public float speedMultiplier => 1f;
        public bool loop => false;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class Animator : Behaviour
    {
        sealed class State
        {
            public string name;
            public float length;
            public StateMachineBehaviour[] behaviours;
        }
        sealed class Transition
        {
            public string from, to;
            public Func<Animator, bool> when;
            public float exitTime;
        }

        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();
        HashSet<int> m_TriggersRead;
        readonly List<State> m_States = new List<State>();
        readonly List<Transition> m_Transitions = new List<Transition>();
        State m_Current;
        float m_TimeInState;
        string m_PendingPlay;

        public bool logWarnings { get; set; } = true;
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
        public AnimatorUpdateMode updateMode { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        // ---- parameters -----------------------------------------------------------------------------------
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => m_Floats[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => m_Ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Ints.TryGetValue(id, out var v) ? v : 0;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id)
        {
            if (m_Triggers.Contains(id)) { m_TriggersRead?.Add(id); return true; }
            return m_Bools.TryGetValue(id, out var v) && v;
        }
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => m_Triggers.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Triggers.Remove(id);

        // ---- states (given by the host, as the controller asset would) -------------------------------------
        /// <summary>Adds a state; the first one added is the default state. A length above 0 is the state's
        /// clip length, which exit-time transitions wait for.</summary>
        public void AddState(string name, params StateMachineBehaviour[] behaviours) => AddState(name, 0f, behaviours);
        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours) =>
            m_States.Add(new State { name = name, length = length, behaviours = behaviours });
        /// <summary>A transition from a state (null: any state) when the condition holds (a trigger it reads is
        /// consumed) and, with an exit time, once that many seconds were spent in the state.</summary>
        public void AddTransition(string from, string to, Func<Animator, bool> when, float exitTime = 0f) =>
            m_Transitions.Add(new Transition { from = from, to = to, when = when, exitTime = exitTime });

        /// <summary>Instantiate: the copy gets the same states and transitions, each behaviour instantiated for it,
        /// as Unity makes a controller's behaviours per Animator.</summary>
        internal void CopyControllerTo(Animator copy)
        {
            var made = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
            foreach (var s in m_States)
                copy.m_States.Add(new State { name = s.name, length = s.length, behaviours = s.behaviours
                    .Select(b => made.TryGetValue(b, out var c) ? c : made[b] = Object.Instantiate(b)).ToArray() });
            copy.m_Transitions.AddRange(m_Transitions);
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => m_States.SelectMany(s => s.behaviours).OfType<T>().Distinct().ToArray();
        public string currentStateName => m_Current?.name;

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (m_States.Any(s => s.name == stateName)) m_PendingPlay = stateName;
            else if (logWarnings) Debug.LogWarning($"Animator.GotoState: State could not be found");
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) =>
            Play(m_States.FirstOrDefault(s => StringToHash(s.name) == stateNameHash)?.name ?? "", layer, normalizedTime);
        public void CrossFade(string stateName, float duration) => Play(stateName);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info();
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public bool HasState(int layerIndex, int stateId) => m_States.Any(s => StringToHash(s.name) == stateId);
        public void Rebind() { m_Current = null; m_Floats.Clear(); m_Ints.Clear(); m_Bools.Clear(); m_Triggers.Clear(); }
        public void Update(float deltaTime) => Step();

        AnimatorStateInfo Info() => new AnimatorStateInfo { m_Name = m_Current?.name, m_Time = m_TimeInState, m_Length = m_Current?.length ?? 0f };

        void Enter(State s)
        {
            if (m_Current != null)
            {
                var info = Info();
                foreach (var b in m_Current.behaviours) Engine.Safe(() => { b.OnStateExit(this, info, 0); b.OnStateExit(this, info, 0, default); });
            }
            m_Current = s;
            m_TimeInState = 0f;
            var enter = Info();
            foreach (var b in s.behaviours) Engine.Safe(() => { b.OnStateEnter(this, enter, 0); b.OnStateEnter(this, enter, 0, default); });
        }

        /// <summary>One animator update, run by the frame after Update and the coroutines.</summary>
        internal void Step()
        {
            if (m_States.Count == 0) return;
            if (m_Current == null) Enter(m_States[0]);
            if (m_PendingPlay != null)
            {
                var s = m_States.First(x => x.name == m_PendingPlay);
                m_PendingPlay = null;
                Enter(s);
            }
            m_TimeInState += Time.deltaTime * speed;
            foreach (var t in m_Transitions)
            {
                if (t.from != null && t.from != m_Current.name || t.from == null && t.to == m_Current.name) continue;
                if (t.exitTime > 0f && m_TimeInState < t.exitTime) continue;
                m_TriggersRead = new HashSet<int>();
                bool fire = t.when == null || t.when(this);
                foreach (var id in m_TriggersRead) if (fire) m_Triggers.Remove(id);
                m_TriggersRead = null;
                if (!fire) continue;
                Enter(m_States.First(x => x.name == t.to));
                break;
            }
            var info = Info();
            foreach (var b in m_Current.behaviours) Engine.Safe(() => { b.OnStateUpdate(this, info, 0); b.OnStateUpdate(this, info, 0, default); });
        }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
}

namespace UnityEngine.Animations
{
    public struct AnimatorControllerPlayable { }
}
