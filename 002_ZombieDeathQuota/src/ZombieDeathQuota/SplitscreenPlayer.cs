namespace ZombieDeathQuota
{
    /// <summary>
    /// Which player, and so which half of the split screen: (int)player == 0 selects World.delaPlayer1.
    /// </summary>
    public enum SplitscreenPlayer
    {
        One_LHS_Della = 0,
        Two_RHS_Eric = 1,

        // older spellings of player one
        One_LHS_Dela = One_LHS_Della, One_LHS_Bex = One_LHS_Della, One = One_LHS_Della, Dela1 = One_LHS_Della, Player1 = One_LHS_Della,
    }
}
