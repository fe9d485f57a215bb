/*
 * Runs commands as components on its own GameObject. Each run adds a fresh component of the
 * requested type, prepares it with the given parameters, subscribes to its finish event and then
 * calls Exec. When the command finishes, the manager stops listening, destroys the component and
 * tells the caller's ICommandListener if one was given. The typed overloads only pack up to three
 * loose arguments into a CommandParams in order. ExecCommand is the same path with no listener.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Ixralin.Events;
using Ixralin.Inputs;

namespace Ixralin.Commands
{
    public class CommandManager : MonoBehaviour, IForbidder      
    {
        //Singleton pattern
        public static CommandManager Instance;

       
        void Awake()
        {
            // A newer manager replaces the old one: the older instance's whole GameObject is
            // destroyed, along with any command components still on it.
            if (Instance)
                Destroy(Instance.gameObject);

            Instance = this;
        }


        /// <summary>
        /// Unsubscribes with the same key and delegate used in ExecCommandNotify, then removes the
        /// command component before notifying the caller.
        /// </summary>
        private void CommandFinished(CommandAction ca, ICommandListener listener = null)
        {
            EventManager.StopListening(ca.command, ca.listener);

            //Quitamos el componente con los datos del comando
            Destroy(ca.command);

            if(listener != null)
            {
                listener.CommandFinished(ca);
            }
        }


        public void ExecCommandNotify<T>(Command.Context _context, ICommandListener listener, CommandParams _params = null)
                                where T : Command
        {
            CommandAction ca = new CommandAction();
            ca.command = gameObject.AddComponent<T>();
            ca.parms = _params;
            // The closure captures ca and listener, so the finish handler knows which component to
            // remove and whom to notify.
            ca.listener = delegate() { this.CommandFinished(ca, listener); };

            ca.command.Prepare(_params);
            // Subscribes before Exec because a command can finish inside Exec; a finish raised
            // before this line would go unheard.
            EventManager.StartListening(ca.command, ca.listener);
            
            // The id returned by Exec is stored on the action that the listener later receives.
            ca.transactionId = ca.command.Exec(_context);
        }

        public void ExecCommandNotify<C, T1>(Command.Context _context, ICommandListener listener, T1 t1)
                where C: Command
        {
            CommandParams cparams = new CommandParams();
            cparams.Add(t1);
            ExecCommandNotify<C>(_context, listener, cparams);
        }

        public void ExecCommandNotify<C, T1, T2>(Command.Context _context, ICommandListener listener, T1 t1, T2 t2)
                where C: Command
        {
            CommandParams cparams = new CommandParams();
            cparams.Add(t1);
            cparams.Add(t2);
            ExecCommandNotify<C>(_context, listener, cparams);
        }

        public void ExecCommandNotify<C, T1, T2, T3>(Command.Context _context, ICommandListener listener, T1 t1, T2 t2, T3 t3)
                where C: Command
        {
            CommandParams cparams = new CommandParams();
            cparams.Add(t1);
            cparams.Add(t2);
            cparams.Add(t3);
            ExecCommandNotify<C>(_context, listener, cparams);
        }

        public void ExecCommand<T>(Command.Context _context, CommandParams _params = null)
                where T : Command
        {
            ExecCommandNotify<T>(_context, null, _params);
        }

        public void ExecCommand<C, T1>(Command.Context _context, T1 t1)
                where C: Command
        {
            CommandParams cparams = new CommandParams();
            cparams.Add(t1);
            ExecCommand<C>(_context, cparams);
        }

        public void ExecCommand<C, T1, T2>(Command.Context _context, T1 t1, T2 t2)
                where C: Command
        {
            CommandParams cparams = new CommandParams();
            cparams.Add(t1);
            cparams.Add(t2);
            ExecCommand<C>(_context, cparams);
        }

        public void ExecCommand<C, T1, T2, T3>(Command.Context _context, T1 t1, T2 t2, T3 t3)
                where C: Command
        {
            CommandParams cparams = new CommandParams();
            cparams.Add(t1);
            cparams.Add(t2);
            cparams.Add(t3);
            ExecCommand<C>(_context, cparams);
        }
    }
}
