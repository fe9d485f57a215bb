/*
 * Limits how many commands started through TryExec run at once and drops calls over the limit
 * without running them.
 */
using UnityEngine;
using UnityEngine.Events;
using Ixralin.Events;
using Ixralin.Utils;

namespace Ixralin.Commands
{
///////////////////////////////////////////////////////////////////
// CmdSemaphore

public class CmdSemaphore : MonoBehaviour
{
    public int max_running_ = 1;

    private int current_running_;

    public void TryExec(CmdDefinition cmd)
    {
        // With max_running_ at 1, a second call made while the first is still running returns
        // here, and its command never runs.
        if(current_running_ >= max_running_)
        { return; }

        current_running_++;

        // The counter drops only in the completion callback, so a slot stays taken until the
        // command finishes.
        cmd.ExecSafe(null, delegate()
        {
            current_running_--;
        });
    }
}

} //namespace
