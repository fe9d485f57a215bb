// Stand-in for UnityEngine.Playables, UnityEngine.Timeline (track and clip base types), UnityEngine.Tilemaps.TileBase
// and Cinemachine's virtual camera: a playable is its behaviour with its inputs; the stand-in evaluates no graph,
// the director keeps its time and the camera its targets.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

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
        public int GetInputCount() => m_Inputs?.Length ?? 0;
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

    public class PlayableDirector : Behaviour
    {
        public double time { get; set; }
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
    }

    [Serializable]
    public abstract class TrackAsset : PlayableAsset
    {
        [SerializeField] List<TimelineClip> m_Clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => m_Clips;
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

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }
    }
}
