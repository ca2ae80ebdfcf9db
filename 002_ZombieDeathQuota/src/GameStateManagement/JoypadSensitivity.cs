namespace GameStateManagement
{
    /// <summary>
    /// A pad's look sensitivity, saved as its number: the options menu's entries Low, Medium, High, Very High are 0..3.
    /// </summary>
    public enum JoypadSensitivity
    {
        VeryLow = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3,
    }
}
