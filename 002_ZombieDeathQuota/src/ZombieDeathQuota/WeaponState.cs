namespace ZombieDeathQuota
{
    /// <summary>
    /// A firearm's state: ready, firing, reloading, or being swapped in or out.
    /// </summary>
    public enum WeaponState
    {
        ReadyToFire,
        Recoil,
        Reloading,
        SwappingWeaponIn,
        SwappingWeaponOut,
        SwappedOut,

        CanFire = ReadyToFire,
    }
}
