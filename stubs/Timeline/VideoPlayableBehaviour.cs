// Stand-in for the Timeline "Default Playables" video clip behaviour: prepares and stops one clip's video as plain state.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    /// <summary>
    /// One video clip on a video track. The track's scheduler prepares it from preloadTime seconds
    /// before the clip starts and stops it outside that range; there is no picture to decode, so
    /// preparing and stopping only change the state.
    /// </summary>
    public class VideoPlayableBehaviour : PlayableBehaviour
    {
        public double preloadTime;

        public bool prepared { get; private set; }
        public bool playing { get; private set; }

        public void PrepareVideo()
        {
            prepared = true;
        }

        public void StopVideo()
        {
            playing = false;
            prepared = false;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            prepared = true;
            playing = true;
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            playing = false;
        }
    }
}
