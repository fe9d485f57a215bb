using System;
using SimpleInputNamespace;
using UnityEngine.Events;

namespace Ixralin.EscotillaInternal
{
    public interface IMiniGameButtonSequence
    {
        public void Clear();
        /// <summary>
        /// A sequence reports only success, while a single button also reports failure.
        /// </summary>
        public void Play(Action on_success, bool is_last);
    }


    public interface IMiniGameButton {
        public void Clear();
        public void Play(Action on_success, Action on_fail, bool is_last);
    }
}
