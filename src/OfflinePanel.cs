/*
 * Shows the coins earned while the game was closed and lets the player claim them, either normally
 * or doubled after a rewarded ad. The open argument is the offline time in seconds. The reward is
 * computed once on open from the current per-second value, with payable time capped at two hours,
 * and is shown in both single and doubled form. Button listeners and the mask panel are added in
 * OnOpen and removed in OnClose. Both claim paths start the hide animation and credit coins with a
 * collect effect, and the panel closes itself when the hide animation completes.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using System;
namespace SydaTia.Game
{
    public class OfflinePanel : AbstractAnimPanel
    {
        [SerializeField]
        Text m_DetailsText; //信息
        [SerializeField]
        Text m_MoneyText; //金币
        [SerializeField]
        Text m_ADMoneyText; //看广告获得的双倍金币
        [SerializeField]
        Button m_NormalClaimBtn; //普通领取
        [SerializeField]
        Button m_AdClaimBtn; //看广告领取
        [SerializeField]
        Button m_CLoseBtn; //关闭
        [SerializeField]
        Text m_TitleLan;
        [SerializeField]
        Text m_GetLan;

        /// <summary>
        /// Single-claim amount; the ad claim and its label use twice this value.
        /// </summary>
        private BigInteger m_OfflineMoney = 0; //离线金币
        int m_OfflineTime; //离线时间

        /// <summary>
        /// Seconds actually paid for, capped at 7200 (two hours); m_OfflineTime keeps the full
        /// value for the description text.
        /// </summary>
        int m_EarnOfflineTime;
        protected override void OnUIInit()
        {
            base.OnUIInit();
        }
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            if (args.Length != 0)
            {
                m_OfflineTime = (int)args[0];
                // Negative times become 0, which makes the reward 0.
                m_OfflineTime = Mathf.Max(0, m_OfflineTime);
                //离线补偿只有两个小时
                m_EarnOfflineTime = Math.Min(m_OfflineTime, 7200);

                // Example: per-second value 100, 7200 s, rate 2 gives 100*7200/5/2 = 72000. Each
                // division truncates. The rate must be at least 1; a zero divisor throws.
                m_OfflineMoney = (TMonoSingleton<GameCtrl>.S.CheckToTalSecondValue() * (BigInteger)m_EarnOfflineTime / 5/ new BigInteger(DataClassHandler<GameData>.data.m_DoubleRate));
            }
            // With no argument, the fields keep their earlier or default values, and those are
            // what get shown.
            UpdateMyUI();

            m_TitleLan.text = TDLanguageTable.Get("UI_Offine_Title");
            m_GetLan.text = TDLanguageTable.Get("UI_Btn_Get");
    }

        protected override void OnOpen()
        {
            base.OnOpen();
            // The close button also claims the normal amount, so dismissing the panel still pays
            // out.
            m_CLoseBtn.onClick.AddListener(OnNormalClaimBtnClick);
            m_NormalClaimBtn.onClick.AddListener(OnNormalClaimBtnClick);
            m_AdClaimBtn.onClick.AddListener(OnAdClaimBtnClick);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_AdSceneOpen("OfflineAD");
        }
        protected override void OnClose()
        {
            base.OnClose();
            // Clears every listener on these buttons, matching the AddListener calls in OnOpen, so
            // reopening does not stack duplicates.
            m_CLoseBtn.onClick.RemoveAllListeners();
            m_NormalClaimBtn.onClick.RemoveAllListeners();
            m_AdClaimBtn.onClick.RemoveAllListeners();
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
        void UpdateMyUI(int key = 0, params object[] param)
        {
            // Shows the full offline time, not the capped one, so the text can show more than two
            // hours while the payout cannot exceed two hours' worth.
            m_DetailsText.text = string.Format(TDLanguageTable.Get("UI_Offine_Des"), StringHelper.ChangeSecondToHourMin(m_OfflineTime));
            m_MoneyText.text = StringHelper.FormatBigMoney(m_OfflineMoney);
            m_ADMoneyText.text = StringHelper.FormatBigMoney(m_OfflineMoney * 2);
        }

        void OnNormalClaimBtnClick()
        {
            // Hiding starts before the coins are credited; the panel closes itself in
            // OnPanelHideComplete once the animation ends.
            HideSelfWithAnim();
            DataClassHandler<GameData>.data.AddCoin(m_OfflineMoney, TMonoSingleton<GameCtrl>.S.StreetGold);
            TMonoSingleton<EffectControl>.S.PlayMoneyCollectEffect(m_NormalClaimBtn.transform, TMonoSingleton<GameCtrl>.S.StreetGold);
        }
        void OnAdClaimBtnClick()
        {
            if (TSingleton<ADShowControl>.S.IsADRewardReady())
            {
                TSingleton<ADShowControl>.S.ShowIncentiveAD(OnADCallBack, "OfflineAD", null, "Reward0");
            }
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("UI_FloatMassage_AD"));
            }
        }
        /// <summary>
        /// Passed to ShowIncentiveAD as the completion callback; it pays double the computed
        /// amount, matching the m_ADMoneyText label.
        /// </summary>
        void OnADCallBack()
        {
            HideSelfWithAnim();
            DataClassHandler<GameData>.data.AddCoin(m_OfflineMoney * 2, TMonoSingleton<GameCtrl>.S.StreetGold);
            TMonoSingleton<EffectControl>.S.PlayMoneyCollectEffect(m_AdClaimBtn.transform, TMonoSingleton<GameCtrl>.S.StreetGold);
        }

    }
}
