namespace ZombieDeathQuota
{
    /// <summary>
    /// The levels: (WorldLevelName)levelNumber from the level menu, and (int)level is the level's slot in the save file's 6 level records.
    /// </summary>
    public enum WorldLevelName
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
        Fifth = 4,
        Sixth = 5,
        Test = 6,
    }
}
