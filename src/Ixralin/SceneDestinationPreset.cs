using UnityEngine;
using Gamekit2D;

namespace Ixralin
{
  /// <summary>
  /// A preset either names a scene and destination tag itself or forwards to another preset,
  /// forming a chain.
  /// </summary>
  [CreateAssetMenu(fileName = "NewSceneDestinationPreset", menuName = "Ixralin Pressets/Scene/SceneDestination")]
  public class SceneDestinationPreset : ScriptableObject
  {
    [SerializeField]
    private bool use_another_destination_ = false;

    [SerializeField]
    [DrawIf("use_another_destination_", false, DrawIfAttribute.DisablingType.DontDraw)]
    [Tooltip("The tag of the SceneTransitionDestination script in the scene being transitioned to.")]
    SceneTransitionDestination.DestinationTag transitionDestinationTag;

    [SerializeField]
    [DrawIf("use_another_destination_", false, DrawIfAttribute.DisablingType.DontDraw)]
    [Tooltip("Preset with the scene name")]
    private SceneNamePreset sceneName_;

    [SerializeField]
    [DrawIf("use_another_destination_", true, DrawIfAttribute.DisablingType.DontDraw)]
    private SceneDestinationPreset other_destination_;

    public string GetSceneName()
    {
      SceneDestinationPreset final_destination = GetFinalDestination();
      return final_destination.sceneName_.sceneName;
    }

    public SceneTransitionDestination.DestinationTag GetDestinationTag()
    {
      SceneDestinationPreset final_destination = GetFinalDestination();
      return final_destination.transitionDestinationTag;
    }

    /// <summary>
    /// No transition happens while the player is dead; with no player it goes ahead.
    /// </summary>
    public void Transition()
    {
      PlayerCharacter player = PlayerCharacter.PlayerInstance;
      if (player && player.IsDead)
      {
        return;
      }

      SceneController.TransitionToScene(this);
    }

    private static int s_recursive_calls = 0;
    private const int MaxRecursiveCalls = 100;

    /// <summary>
    /// Follows the forwarding chain to the preset that holds the data. The static counter caps
    /// depth at 100 to catch cycles; it is shared by all presets, and each call lowers it again on
    /// its way out, by a throw too.
    /// </summary>
    SceneDestinationPreset GetFinalDestination()
    {
      s_recursive_calls++;
      try
      {
        if (s_recursive_calls > MaxRecursiveCalls)
        {
          throw new UnityException("Recursive SceneDestination Detected!");
        }

        SceneDestinationPreset final;
        if (use_another_destination_)
        {
          // A null other_destination_ throws here.
          final = other_destination_.GetFinalDestination();
        }
        else
        {
          final = this;
        }

        return final;
      }
      finally
      {
        s_recursive_calls--;
      }
    }
  }
}
