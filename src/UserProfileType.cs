/*
 * Marks a profile as Created or Empty; Created is the default value.
 */
namespace Assets.Scripts
{
    public enum UserProfileType
    {
        Created,
        Empty
    }
}
