/*
 * Bundles a phrase table, a key, a value and the GameObject of the component passed to the
 * constructor.
 */
using UnityEngine;

namespace Ixralin
{
    [System.Serializable]
    public class IdiomaticText
    {
        public OriginalPhrases phrases;
        public string key;
        public GameObject valueProvider;
        public string value;

        public IdiomaticText(Component provider)
        {
            valueProvider = provider.gameObject;
        }
    }
}
