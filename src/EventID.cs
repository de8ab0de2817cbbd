/*
 * Numbers the game's events from 10000 upward, each member one more than the one before, so
 * inserting or reordering members shifts every later value, and anything that stored the raw
 * numbers would then disagree.
 */
namespace SydaTia.Game
{
    /// <summary>
    /// The game's event ids, sent and registered through Qarth's EventSystem.
    /// </summary>
    public enum EventID
    {
        OnCoinFresh = 10000,
        OnChangeSteet,
        BoothLvFresh,
        BoothBigLvFresh,
        BoothSellerLvFresh,
        OnAchievementRefresh,
        AchievementComplete,
        OnDailyTaskRefresh,
        DailyTaskComplete,
        OnBoostTimeRefresh,
        OnDoubleIncomeDoColor,
        OnLionTimeStart,
        OnCookBookRedPoint,
        OnMailRefresh,
        OnPushBoothBigLevelUpBtn,
        OnPushLionBtn,
        OnPushRegalBtn,
        OnPushShiperBtn,
        GuideDelayStart,
        GuideEventTrigger,
    }
}
