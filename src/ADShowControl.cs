/*
 * Shows interstitial and rewarded ads through AdsMgr and AdDisplayer, but only when the ad
 * interface named by the caller reports ready. A rewarded call stores its handlers in two events.
 * OnShowBounsCallBack is passed to the displayer as the result callback: it runs either the
 * success handlers or the fallback handlers, then clears the events. If the ad is not ready,
 * nothing is shown, stored or counted, and the caller gets no callback at all.
 */
using DG.Tweening;
using SydaTia.Game;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class ADShowControl : TSingleton<ADShowControl>
    {
        public delegate void m_CallBack();
        public event m_CallBack m_SucessCall;
        public event m_CallBack m_DefaultCall;
        /// <summary>
        /// The interstitial is shown with a null result callback, so nothing here reacts to how it
        /// ended.
        /// </summary>
        public void ShowInterAD(string Label = "InterFace", string InterName = "Inter0")
        {
            if (AdsMgr.S.GetAdInterface(InterName).isAdReady)
            {
                AdDisplayer.Builder().SetPlacementID(Define.AD_MAIN_INTER).SetOnAdShowResultCallback(null).Show(Label);
            }
        }
        public void ShowIncentiveAD(m_CallBack m_SucessADCallBack, string showlabel = "Reward", m_CallBack m_DefaultDCallBack = null, string RewardName = "Reward0")
        {
            if (AdsMgr.S.GetAdInterface(RewardName).isAdReady)
            {
                // Handlers are added with +=, so any handlers still stored from an earlier call
                // that got no result fire together with these ones.
                m_SucessCall += m_SucessADCallBack;
                m_DefaultCall += m_DefaultDCallBack;
                AdDisplayer.Builder().SetPlacementID(Define.AD_MAIN_REWARD).SetOnAdShowResultCallback(OnShowBounsCallBack).Show(showlabel);
                // The counter goes up when the ad is requested, before any result is known.
                DataClassHandler<GameData>.data.AddLiftADCount();
            }
        }

        private void OnShowBounsCallBack(bool isShowSuccess, bool isRewardSuccess, bool IsClick, string rewardID)
        {
            // Only an ad that was both shown and rewarded counts as success; a shown but
            // unrewarded ad takes the fallback path.
            if (isShowSuccess && isRewardSuccess)
            {
                if (m_SucessCall != null)
                {
                    m_SucessCall();
                    // Both events are emptied so the next rewarded ad starts with no handlers left
                    // over.
                    m_SucessCall = null;
                    m_DefaultCall = null;
                }
            }
            else
            {
                if (m_DefaultCall != null)
                {
                    m_DefaultCall();
                    m_DefaultCall = null;
                }
                // The success handlers are dropped on failure so that a later success cannot pay
                // out this call's reward.
                m_SucessCall = null;
            }
        }

        public bool IsADRewardReady()
        {
            return AdsMgr.S.GetAdInterface("Reward0").isAdReady;
        }
        public bool IsADInterReady()
        {
            return AdsMgr.S.GetAdInterface("Inter0").isAdReady;
        }
    }
}
