/*
 * An asset holding one scene name string, marked with the SceneName attribute.
 */
using UnityEngine;
using Gamekit2D;


namespace Ixralin
{
  [CreateAssetMenu(fileName = "NewSceneNamePreset", menuName = "Ixralin Pressets/Scene/SceneName")]
  public class SceneNamePreset : ScriptableObject
  {
    [SceneName]
    public string sceneName;
  }
}
