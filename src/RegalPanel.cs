/*
 * Shows a one-off reward, either gold or diamonds, that the player claims by watching a rewarded
 * ad. OnOpen picks the reward type from AdRewardMgr.RegalType and fixes the amount in fields, so
 * the ad callback later grants exactly what was shown. Closing without the ad ends the RegalReward
 * ad tweener, while a completed ad reports the click to AdRewardMgr instead. Both paths hide the
 * panel with animation, and the hide-complete step closes it along with the mask panel opened on
 * open.
 */
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class RegalPanel : AbstractAnimPanel
    {
        [SerializeField]
        Button m_CloseBtn = null;
        [SerializeField]
        Button m_GetBtn = null;
        [SerializeField]
        GameObject m_GoldObj=null;
        [SerializeField]
        GameObject m_DiamondObj=null;
        [SerializeField]
        Text m_GoldCountText=null;
        [SerializeField]
        Text m_DiamondCountText=null;
        [SerializeField] private Text m_TitleLan;

        [SerializeField] private Text m_DesLan;
        
        [SerializeField] private Text m_NoLeiLan;
        [SerializeField] private Text m_GetGuoDuan;


        /// <summary>
        /// Set in OnOpen and read again in OnADCallBack, so the reward type cannot change between
        /// display and grant.
        /// </summary>
        bool m_IsGoldType=false;
        BigInteger m_GoldCount;
        int m_DiamondCount;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_CloseBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AdRewardMgr>.S.EndADTweemer(AdTweener.RegalReward);
                HideSelfWithAnim();
            });
            m_GetBtn.onClick.AddListener(OnAdClick);
        }
        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // RegalType values below 3 select gold; 3 and above select diamonds.
            m_IsGoldType=TMonoSingleton<AdRewardMgr>.S.RegalType<3;
            m_GoldObj.SetActive(m_IsGoldType);
            m_DiamondObj.SetActive(!m_IsGoldType);

            if(m_IsGoldType)
            {
                // The gold reward is the value from CheckToTalSecondValue times 100; for example,
                // a value of 250 gives 25000 gold.
                m_GoldCount=TMonoSingleton<GameCtrl>.S.CheckToTalSecondValue()*100;
                m_GoldCountText.text=StringHelper.FormatBigMoney(m_GoldCount);
            }
            else
            {
                // The diamond amount is drawn once per opening, so reopening the panel can show a
                // different number.
                m_DiamondCount=RandomHelper.Range(45,55);
                m_DiamondCountText.text=m_DiamondCount.ToString();
            }
            
            TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_AdSceneOpen("RegalReward");
            m_TitleLan.text = TDLanguageTable.Get("UI_Regal_Title");
            m_DesLan.text = TDLanguageTable.Get("UI_Regal_Des");
            m_NoLeiLan.text = TDLanguageTable.Get("UI_Btn_NoLei");
            m_GetGuoDuan.text = TDLanguageTable.Get("UI_Btn_GetGuoDuan");
        }
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        void OnAdClick()
        {
            // When no rewarded ad is ready, only a float message is shown and the panel stays
            // open.
            if (TSingleton<ADShowControl>.S.IsADRewardReady())
            {
                TSingleton<ADShowControl>.S.ShowIncentiveAD(OnADCallBack, "RegalReward",null, "Reward0");
            }
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("UI_FloatMassage_AD"));
            }
        }
        
        private void OnADCallBack()
        {
            if(m_IsGoldType)
            {
                // Grants the amount computed at open, not a fresh value.
                DataClassHandler<GameData>.data.AddCoin(m_GoldCount,TMonoSingleton<GameCtrl>.S.StreetGold);
            }
            else
            {
                DataClassHandler<GameData>.data.AddCoin(m_DiamondCount,TMonoSingleton<GameCtrl>.S.StreetDaimond);
                TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_AcquireToken("Gem", m_DiamondCount.ToString(), "Regal");
            }

            DataClassHandler<GameData>.data.m_AchievementData.AddAchievement(AchievementType.RichManInvest);
            DataClassHandler<GameData>.data.m_DailyTaskData.AddDailyTask(DailyTaskType.RichManInvest);
            TMonoSingleton<AdRewardMgr>.S.OnClickBtn(AdTweener.RegalReward);
            HideSelfWithAnim();
        }
    }
}
