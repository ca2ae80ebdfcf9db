namespace ZombieDeathQuota
{
    /// <summary>
    /// The sprites of the interface widget sheet; UIWidgets.Get gives each one's rectangle.
    /// </summary>
    public enum UIWidgetsNames
    {
        NoWidget,
        CornerEdge,
        CornerFilled,
        HorizontalEdge,
        VerticalEdge,
        HorizontalEdgeFilled,
        VerticalEdgeFilled,
        DPad_Left,
        DPad_Right,
        DPad_Up,
        DPad_Down,
        Button_Start,
        Button_Back,
        Button_A,
        Button_B,
        Button_X,
        Button_Y,
        Button_LT,
        Button_LB,
        Button_RB,
        Button_LT_Small,
        Button_LB_Small,
        Button_RB_Small,
        Button_LeftStick_Small,
        Button_LeftStick,
        ZDQ,
        ZDQ_Large,
        Heart,
        HeartOutline,
        HeartSmall,
        HeartOutlineSmall,
        DPad_LeftAndRight,
        MenuArrow,
        MenuArrow2,
        Torch_Shine,
        Torch_NoShine,
        SilverMedal,
        GoldMedal,
        WhiteMedal,
        TextGlow,
        SpeakerWhiteLoud,
        SpeakerWhiteNoSound,
        SpeakerBlackNoSound,
        SkullSmall,
        SkullPixel,
        WhiteSquare,
    }

    /// <summary>
    /// The sprites of the gameplay hud sheet; UIGameplayElementWidgets.Get gives each one's rectangle.
    /// </summary>
    public enum UIGameplayElementNames
    {
        NotUsed,
        Pistol,
        Shotgun,
        MachineGun,
        Rifle,
        FlameThrower,
        Grenade,
        FirstAid1,
        FirstAid2,
        BioHazard,
        WhiteSquare,
    }
}
