/*
 * Asks Gamekit2D's persistent data manager to save, passing a fixed 1 and the destination tag
 * chosen in the inspector.
 */
using UnityEngine;


public class GameSaver : MonoBehaviour
{
    public Gamekit2D.SceneTransitionDestination.DestinationTag destinationTag =
        Gamekit2D.SceneTransitionDestination.DestinationTag.G;

    public void SaveGame()
    {
        Gamekit2D.PersistentDataManager.Instance.SaveGame(1, destinationTag);
    }
}
