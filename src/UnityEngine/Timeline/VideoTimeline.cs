/*
 * A timeline track whose mixer schedules video clips. CreateTrackMixer builds a scheduler playable
 * with one input per clip and hands it the director and the track's clips. On each evaluated
 * frame, the scheduler pairs the i-th clip with input i and compares the director time with that
 * clip's window. It then tells the clip's VideoPlayableBehaviour to prepare or stop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace UnityEngine.Timeline

{

    public sealed class VideoSchedulerPlayableBehaviour : PlayableBehaviour
    {
        IEnumerable<TimelineClip> m_Clips;
        PlayableDirector           m_Director;

        internal PlayableDirector       director    { get { return m_Director; } set { m_Director = value; } }
        internal IEnumerable<TimelineClip>  clips       { get { return m_Clips; }    set { m_Clips = value; } }

        // this function is called every frame the timeline is evaluated
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            // Nothing is scheduled until the track mixer assigns the clips.
            if (m_Clips == null)
                return;
            int i = 0;
            foreach( var clip in m_Clips )
            {
               
                // Relies on input i belonging to the i-th clip and being a ScriptPlayable of
                // VideoPlayableBehaviour.
                var inputPlayable = (ScriptPlayable<VideoPlayableBehaviour>)playable.GetInput(i);
                var input         = inputPlayable.GetBehaviour();

                if (input != null)
                {
                    double preload = Math.Max(0, input.preloadTime);
                    // Take start 10, duration 5 and preload 2: times at or above 15, or at or
                    // below 8, stop the video, and times between 8 and 15 call PrepareVideo on
                    // every frame, playback included. A negative preloadTime counts as 0.
                    if (m_Director.time >= clip.start + clip.duration ||
                        m_Director.time <= clip.start - preload)
                    {
                        input.StopVideo();
                    }
                    else if(m_Director.time > clip.start - preload )
                        input.PrepareVideo(); 
                    

                }
                i++;
            }
        }
        
       
    }

    [Serializable]
    [TrackClipType(typeof(VideoScriptPlayableAsset))]
    [TrackColor(0.008f, 0.698f, 0.655f)]
    public class VideoScriptPlayableTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            // The director found on the bound object supplies the time that ProcessFrame compares
            // against clip windows.
            var director = go.GetComponent<PlayableDirector>();
            var playable = ScriptPlayable<VideoSchedulerPlayableBehaviour>.Create(graph, inputCount);
            var behaviour = playable.GetBehaviour();
            if (behaviour != null)
            {
                behaviour.director = director;
                behaviour.clips = GetClips();
            }

            return playable;
        }
    }

}
