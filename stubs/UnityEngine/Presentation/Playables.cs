// Stand-in for UnityEngine.Playables, UnityEngine.Timeline (the timeline with its tracks and clips),
// UnityEngine.Tilemaps.TileBase and Cinemachine's virtual camera: a playable is its behaviour with its inputs; the
// director plays a timeline's tracks frame by frame; the virtual camera takes the main camera to its Follow target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public struct PlayableGraph { }

    public struct FrameData { }

    public struct Playable
    {
        internal PlayableBehaviour m_Behaviour;
        internal Playable[] m_Inputs;

        public static Playable Null => default;
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable { m_Inputs = new Playable[inputCount] };
        /// <summary>The playable plugged into the port; Null when there is none.</summary>
        public Playable GetInput(int inputPort) => m_Inputs != null && inputPort >= 0 && inputPort < m_Inputs.Length ? m_Inputs[inputPort] : Null;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        Playable m_Playable;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) =>
            new ScriptPlayable<T> { m_Playable = new Playable { m_Behaviour = new T(), m_Inputs = new Playable[inputCount] } };
        public T GetBehaviour() => m_Playable.m_Behaviour as T;
        public static implicit operator Playable(ScriptPlayable<T> playable) => playable.m_Playable;
        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T> { m_Playable = playable };
    }

    [Serializable]
    public abstract class PlayableBehaviour
    {
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    /// <summary>
    /// Plays its timeline as the engine does: Play makes each track's mixer (CreateTrackMixer) with one input per clip
    /// (the clip asset's CreatePlayable), in the order of GetClips. Each frame the time advances by the scaled frame
    /// time and holds at the timeline's end; a clip's playable gets OnBehaviourPlay when the time enters the clip and
    /// OnBehaviourPause when it leaves it, then every mixer gets ProcessFrame. It plays on awake.
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        [SerializeField] PlayableAsset m_PlayableAsset;
        [NonSerialized] List<(TimelineClip[] clips, Playable mixer, bool[] playing)> m_Tracks;
        [NonSerialized] double m_Duration;

        public double time { get; set; }
        public PlayableAsset playableAsset { get => m_PlayableAsset; set => m_PlayableAsset = value; }

        public void Play()
        {
            if (!(m_PlayableAsset is TimelineAsset timeline)) return;
            time = m_Duration = 0;
            m_Tracks = new List<(TimelineClip[], Playable, bool[])>();
            foreach (var track in timeline.m_Tracks)
            {
                var clips = track.GetClips().ToArray();
                var mixer = track.CreateTrackMixer(default, gameObject, clips.Length);
                for (int i = 0; i < clips.Length; i++)
                {
                    mixer.m_Inputs[i] = ((PlayableAsset)clips[i].asset).CreatePlayable(default, gameObject);
                    m_Duration = Math.Max(m_Duration, clips[i].start + clips[i].duration);
                }
                m_Tracks.Add((clips, mixer, new bool[clips.Length]));
            }
        }

        /// <summary>Play On Awake, as the component is set by default.</summary>
        void Awake() => Play();

        void Update()
        {
            if (m_Tracks == null) return;
            time = Math.Min(time + Time.deltaTime, m_Duration);
            foreach (var (clips, mixer, playing) in m_Tracks)
            {
                for (int i = 0; i < clips.Length; i++)
                {
                    bool inside = time >= clips[i].start && time < clips[i].start + clips[i].duration;
                    if (inside == playing[i]) continue;
                    playing[i] = inside;
                    var input = mixer.GetInput(i);
                    if (inside) input.m_Behaviour?.OnBehaviourPlay(input, default);
                    else input.m_Behaviour?.OnBehaviourPause(input, default);
                }
                mixer.m_Behaviour?.ProcessFrame(mixer, default, null);
            }
        }
    }
}

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
        public Color color { get; }
    }

    [Serializable]
    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; }
        /// <summary>The clip's playable asset.</summary>
        public Object asset { get; set; }
    }

    /// <summary>The tracks a director plays.</summary>
    public class TimelineAsset : PlayableAsset
    {
        [SerializeField] internal List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public T CreateTrack<T>(string trackName) where T : TrackAsset
        {
            var track = CreateInstance<T>();
            track.name = trackName;
            m_Tracks.Add(track);
            return track;
        }

        /// <summary>The director makes the tracks' mixers itself.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
    }

    [Serializable]
    public abstract class TrackAsset : PlayableAsset
    {
        [SerializeField] List<TimelineClip> m_Clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => m_Clips;
        /// <summary>A clip of five seconds at the start, with a new asset of type T.</summary>
        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var clip = new TimelineClip { duration = 5, asset = CreateInstance<T>() };
            m_Clips.Add(clip);
            return clip;
        }
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;
    }
}

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject { }
}

namespace Cinemachine
{
    using UnityEngine;

    /// <summary>Each frame, after the updates, moves to its Follow target (keeping its own depth) and takes the main
    /// camera there, as the brain on the main camera does with the live virtual camera (a scene holds one).</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }

        void LateUpdate()
        {
            if (Follow != null) transform.position = new Vector3(Follow.position.x, Follow.position.y, transform.position.z);
            var camera = Camera.main;
            if (camera != null) camera.transform.position = transform.position;
        }
    }
}
