/*
 * Receives the finished command's CommandAction, with its command, parameters and transaction id.
 */
using UnityEngine.Events;

namespace Ixralin.Commands
{
    public interface ICommandListener
    {
        void CommandFinished(CommandAction ca);
    }
}
