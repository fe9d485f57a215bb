using UnityEngine;

namespace Ixralin.Commands
{
    /// <summary>
    /// Tells where a command parameter's value is taken from: a literal value or a variable scope.
    /// </summary>
    public enum CmdParamType
    {
        Value,
        // Esta es una variable que se buscará en el contexto y verá si el tipo coincide con el de la propia variable.
        // Si es así y cumple con la condición se hará caso. Si no, siguiente accion.
        GlobalVar,
        ContextVar,
        LocalVar,
        // Lo utilizo cuando no hay nigún parámetro y similar.
        None,
    }
}
