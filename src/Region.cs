/*
 * Lists regions, with Default first as the zero value, then six countries.
 */
namespace Assets.Scripts
{
    public enum Region
    {
        Default,
        Australia,
        UnitedKingdom,
        UnitedStates,
        Switzerland,
        Germany,
        Austria
    }
}
