/*
 * Binds an editor component to the Command type it runs. Exec stores the context, builds a fresh
 * parameter list through the fill hooks, and hands the type, context, listener and parameters to
 * CommandManager through the wrapper. Right after starting the command, Exec runs the follow-up
 * definitions and clears the one-shot list. UserCommand<T> fixes the command type through
 * CmdWrapper<T> and routes filling to FillParams. ExecSafe lets callers treat a missing or
 * destroyed definition as already finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ixralin.Commands
{
    public class CmdWrapper
    {
        /// <summary>
        /// The base version does nothing. CmdWrapper&lt;T&gt; overrides it to start a command of
        /// type T.
        /// </summary>
        public virtual void Exec(Command.Context _context, ICommandListener listener, CommandParams parms)
        {
		}
    }

    public class CmdWrapper<T> : CmdWrapper where T: Command
    {
        public override void Exec(Command.Context _context, ICommandListener listener, CommandParams parms)
        {
            CommandManager.Instance.ExecCommandNotify<T>(_context, listener, parms);
        }
    }

    public class CmdDefinition : MonoBehaviour, IInvokable
    {
        public  CmdWrapper      cmdWrapper;
        public	CommandParams   parms;
        protected   Command.Context  m_Context;

        // for readability
        [HideInInspector]
		public	string	comment;

        /// <summary>
        /// Sequence and parallel commands read this to decide whether to wait for this definition
        /// before going on.
        /// </summary>
        public  bool    wait    = true;

        /// <summary>
        /// Follow-ups run after each Exec. The once list is emptied after one run; the always list
        /// is kept.
        /// </summary>
        private List<CmdDefinition> on_exec_do_once_    = new List<CmdDefinition>();
        private List<CmdDefinition> on_exec_do_always_  = new List<CmdDefinition>();

        public CmdDefinition(CmdWrapper _cmdWrapper, CommandParams _parms, bool _wait)
        {
            cmdWrapper	= _cmdWrapper;
			parms		= _parms;
            wait        = _wait;
        }

        protected	virtual	void  FillParams_Pre() { }

        protected virtual void  _FillParams()
        { Debug.LogException(new Exception("Fill Params no implementada")); }

        protected	virtual	void  FillParams_Post() { }

		public	void	Invoke()
		{
			this.Exec(null);
		}

		public	void	Invoke( CmdSemaphore semaphore )
		{
			semaphore.TryExec(this);
		}

		public	void	Exec( Command.Context _context, Action on_finish )
		{
			this.Exec(_context, new CommandListener(on_finish));
		}

		public	void	Exec( Command.Context _context, ICommandListener _listener = null )
        {
            // An inactive object runs nothing, but the listener is still told it finished, so a
            // waiting sequence or parallel is not left pending.
            if ( ! gameObject.activeInHierarchy )
            {
                if ( _listener != null )
                    _listener.CommandFinished(new CommandAction());
                return;
            }

			// The context must be stored before the fill hooks run, because AddParam and GetValue
			// resolve values against m_Context.
			m_Context	= _context;
			FillParams_Pre();

            // The list is replaced on each call, so values from an earlier run are not carried
            // over. Anything FillParams_Pre adds to parms is discarded here.
            parms       = new CommandParams();

            _FillParams();

            FillParams_Post();

			// Lets the running command see which definition started it.
			if ( m_Context != null )
				m_Context.cmdDefinition = this;


            cmdWrapper.Exec(_context, _listener, parms);

            // Follow-ups run as soon as the command is started, not when it finishes, and they get
            // no context or listener.
            foreach(CmdDefinition def in on_exec_do_once_)
                def.ExecSafe();
            
            foreach(CmdDefinition def in on_exec_do_always_)
                def.ExecSafe();

            on_exec_do_once_.Clear();
		}

        public void OnExecDoOnce(CmdDefinition cmd)
        {
            on_exec_do_once_.Add(cmd);
        }

        public void OnExecDoAlways(CmdDefinition cmd)
        {
            on_exec_do_always_.Add(cmd);
        }


        private void Update()
        {}

		/// <summary>
		/// Adapts an Action to ICommandListener. A null action is allowed and simply does nothing
		/// on finish.
		/// </summary>
		private class CommandListener : ICommandListener
		{
			private Action	action_;

			public CommandListener(Action action)
			{
				action_	= action;
			}

			void ICommandListener.CommandFinished(CommandAction ca)
			{
				if ( action_ != null )
					action_();
			}
		}
    }


    public abstract class UserCommand<T> : CmdDefinition where T: Command
    {
        protected	abstract	void	FillParams(); 

		public UserCommand( bool wait )
			: base(new CmdWrapper<T>(), new CommandParams(), wait)
        {
        }

        public UserCommand()
            : base(new CmdWrapper<T>(), new CommandParams(), true)
        {
        }

		protected	override	void  _FillParams()
		{
			FillParams();
		}
		
		/// <summary>
		/// Resolves the parameter against the current context at fill time and appends the
		/// resulting value.
		/// </summary>
		protected	void	AddParam<TP>(CmdParam<TP> _param)
		{
			parms.Add(_param.Get(m_Context));
		}

		public	TP		GetValue<TP>(CmdParam<TP> _param)
		{
			return _param.Get(m_Context);
		}
    }

	public static class CmdDefinitionExtension
	{
		/// <summary>
		/// Unity's boolean test treats a destroyed component as false, so a deleted definition
		/// still calls on_finish and the caller is not left waiting.
		/// </summary>
		public static void	ExecSafe(this CmdDefinition cmd, Command.Context _context, System.Action on_finish)
		{
			if ( cmd )
				cmd.Exec(_context, on_finish);
			else
			{
				if ( on_finish != null )
					on_finish();
            }
        }

		public static void	ExecSafe(this CmdDefinition cmd)
		{
			ExecSafe(cmd, null, null);
		}
	}
}
