/*
 * Lets the editor create an asset holding one serialized float, which the generic base exposes as
 * a read-only Value.
 */
using UnityEngine;

namespace Ixralin
{
  [CreateAssetMenu(fileName = "NewNoiseListenerPreset", menuName = "Ixralin Pressets/AssetValues/AssetFloat")]
  public class AssetFloat : AssetValue<float>
  {
  }

  public abstract class AssetValue<T> : ScriptableObject
  {
    [SerializeField]
    private T value_;

    public T Value
    {
      get
      {
        return value_;
      }
    }
  }
}
