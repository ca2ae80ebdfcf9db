namespace ZombieDeathQuota
{
    /// <summary>
    /// Which player, and so which half of the split screen: (int)player == 0 selects World.delaPlayer1.
    /// </summary>
    public enum SplitscreenPlayer
    {
        One_LHS_Della = 0,
        Two_RHS_Eric = 1,
    }
}
