namespace ZombieDeathQuota
{
    /// <summary>
    /// Named colours of the interface, turned into colours by ColourScheme.
    /// </summary>
    public enum ColorSchemeNames
    {
        EditorGridMajor,
        UITextLight,
        UITextDark,
        UIToolbarEdge,
        UIToolbarSelected,
        UIButtonSelected,
        UIToolbarPressed,
        UIButtonPressed,
        LogoOrange,
        LightPurple,
        LightBlue,
        LightGrey,
        LightOrange,
        ZDQ_TextRed,
        ZDQX_SpookyLightGreen,
        ZDQX_ScoreboardGrey,
    }
}
