// Stand-in for UnityEngine.Playables, UnityEngine.Timeline (track/clip base types), UnityEngine.Tilemaps.TileBase and
// Cinemachine's virtual camera: a playable graph is a plain tree of nodes (behaviour, weighted inputs); nothing is
// evaluated by the stand-in itself; the director keeps its time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Playables
{
    /// <summary>One node of a graph: its behaviour (script playables) and its input ports with their weights.</summary>
    internal sealed class PlayableNode
    {
        internal PlayableGraph.Data m_Graph;
        internal IPlayableBehaviour m_Behaviour;
        internal Type m_Type;
        internal readonly List<PlayableNode> m_Inputs = new List<PlayableNode>();
        internal readonly List<float> m_Weights = new List<float>();
        internal bool m_Destroyed;

        internal bool Valid => !m_Destroyed && m_Graph != null && !m_Graph.m_Destroyed;
    }

    public struct PlayableHandle : IEquatable<PlayableHandle>
    {
        internal PlayableNode m_Node;
        internal PlayableHandle(PlayableNode node) { m_Node = node; }

        public static PlayableHandle Null => default;
        public bool IsValid() => m_Node != null && m_Node.Valid;
        public Type GetPlayableType() => IsValid() ? m_Node.m_Type : null;

        public bool Equals(PlayableHandle other) => ReferenceEquals(m_Node, other.m_Node);
        public override bool Equals(object obj) => obj is PlayableHandle h && Equals(h);
        public override int GetHashCode() => m_Node?.GetHashCode() ?? 0;
        public static bool operator ==(PlayableHandle a, PlayableHandle b) => a.Equals(b);
        public static bool operator !=(PlayableHandle a, PlayableHandle b) => !a.Equals(b);
    }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    public struct PlayableGraph
    {
        internal sealed class Data
        {
            internal string m_Name;
            internal bool m_Destroyed;
            internal readonly List<PlayableNode> m_Nodes = new List<PlayableNode>();
        }

        internal Data m_Data;

        public static PlayableGraph Create() => Create(null);
        public static PlayableGraph Create(string name) => new PlayableGraph { m_Data = new Data { m_Name = name } };

        public bool IsValid() => m_Data != null && !m_Data.m_Destroyed;
        public string GetEditorName() => m_Data?.m_Name;
        public int GetPlayableCount() => IsValid() ? m_Data.m_Nodes.Count(n => !n.m_Destroyed) : 0;

        /// <summary>Destroys the graph and every playable in it (their behaviours get OnPlayableDestroy).</summary>
        public void Destroy()
        {
            if (!IsValid()) return;
            foreach (var node in m_Data.m_Nodes.Where(n => !n.m_Destroyed).ToList())
                new Playable(new PlayableHandle(node)).Destroy();
            m_Data.m_Destroyed = true;
        }

        /// <summary>Plugs source into destination's input port (which must exist).</summary>
        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort)
            where U : struct, IPlayable where V : struct, IPlayable
        {
            PlayableNode src = source.GetHandle().m_Node, dst = destination.GetHandle().m_Node;
            if (src == null || dst == null || !src.Valid || !dst.Valid || src.m_Graph != m_Data || dst.m_Graph != m_Data) return false;
            if (destinationInputPort < 0 || destinationInputPort >= dst.m_Inputs.Count) return false;
            dst.m_Inputs[destinationInputPort] = src;
            return true;
        }

        internal PlayableNode NewNode(Type type, IPlayableBehaviour behaviour, int inputCount)
        {
            if (!IsValid()) throw new ArgumentException("The PlayableGraph is invalid.");
            var node = new PlayableNode { m_Graph = m_Data, m_Behaviour = behaviour, m_Type = type };
            for (int i = 0; i < inputCount; i++) { node.m_Inputs.Add(null); node.m_Weights.Add(0f); }
            m_Data.m_Nodes.Add(node);
            return node;
        }
    }

    /// <summary>Information about the frame being evaluated.</summary>
    public struct FrameData
    {
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        readonly PlayableHandle m_Handle;
        internal Playable(PlayableHandle handle) { m_Handle = handle; }

        public static Playable Null => default;

        /// <summary>A plain playable (no behaviour) with inputCount empty input ports.</summary>
        public static Playable Create(PlayableGraph graph, int inputCount = 0) =>
            new Playable(new PlayableHandle(graph.NewNode(typeof(Playable), null, inputCount)));

        public PlayableHandle GetHandle() => m_Handle;
        public bool IsPlayableOfType<T>() where T : struct, IPlayable => m_Handle.GetPlayableType() == typeof(T);
        public Type GetPlayableType() => m_Handle.GetPlayableType();

        public bool Equals(Playable other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Playable p && Equals(p);
        public override int GetHashCode() => m_Handle.GetHashCode();
    }

    public struct ScriptPlayable<T> : IPlayable, IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        readonly PlayableHandle m_Handle;

        internal ScriptPlayable(PlayableHandle handle)
        {
            if (handle.IsValid() && !(handle.m_Node.m_Behaviour is T))
                throw new InvalidCastException("Incompatible handle: trying to assign a playable of type "
                    + handle.GetPlayableType() + " to a ScriptPlayable<" + typeof(T).Name + ">.");
            m_Handle = handle;
        }

        public static ScriptPlayable<T> Null => default;

        /// <summary>A playable running a new T, with inputCount empty input ports; the behaviour gets OnPlayableCreate.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            var behaviour = new T();
            var playable = new ScriptPlayable<T>(new PlayableHandle(graph.NewNode(typeof(ScriptPlayable<T>), behaviour, inputCount)));
            behaviour.OnPlayableCreate(playable);
            return playable;
        }

        public PlayableHandle GetHandle() => m_Handle;
        public T GetBehaviour() => m_Handle.IsValid() ? m_Handle.m_Node.m_Behaviour as T : null;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.m_Handle);
        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T>(playable.GetHandle());

        public bool Equals(ScriptPlayable<T> other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is ScriptPlayable<T> p && Equals(p);
        public override int GetHashCode() => m_Handle.GetHashCode();
    }

    public static class PlayableExtensions
    {
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable => playable.GetHandle().IsValid();

        public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable =>
            new PlayableGraph { m_Data = playable.GetHandle().m_Node?.m_Graph };

        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable =>
            playable.IsValid() ? playable.GetHandle().m_Node.m_Inputs.Count : 0;

        /// <summary>The playable plugged into the port; Playable.Null when the port is empty or does not exist.</summary>
        public static Playable GetInput<U>(this U playable, int inputPort) where U : struct, IPlayable
        {
            if (!playable.IsValid()) return Playable.Null;
            var inputs = playable.GetHandle().m_Node.m_Inputs;
            if (inputPort < 0 || inputPort >= inputs.Count || inputs[inputPort] == null || !inputs[inputPort].Valid) return Playable.Null;
            return new Playable(new PlayableHandle(inputs[inputPort]));
        }

        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            if (!playable.IsValid()) return 0f;
            var weights = playable.GetHandle().m_Node.m_Weights;
            return inputIndex >= 0 && inputIndex < weights.Count ? weights[inputIndex] : 0f;
        }

        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            if (!playable.IsValid()) return;
            var weights = playable.GetHandle().m_Node.m_Weights;
            if (inputIndex >= 0 && inputIndex < weights.Count) weights[inputIndex] = weight;
        }

        /// <summary>Destroys the playable; its behaviour gets OnPlayableDestroy.</summary>
        public static void Destroy<U>(this U playable) where U : struct, IPlayable
        {
            if (!playable.IsValid()) return;
            var node = playable.GetHandle().m_Node;
            node.m_Behaviour?.OnPlayableDestroy(new Playable(playable.GetHandle()));
            node.m_Destroyed = true;
        }
    }

    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    [Serializable]
    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() => MemberwiseClone();
    }

    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        /// <summary>Infinite unless the asset says otherwise, as in Unity.</summary>
        public virtual double duration => double.PositiveInfinity;
    }

    /// <summary>Keeps the timeline asset and the current time; the stand-in does not play timelines.</summary>
    public class PlayableDirector : Behaviour
    {
        [SerializeField] PlayableAsset m_PlayableAsset;
        [SerializeField] double m_InitialTime;
        [NonSerialized] double m_Time;

        public PlayableAsset playableAsset { get => m_PlayableAsset; set => m_PlayableAsset = value; }
        public double initialTime { get => m_InitialTime; set => m_InitialTime = value; }
        public double time { get => m_Time; set => m_Time = value; }
    }
}

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public readonly bool allowAutoCreate;

        public TrackClipTypeAttribute(Type clipClass) : this(clipClass, true) { }
        public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate)
        {
            inspectedType = clipClass;
            this.allowAutoCreate = allowAutoCreate;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        readonly Color m_Color;
        public TrackColorAttribute(float r, float g, float b) { m_Color = new Color(r, g, b); }
        public Color color => m_Color;
    }

    [Serializable]
    public class TimelineClip
    {
        /// <summary>Duration of a new clip whose asset has no finite duration.</summary>
        public const double kDefaultClipDurationInSeconds = 5;

        [SerializeField] double m_Start;
        [SerializeField] double m_Duration = kDefaultClipDurationInSeconds;
        [SerializeField] Object m_Asset;
        [SerializeField] string m_DisplayName = "";

        internal TimelineClip() { }

        public double start { get => m_Start; set => m_Start = Math.Max(0, value); }
        public double duration { get => m_Duration; set => m_Duration = Math.Max(0, value); }
        public double end => m_Start + m_Duration;
        public Object asset { get => m_Asset; set => m_Asset = value; }
        public string displayName { get => m_DisplayName; set => m_DisplayName = value; }
    }

    [Serializable]
    public abstract class TrackAsset : PlayableAsset
    {
        [SerializeField] List<TimelineClip> m_Clips = new List<TimelineClip>();

        /// <summary>The track's clips, in the order they were added (a snapshot).</summary>
        public IEnumerable<TimelineClip> GetClips() => m_Clips.ToArray();

        /// <summary>
        /// Adds a clip after the last one, holding a new asset of the track's first [TrackClipType]; its duration is
        /// the asset's when finite, else 5 seconds.
        /// </summary>
        public TimelineClip CreateDefaultClip()
        {
            var clipType = (TrackClipTypeAttribute)GetType().GetCustomAttributes(typeof(TrackClipTypeAttribute), true).FirstOrDefault();
            var clip = new TimelineClip { start = m_Clips.Count > 0 ? m_Clips.Max(c => c.end) : 0 };
            if (clipType != null && typeof(ScriptableObject).IsAssignableFrom(clipType.inspectedType) && !clipType.inspectedType.IsAbstract)
            {
                clip.asset = ScriptableObject.CreateInstance(clipType.inspectedType);
                clip.displayName = clipType.inspectedType.Name;
                if (clip.asset is IPlayableAsset pa && pa.duration > 0 && !double.IsInfinity(pa.duration)) clip.duration = pa.duration;
            }
            m_Clips.Add(clip);
            return clip;
        }

        /// <summary>The playable that mixes the track's clip playables; by default a plain playable.</summary>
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

    /// <summary>Keeps its targets; the stand-in moves no camera.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        [SerializeField] Transform m_Follow;
        [SerializeField] Transform m_LookAt;

        public Transform Follow { get => m_Follow; set => m_Follow = value; }
        public Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
    }
}
