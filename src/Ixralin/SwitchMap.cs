using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
  public class SwitchMap
  {
    List<ConditionalInvokable> _invokables = new List<ConditionalInvokable>();

    // Coge un GameObject, analiza los hijos activos que tienen el script IInvokable
    // y detecta todos los checkers
    // Nos quedamos con los que han pasado todos los checkers y cogemos el último
    public void SetFromGameObject(GameObject go)
    {
      // Keeps only active children with an IInvokable, in child order; the checkers are taken once
      // here, not on each select.
      _invokables.Clear();

      Transform t = go.transform;
      for (int src_i = 0; src_i < t.childCount; ++src_i)
      {
        Transform child = t.GetChild(src_i);
        if (!child.gameObject.activeSelf)
          continue;

        IInvokable invokable = child.GetComponent<IInvokable>();
        if (invokable == null)
          continue;

        ConditionalInvokable ci;
        ci.invokable = invokable;
        ci.checkers  = child.GetComponents<IChecker>();
        _invokables.Add(ci);
      }
    }

    /// <summary>
    /// Searches from the last child back and returns the first whose checkers all pass; a child
    /// without checkers always passes. Null when none pass.
    /// </summary>
    public IInvokable SelectInvokable()
    {
      for (int src_i = _invokables.Count - 1; src_i >= 0; --src_i)
      {
        bool pass = true;
        foreach (var checker in _invokables[src_i].checkers)
        {
          if (!checker.Check())
          {
            pass = false;
            break;
          }
        }

        if (pass)
          return _invokables[src_i].invokable;
      }

      return null;
    }
  }
}
