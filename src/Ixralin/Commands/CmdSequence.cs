/*
 * Runs command definitions one after another from UpdateAction. For each one marked wait, it holds
 * the queue until that definition reports back. CmdSequence gathers the other enabled command
 * components on its own object, then passes the list, itself as a key and the allow-multiple flag.
 * A static set keyed by that component stops a second run of the same sequence while one is still
 * active, unless multiple runs are allowed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Ixralin.Commands
{
    public		class xCmdSequence : Command, ICommandListener
    {
		enum	State { Enqueue, Waiting }

		/// <summary>
		/// Shared by every sequence. Entries are removed only in EndSequence.
		/// </summary>
		static HashSet<CmdDefinition>		ActiveSequences = new HashSet<CmdDefinition>();
		
		[SerializeField]
		private Queue<CmdDefinition>    commands_;
		[SerializeField]
		private	CmdDefinition			cmd_;
		[SerializeField]
		private	bool					allow_multiple_;
		[SerializeField]
		private	State					state;
		[SerializeField]
		private	Ixralin.Utils.VarList	m_VarList;  //this var list works as parameters for every TaskContext created for every cmd
		private	Context						m_NextContext;

		public	override	void	Prepare( CommandParams cparams )
		{
			List<CmdDefinition>			cmds	= cparams.GetFirst<List<CmdDefinition>>();
			commands_			= new Queue<CmdDefinition>();
			foreach(CmdDefinition cmd in cmds)
				commands_.Enqueue(cmd);

			cmd_				= cparams.GetNext<CmdDefinition>();
			allow_multiple_		= cparams.GetNext<bool>();
		}

		public	override	void	ExecAction()
		{
			state      = State.Enqueue;
			// One context is made per run and shared by every command in that run.
			m_NextContext	= GetContext(m_VarList);
			
			if ( !allow_multiple_ )
			{
				// A repeat run of an active sequence finishes at once without running anything.
				if ( ActiveSequences.Contains(cmd_) )
				{
					FinishOk();
					return;
				}
				else
				{
					ActiveSequences.Add(cmd_);
				}
			}
		}

		public	override	void	UpdateAction()
		{
			// An empty queue ends the sequence on the next update, which also removes its active
			// entry.
			if ( commands_.Count == 0 )
			{
				EndSequence();
				return;
			}

			// The loop lets several no-wait commands start in one frame. It stops once a waiting
			// command is started or the queue empties.
			while( state == State.Enqueue && commands_.Count > 0 )
			{
				CmdDefinition c = commands_.Peek();

				// Destroyed or disabled entries are dropped. Only destroyed ones are logged.
				if ( c == null || ! c.isActiveAndEnabled)
				{
					if (c == null)
						Debug.LogError("Trying execute deleted command!");
					commands_.Dequeue();
				}
				else if ( c.wait )
				{
					// State is set before Exec, so a command that reports finished inside Exec
					// resets it to Enqueue and the loop carries on. The running command stays at
					// the head of the queue until CommandFinished removes it.
					state	= State.Waiting;
					commands_.Peek().Exec(m_NextContext, this);
				}
				else
				{
					commands_.Peek().Exec(m_NextContext);
					commands_.Dequeue();
					if ( commands_.Count == 0 )
						EndSequence();
				}
			}
		}

		void	EndSequence() 
		{
			ActiveSequences.Remove(cmd_);
			FinishOk();
		}
		
		/// <summary>
		/// Removes the finished head and lets the loop continue. If that was the last command, the
		/// empty check ends the sequence on the next update.
		/// </summary>
		public	void	CommandFinished( CommandAction ca )
        {
			commands_.Dequeue();
			state = State.Enqueue;
        }

    }


    [AddComponentMenu("Ixralin/Commands/Sequencement/CmdSequence")]
    class CmdSequence : UserCommand<xCmdSequence>
    {
        public		List<CmdDefinition>     commands    = new List<CmdDefinition>();

		public		bool					AllowMultiple;

		protected	override	void    FillParams()
		{
            parms.Add(commands);
			// This component is the key used in ActiveSequences.
			parms.Add(this);
			parms.Add(AllowMultiple);
        }

		protected	override	void	FillParams_Pre()
		{
            commands = new List<CmdDefinition>();
            MonoBehaviour[]  cmds = gameObject.GetComponents<MonoBehaviour>();
            foreach( MonoBehaviour cmd in cmds)
            {
                // Only enabled components are collected, in the order GetComponents returns them,
                // and that order is the run order.
                if ( cmd != this && cmd.enabled)
                {
                    CmdDefinition   action = cmd as CmdDefinition;
                    if (action)
                        commands.Add(action);
                }
            }
        }

    }

}
