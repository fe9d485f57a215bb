// Stand-in for UnityEngine.SceneManagement: a scene is a builder that the host registers under the scene's name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined in this stub. Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static string s_Active = "";
        static string s_Pending;
        /// <summary>The scene whose objects are being made: new objects belong to it.</summary>
        internal static string s_LoadingScene = "";

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The host registers the builder that makes a scene's objects.</summary>
        public static void Register(string sceneName, Action builder) => s_Builders[sceneName] = builder;

        public static Scene GetActiveScene() => new Scene(s_Active);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!s_Builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_Pending = sceneName;
        }

        internal static void ProcessPending()
        {
            if (s_Pending == null) return;
            string name = s_Pending;
            s_Pending = null;
            foreach (var go in Engine.AllGameObjects().Where(g => g.transform.parent == null && g.m_Scene != null).ToList())
                Engine.DestroyNow(go);
            s_Active = s_LoadingScene = name;
            s_Builders[name]();
            Engine.Safe(() => sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single));
        }

        internal static void Reset()
        {
            s_Pending = null;
            s_Active = s_LoadingScene = "";
            sceneLoaded = null;
        }
    }
}
