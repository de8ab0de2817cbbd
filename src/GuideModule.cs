/*
 * Sets up guides when the app config has them enabled: it registers this game's trigger and
 * command types with GuideMgr, then starts guide tracking.
 */
using Qarth;

namespace SydaTia.Game
{
    public class GuideModule : AbstractModule
    {
        public void StartGuide()
        {
            // With guides disabled nothing is registered and tracking never starts.
            if (!AppConfig.S.isGuideActive)
            {
                return;
            }
            // Triggers and commands are registered before StartGuideTrack is called.
            InitCustomTrigger();
            InitCustomCommand();
            TMonoSingleton<GuideMgr>.S.StartGuideTrack();
        }

        private void InitCustomCommand()
        {
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(GuideTipsCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(PlaceLocateCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(NormalTipsCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(DelayControlCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(CloseAllCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(GuideButtonCommand));
        }

        protected override void OnComAwake()
        {
            
        }
        protected void InitCustomTrigger()
        {
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(StartGameTrigger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(MoneyEnoughTrigger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(MyEventTrigger));
        }

    }
}
