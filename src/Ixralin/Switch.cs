/*
 * Four serializable flags, A to D, used as a set of switches. CheckRequired reports whether every
 * flag set in a required Switch is also set in this one.
 */
using System.Collections.Generic;

namespace Ixralin
{
  [System.Serializable]
  public struct Switch
  {
    /// <summary>
    /// Builds a new list on each read, always in the order A, B, C, D.
    /// </summary>
    public List<bool> Values {
      get
      {
        List<bool> all = new List<bool>();
        all.Add(A);
        all.Add(B);
        all.Add(C);
        all.Add(D);
        return all;
      }
    }

    public bool A;
    public bool B;
    public bool C;
    public bool D;

    /// <summary>
    /// Enum values other than A to D leave every flag unchanged.
    /// </summary>
    public void Set(SwitchEnum switchEnum, bool value)
    {
      switch (switchEnum)
      {
        case SwitchEnum.A:
          A = value;
          break;
        case SwitchEnum.B:
          B = value;
          break;
        case SwitchEnum.C:
          C = value;
          break;
        case SwitchEnum.D:
          D = value;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Pairs flags index by index, first from this Switch and second from other, and builds the
    /// whole list eagerly.
    /// </summary>
    public IEnumerable<SwitchPair> IterateOver(Switch other)
    {
      List<SwitchPair> pairs = new List<SwitchPair>();
      List<bool> my_values    = Values;
      List<bool> other_values = other.Values;
      for (int src_i = 0; src_i < my_values.Count; ++src_i)
      {
        SwitchPair pair;
        pair.first  = my_values[src_i];
        pair.second = other_values[src_i];

        pairs.Add(pair);
      }

      return pairs;
    }

    /// <summary>
    /// Example: required has A and C set, this has only A. The pair for C is (true, false), so the
    /// result is false. An all-false required always passes.
    /// </summary>
    public bool CheckRequired(Switch required)
    {
      foreach (var pair in required.IterateOver(this))
      {
        if (pair.first && !pair.second)
          return false;
      }

      return true;
    }
  }
}
