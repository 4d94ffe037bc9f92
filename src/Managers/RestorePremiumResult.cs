/*
 * Outcomes of restoring premium: success, no connection, or no premium.
 */
namespace Assets.Scripts.Managers
{
    public enum RestorePremiumResult
    {
        Success = 0,
        NoConnection = 1,
        NoPremium = 2
    }
}
