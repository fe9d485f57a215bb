// Stand-in for UnityEngine rendering types: renderers, sprites, textures, render textures, cameras, canvases and
// particle systems keep plain values; nothing is drawn (a camera renders nothing, ReadPixels reads a blank image), but
// a renderer is visible only inside the main camera's view.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static readonly List<string> s_SortingLayers = new List<string> { "Default" };

        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingLayerID;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>True while enabled on an object active in the hierarchy with its bounds in the main camera's view.
        /// Nothing here has a picture with a size, so the bounds are the point at its position.</summary>
        public bool isVisible => m_Enabled && gameObject != null && gameObject.activeInHierarchy && Camera.main != null && Camera.main.Sees(transform.position);
        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }

        /// <summary>Layer names map to ids in the order they are first used ("Default" is 0).</summary>
        public string sortingLayerName
        {
            get => m_SortingLayerID >= 0 && m_SortingLayerID < s_SortingLayers.Count ? s_SortingLayers[m_SortingLayerID] : "";
            set
            {
                int id = s_SortingLayers.IndexOf(value ?? "Default");
                if (id < 0) { id = s_SortingLayers.Count; s_SortingLayers.Add(value); }
                m_SortingLayerID = id;
            }
        }
    }

    public enum SpriteDrawMode { Sliced = 1 }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;
        [SerializeField] Vector2 m_Size = Vector2.one;
        [SerializeField] SpriteDrawMode m_DrawMode;
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
        public SpriteDrawMode drawMode { get => m_DrawMode; set => m_DrawMode = value; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }

    public enum TextureWrapMode { Clamp = 1 }
    public enum TextureFormat { ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public virtual int width => m_Width;
        public virtual int height => m_Height;
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>A texture with its pixels kept in memory (row by row from the bottom, as Unity orders them).</summary>
    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            m_Pixels = new Color32[Math.Max(0, width) * Math.Max(0, height)];
        }

        public TextureFormat format { get; }

        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();

        public void SetPixels32(Color32[] colors) => Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));

        /// <summary>
        /// Copies the given rect of the active render target to (destX, destY). Nothing is ever drawn in the stand-in,
        /// so the region becomes blank (transparent black).
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int y = Math.Max(0, destY); y < Math.Min(m_Height, destY + h); y++)
                for (int x = Math.Max(0, destX); x < Math.Min(m_Width, destX + w); x++)
                    m_Pixels[y * m_Width + x] = default;
        }

        /// <summary>Uploads the pixels to the GPU in Unity; the stand-in keeps them in memory only.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        /// <summary>The render target that ReadPixels reads from; null is the screen.</summary>
        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();

        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] RenderTexture m_TargetTexture;

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                s_Enabled.RemoveAll(c => c == null);
                return s_Enabled.Find(c => c.CompareTag("MainCamera")) ?? (s_Enabled.Count > 0 ? s_Enabled[0] : null);
            }
        }

        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }

        /// <summary>Within the orthographic view around the camera's position: orthographicSize above and below, that
        /// times the screen's aspect either side.</summary>
        internal bool Sees(Vector3 point)
        {
            Vector3 at = transform.position;
            float halfWidth = m_OrthographicSize * Screen.width / Screen.height;
            return Mathf.Abs(point.x - at.x) <= halfWidth && Mathf.Abs(point.y - at.y) <= m_OrthographicSize;
        }

        /// <summary>Renders into targetTexture in Unity; the stand-in draws nothing.</summary>
        public void Render() { }

        void OnEnable() => s_Enabled.Add(this);
        void OnDisable() => s_Enabled.Remove(this);
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
    }

    /// <summary>Play state and emission rate only; no particles are simulated.</summary>
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool m_Playing, m_Paused;
        [SerializeField] float m_RateOverTime = 10f;

        public bool isPlaying => m_Playing && !m_Paused;

        public void Play() => Play(true);
        public void Play(bool withChildren) => ForEach(withChildren, ps => { ps.m_Playing = true; ps.m_Paused = false; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => ForEach(withChildren, ps => { ps.m_Playing = false; ps.m_Paused = false; });

        void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren) { action(this); return; }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) action(ps);
        }

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>A view on the system's emission settings: writes go through to the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve rateOverTime { get => new MinMaxCurve(m_System.m_RateOverTime); set => m_System.m_RateOverTime = value.constant; }
            /// <summary>With a constant rate the multiplier is the rate itself.</summary>
            public float rateOverTimeMultiplier { get => m_System.m_RateOverTime; set => m_System.m_RateOverTime = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] float m_Constant;
            public MinMaxCurve(float constant) { m_Constant = constant; }
            public float constant { get => m_Constant; set => m_Constant = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
