/*
 * A checker that passes only when every Condition in m_Conditions passes, each checked with a null
 * argument; an empty list passes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin {

  [AddComponentMenu("Ixralin/Switches/SwitchCondition")]
  public class SwitchCondition : MonoBehaviour, IChecker
  {
    public List<Condition> m_Conditions;

    public bool Check()
    {
      foreach (Condition c in m_Conditions)
      {
        if (!c.Check(null)) return false;
      }
      return true;
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so the list starts
    /// with one default Condition.
    /// </summary>
    public void Reset()
    {
      m_Conditions = new List<Condition>();
      m_Conditions.Add(new Condition());
    }
  }
}
