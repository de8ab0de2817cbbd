/*
 * Shows a reward offer panel that plays a rewarded ad and, once the ad finishes, sends a timed
 * event and records progress in game data. Opening sets the localized texts, logs the ad scene and
 * opens a shared mask panel beneath this one. Both the close button and ad success run the hide
 * animation, and its completion closes this panel and the mask together. The get button checks
 * that an ad is ready first and shows a floating message when none is.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
    public class LionPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_CloseBtn;
        [SerializeField]
        private Button m_GetBtn;
        [SerializeField]
        private Text m_TitleLan;
        [SerializeField]
        private Text m_DesLan;
        [SerializeField]
        private Text m_NoLan;
        [SerializeField]
        private Text m_danceLan;
        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_CloseBtn.onClick.AddListener(() =>
            {
                // Notifies the ad reward manager with the same scene key that the success path
                // passes to OnClickBtn, then hides.
                TMonoSingleton<AdRewardMgr>.S.EndADTweemer(AdTweener.LionReward);
                HideSelfWithAnim();
            });
            m_GetBtn.onClick.AddListener(OnAdClick);
        }
        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel, -1, null);
            TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_AdSceneOpen("LionReward");

            m_TitleLan.text = TDLanguageTable.Get("UI_Lione_Title");
            m_DesLan.text = TDLanguageTable.Get("UI_Lione_Des");
            m_NoLan.text = TDLanguageTable.Get("UI_Btn_No");
            m_danceLan.text = TDLanguageTable.Get("UI_Btn_Dance");
        }
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // Runs after the hide animation, so both the close path and the ad success path end
            // here and release the mask.
            CloseSelfPanel();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        #region Listener
        void OnAdClick()
        {
            if (TSingleton<ADShowControl>.S.IsADRewardReady())
            {
                // OnADCallBack is passed as the completion callback, so the rewards below are
                // granted only through the ad path.
                TSingleton<ADShowControl>.S.ShowIncentiveAD(OnADCallBack, "LionReward", null, "Reward0");
            }
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("UI_FloatMassage_AD"));
            }
        }
        void OnADCallBack()
        {
            HideSelfWithAnim();
            TSingleton<EventSystem>.S.Send(EventID.OnLionTimeStart, 180);
            TMonoSingleton<AdRewardMgr>.S.OnClickBtn(AdTweener.LionReward);

            // Each completed ad adds the achievement and increments the count once.
            DataClassHandler<GameData>.data.m_AchievementData.AddAchievement(AchievementType.LionDance);
            DataClassHandler<GameData>.data.AddLiftLionCount();
        }
        #endregion
    }
}
