/*
 * Registers UI panels with UIDataTable, each under an enum ID, a prefab path and a UIManager
 * layer. RegisterStaticPanel can be called without an instance; it registers only the logo panel,
 * with AssetBundle mode off. On awake, the module sets the same path prefixes and registers the
 * full panel set with AssetBundle mode on. Panel IDs come from three enums, EngineUI, SDKUI and
 * UIID, passed as the generic argument.
 */
using Qarth;

namespace SydaTia.Game
{
    public class UIDataModule : AbstractModule
    {
        /// <summary>
        /// Sets the path prefixes first, then turns AssetBundle mode off before adding the logo
        /// panel. The logo panel is registered in that mode, unlike the panels in RegisterAllPanel.
        /// </summary>
        public static void RegisterStaticPanel()
        {
            InitUIPath();

            UIDataTable.SetABMode(false);

            UIDataTable.AddPanelData<UIID>(UIID.LogoPanel, null, "LogoPanel/LogoPanel", true, (int)UIManager.EUILayer.Bot);
        }

        protected override void OnComAwake()
        {
            InitUIPath();
            RegisterAllPanel();
        }

        /// <summary>
        /// Both prefixes hold a {0} placeholder for each panel's own path, such as
        /// GamePanel/PopMsgPanel. Both the static and the instance registration paths call this
        /// before adding panels.
        /// </summary>
        static void InitUIPath()
        {
            PanelData.PREFIX_PATH = "Resources/UI/Panels/{0}";
            PageData.PREFIX_PATH = "Resources/UI/Panels/{0}";
        }

        /// <summary>
        /// Turns AssetBundle mode on before any of the registrations that follow, then adds the
        /// engine, SDK and game panels in groups.
        /// </summary>
        void RegisterAllPanel()
        {
            UIDataTable.SetABMode(true); //使用AssetBundle模式

            //注册AB包面板
            UIDataTable.AddPanelData<EngineUI>(EngineUI.FloatMessagePanel, null, "Common/FloatMessagePanel", true, (int)UIManager.EUILayer.Top);
            // Messages, the mask and the fade go on the Top layer; the guide's highlight and hand,
            // like most game panels, use Bot.
            UIDataTable.AddPanelData<EngineUI>(EngineUI.MsgBoxPanel, null, "Common/MsgBoxPanel", true, (int)UIManager.EUILayer.Top);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.HighlightMaskPanel, null, "Guide/HighlightMaskPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.GuideHandPanel, null, "Guide/GuideHandPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.MaskPanel, null, "Common/MaskPanel", true, (int)UIManager.EUILayer.Top);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.ColorFadeTransition, null, "Common/ColorFadeTransition", true, (int)UIManager.EUILayer.Top);

            // The SDK ad test panels go on the Bot layer.
            UIDataTable.AddPanelData<SDKUI>(SDKUI.AdTestPanel, null, "Common/AdTestPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<SDKUI>(SDKUI.NativeBannerTestPanel, null, "Common/NativeBannerTestPanel", true, (int)UIManager.EUILayer.Bot);
            // AdDisplayer is the only entry in this method passed false for the fourth argument,
            // and it sits on the Top layer.
            UIDataTable.AddPanelData<SDKUI>(SDKUI.AdDisplayer, null, "Common/AdDisplayer", false, (int)UIManager.EUILayer.Top);
            
            // The Facebook test, login, logout, player info and rank panels, all on the Bot layer.
            UIDataTable.AddPanelData<SDKUI>(SDKUI.FBTestPanel, null, "Common/FBTestPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<SDKUI>(SDKUI.FBLoginPanel, null, "Facebook/FBLoginPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<SDKUI>(SDKUI.FBLogoutPanel, null, "Facebook/FBLogoutPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<SDKUI>(SDKUI.FBPlayerInfoPanel, null, "Facebook/FBPlayerInfoPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<SDKUI>(SDKUI.FBRankPanel, null, "Facebook/FBRankPanel", true, (int)UIManager.EUILayer.Bot);

            // The game's message and popup panels, split between the Top and Bot layers.
            UIDataTable.AddPanelData<UIID>(UIID.PopMsgPanel, null, "GamePanel/PopMsgPanel", true, (int)UIManager.EUILayer.Top);
            UIDataTable.AddPanelData<UIID>(UIID.MessageShowPanel, null, "GamePanel/MessageShowPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.ScoreFloatMsgPanel, null, "GamePanel/ScoreFloatMsgPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.PopupPanel, null, "GamePanel/PopupPanel", true, (int)UIManager.EUILayer.Top);

            // The RatePanel ID is registered under an EngineUI entry, but its prefab path is
            // StarPanel/StarPanel rather than a path that matches its name.
            UIDataTable.AddPanelData<EngineUI>(EngineUI.RatePanel, null, "StarPanel/StarPanel", true, (int)UIManager.EUILayer.Bot);

            // The gameplay panels follow. Most use a folder named after the panel and the Bot
            // layer.
            UIDataTable.AddPanelData<UIID>(UIID.GamingPanel, null, "GamingPanel/GamingPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.BoothLevelUpPanel, null, "BoothLevelUpPanel/BoothLevelUpPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.BoothUnlockPanel, null, "BoothUnlockPanel/BoothUnlockPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.BoothLockedPanel, null, "BoothLockedPanel/BoothLockedPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.CookbookPanel, null, "CookbookPanel/CookbookPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.ShipPanel, null, "ShipPanel/ShipPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.BoothBigLevelUpPanel, null, "BoothBigLevelUpPanel/BoothBigLevelUpPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.LionPanel, null, "LionPanel/LionPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.RegalPanel, null, "RegalPanel/RegalPanel", true, (int)UIManager.EUILayer.Bot);
            // BoostPanel and OfflinePanel live under the CGamingPanel folder and use the Top
            // layer. The other two panels in that folder use Bot.
            UIDataTable.AddPanelData<UIID>(UIID.BoostPanel, null, "CGamingPanel/BoostPanel", true, (int)UIManager.EUILayer.Top);
            UIDataTable.AddPanelData<UIID>(UIID.OfflinePanel, null, "CGamingPanel/OfflinePanel", true, (int)UIManager.EUILayer.Top);
            UIDataTable.AddPanelData<UIID>(UIID.StallHolderPanel, null, "CGamingPanel/StallHolderPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.AchievementPanel, null, "CGamingPanel/AchievementPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.DailyTaskPanel, null, "DailyTaskPanel/DailyTaskPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.SettingPanel, null, "SettingPanel/SettingPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.ChooseMapPanel, null, "ChooseMapPanel/ChooseMapPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.EmailCollectPanel, null, "EmailCollectPanel/EmailCollectPanel", true, (int)UIManager.EUILayer.Bot);
            // EmailShowPanel shares the EmailCollectPanel folder with the collect panel.
            UIDataTable.AddPanelData<UIID>(UIID.EmailShowPanel, null, "EmailCollectPanel/EmailShowPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.SigninPanel, null, "SigninPanel/SigninPanel", true, (int)UIManager.EUILayer.Bot);
            // Of the three guide panels, only the tips panel goes on the Top layer; the mask and
            // the main guide panel use Bot.
            UIDataTable.AddPanelData<UIID>(UIID.MyGuideTipsPanel, null, "GuidePanel/MyGuideTipsPanel", true, (int)UIManager.EUILayer.Top);
            UIDataTable.AddPanelData<UIID>(UIID.GuideMaskPanel, null, "GuidePanel/GuideMaskPanel", true, (int)UIManager.EUILayer.Bot);
            UIDataTable.AddPanelData<UIID>(UIID.MyGuidePanel, null, "GuidePanel/MyGuidePanel", true, (int)UIManager.EUILayer.Bot);
        }
    }
}
