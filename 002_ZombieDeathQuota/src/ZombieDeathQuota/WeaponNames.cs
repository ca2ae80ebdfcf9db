namespace ZombieDeathQuota
{
    /// <summary>
    /// The weapons; (int)name indexes Renderer.weaponsModels (20 slots). The firearms run in the order of the player
    /// model's frames (DudeAnimate: stance 2 * weapon, walk 10 + 10 * weapon, hanging 130 + weapon). NotSet means none.
    /// </summary>
    public enum WeaponNames
    {
        Pistol = 0,
        Shotgun = 1,
        Rifle = 2,
        MachineGun = 3,
        FlameThrower = 4,
        Grenade,
        NotSet,
    }
}
