/*
 * Offers save and continue actions that forward to PersistentDataManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Gamekit2D;

namespace Ixralin
{
    public class PersistenceDataWrapper : MonoBehaviour
    {
        public void SaveGame(SceneDestinationPreset dest)
        {
            // Passes 1 and the destination's tag through to SaveGame.
            PersistentDataManager.Instance.SaveGame(1, dest.GetDestinationTag());
        }

        public void ContinueGame()
        {
            // Reloads the first scene; the lambda runs after that scene's Start, so continuing
            // happens in a fresh scene.
            InitApplication.Reset(() =>
            {
                PersistentDataManager.Instance.ContinueGame();
            });
        }
    }
} // namespace Ixralin
