namespace SolnoRio.Core
{
    /// <summary>
    /// Where a screen stands in its fade: fading in, shown, fading out, or fully covered.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
