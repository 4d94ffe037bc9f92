/*
 * Keeps an ordered list of callbacks, each tagged with a subscriber id. Publish calls every
 * callback in subscription order with the same argument object, and UnSubscribe removes every
 * entry that carries a given id.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Utils.GameEvents
{
    public class GameEvent<TEventArgs> where TEventArgs : GameEventArgs
    {
        #region Fields
        private readonly List<GameEventCallback<TEventArgs>> _callbacks;
        #endregion
        
        #region Constructor
        public GameEvent()
        {
            _callbacks = new List<GameEventCallback<TEventArgs>>();
        }
        #endregion

        #region Public methods
        public void Subscribe(int subscriberId, Action<TEventArgs> callback)
        {
            _callbacks.Add(new GameEventCallback<TEventArgs>(subscriberId, callback));
        }
        
        public void Publish(TEventArgs eventArgs)
        {
            // The live list is enumerated, so callbacks must not subscribe or unsubscribe on this
            // event while it is publishing. An exception in one callback stops the rest.
            foreach (var callback in _callbacks)
            {
                callback.Callback(eventArgs);
            }
        }

        public void UnSubscribe(int subscriberId)
        {
            // Iterates over a copy so that entries can be removed from the list during the loop.
            foreach (var callback in _callbacks.ToArray())
            {
                if (callback.SubscriberId == subscriberId)
                {
                    _callbacks.Remove(callback);
                }
            }
        }
        #endregion
    }
}
