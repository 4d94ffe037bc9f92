using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utils.GameEvents
{
    /// <summary>
    /// Base of managers and views: each published event it subscribed to becomes a pending command
    /// that runs in its next Update, so handlers run in the frame loop and not inside Publish.
    /// </summary>
    public class CommandMonoBehaviour : MonoBehaviour
    {
        #region Fields
        private readonly Queue<PendingCommand> _pendingCommands = new Queue<PendingCommand>();
        private readonly List<Action> _unsubscribeActions = new List<Action>();
        #endregion

        #region Public methods
        public void Subscribe<TEventArgs>(GameEvent<TEventArgs> gameEvent, Action<TEventArgs> callback) where TEventArgs : GameEventArgs
        {
            gameEvent.Subscribe(GetInstanceID(), args => _pendingCommands.Enqueue(new PendingCommand<TEventArgs>(callback, args)));
            _unsubscribeActions.Add(() => gameEvent.UnSubscribe(GetInstanceID()));
        }

        public virtual void Update()
        {
            while (_pendingCommands.Count > 0)
            {
                _pendingCommands.Dequeue().Execute();
            }
        }

        public virtual void OnDestroy()
        {
            _unsubscribeActions.ForEach(a => a());
            _unsubscribeActions.Clear();
        }
        #endregion
    }
}
