// Stand-in for the Command Terminal asset's Terminal: the in-game console; its lines go to standard output.
using System;
using UnityEngine;

namespace CommandTerminal
{
    /// <summary>
    /// The terminal component of the first scene. The shell is shared and built on first use, so
    /// typed lines reach the commands whether or not the component is awake.
    /// </summary>
    public class Terminal : MonoBehaviour
    {
        static CommandShell shell_;

        public static CommandShell Shell
        {
            get
            {
                if (shell_ == null)
                {
                    shell_ = new CommandShell();
                    shell_.RegisterCommands();
                }
                return shell_;
            }
        }

        public static bool IssuedError { get { return Shell.IssuedError; } }

        public static void Log(string format, params object[] args)
        {
            Log(TerminalLogType.ShellMessage, format, args);
        }

        /// <summary>
        /// Prints one line; errors and exceptions start with "Error: ".
        /// </summary>
        public static void Log(TerminalLogType type, string format, params object[] args)
        {
            string message = (args == null || args.Length == 0) ? format : string.Format(format, args);
            if (type == TerminalLogType.Error || type == TerminalLogType.Exception)
                message = "Error: " + message;
            Console.WriteLine(message);
        }

        void Awake()
        {
            // Registers the commands when the scene starts rather than at the first typed line.
            _ = Shell;
        }
    }
}
