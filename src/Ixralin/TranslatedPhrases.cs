/*
 * A phrase table that also holds a reference to another OriginalPhrases asset.
 */
using UnityEngine;

namespace Ixralin
{
    [CreateAssetMenu]
    public class TranslatedPhrases : OriginalPhrases
    {
        public OriginalPhrases originalPhrases;
    }
}
