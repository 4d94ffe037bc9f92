namespace Assets.Scripts.Utils.Tweens
{
    /// <summary>
    /// The way in which to apply tween easing
    /// </summary>
    public enum Ease
    {
        /// <summary>
        /// DOTween also defines Ease; files importing both namespaces must qualify the name.
        /// </summary>
        Linear,
        BackIn,
        BackOut,
        BackInOut,
        CircIn,
        CircOut,
        CircInOut,
        CubicIn,
        CubicOut,
        CubicInOut
    }
}
