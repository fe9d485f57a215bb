using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 
/// This class wraps Unity's application class in order to make it accessible by UnityEvents where static classes are not directly accessible
/// 
/// </summary>
public class ApplicationWrapper : MonoBehaviour
{
    /// <summary>
    /// This function quits the application if it is running as a standalone build
    /// This should be called if the user decides to quit the game by pressing a button in the main menu
    /// </summary>
    public void Quit()
    {
        // Application.Quit is ignored in the editor's play mode and only closes a built player.
        Application.Quit();
    }
}
