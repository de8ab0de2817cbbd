/*
 * Shows the income from a Shipper and lets the player collect it, or watch a rewarded ad to
 * collect double. Rewarded ads are capped at ten per day by a counter stored in PlayerPrefs, reset
 * when GameExtensions reports a new day and incremented after each completed ad. Both collection
 * paths grant coins to StreetGold, make the current ship exit, count a finished shipment, record
 * analytics, achievement and daily task progress, play a coin effect and hide the panel. They
 * differ only in the amount and the ad counter. The mask panel opened on open is closed once the
 * hide animation completes.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ShipPanel : AbstractAnimPanel
    {
        /// <summary>
        /// PlayerPrefs key holding how many rewarded ads have been completed today.
        /// </summary>
        private static readonly string CURRENT_AD_COUNT_KEY = "current_ad_count_key_ls02";
        [SerializeField] Text m_RewardText=null;
        [SerializeField] Button m_CloseBtn=null;
        [SerializeField] Button m_GetBtn=null;
        [SerializeField] Button m_AdBtn=null;
        [SerializeField] private Text m_DesLan;
        [SerializeField] private Text m_getDoubleLan;
        [SerializeField] private Text m_GetLan;

        Shipper m_Shipper;
        BigInteger m_GetCount;
        private int m_CurrentAdCount;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_CloseBtn.onClick.AddListener(HideSelfWithAnim);
            m_GetBtn.onClick.AddListener(OnNormalGet);
            m_AdBtn.onClick.AddListener(DoubleGet);
        }
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // Opening without arguments shows the mask but skips loading the ad count and the
            // reward; args[0] is read as the Shipper.
            if(args.Length == 0)
            {
                return;
            }
            
            if(GameExtensions.CheckIsNewDay())
            {
                m_CurrentAdCount = 0;
                PlayerPrefs.SetInt(CURRENT_AD_COUNT_KEY, m_CurrentAdCount);
            }
            else
            {
                m_CurrentAdCount = PlayerPrefs.GetInt(CURRENT_AD_COUNT_KEY, 0);
            }

            // With ten or more completed ads today the double button is hidden; counts 0 to 9 show
            // it.
            if(m_CurrentAdCount >= 10)
            {
                m_AdBtn.gameObject.SetActive(false);
            }
            else
            {
                m_AdBtn.gameObject.SetActive(true);
            }
            
            m_Shipper=args[0] as Shipper;
            if(m_Shipper==null)
            {
                Log.e("00000000000000000000000000000");
            }
            // The reward is read once here and kept in m_GetCount, so both buttons grant the
            // amount that was displayed.
            m_GetCount=m_Shipper.CheckShipIncomeValue();
            m_RewardText.text=StringHelper.FormatBigMoney(m_GetCount); 
            TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_AdSceneOpen("ShipperReward");
            m_DesLan.text =TDLanguageTable.Get("UI_Ship_Des");
            m_getDoubleLan.text = TDLanguageTable.Get("UI_Btn_GetDouble");
            m_GetLan.text = TDLanguageTable.Get("UI_Btn_Get");
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
        }
        void DoubleGet()
        {
            if (TSingleton<ADShowControl>.S.IsADRewardReady())
            {
                TSingleton<ADShowControl>.S.ShowIncentiveAD(OnADCallBack, "ShipperReward",null, "Reward0");
            }
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("UI_FloatMassage_AD"));
            }
        }
        private void OnADCallBack()
        {
            // Double reward: a displayed income of 500 grants 1000.
            DataClassHandler<GameData>.data.AddCoin(m_GetCount*2,TMonoSingleton<GameCtrl>.S.StreetGold);

            // The counter is saved right away so the daily cap survives a restart; the cap is only
            // checked again on the next opening.
            m_CurrentAdCount++;
            PlayerPrefs.SetInt(CURRENT_AD_COUNT_KEY,   m_CurrentAdCount);
            
            // The exit is applied to the ship referenced by GameCtrl.m_ShipTrans, not to
            // m_Shipper, and is skipped when none is set.
            if(TMonoSingleton<GameCtrl>.S.m_ShipTrans!=null)
            {
                TMonoSingleton<GameCtrl>.S.m_ShipTrans.GetComponent<Shipper>().OnExit();
            }
            DataClassHandler<GameData>.data.AddLiftFinishShipCount();
            // The event payload is the finished shipment count and 1 joined by a semicolon, for
            // example "12;1".
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("OrderFinish", string.Format("{0};{1}", DataClassHandler<GameData>.data.m_LiftFinishShipCount, 1));

            TMonoSingleton<AdRewardMgr>.S.EndAdTweenerAct(AdTweener.ShipperReward);
            DataClassHandler<GameData>.data.m_AchievementData.AddAchievement(AchievementType.TakeOutTimes);
            DataClassHandler<GameData>.data.m_DailyTaskData.AddDailyTask(DailyTaskType.Ship);
            TMonoSingleton<EffectControl>.S.PlayMoneyCollectEffect(transform, TMonoSingleton<GameCtrl>.S.StreetGold, 1f);
            HideSelfWithAnim();
        }

        /// <summary>
        /// Single reward path: grants m_GetCount once and leaves the ad counter untouched.
        /// </summary>
        void OnNormalGet()
        {
            DataClassHandler<GameData>.data.AddCoin(m_GetCount,TMonoSingleton<GameCtrl>.S.StreetGold);
            OnGet();
        }
        void OnGet()
        {
            if(TMonoSingleton<GameCtrl>.S.m_ShipTrans!=null)
            {
                TMonoSingleton<GameCtrl>.S.m_ShipTrans.GetComponent<Shipper>().OnExit();
            }
            DataClassHandler<GameData>.data.AddLiftFinishShipCount();
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("OrderFinish", string.Format("{0};{1}", DataClassHandler<GameData>.data.m_LiftFinishShipCount, 1));

            TMonoSingleton<AdRewardMgr>.S.EndAdTweenerAct(AdTweener.ShipperReward);
            DataClassHandler<GameData>.data.m_AchievementData.AddAchievement(AchievementType.TakeOutTimes);
            DataClassHandler<GameData>.data.m_DailyTaskData.AddDailyTask(DailyTaskType.Ship);
            TMonoSingleton<EffectControl>.S.PlayMoneyCollectEffect(transform, TMonoSingleton<GameCtrl>.S.StreetGold, 1f);
            HideSelfWithAnim();
        }
    }
}
