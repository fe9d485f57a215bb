/*
 * Bundles a command, its parameters, a UnityAction listener and an integer transaction id.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Ixralin.Commands { 
    public struct CommandAction
    {
        public Command command;
        public CommandParams parms;
        public UnityAction listener;
        public int transactionId;
    }
}
