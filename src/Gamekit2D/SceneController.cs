using System;
using System.Collections;
using System.Collections.Generic;
using Ixralin;
using Ixralin.Commands;
using Ixralin.Events;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Gamekit2D
{
    /// <summary>
    /// Moves the game from scene to scene. It lives in the first scene and is kept across loads.
    /// A transition: OnLevelTransition in the scene being left, its persisters saved (unless
    /// told not to), the new scene loaded, "ScenePreload" raised, the ScenePreloader's preload
    /// commands, the player placed at the destination with the tag, the scene persisters loaded,
    /// then the default transition or the preloader's custom load, and last its postload
    /// commands.
    /// </summary>
    public class SceneController : MonoBehaviour
    {
        protected static SceneController s_Instance;
        public static SceneController Instance => s_Instance;

        public static Scene CurrentZoneScene => SceneManager.GetActiveScene();

        [Tooltip("Where a new game starts.")]
        public SceneDestinationPreset startGameDestination;
        [Tooltip("Run on arriving at a scene, unless its ScenePreloader brings a custom load. Scripts can also run it through CmdTransitionDefault.")]
        public CmdDefinition defaultTransition;

        /// <summary>
        /// Raised when a transition starts, while the scene being left is still the current one.
        /// </summary>
        public event Action OnLevelTransition;

        /// <summary>
        /// Time.time at which the player last left each scene, by scene name.
        /// </summary>
        protected Dictionary<string, float> m_LastTimeInScene = new Dictionary<string, float>();

        void Awake()
        {
            s_Instance = this;
        }

        public static SceneTransitionDestination GetDestinationFromTag(SceneTransitionDestination.DestinationTag destinationTag)
        {
            foreach (var destination in FindObjectsOfType<SceneTransitionDestination>())
            {
                if (destination.transitionDestinationTag == destinationTag)
                    return destination;
            }

            return null;
        }

        public static void TransitionToScene(SceneDestinationPreset destination)
        {
            TransitionToScene(destination.GetSceneName(), destination.GetDestinationTag(), true);
        }

        /// <summary>
        /// A new game starts from what the stores hold, so the scene being left is not saved.
        /// </summary>
        public static void TransitionToStartGame()
        {
            s_Instance.StartCoroutine(s_Instance.Transition(
                s_Instance.startGameDestination.GetSceneName(),
                s_Instance.startGameDestination.GetDestinationTag(),
                false));
        }

        /// <param name="saveScenePersisters">
        /// Whether the scene persisters are saved before leaving. Loading a game passes false, so
        /// the data just read from the file is not overwritten with the live state.
        /// </param>
        public static void TransitionToScene(string sceneName, SceneTransitionDestination.DestinationTag destinationTag, bool saveScenePersisters)
        {
            s_Instance.StartCoroutine(s_Instance.Transition(sceneName, destinationTag, saveScenePersisters));
        }

        /// <summary>
        /// Time away from the current scene: from the last time the player left it until now.
        /// Infinite when it was never left.
        /// </summary>
        public float GetElapsedFromLastTimeInCurrentScene()
        {
            if (m_LastTimeInScene.TryGetValue(CurrentZoneScene.name, out float last_time))
                return Time.time - last_time;

            return Mathf.Infinity;
        }

        /// <summary>
        /// Runs the default transition; on_finished is called when it has finished (at once when
        /// there is none).
        /// </summary>
        public void ExecTransitionDefault(Action on_finished)
        {
            defaultTransition.ExecSafe(null, on_finished);
        }

        protected IEnumerator Transition(string newSceneName, SceneTransitionDestination.DestinationTag destinationTag, bool saveScenePersisters)
        {
            OnLevelTransition?.Invoke();

            if (saveScenePersisters)
                PersistentDataManager.SaveScenePersisters();

            m_LastTimeInScene[CurrentZoneScene.name] = Time.time;

            // The load takes effect at the end of a frame; what follows waits for it, as one yield from a Start
            // (the transition after a reset) comes back before that frame ends.
            bool scene_loaded = false;
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> on_scene_loaded = (scene, mode) => scene_loaded = true;
            SceneManager.sceneLoaded += on_scene_loaded;
            SceneManager.LoadScene(newSceneName);
            yield return new WaitUntil(() => scene_loaded);
            SceneManager.sceneLoaded -= on_scene_loaded;

            EventManager.TriggerEvent("ScenePreload");

            ScenePreloader preloader = FindObjectOfType<ScenePreloader>();
            if (preloader)
                yield return StartCoroutine(ExecAndWait(preloader.m_OnPreload));

            SceneTransitionDestination destination = GetDestinationFromTag(destinationTag);
            PlayerCharacter player = PlayerCharacter.PlayerInstance;
            if (player && destination)
                player.transform.position = destination.transform.position;

            // The persisters load on the next update; what follows waits for it.
            bool loaded = false;
            Action on_loaded = null;
            on_loaded = () =>
            {
                loaded = true;
                PersistentDataManager.OnLoadedScene -= on_loaded;
            };
            PersistentDataManager.OnLoadedScene += on_loaded;
            PersistentDataManager.LoadScenePersisters();
            yield return new WaitUntil(() => loaded);

            if (!preloader || preloader.m_UseDefaultLoad)
            {
                bool finished = false;
                ExecTransitionDefault(() => finished = true);
                yield return new WaitUntil(() => finished);
            }
            else
            {
                yield return StartCoroutine(ExecAndWait(preloader.m_OnCustomLoad));
            }

            if (preloader)
                yield return StartCoroutine(ExecAndWait(preloader.m_OnPostload));
        }

        /// <summary>
        /// Runs a command and waits until it finishes; a missing one finishes at once.
        /// </summary>
        IEnumerator ExecAndWait(CmdDefinition cmd)
        {
            bool finished = false;
            cmd.ExecSafe(null, () => finished = true);
            yield return new WaitUntil(() => finished);
        }
    }
}
