// Stand-in for the Command Terminal asset's RegisterCommandAttribute: marks a static method as a terminal command.
using System;

namespace CommandTerminal
{
    /// <summary>
    /// Marks a static <c>void CommandX(CommandArg[] args)</c> method as the terminal command "X".
    /// MaxArgCount -1 means no upper limit. Name, when set, replaces the name taken from the method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class RegisterCommandAttribute : Attribute
    {
        public string Name { get; set; }
        public string Help { get; set; }
        public int MinArgCount { get; set; } = 0;
        public int MaxArgCount { get; set; } = -1;
    }
}
