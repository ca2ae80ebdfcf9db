namespace ZombieDeathQuota
{
    /// <summary>
    /// What a fired shot is, which sets its damage, sound and rumble.
    /// </summary>
    public enum ActiveAmmoName
    {
        NotSet,
        Bullet9MM,
        BulletMagnumBullet,
        MachineGunBullet,
        RifleRound,
        ShotgunRound,
        FlameThrower,
        Grenade,
    }
}
