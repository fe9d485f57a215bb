/*
 * Enables the pause button at the first scene-loaded event after this component is enabled, but
 * only when pause_enabled_ is set.
 */
using Gamekit2D;
using UnityEngine;

namespace Ixralin
{
  public class LevelConfig : MonoBehaviour
  {
    public bool pause_enabled_ = true;

    protected void OnEnable()
    {
      PersistentDataManager.OnLoadedScene += Do;
    }

    protected void OnDisable()
    {
      PersistentDataManager.OnLoadedScene -= Do;
    }

    void Do()
    {
      // Unsubscribing inside the handler makes it run at most once per enable; the later removal
      // in OnDisable then has nothing to remove.
      PersistentDataManager.OnLoadedScene -= Do;

      if (pause_enabled_)
      {
        PauseManager.Instance.PauseButton.Enable();
      }
    }
  }
}
