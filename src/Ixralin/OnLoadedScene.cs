/*
 * Runs a command the first time PersistentDataManager reports a loaded scene after this component
 * wakes.
 */
using Ixralin.Commands;
using Ixralin.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Ixralin
{
    public class OnLoadedScene : MonoBehaviour
    {
        public CmdDefinition on_loaded_scene_;

        void Awake()
        {
            Gamekit2D.PersistentDataManager.OnLoadedScene += Do;
        }

        private void Do()
        {
            // Unsubscribes before invoking, so the command runs once per component even if the
            // event fires again.
            Gamekit2D.PersistentDataManager.OnLoadedScene -= Do;
            on_loaded_scene_?.Invoke();
        }
    }
} // namespace Ixralin
