/*
 * Captures a callback together with the argument object it should receive, so the call can be made
 * later through the non-generic Execute. Each call to Execute invokes the callback again with the
 * same Args.
 */
using System;

namespace Assets.Scripts.Utils.GameEvents
{
    public class PendingCommand<TEventArgs> : PendingCommand where TEventArgs : GameEventArgs
    {
        #region Fields
        
        private readonly Action<TEventArgs> _callback;
        #endregion
        
        #region Constructor
        public PendingCommand(Action<TEventArgs> callback, TEventArgs args)
        {
            _callback = callback;
            Args = args;
        }
        #endregion
        
        #region Public properties
        public TEventArgs Args { get; private set; }
        #endregion
        
        #region Overrides
        public override void Execute()
        {
            _callback(Args);
        }
        #endregion
    }
}
