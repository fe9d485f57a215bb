/*
 * A note loads string content, and its Show takes a listener whose only callback is OnClosed.
 */
using UnityEngine;


namespace Ixralin
{
    public interface IDisplayableNote
    {
        public void Load(string content);
        public void Show(INoteListener listener);
    }

    public interface INoteListener
    {
        public void OnClosed();
    }
}
