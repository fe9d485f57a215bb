// Stand-in for the Command Terminal asset's CommandArg: one argument of a typed terminal line.
using System;
using System.Globalization;

namespace CommandTerminal
{
    /// <summary>
    /// One argument as typed. A conversion that fails logs an error line through the terminal,
    /// sets Terminal.IssuedError and gives the type's default value.
    /// </summary>
    public struct CommandArg
    {
        public CommandArg(string value)
        {
            String = value;
        }

        public string String { get; }

        public int Int
        {
            get
            {
                int value;
                if (int.TryParse(String, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    return value;
                TypeError("int");
                return 0;
            }
        }

        public float Float
        {
            get
            {
                float value;
                if (float.TryParse(String, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return value;
                TypeError("float");
                return 0f;
            }
        }

        public override string ToString()
        {
            return String;
        }

        void TypeError(string expected_type)
        {
            Terminal.Shell.IssueErrorMessage("Incorrect type for {0}, expected <{1}>", String, expected_type);
        }
    }
}
