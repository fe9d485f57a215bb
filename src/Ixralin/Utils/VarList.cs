/*
 * Ordered string-keyed values whose keys may repeat; Add(key, value) builds the pair.
 */
using System.Collections.Generic;

namespace Ixralin.Utils
{
    public class VarList : List<KeyValuePair<string, object>>
    {
        public void Add(string key, object value)
        {
            Add(new KeyValuePair<string, object>(key, value));
        }
    }
}
