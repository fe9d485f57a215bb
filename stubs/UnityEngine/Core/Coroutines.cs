// Stand-in for Unity's coroutines and yield instructions: null, WaitForSeconds (scaled), WaitForSecondsRealtime,
// WaitForFixedUpdate, WaitForEndOfFrame, WaitUntil, WaitWhile, nested IEnumerator and Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_ResumeAt;
        internal bool m_Done, m_YieldedAfterUpdate;
        internal int m_YieldFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    internal static class Coroutines
    {
        internal enum Phase { FixedUpdate, Update, EndOfFrame }
        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        /// <summary>Set by the frame once Update has begun: what yields from then on waits for the next frame.</summary>
        internal static bool s_UpdateStarted;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            // A null routine gives back null here. Unity throws a NullReferenceException for it.
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co) { if (co != null) co.m_Done = true; }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in s_Running) if (ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
        }
        internal static void Clear() => s_Running.Clear();

        /// <summary>Runs the routine until its next yield; a nested IEnumerator runs at once, as in Unity.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_YieldFrame = Time.frameCount;
                co.m_YieldedAfterUpdate = s_UpdateStarted;
                if (y is WaitForSeconds w) co.m_ResumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            if (phase == Phase.Update && co.m_YieldFrame == Time.frameCount && co.m_YieldedAfterUpdate && !(co.m_Wait is WaitForFixedUpdate)) return false;
            switch (co.m_Wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.FixedUpdate;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Phase.Update && Time.time >= co.m_ResumeAt;
                case CustomYieldInstruction c: return phase == Phase.Update && !c.keepWaiting;
                case Coroutine other: return phase == Phase.Update && other.m_Done;
                default: return phase == Phase.Update;
            }
        }

        internal static void Resume(Phase phase)
        {
            foreach (var co in s_Running.ToList())
            {
                if (co.m_Done || (object)co.m_Owner == null || co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                if (Ready(co, phase)) Advance(co);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }
    }
}
