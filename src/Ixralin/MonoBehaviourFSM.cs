/*
 * A finite state machine whose states run their work as coroutines on a host MonoBehaviour. States
 * are registered by runtime type; switching Leaves the old state, stopping its coroutines, and
 * Enters the new one, which runs _Enter and then starts as many _Update coroutines as its
 * CoroutineMode asks. Save asks the current state to write its data and name the state type to
 * restore, and Load makes that state current again and enters it only when its own Load succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Ixralin
{
    //Generic state
    public abstract class MonoBehaviourState<TMonoBehaviour, TController> where TMonoBehaviour : MonoBehaviour, TController
    {
        /// <summary>
        /// The numeric value is the count of _Update coroutines started, up to Quadruple, which is
        /// also the size of the handle array.
        /// </summary>
        public enum CoroutineMode
        {
            None,
            Single,
            Double,
            Triple,
            Quadruple,
            SizePlusOne
        }
        const int MaxCoroutines = (int)CoroutineMode.Quadruple;
        TMonoBehaviour monobehaviour_ = null;
        Coroutine[] m_UpdateCoroutines = new Coroutine[MaxCoroutines];

        /// <summary>
        /// The host object itself, exposed through its TController type.
        /// </summary>
        protected TController Controller { get; private set; }

        protected virtual CoroutineMode GetCoroutineMode() { return CoroutineMode.Single; }

        /// <summary>
        /// Must run before Enter, since the coroutines start on the stored host;
        /// MonoBehaviourFSM.Add calls it.
        /// </summary>
        public void SetMonoBehaviour(TMonoBehaviour monoBehaviour)
        {
            Controller = monoBehaviour;
            monobehaviour_ = monoBehaviour;
        }

        /// <summary>
        /// _Enter runs before any coroutine starts, so the coroutines see what it set up.
        /// </summary>
        public void Enter(TMonoBehaviour monoBehaviour)
        {
            _Enter();
            StartCoroutines();
        }

        protected virtual void _Enter() { }

        /// <summary>
        /// With Double: 2 &gt; 0 starts _Update, 2 &gt; 1 starts _Update2, then 2 &gt; 2 fails and
        /// so do the later checks.
        /// </summary>
        protected void StartCoroutines()
        {
            var numCoroutines = GetCoroutineMode();
            int i = 0;
            if (numCoroutines > (CoroutineMode)i) m_UpdateCoroutines[i++] = monobehaviour_.StartCoroutine(_Update());
            if (numCoroutines > (CoroutineMode)i) m_UpdateCoroutines[i++] = monobehaviour_.StartCoroutine(_Update2());
            if (numCoroutines > (CoroutineMode)i) m_UpdateCoroutines[i++] = monobehaviour_.StartCoroutine(_Update3());
            if (numCoroutines > (CoroutineMode)i) m_UpdateCoroutines[i++] = monobehaviour_.StartCoroutine(_Update4());
        }

        /// <summary>
        /// Stops the handles counted by the current mode and clears them, so a second Leave stops
        /// nothing; _Leave runs after the coroutines are gone.
        /// </summary>
        public void Leave()
        {
            for (int i = 0; i < (int)GetCoroutineMode(); i++)
                if (m_UpdateCoroutines[i] != null)
                {
                    monobehaviour_.StopCoroutine(m_UpdateCoroutines[i]);
                    m_UpdateCoroutines[i] = null;
                }
            _Leave();
        }

        protected virtual void _Leave() { }

        //Coroutines
        protected virtual IEnumerator _Update() { yield return null; }
        /// <summary>
        /// The defaults wait one frame and end.
        /// </summary>
        protected virtual IEnumerator _Update2() { yield return null; }
        protected virtual IEnumerator _Update3() { yield return null; }
        protected virtual IEnumerator _Update4() { yield return null; }

        //Saveable
        //the type = typeof(this) is required for deserialization
        //when overriding, the parent must be called
        //In case you want to disable saving, it must returns false.
        //next_save_state should be set to this type unless you need another save state (fancy states found).
        public virtual bool Save(ref DataContainer p, ref Type next_save_state) { return false; }

        //Must exist a Restore for deserializing
        public virtual bool Load(DataContainer p) { return false; }
    }

    //FSM
    public class MonoBehaviourFSM<TMonoBehaviour, TController, TState> 
        where TMonoBehaviour : MonoBehaviour, TController 
        where TState : MonoBehaviourState<TMonoBehaviour, TController>
    {
        TMonoBehaviour monobehaviour_;

        /// <summary>
        /// One state per concrete type; adding a second of the same type throws from
        /// Dictionary.Add.
        /// </summary>
        Dictionary<Type /* State type */, TState> states_;

        /// <summary>
        /// Null until a SetState or Load succeeds.
        /// </summary>
        TState current_state_;
        TController Controller { get { return monobehaviour_; } }

        public TState GetCurrent() { return current_state_; }

        //Save/Load
        DataContainer save_data_ = new DataContainer();

        public MonoBehaviourFSM(TMonoBehaviour monoBehaviour)
        {
            monobehaviour_ = monoBehaviour;
            states_ = new Dictionary<Type, TState>();
        }

        public void Add(TState state)
        {
            states_.Add(state.GetType(), state);
            state.SetMonoBehaviour(monobehaviour_);
        }

        /// <summary>
        /// Selecting the current state again does not Leave or Enter it; an unregistered type logs
        /// an error and changes nothing.
        /// </summary>
        public void SetState<StateType>() where StateType : TState
        {
            StateType state = SetStateInternal<StateType>(out bool changed) as StateType;
            if (state == null)
            {
                Debug.LogError("SetState of type " + typeof(StateType).FullName + " not found!");
            }
            else
            {
                if(changed)
                    state.Enter(monobehaviour_);
            }
        }

        protected TState SetStateInternal<StateType>(out bool changed)
        {
            return SetStateInternal(typeof(StateType), out changed);
        }

        /// <summary>
        /// The old state leaves before the new one is stored; the found state is returned even when
        /// unchanged, and null when the type is missing.
        /// </summary>
        protected TState SetStateInternal(Type state_type, out bool changed)
        {
            changed = false;

            TState newState;
            if (states_.TryGetValue(state_type, out newState))
            {
                if (!ReferenceEquals(newState, current_state_))
                {
                    current_state_?.Leave();
                    current_state_ = newState;
                    changed = true;
                }
                return newState;
            }

            return default(TState);
        }

        /// <summary>
        /// Needs a current state. Each pass calls Save on the current state object with the type
        /// from the previous pass; if state A names B, the next pass runs with B and ends when B is
        /// left unchanged, storing B's name. A false from Save stops the loop.
        /// </summary>
        public DataContainer.SerializedData Save()
        {
            var current_state_type = current_state_.GetType();
            System.Type last_save_state_type = null;

            bool found_fancy_state = false;
            bool saving_ok = true;
            // The shared container is emptied so data from an earlier Save or Load does not carry
            // over.
            save_data_.Clear();
            while (saving_ok && !found_fancy_state)
            {
                last_save_state_type = current_state_type;
                saving_ok = current_state_.Save(ref save_data_, ref current_state_type);
                if (saving_ok)
                    found_fancy_state = last_save_state_type == current_state_type;
            }

            // The flag is stored even on failure so Load can tell whether a state name follows.
            save_data_.StoreBool("FSM:Load", saving_ok);
            if (saving_ok)
            {
                save_data_.StoreString("FSM:State", last_save_state_type.AssemblyQualifiedName);
            }

            return save_data_.Serialize();
        }

        /// <summary>
        /// If the stored type is not registered, nothing changes and the stored flag is returned.
        /// </summary>
        public bool Load(DataContainer.SerializedData data)
        {
            save_data_.Clear();
            save_data_.Deserialize(data);
            bool load_ok = save_data_.RestoreBool("FSM:Load");
            if (load_ok)
            {
                var current_state_type = Type.GetType(save_data_.RestoreString("FSM:State"));
                TState state;
                if (states_.TryGetValue(current_state_type, out state))
                {
                    SetStateInternal(current_state_type, out bool changed);
                    // The state is already current when it loads, but it is entered only if
                    // loading succeeded. One that was current before leaves first, so its
                    // coroutines are not started a second time.
                    load_ok = state.Load(save_data_);
                    if (load_ok)
                    {
                        if (!changed)
                            state.Leave();
                        state.Enter(monobehaviour_);
                    }
                }
            }

            return load_ok;
        }
    }
}
