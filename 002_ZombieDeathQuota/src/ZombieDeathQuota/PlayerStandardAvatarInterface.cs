namespace ZombieDeathQuota
{
    /// <summary>
    /// What the player's game runs at: timings in seconds become frames as seconds * Standard_FPS_Rate.
    /// </summary>
    public static class PlayerStandardAvatarInterface
    {
        /// <summary>
        /// Frames a second: GameStateManagementGame runs a fixed step of 30 fps (29.97, as the TV does).
        /// </summary>
        public const int Standard_FPS_Rate = 30;
    }
}
