/*
 * Raises OnContinueEnabled at start when a save slot above zero exists, and resumes that game on
 * request.
 */
using UnityEngine;
using UnityEngine.Events;
using Gamekit2D;

public class CheckSavedGames : MonoBehaviour
{
  public UnityEvent OnContinueEnabled;

  void Start()
  {
    if ( PersistentDataManager.Instance.GetLastSaveSlot() > 0 )
      OnContinueEnabled.Invoke();
  }

  public void ContinueGame()
  {
    PersistentDataManager.Instance.ContinueGame();
  }
}
