/*
 * Declares one method returning a List of InheritedKey entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
    public interface IPhraseKeysProvider
    {
        public List<InheritedKey> RequestKeys();
    }

}
