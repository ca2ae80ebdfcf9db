namespace ZombieDeathQuota
{
    /// <summary>
    /// The items lying in a level for the player to pick up; NotInUse marks a free pickup slot.
    /// </summary>
    public enum PickupItemNames
    {
        NotInUse,
        Heatlh_FirstAidPack,
        BioHazard,
        Grenades,
        Ammo,
        Shotgun,
        MachineGun,
        Rifle,
        FlameThrower,
    }
}
