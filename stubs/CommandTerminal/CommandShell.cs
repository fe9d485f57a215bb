// Stand-in for the Command Terminal asset's CommandShell: registers the [RegisterCommand] methods and runs typed lines.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace CommandTerminal
{
    /// <summary>
    /// Holds every command found by reflection, keyed by name without case, and runs a typed line:
    /// the first word names the command, the rest are its arguments.
    /// </summary>
    public class CommandShell
    {
        const string COMMAND_PREFIX = "Command";

        readonly Dictionary<string, CommandInfo> commands_ = new Dictionary<string, CommandInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// True once an error line was issued since the last command started: a refused line,
        /// a failed argument conversion or a command that threw.
        /// </summary>
        public bool IssuedError { get; private set; }

        /// <summary>
        /// Adds every static method marked [RegisterCommand] in the loaded assemblies that can see
        /// the attribute. The name is the attribute's Name, or the method's name without "Command".
        /// </summary>
        public void RegisterCommands()
        {
            Assembly attribute_assembly = typeof(RegisterCommandAttribute).Assembly;
            string attribute_assembly_name = attribute_assembly.GetName().Name;

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != attribute_assembly && !References(assembly, attribute_assembly_name))
                    continue;

                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RegisterCommandAttribute attribute = method.GetCustomAttribute<RegisterCommandAttribute>();
                        if (attribute == null)
                            continue;

                        string name = attribute.Name;
                        if (string.IsNullOrEmpty(name))
                        {
                            name = method.Name;
                            if (name.StartsWith(COMMAND_PREFIX, StringComparison.Ordinal) && name.Length > COMMAND_PREFIX.Length)
                                name = name.Substring(COMMAND_PREFIX.Length);
                        }

                        AddCommand(name, new CommandInfo()
                        {
                            proc = (Action<CommandArg[]>)Delegate.CreateDelegate(typeof(Action<CommandArg[]>), method),
                            min_arg_count = attribute.MinArgCount,
                            max_arg_count = attribute.MaxArgCount,
                            help = attribute.Help
                        });
                    }
                }
            }
        }

        public void AddCommand(string name, CommandInfo info)
        {
            commands_[name] = info;
        }

        /// <summary>
        /// Runs one typed line. Whitespace separates words and double quotes keep a word with spaces
        /// together. An empty line does nothing.
        /// </summary>
        public void RunCommand(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0)
                return;

            string name = words[0];
            CommandArg[] args = new CommandArg[words.Count - 1];
            for (int i = 1; i < words.Count; i++)
                args[i - 1] = new CommandArg(words[i]);

            CommandInfo command;
            if (!commands_.TryGetValue(name, out command))
            {
                IssueErrorMessage("Command {0} could not be found", name.ToUpperInvariant());
                return;
            }

            if (args.Length < command.min_arg_count || (command.max_arg_count >= 0 && args.Length > command.max_arg_count))
            {
                IssueErrorMessage("Command {0} expects {1} argument(s), got {2}. Help: {3}",
                    name.ToUpperInvariant(), ExpectedCount(command), args.Length, command.help);
                return;
            }

            IssuedError = false;
            try
            {
                command.proc(args);
            }
            catch (Exception e)
            {
                IssueErrorMessage("Command {0} failed: {1}: {2}", name.ToUpperInvariant(), e.GetType().Name, e.Message);
            }
        }

        public void IssueErrorMessage(string format, params object[] args)
        {
            IssuedError = true;
            Terminal.Log(TerminalLogType.Error, format, args);
        }

        static string ExpectedCount(CommandInfo command)
        {
            if (command.max_arg_count < 0)
                return "at least " + command.min_arg_count;
            if (command.max_arg_count == command.min_arg_count)
                return "exactly " + command.min_arg_count;
            return "between " + command.min_arg_count + " and " + command.max_arg_count;
        }

        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            if (line == null)
                return words;

            StringBuilder word = new StringBuilder();
            bool in_word = false;   // also true for an opened "" so that an empty quoted word counts
            bool in_quotes = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    in_quotes = !in_quotes;
                    in_word = true;
                }
                else if (char.IsWhiteSpace(c) && !in_quotes)
                {
                    if (in_word)
                    {
                        words.Add(word.ToString());
                        word.Clear();
                        in_word = false;
                    }
                }
                else
                {
                    word.Append(c);
                    in_word = true;
                }
            }
            if (in_word)
                words.Add(word.ToString());
            return words;
        }

        static bool References(Assembly assembly, string assembly_name)
        {
            foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
            {
                if (reference.Name == assembly_name)
                    return true;
            }
            return false;
        }
    }
}
