/*
 * A phrase table asset for one language whose indexer scans phrases in order and returns the first
 * matching value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
    [System.Serializable]
    public class Phrase
    {
        public string key;
        public string value;
        public string tags;

        public int internal_index = -1;
    }

    [CreateAssetMenu]
    public class OriginalPhrases : ScriptableObject
    {
        public string language;

        public List<Phrase> phrases = new List<Phrase>();
        public List<ScriptableObject> keys_providers = new List<ScriptableObject>();
        public ScriptableObject next_provider;

        public uint NextInternalIndex = 1;

        public string this[string key]
        {
            get {
                for (int i = 0; i < phrases.Count; i++)
                {
                    if (phrases[i].key == key) return phrases[i].value;
                }
                // An absent key comes back unchanged, so untranslated text shows its key.
                return key;
            }
        }
    }
}
