/*
 * An asset created from the editor menu that holds a single public integer, order.
 */
using UnityEngine;

namespace Ixralin {
  [CreateAssetMenu(fileName = "Layer", menuName = "Ixralin Pressets/Render/Layer")]
  public class Layer : ScriptableObject
  {
    public int order;
  }
}
