namespace Assets.Scripts.Utils.Tweens
{
    /// <summary>
    /// Methods by which loop-enabled tweens can be looped.
    /// </summary>
    public enum LoopType
    {
        /// <summary>
        /// None is zero, so an unset LoopType reads as None; DOTween also defines LoopType.
        /// </summary>
        None,

        /// <summary>
        /// Rewinds and restart (A → B, A → B, A → B...)
        /// </summary>
        Loop,

        /// <summary>
        /// When rewinding, plays the tween backwards (A → B, B → A, A → B...)
        /// </summary>
        PingPong
    }
}
