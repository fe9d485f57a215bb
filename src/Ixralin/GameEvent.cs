/*
 * Describes, from inspector data, a game event to wait for, and turns it into a waiter object.
 * GameEvent picks a GEW waiter class by its Name and passes it the one field that matters for that
 * name: on_, id_ or the asset event. GameEventWaiter holds the finish callback. Wait stores it and
 * starts the subclass's _Wait, Finish invokes it and then cancels, and Cancel reaches _Cancel only
 * while a callback is stored.
 */
using System;
using UnityEngine;

namespace Ixralin
{
    [Serializable] public class GameEvent
    {
        /// <summary>
        /// Unity stores enum fields by their number, so these values must stay fixed for existing
        /// assets to keep their meaning.
        /// </summary>
        public enum Name
        {
            Torch = 0,
            Inventory = 100,
            ItemSelect = 199,
            ItemUse = 200,
            Map = 300,

            AssetEvent = 9999,
           
        }
        public Name         name_ = Name.AssetEvent;

        [DrawIf("name_", Name.AssetEvent, DrawIfAttribute.DisablingType.DontDraw)]
        [SerializeField] Events.AssetEvent   event_;

        [DrawIf("name_", new Name[] { Name.Inventory, Name.Torch, Name.Map }, DrawIfAttribute.DisablingType.DontDraw)]
        [SerializeField] bool on_ = true;

        //Extra ID for Inventory {ItemSelect, ItemUse}
        [DrawIf("name_", new Name[] { Name.ItemSelect, Name.ItemUse }, DrawIfAttribute.DisablingType.DontDraw)]
        [SerializeField] string id_;

        /// <summary>
        /// A new waiter is built on every call; when none is available the callback runs right
        /// away, so callers do not hang.
        /// </summary>
        public void         Wait(Action onFinish)
        {
            var waiter = GetWaiter();
            if (waiter == null) { onFinish?.Invoke(); return; }
            waiter.Wait(onFinish);
        }

        //#story_board GameEventWaiters
        private GameEventWaiter               GetWaiter()
        {
            switch (name_)
            {
                case Name.Inventory: return new GEW.Inventory(on_);
                case Name.ItemSelect: return new GEW.ItemSelect(id_);
                case Name.ItemUse: return new GEW.ItemUse(id_);
                case Name.Torch: return new GEW.Torch(on_);
                case Name.Map: return new GEW.Map(on_);
                case Name.AssetEvent: return new GEW.AssetEvent(event_);
            }

            // Reached only when name_ holds a number that none of the cases list.
            Debug.LogError("Unknown Waiter type!");
            return null;
        }
    }

    public abstract class GameEventWaiter : Ixralin.Inputs.IAllower, Ixralin.Inputs.IForbidder
    { 
        protected System.Action OnFinish { get; private set; }

        abstract protected void _Wait();
        abstract protected void _Cancel();

        public void     Wait(System.Action onFinish)
        {
            // A second Wait while a callback is stored is ignored, and the first callback is kept.
            if(OnFinish != null) { return; }

            OnFinish = onFinish;
            _Wait();
        }

        public void     Cancel()
        {
            if(OnFinish == null) { return; }

            _Cancel();
        }

        public void         Finish()
        {
            if (OnFinish == null) { return; }

            // The callback runs first, then Cancel reaches the subclass's _Cancel.
            OnFinish.Invoke();
            Cancel();
        }
    }
} // namespace Ixralin
