/*
 * Sets up display and frame rate on start and lets the game restart from its first scene. Start
 * records the active scene's name in a static field. Reset then destroys all persistent objects,
 * restores the time scale and reloads that scene. When the reloaded scene's Start runs, a callback
 * passed to Reset runs once in place of the default transition to default_destination_.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Ixralin
{
    public class InitApplication : MonoBehaviour
    {
        [SerializeField] private SceneDestinationPreset default_destination_;

        static private string initial_scene__name_;
        /// <summary>
        /// Static, so it survives the scene reload that Reset triggers.
        /// </summary>
        static private Action OnPostInit;
        static public event Action OnInit;

        [SerializeField] public int        res_width_  = 1920;
        [SerializeField] public int        res_height  = 1080;
        [SerializeField] public int        target_fps_ = 60;

        static public void Reset(Action on_post_init)
        {
            OnPostInit = on_post_init;
            DontDestroyOnLoadManager.DestroyAll();
            Time.timeScale = 1; // Reset time scale
            // Requires Start to have run at least once so the initial scene name is set.
            SceneManager.LoadScene(initial_scene__name_);
        }

        void Start()
        {
            initial_scene__name_ = SceneManager.GetActiveScene().name;

            Screen.SetResolution(res_width_, res_height, true);
            // Unity ignores targetFrameRate while vSync is on, so vSync is turned off first.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = target_fps_;

            ScreenFader.Instance?.FadeOut(null, true, null);

            OnInit?.Invoke();

            if (OnPostInit != null)
            {
                OnPostInit();
                // Cleared so that a later plain start takes the default transition.
                OnPostInit = null;
            }
            else
            {
                DefaultPostInit();
            }
        }

        [ContextMenu("DefaultPostInit")]
        void DefaultPostInit()
        {
            // The context menu can call this in edit mode, where no transition should happen.
            if (!Application.isPlaying) { return; }
            Gamekit2D.SceneController.TransitionToScene(default_destination_);
        }
    } 
} // namespace Ixralin
