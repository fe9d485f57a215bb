/*
 * Tests IRangeX objects along x only; they intersect when their x distance is strictly less than
 * the sum of their ranges.
 */
using UnityEngine;

namespace Ixralin {

  public class RangeX
  {
    public static bool Intersect(IRangeX r1, IRangeX r2)
    {
      return Mathf.Abs(r1.GetX() - r2.GetX()) < (r1.GetRangeX() + r2.GetRangeX());
    }

    public static float Distance(IRangeX r1, IRangeX r2)
    {
      return Mathf.Abs(r1.GetX() - r2.GetX());
    }
  }
}
