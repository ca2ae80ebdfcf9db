namespace RendavanXNAFramework
{
    /// <summary>
    /// Build-wide switches.
    /// </summary>
    public static class TuningSettings
    {
        /// <summary>
        /// This is a release build with trial mode on: while the game is a trial (Guide.IsTrialMode)
        /// there is no online play (OnlineMultiplayerHelpers), the player has to buy the game first.
        /// </summary>
        public const bool TRIAL_VERSION_MODE_ACTIVE = true;
    }
}
