namespace ZombieDeathQuota
{
    /// <summary>
    /// The events that shake the player's pad (RumbleManager.AddRumbleForce and AddRumbleForce_Weapon).
    /// </summary>
    public enum RumblerType
    {
        PistolShot,
        MachineGunShot,
        RifleShot,
        ShotgunShot,
        FlameThrower,
        HitByZombie,
        Fall,
        Water,
        Pickup,
    }
}
