// Stand-in for the Timeline "Default Playables" video clip asset: makes the clip's VideoPlayableBehaviour, named after the asset.
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Serializable]
    public class VideoScriptPlayableAsset : PlayableAsset
    {
        public double preloadTime;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            ScriptPlayable<VideoPlayableBehaviour> playable = ScriptPlayable<VideoPlayableBehaviour>.Create(graph);
            playable.GetBehaviour().preloadTime = preloadTime;
            playable.GetBehaviour().videoName = name;
            return playable;
        }
    }
}
