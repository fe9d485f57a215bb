/*
 * Plain data for the command terminal: log entry kinds and records, command descriptions with a
 * procedure, argument count limits, help and hint, and three open states.
 */
using UnityEngine;
using System;

namespace CommandTerminal
{
    public enum TerminalLogType { Error, Assert, Warning, Message, Exception, Input, ShellMessage }

    public struct LogItem
    {
        public TerminalLogType type;
        public string message;
        public string stack_trace;
    }

    public struct CommandInfo
    {
        public Action<CommandArg[]> proc;
        public int max_arg_count;
        public int min_arg_count;
        public string help;
        public string hint;
    }

    public enum TerminalState { Close, OpenSmall, OpenFull }
}
