/*
 * Abstract event asset: listeners subscribe and cancel by delegate, and Notify raises the event.
 */
using UnityEngine;

namespace Ixralin.Events
{
    public abstract class AssetEvent : ScriptableObject
    {
        public abstract void Suscribe(System.Action listener);

        public abstract void Cancel(System.Action listener);

        public abstract void Notify();
    }
}
