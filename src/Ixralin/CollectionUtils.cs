/*
 * Pairs two lists by position into a dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixralin
{
    public class CollectionUtils
    {
        public static Dictionary<TK, TV> ListsToDictionary<TK, TV>(List<TK> keys, List<TV> values)
        {
            // Zip stops at the shorter list, so keys [a, b, c] with values [1, 2] give {a: 1, b:
            // 2}. A repeated key makes ToDictionary throw ArgumentException.
            return keys.Zip(values, (k, v) => new { k, v }).ToDictionary(x => x.k, x => x.v);
        }
    }
}
