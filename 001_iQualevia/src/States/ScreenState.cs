namespace iQualevia.States
{
    /// <summary>Where a screen is in its life: coming on, shown, going off or hidden.</summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
