/*
 * Carries one value for an event, set in the constructor and read-only to other classes.
 */
namespace Assets.Scripts.Utils.GameEvents
{
    public class GameEventArgs<T> : GameEventArgs
    {
        #region Constructor
        public GameEventArgs(T value)
        {
            Value = value;
        }
        #endregion
        
        #region Public properties
        public T Value { get; private set; }
        #endregion
    }
}
