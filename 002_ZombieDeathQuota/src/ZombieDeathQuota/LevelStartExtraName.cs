namespace ZombieDeathQuota
{
    /// <summary>
    /// The extras a player can take into a level; (int)name keys LevelStartExtra's descriptions and acquired list.
    /// </summary>
    public enum LevelStartExtraName
    {
        NotSet_UserHasNotChoosenYet,
        Default_Extra_Not_Available,
        HyperSpeed1,
        HyperSpeed2,
        HyperSpeed3_Silly,
        Shotgun,
        MachineGun,
        Rifle,
        FlameThrower,
        Grenades_Lv1,
        Grenades_Lv2,
        FirstAid_Lv1,
        FirstAid_Lv2,
        FirearmFullLoadout,
        AllFullLoadout,
        Jetpack,
    }
}
