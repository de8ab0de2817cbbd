namespace SydaTia.Game
{
    /// <summary>
    /// The game's panel ids; UIDataModule registers each with its prefab path and layer.
    /// </summary>
    public enum UIID
    {
        LogoPanel = 1000,
        PopMsgPanel,
        MessageShowPanel,
        ScoreFloatMsgPanel,
        GamingPanel,
        BoothLevelUpPanel,
        BoothUnlockPanel,
        BoothLockedPanel,
        CookbookPanel,
        ShipPanel,
        BoothBigLevelUpPanel,
        LionPanel,
        RegalPanel,
        BoostPanel,
        OfflinePanel,
        StallHolderPanel,
        AchievementPanel,
        DailyTaskPanel,
        SettingPanel,
        ChooseMapPanel,
        EmailCollectPanel,
        EmailShowPanel,
        SigninPanel,
        MyGuideTipsPanel,
        GuideMaskPanel,
        MyGuidePanel,
        PopupPanel,
    }
}
