/*
 * Carries two values for an event; they are set once in the constructor and can be read but not
 * reassigned from outside.
 */
namespace Assets.Scripts.Utils.GameEvents
{
    public class GameEventArgs<T1, T2> : GameEventArgs
    {
        #region Constructor
        public GameEventArgs(T1 value1, T2 value2)
        {
            Value1 = value1;
            Value2 = value2;
        }
        #endregion
    
        #region Public properties
        public T1 Value1 { get; private set; }
        public T2 Value2 { get; private set; }
        #endregion
    }
}
