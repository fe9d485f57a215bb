/*
 * Base class for ScriptableObject assets that carry a serialized string id, which is read back
 * through GetId.
 */
using UnityEngine;

namespace Ixralin
{
    public abstract class IdentificableAsset : ScriptableObject
    {
        [UniqueIdentifier]
        [SerializeField]
        private string id = "";

        public string GetId()
        {
            return id;
        }
    }
}
