// Stand-in for the Timeline "Default Playables" video clip behaviour: prepares, plays and stops one clip's video as
// plain state, printing one line for each.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    /// <summary>
    /// One video clip on a video track. The track's scheduler prepares it from preloadTime seconds
    /// before the clip starts and stops it outside that range; the director plays it while its time is
    /// inside the clip. There is no picture to decode: preparing, playing and stopping change the state,
    /// each change printing a "[video] NAME: prepared|playing|stopped" line.
    /// </summary>
    public class VideoPlayableBehaviour : PlayableBehaviour
    {
        public double preloadTime;
        internal string videoName;

        public bool prepared { get; private set; }
        public bool playing { get; private set; }

        public void PrepareVideo()
        {
            if (prepared) return;
            prepared = true;
            Debug.Log($"[video] {videoName}: prepared");
        }

        public void StopVideo()
        {
            if (!prepared && !playing) return;
            playing = false;
            prepared = false;
            Debug.Log($"[video] {videoName}: stopped");
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            PrepareVideo();
            playing = true;
            Debug.Log($"[video] {videoName}: playing");
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            playing = false;
        }
    }
}
