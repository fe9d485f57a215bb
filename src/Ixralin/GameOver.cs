/*
 * Keeps the first GameOver instance and, when the player dies, disables the pause button and then
 * invokes on_player_died_.
 */
using UnityEngine;
using UnityEngine.Events;
using Gamekit2D;

namespace Ixralin
{
public class GameOver : MonoBehaviour
{
    public static GameOver Instance = null;

    public UnityEvent on_player_died_;


    private void Awake()
    {
        // A later copy destroys its own object, leaving the first instance in place.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    private void OnEnable()
    {
        PlayerCharacter.OnPlayerDied += OnPlayerDied;
    }
    private void OnDisable()
    {
        PlayerCharacter.OnPlayerDied -= OnPlayerDied;
    }


    private void OnPlayerDied()
    {
        PauseManager.Instance.PauseButton.Disable();
        on_player_died_?.Invoke();
    }
}

} //namespace Ixralin
