namespace SydaTia.Game
{
    /// <summary>
    /// Street indexes 0..3 (street 1 is XiLieWu), as GameCtrl.ChangeStreet takes them. Rest is
    /// the rest screen, which is never saved as the current street.
    /// </summary>
    public static class StreetType
    {
        public const int One = 0;
        public const int XiLieWu = 0;
        public const int DuCaoYing = 1;
        public const int BianQueCun = 2;
        public const int Hospital = 3;
        public const int Rest = -1;
    }

    /// <summary>
    /// ChooseArea's names as they stand: UnLock is unavailable, CanUnlock may be unlocked,
    /// Locked may be entered.
    /// </summary>
    public enum StreetState
    {
        UnLock,
        CanUnlock,
        Locked,
    }

    /// <summary>
    /// Each value is its MyAchievement row index (id - 1).
    /// </summary>
    public enum AchievementType
    {
        UnlockBooth,
        BoothUpgrade,
        ReceptGuest,
        UpgradeEmployee,
        TakeOutTimes,
        RichManInvest,
        LionDance,
        DoubleTimes,
        Decorate,
    }

    /// <summary>
    /// Each value is its DailyTask row index (id - 1).
    /// </summary>
    public enum DailyTaskType
    {
        BoothUpgrade,
        SellerLevelUp,
        Ship,
        RichManInvest,
        DoubleIncome,
        BoothBigLevelUp,
    }

    /// <summary>
    /// Produce times are divided by the value.
    /// </summary>
    public enum MakeFoodSpeedUpState
    {
        Nomarl = 1,
        SpeedUp = 2,
    }

    /// <summary>
    /// The sliding offer buttons of GamingPanel; values above 2 slide out to the right.
    /// </summary>
    public enum AdTweener
    {
        BoothBigLevelUpReward,
        RegalReward,
        LionReward,
        ShipperReward,
        LionTimeDown,
    }

    public enum BerthType
    {
        Center,
        Top,
        Bottom,
        Left,
        Right,
    }

    public enum GuideMethod
    {
        Block = 0,
        NoBlack = 1,
    }

    public enum SpecialSpineEffect
    {
        Somke,
    }

    /// <summary>
    /// The const table keys read at start; the game reads none.
    /// </summary>
    public class ConstType
    {
    }
}
