namespace ZombieDeathQuota
{
    /// <summary>
    /// The four player characters, in the selector's order (iSelectedCharacter 0..3, also the clothes texture index).
    /// </summary>
    public enum CharacterSelectorNames
    {
        C1_Bryce = 0,
        C2_Knox = 1,
        C3_Calder = 2,
        C4_Ozzie = 3,
    }

    /// <summary>
    /// Frames of the player model (ManWalk, one mesh per frame) that the character selector shows,
    /// in the frame layout DudeAnimate uses: pistol stance 0, pistol walk 10..20, run 110..119.
    /// </summary>
    public enum EnemyAnimFrames
    {
        PLAYER_IDLE_LEFT = 0,
        PLAYER_SINGLE = 0,
        PLAYER_WALK_0_1 = 11,
        PLAYER_RUN_LEFT_0 = 110,
    }
}
