/*
 * Non-generic base, so commands with different argument types can share one collection.
 */
namespace Assets.Scripts.Utils.GameEvents
{
    public abstract class PendingCommand
    {
        public abstract void Execute();
    }
}
