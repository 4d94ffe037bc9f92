/*
 * Pairs a callback with its subscriber's id, so GameEvent can call it on Publish and can remove
 * all of one subscriber's callbacks by id.
 */
using System;

namespace Assets.Scripts.Utils.GameEvents
{
    public class GameEventCallback<TEventArgs> where TEventArgs : GameEventArgs
    {
        #region Constructor
        public GameEventCallback(int subscriberId, Action<TEventArgs> callback)
        {
            SubscriberId = subscriberId;
            Callback = callback;
        }
        #endregion
        
        #region Public properties
        public int SubscriberId { get; private set; }
        public Action<TEventArgs> Callback { get; private set; }
        #endregion
    }
}
