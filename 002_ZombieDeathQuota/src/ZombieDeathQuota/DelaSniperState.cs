namespace ZombieDeathQuota
{
    /// <summary>
    /// The rifle's zoomed sniper view: out, zooming in, ready, zooming out.
    /// </summary>
    public enum DelaSniperState
    {
        NotInSniperMode,
        TransitionIn,
        InPlaceReadyToFire,
        TransitionOut,
    }
}
