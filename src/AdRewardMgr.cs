/*
 * Decides when to offer a reward ad and which offer to push, and keeps a capped stock of ad uses
 * saved in PlayerPrefs. Init runs once booth 1 reaches level 20: it restores the stock, starts a
 * refill timer and starts the first countdown. When a countdown fires, startCountDown sends one
 * button event and cancels its timer, or tries again after 10 when no ad is ready or no uses are
 * left. EndADTweemer and OnClickBtn restart the countdown with a new delay.
 */
using Qarth;
using System;
using UnityEngine;


namespace SydaTia.Game
{
    public class AdRewardMgr : TMonoSingleton<AdRewardMgr>
    {
        public static readonly int MAX_POINT_COUNT = 20;
        public static readonly string POINT_COUNT_KEY = "point_count_key_ls001";
        
        private int m_CurrentPointCount = 20;
        
        /// <summary>
        /// Delay before the next prompt. OnClickBtn lowers it by 5, down to a floor of 30, and
        /// EndADTweemer resets it to 30 and may add 5.
        /// </summary>
        float sumTime = 0;
        /// <summary>
        /// Set for 3 * 60 after a lion reward closes; while it is set, the regal offer is pushed in
        /// place of the lion offer.
        /// </summary>
        bool isSpeedUpCD = false;
        private Booth m_Booth;

        public Action<AdTweener> EndAdTweenerAct;
        public int RegalType;
        private int AdRewardTimerId;

        public void Init()
        {
            
            // Below level 20 nothing starts: no countdown and no refill timer.
            if (DataClassHandler<GameData>.data.m_Seven_BoothData.GetSeven_Cell_Data(1).lv < 20) return;
            sumTime = 45;
            isSpeedUpCD = false;
            StartADTimeDown(sumTime);
            
            // 读取次数信息
            if (GameExtensions.CheckIsNewDay())
            {
                m_CurrentPointCount = MAX_POINT_COUNT;
            }
            else
            {
                m_CurrentPointCount = PlayerPrefs.GetInt(POINT_COUNT_KEY, MAX_POINT_COUNT);
                //离线时间给补偿
                m_CurrentPointCount = Mathf.Clamp(m_CurrentPointCount + DataClassHandler<GameData>.data.m_Offlinetime / 600, 0, MAX_POINT_COUNT);
            }
            
            //定时增加
            TMonoSingleton<Timer>.S.Post2Really(v =>
            {
                // Refill tick: adds one use and saves, never going past MAX_POINT_COUNT.
                m_CurrentPointCount = Mathf.Clamp(m_CurrentPointCount + 1, 0, MAX_POINT_COUNT);
                SavePointData();
            }, 3 * 60f, -1);
            SavePointData();
            
        }
        
        public void StartADTimeDown(float time)
        {
           AdRewardTimerId = TMonoSingleton<Timer>.S.Post2Really(startCountDown, time);
        }
        
        
       public void StopADTimeDown()
        {
            TMonoSingleton<Timer>.S.Cancel(AdRewardTimerId);
        }
        
        void startCountDown(int a)
        {
            // Needs a ready ad on the Reward0 slot and a stock above 0; otherwise it polls again
            // after 10.
            if (TSingleton<AdsMgr>.S.GetAdInterface("Reward0").isAdReady&&m_CurrentPointCount>0) 
            {
                m_Booth = TMonoSingleton<GameCtrl>.S.CheckCanBigLevelUpBooth();
                // A booth that can take a big level-up, up to big level 6, wins over the other
                // offers. Guide 9 runs until it is finished, pointing at that booth's button.
                if (m_Booth != null&&m_Booth.booth_BigLv<=6)
                {
                    TSingleton<EventSystem>.S.Send(EventID.OnPushBoothBigLevelUpBtn, m_Booth);
                    if (!TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(9))
                    {
                        TMonoSingleton<MyGuideMgr>.S.StartMyGuide(9,
                            ((GamingPanel)TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel)).GetBigLevelUpBtn());
                    }
                    TMonoSingleton<Timer>.S.Cancel(AdRewardTimerId);
                    return;
                }
                if (TMonoSingleton<GameCtrl>.S.m_SpeedUpState == MakeFoodSpeedUpState.SpeedUp || isSpeedUpCD == true)
                {
                    TSingleton<EventSystem>.S.Send(EventID.OnPushRegalBtn);
                    RegalType = RandomHelper.Range(0, 4);
                    TMonoSingleton<Timer>.S.Cancel(AdRewardTimerId);
                }
                else
                {
                    TSingleton<EventSystem>.S.Send(EventID.OnPushLionBtn);
                    TMonoSingleton<Timer>.S.Cancel(AdRewardTimerId);
                }
    
            }
            else
            {
                StartADTimeDown(10);
            }
        }

        public void EndADTweemer(AdTweener type)
        {
            // A lion reward with no cooldown running starts the cooldown and gives 35. A lion
            // reward during the cooldown leaves the delay at 30. Any other type gives min(35, 40)
            // = 35.
            sumTime = 30;
            if (type == AdTweener.LionReward)
            {
                if (isSpeedUpCD == false)
                {
                    isSpeedUpCD = true;
                    TMonoSingleton<Timer>.S.MyPost2Scale((a) =>
                    {
                        isSpeedUpCD = false;
                    }, 3 * 60, 1);
                    sumTime = Mathf.Min(sumTime + 5, 60);
                }
            }
            else
            {
                sumTime = Mathf.Min(sumTime + 5, 40);
            }
            StartADTimeDown(sumTime);
            EndAdTweenerAct.Invoke(type);
        }
        
        public void OnClickBtn(AdTweener type)
        {
            m_CurrentPointCount--;
            // Example: 35 becomes 30, and 30 stays at 30.
            sumTime = Mathf.Max(sumTime - 5, 30);
            StartADTimeDown(sumTime);
            EndAdTweenerAct.Invoke(type);
            SavePointData();
        }
        
        void SavePointData()
        {
            PlayerPrefs.SetInt(POINT_COUNT_KEY, m_CurrentPointCount);
            PlayerPrefs.Save();
        }

    }
}
