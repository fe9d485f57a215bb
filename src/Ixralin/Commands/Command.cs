/*
 * Base class for every command component, plus the nested Context that holds variables. A command
 * is prepared with positional parameters, then started once with Exec. It gets UpdateAction calls
 * each frame only while in the Execution state. FinishOk, FinishCancel and FinishError move it to
 * Finished and raise a CommandResponse through EventManager, keyed by the command itself, which is
 * the key CommandManager listens on. Each Exec draws a transaction id from one shared counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;
using Ixralin.Events;
using Ixralin.Utils;

namespace Ixralin.Commands
{
    public abstract class Command : MonoBehaviour
    {
        /// <summary>
        /// Shared by all command instances and incremented on every Exec call, including rejected
        /// ones.
        /// </summary>
        private static int nextTransactionId;

        [ReadOnly]
        public string m_Comment = "";

        public enum eState
        {
            Created,
            Execution,
            Finished
        }

        /// <summary>
        /// Starts as Created, the enum default, so a fresh component is ready to run.
        /// </summary>
        private eState m_State;

        private int m_TransactionId;        

        ///////////////////////////////////////////////////////////////////////
        // Context
        //
        // A command context is an data structure that contain all information
        // resident in a command.
        // Basically, it is a pair list of name:value that contain the value of
        // the local variables of the command and, if the command isn't executed
        // directly, it has a reference to the context of the caller.
        //
        // Notes:
        //  -Another important element in the context is the reference to the
        // CmdDefinition, since it has its own data (like the comment).
        //

        public class Context
        {
            protected Dictionary<string, object> visible_vars;

            protected Context parent;

            public CmdDefinition cmdDefinition;

            /// <summary>
            /// Copies the pairs into a new dictionary, so keys added to _vars later do not reach
            /// this context.
            /// </summary>
            public Context(Context _parent, VarList _vars)
            {
                visible_vars = new Dictionary<string, object>();

                foreach(var pair in _vars)
                {
                    visible_vars.Add(pair.Key, pair.Value);
                }

                this.parent = _parent;
            }

            public static Context EmptyContext()
            { return new Context(null, new VarList()); }

            /// <summary>
            /// Looks up the name in this context, then in each parent in turn, and returns the
            /// first match; a child {x:1} with parent {x:2, y:3} gives x = 1 and y = 3.
            /// </summary>
            public T GetVar<T>(string _name)
            {
                bool found = false;
                object var = null;

                Context c = this;

                while(c != null && !found)
                {
                    found = c.visible_vars.TryGetValue(_name, out var);
                    c = c.parent;
                }

                return (T)var;
            }
        }

        protected Context m_Context;


        #region Abstract methods
        public abstract void Prepare(CommandParams cparams);
        public abstract void ExecAction();
        public abstract void UpdateAction();
        #endregion        


        #region Events access
        /// <summary>
        /// Returns a new event whose only listener finishes this command Ok, for callers that
        /// expect a UnityEvent.
        /// </summary>
        public UnityEvent FinishOkEvent()
        {
            UnityEvent ret = new UnityEvent();
            ret.AddListener(() => FinishOk());

            return ret;
        }
        #endregion


        /// <summary>
        /// With no variables it returns the current context itself; otherwise it wraps them in a
        /// child context whose parent is the current one.
        /// </summary>
        public Context GetContext(VarList _vars)
        {
            if(_vars == null || _vars.Count == 0)
            {
                return m_Context;
            }

            return new Context(m_Context, _vars);
        }

        public int Exec(Context _context)
        {
            // Taken before the state check, so even a rejected second run gets its own id.
            m_TransactionId = nextTransactionId++;

            m_Context = _context;

            if(m_Context != null && m_Context.cmdDefinition != null)
            {
                // Copies the comment from the definition so the read-only field shows which
                // definition started this command.
                m_Comment = _context.cmdDefinition.comment;
            }

            // A command runs only once; a second Exec logs an error and finishes with Error
            // instead of running again.
            if(m_State != eState.Created)
            {
                Debug.LogError("Trying to exec an executed command!");
                FinishError();
                return m_TransactionId;
            }

            // Set before ExecAction because ExecAction may finish synchronously, which moves the
            // state on to Finished.
            m_State = eState.Execution;

            ExecAction();

            return m_TransactionId;
        }

        public void FinishOk(CommandResult _result = null)
        { Finish(eResponse.Ok, _result); }

        public void FinishCancel(CommandResult _result = null)
        { Finish(eResponse.Cancel, _result); }

        public void FinishError(CommandResult _result = null)
        {
            Debug.LogError("Error on command (transactionId = " +  m_TransactionId + ")");
            Finish(eResponse.Error, _result);
        }

        /// <summary>
        /// The event is keyed by this command; CommandManager's listener on that key removes the
        /// component.
        /// </summary>
        private void Finish(eResponse _response, CommandResult _result)
        {
            m_State = eState.Finished;
            EventManager.TriggerEvent<CommandResponse>(this,
                    new CommandResponse(_response, _result));
        }


        private void OnDestroy()
        {
        }

        public void Update()
        {
            // Keeps UpdateAction from running before Exec or after the command has finished.
            if(m_State != eState.Execution)
            {
                return;
            }

            UpdateAction();
        }


        /// <summary>
        /// Wraps loose arguments into a CommandParams in argument order and forwards it to the
        /// abstract Prepare.
        /// </summary>
        public void Prepare<T1>(T1 t1)
        {
            CommandParams cparams = new CommandParams();
            cparams.Add(t1);
            Prepare(cparams);
        }

        public void Prepare<T1, T2>(T1 t1, T2 t2)
        {
            CommandParams cparams = new CommandParams();
            cparams.Add(t1);
            cparams.Add(t2);
            Prepare(cparams);
        }

        public void Prepare<T1, T2, T3>(T1 t1, T2 t2, T3 t3)
        {
            CommandParams cparams = new CommandParams();
            cparams.Add(t1);
            cparams.Add(t2);
            cparams.Add(t3);
            Prepare(cparams);
        }
    }  

} //Ending of namespace
