/*
 * Holds per-level transforms and sector, floor and zone values, and finds the scene's LevelData
 * through the single GameObject tagged Level.
 */
using UnityEngine;

namespace Ixralin
{
  public class LevelData : MonoBehaviour
  {
    public Transform Left;
    public Transform Right;
    public Transform Reference;

    public int sector = 1;
    public int floor = 1;
    public string zone = "Zone_A";

    /// <summary>
    /// Returns null and logs an error unless exactly one object carries the Level tag. With two or
    /// more tagged objects, Level stays null, so the missing-object error is logged as well.
    /// </summary>
    public static LevelData GetCurrent()
    {
      LevelData levelData = null;

      GameObject[] LevelGameObjects = GameObject.FindGameObjectsWithTag("Level");
      GameObject Level = null;
      if (LevelGameObjects.Length > 1)
      {
        Debug.LogError("UIMap: Hay más de dos GameObjects en la escena con tag Level!");
      }
      else if (LevelGameObjects.Length == 1)
      {
        Level = LevelGameObjects[0];
      }

      if (Level)
      {
        // Searches the tagged object and its descendants, so the LevelData does not have to sit on
        // the tagged object itself.
        levelData = Level.GetComponentInChildren<LevelData>();
      }
      else
      {
        Debug.LogError("UIMap: No hay ningún GameObject en la escena con tag Level!");
      }

      return levelData;
    }
  }
}
