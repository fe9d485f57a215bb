/*
 * Names seven variable kinds plus Unknown as the last value.
 */
namespace Ixralin.Utils
{
    public enum VarTypes
    {
        Int,
        Float,
        Bool,
        String,
        GameObject,
        Command,
        StateEventMachine,
        Unknown,
    }
}
