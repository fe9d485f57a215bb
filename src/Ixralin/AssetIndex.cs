/*
 * Pairs any Unity object reference with an integer in a serializable record.
 */
using UnityEngine;

namespace Ixralin
{
    [System.Serializable]
    public class AssetIndex
    {
        public Object asset;
        public int index;
    }
}
