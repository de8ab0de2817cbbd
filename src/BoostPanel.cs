/*
 * Shows the player's double-income time and lets them watch a rewarded ad to add 7200 seconds to
 * it; the ad button is enabled only while one more grant keeps the time within 21600. OnOpen wires
 * the buttons, registers OnWatchTimeRefresh for EventID.OnBoostTimeRefresh and opens the mask
 * panel, and OnClose undoes each of these. UpdateMyUI and OnWatchTimeRefresh read the shared
 * GameData (data) to refresh the timer text, fill bar, tick images and button state. The ad
 * callback writes to that data before it refreshes the panel and hides it.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    using static Qarth.DataClassHandler<GameData>;

    public class BoostPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_BoostTimesText;
        [SerializeField] private Text m_DiamondCountText;
        [SerializeField] private Image m_BoostTimeFillImg;
        [SerializeField] private Image m_DiamondImg;
        [SerializeField] private Image[] m_TickImgs;
        [SerializeField] private Button m_AdBtn;
        [SerializeField] private Button m_CLoseBtn;
        [SerializeField] private GameObject m_UnClickImgObj;
        [SerializeField] private Text m_TitleLan;
        [SerializeField] private Text m_DesLan;
        [SerializeField] private Text m_timeLan;
        [SerializeField] private Text m_rewardLan;
        [SerializeField] private Text m_ActiveLan;
        [SerializeField] private Text m_UnActiveLan;

        /// <summary>
        /// Last m_WatchAdTimes drawn by the tick images; -1 differs from any non-negative watch
        /// count, so the first UpdateMyUI always redraws them.
        /// </summary>
        private int TickCount = -1;

        protected override void OnUIInit()
        {
            base.OnUIInit();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            UpdateMyUI();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            // Listeners are added on every open and cleared with RemoveAllListeners in OnClose, so
            // reopening the panel does not stack duplicate handlers.
            m_CLoseBtn.onClick.AddListener(HideSelfWithAnim);
            m_AdBtn.onClick.AddListener(OnAdBtnClick);
            TSingleton<EventSystem>.S.Register(EventID.OnBoostTimeRefresh, OnWatchTimeRefresh);

            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            UpdateClickBtn();
            TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_AdSceneOpen("DoubleTime");

            m_TitleLan.text = TDLanguageTable.Get("UI_Boost_Title");
            m_DesLan.text = TDLanguageTable.Get("UI_Boost_Des");
            m_timeLan.text = TDLanguageTable.Get("UI_Boost_Time");
            m_rewardLan.text = TDLanguageTable.Get("UI_Boost_Reward");
            m_ActiveLan.text = TDLanguageTable.Get("UI_Btn_SetActive");
            m_UnActiveLan.text = TDLanguageTable.Get("UI_Btn_SetActive");
        }

        protected override void OnClose()
        {
            base.OnClose();
            m_CLoseBtn.onClick.RemoveAllListeners();
            m_AdBtn.onClick.RemoveAllListeners();
            TSingleton<EventSystem>.S.UnRegister(EventID.OnBoostTimeRefresh, OnWatchTimeRefresh);

            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        protected override void BeforDestroy()
        {
            base.BeforDestroy();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        private void UpdateMyUI(int key = 0, params object[] param)
        {
            m_DiamondCountText.text = "30";

            // Tick images are rebuilt only when the watch count has changed since the last redraw.
            if(TickCount != data.m_WatchAdTimes)
            {
                TickCount = data.m_WatchAdTimes;
                CheckTickImg(TickCount);
            }

            OnWatchTimeRefresh();
        }

        private void OnWatchTimeRefresh(int key = 0, params object[] param)
        {
            m_BoostTimesText.text = GameExtensions.SecondToTime(data.m_DoubleTime);
            // m_DoubleTime is read as seconds, as SecondToTime uses it, and the bar is full at
            // 21600; for example 10800 gives a fill of 0.5.
            m_BoostTimeFillImg.fillAmount = (data.m_DoubleTime) / (60 * 60 * 6f);
            UpdateClickBtn();
        }

        private void CheckTickImg(int count)
        {
            // Shows at most three ticks: all are hidden first, then the first min(count, 3) are
            // shown, so count 5 lights three and count 0 lights none.
            int num = count > 3 ? 3 : count;

            for (int i = 0; i < m_TickImgs.Length; i++)
            {
                m_TickImgs[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < num; i++)
            {
                m_TickImgs[i].gameObject.SetActive(true);
            }
        }

        private void OnAdBtnClick()
        {
            if (TSingleton<ADShowControl>.S.IsADRewardReady())
                TSingleton<ADShowControl>.S.ShowIncentiveAD(ADBtnClickCallBack, "DoubleTime", null,"Reward0");
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("UI_FloatMassage_AD"));
            }
        }

        private void ADBtnClickCallBack()
        {
            // Data is updated before UpdateMyUI, so the ticks and timer redraw with the new count
            // and time before the panel hides.
            data.AddDoubleTime(7200);
            data.AddWathcADTimes();
            data.m_AchievementData.AddAchievement(AchievementType.DoubleTimes);
            data.m_DailyTaskData.AddDailyTask(DailyTaskType.DoubleIncome);
            UpdateMyUI();

            data.AddLiftDoubleIncomeCount();
            HideSelfWithAnim();
        }

        private void UpdateClickBtn()
        {
            // The button is enabled only if one more 7200-second grant stays within 21600: 14400
            // gives exactly 21600 and stays clickable, while 14401 greys the button and shows
            // m_UnClickImgObj.
            if (data.m_DoubleTime + 7200 <= 21600)
            {
                m_AdBtn.enabled = true;
                m_AdBtn.image.color= Color.white;
                m_UnClickImgObj.SetActive(false);
            }
            else
            {
                m_AdBtn.enabled = false;
                m_AdBtn.image.color = Color.grey;
                m_UnClickImgObj.SetActive(true);
            }
        }
    }
}
