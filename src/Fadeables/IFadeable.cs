namespace meldefen.Fadeables
{
    /// <summary>
    /// Object that can visually fade in/out.
    /// </summary>
    public interface IFadeable
    {
        void FadeIn(float time);
        void FadeOut(float time);
        /// <summary>
        /// Jumps straight to the given state without any fade over time.
        /// </summary>
        void HardSwitch(bool faded);
    }
}
