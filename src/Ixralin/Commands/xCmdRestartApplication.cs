/*
 * Runtime restart command: Prepare stores the destination preset, and ExecAction resets the
 * application, then moves to that scene in the reset's completion callback.
 */
using UnityEngine;

namespace Ixralin.Commands
{
    internal class xCmdRestartApplication : Command
    {
        private SceneDestinationPreset destination;

        public override void ExecAction()
        {
            InitApplication.Reset(() =>
            {
                Gamekit2D.SceneController.TransitionToScene(destination);
            });
        }

        public override void Prepare(CommandParams _params)
        {
            destination = _params.GetFirst<SceneDestinationPreset>();
        }

        public override void UpdateAction()
        {
        }
    }
}
