/*
 * Pairs a string key with a list of asset-and-index entries.
 */
using System.Collections.Generic;

namespace Ixralin
{
    public class InheritedKey
    {
        public string key;
        public List<AssetIndex> internal_index;
    }
}
