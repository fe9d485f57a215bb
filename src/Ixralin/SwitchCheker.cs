/*
 * A checker that passes when its SwitchState has every flag set in _required. The SwitchState is
 * either assigned or looked up among ancestors on Awake.
 */
using UnityEngine;

namespace Ixralin
{
  public class SwitchCheker : MonoBehaviour, IChecker
  {
    public SwitchState _switch_state;
    public Switch _required;

    void Awake()
    {
      if (!_switch_state)
      {
        _switch_state = transform.GetFirstAncestor<SwitchState>();
      }
    }

    bool IChecker.Check()
    {
      return _switch_state.Check(_required);
    }
  }
}
