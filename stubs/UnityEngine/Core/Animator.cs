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
    }

    /// <summary>
    /// This is empty in this stub, so behaviours always get a blank state info. Unity's
    /// AnimatorStateInfo carries the state's hash, normalized time and length.
    /// </summary>
    public struct AnimatorStateInfo
    {
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// This stub starts with no clips. In Unity, the list holds the controller's clips.
        /// </summary>
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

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
        /// <summary>
        /// A new controller is always present here. In Unity, an Animator with no controller
        /// assigned gives null.
        /// </summary>
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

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
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => m_Ints[id] = value;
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
        /// <summary>
        /// The deltaTime argument is ignored, and a step always advances by Time.deltaTime times
        /// speed. Unity advances the animator by the time it is given.
        /// </summary>
        public void Update(float deltaTime) => Step();


        void Enter(State s)
        {
            if (m_Current != null)
            {
                var info = new AnimatorStateInfo();
                foreach (var b in m_Current.behaviours) Engine.Safe(() => { b.OnStateExit(this, info, 0); b.OnStateExit(this, info, 0, default); });
            }
            m_Current = s;
            m_TimeInState = 0f;
            var enter = new AnimatorStateInfo();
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
            var info = new AnimatorStateInfo();
            foreach (var b in m_Current.behaviours) Engine.Safe(() => { b.OnStateUpdate(this, info, 0); b.OnStateUpdate(this, info, 0, default); });
        }
    }
}

namespace UnityEngine.Animations
{
    public struct AnimatorControllerPlayable { }
}
