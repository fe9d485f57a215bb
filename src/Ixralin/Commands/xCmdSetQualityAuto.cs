/*
 * Runtime command that measures the frame rate over about two unscaled seconds and, if it is below
 * 30 fps, drops the screen to 1280x720; it finishes after that one measurement either way.
 */
using UnityEngine;

namespace Ixralin.Commands
{
    internal class xCmdSetQualityAuto : Command
    {
        private float elapsed_seconds;
        private int elapsed_frames;
        private const float TimeToWait = 2.0f; // seconds
        private const float TargetFps = 30.0f; // target fps
        private const int MinimumResolutionWidth = 1280;
        private const int MinimumResolutionHeight = 720;

        public override void ExecAction()
        {
            // ExecAction only restarts the counters; UpdateAction does the measuring.
            elapsed_seconds = 0.0f;
            elapsed_frames = 0;
        }

        public override void Prepare(CommandParams _params)
        {
        }

        public override void UpdateAction()
        {
            elapsed_frames++;
            // Unscaled time keeps the measurement independent of the game's time scale, so pausing
            // or slow motion does not skew it.
            elapsed_seconds += Time.unscaledDeltaTime;

            if (elapsed_seconds >= TimeToWait)
            {
                // Example: 50 frames in 2.0 seconds gives 25 fps, below the target, so the
                // resolution is lowered; 70 frames gives 35 fps and nothing changes.
                float final_fps = elapsed_frames / elapsed_seconds;
                Resolution resolution = Screen.currentResolution;
                if (final_fps < TargetFps)
                {
                    Screen.SetResolution(MinimumResolutionWidth, MinimumResolutionHeight, Screen.fullScreen);
                    Debug.LogFormat("Adjusting resolution: {0}fps->{1}x{2}", final_fps, resolution.width, resolution.height);

                    elapsed_frames = 0;
                    elapsed_seconds = 0.0f;
                }
                FinishOk();
            }
        }
    }
}
