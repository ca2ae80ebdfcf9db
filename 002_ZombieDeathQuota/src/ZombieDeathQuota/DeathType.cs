namespace ZombieDeathQuota
{
    /// <summary>
    /// How a zombie or a player died, for the kill statistics and badges.
    /// </summary>
    public enum DeathType
    {
        NotSet,
        Shot,
        Shot_MachineGun,
        Headshot,
        Headshot_MachineGun,
        FlamedBurnt,
        BlownUp,
        CombatMove,
        Dela_Falling,
        Dela_Punched,
        Dela_Drowned,
    }
}
