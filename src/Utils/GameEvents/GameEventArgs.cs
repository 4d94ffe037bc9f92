/*
 * Base type for event arguments. Empty creates one shared instance on first read and returns that
 * same object for every publish that carries no data.
 */
namespace Assets.Scripts.Utils.GameEvents
{
    public class GameEventArgs
    {
        #region Fields
        private static GameEventArgs _empty;
        
        #endregion
        
        #region Public properties
        public static GameEventArgs Empty
        {
            get
            {
                if (_empty == null)
                {
                    _empty = new GameEventArgs();
                }
                
                return _empty;
            }
        }
        #endregion
    }
}
