/*
 * Inspector component for the restart command; it passes one scene destination preset, which the
 * runtime command reads back with GetFirst.
 */
using Ixralin.Commands;
using UnityEngine;

namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Application/CmdRestartApplication")]
    internal class CmdRestartApplication : UserCommand<xCmdRestartApplication>
    {
        [SerializeField] private SceneDestinationPreset destination;

        protected override void FillParams()
        {
            parms.Add(destination);
        }
    }
}
