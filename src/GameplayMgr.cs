/*
 * Boots the gameplay session. InitGameplay creates helper objects, fills object pools with
 * customer and effect prefabs, starts background music, opens the gaming panel, hooks pause
 * events, and then starts the game, mail, web time and effect subsystems in sequence. When the app
 * pauses, the last offline time is saved. On resume, offline time is recomputed, and the offline
 * panel opens once it reaches 300. A repeating timer also saves the offline time during play, and
 * the Unity pause message schedules local notifications.
 */
using System;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class GameplayMgr : TMonoSingleton<GameplayMgr>
    {
        private SpritesHandler m_SprHandler;
        public SpritesHandler GameSprHandler { get { return m_SprHandler; } }

        private PlayerInfoMgr m_PlayerInfoMgr;

        /// <summary>
        /// Order matters here. Pools are filled and m_SpriteRes is allocated before GameCtrl and
        /// EffectControl start, because pooled objects must be registered before they are allocated
        /// and EffectControl's coin effect reads sprites through m_SpriteRes.
        /// </summary>
        public void InitGameplay()
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEventLifeCircleSingle("InitGameplayMgr");

            //init something
            SoundButton.defaultClickSound = "click01";
            m_PlayerInfoMgr = new PlayerInfoMgr();

            m_SprHandler = new SpritesHandler();

            InitGOPool();

            TMonoSingleton<AudioMgr>.S.PlayBg("Audio_BGM",true);
            m_SpriteRes = ResLoader.Allocate("SpriteRes");

            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.GamingPanel);
            // The event delivers the pause flag in args[0]; OnApplicationPauseChange handles both
            // directions.
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationPauseChange, OnApplicationPauseChange);
            AutoSaveOfflineTime();
            TMonoSingleton<GameCtrl>.S.InitGameCtrl();
            TSingleton<MailInfoCtrl>.S.InitMailRefresh();
            TSingleton<WebTimeCtrl>.S.GetNetWorkCallBackDateTime();

            // If the stored offline time is already 300 or more at startup, the offline panel
            // opens and receives that amount.
            if (DataClassHandler<GameData>.data.m_Offlinetime >= 300)
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.OfflinePanel, DataClassHandler<GameData>.data.m_Offlinetime);
            }

            // EffectControl sets up its own MoneyCollect pool last.
            TMonoSingleton<EffectControl>.S.InitMgr();

        }
        /// <summary>
        /// Public sprite loader, assigned in InitGameplay. EffectControl looks up its coin and
        /// diamond icons through it, so it is null until InitGameplay has run.
        /// </summary>
        public ResLoader m_SpriteRes;
        /// <summary>
        /// Loads each prefab synchronously through its own ResLoader and registers a pool under a
        /// key that callers later pass to Allocate. The asset name and the pool key are written as
        /// separate strings, so renaming one means changing both. Every pool gets the same size
        /// arguments, 50 and 5.
        /// </summary>
        private void InitGOPool()
        {
            ResLoader res = ResLoader.Allocate("Customer_basketball");
            GameObject basketball = res.LoadSync("Customer_basketball") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_basketball", basketball, 50, 5);

            ResLoader res_girl = ResLoader.Allocate("Customer_girl");
            GameObject girl = res_girl.LoadSync("Customer_girl") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_girl", girl, 50, 5);

            ResLoader res_students = ResLoader.Allocate("Customer_students");
            GameObject students = res_students.LoadSync("Customer_students") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_students", students, 50, 5);

            ResLoader res_boy = ResLoader.Allocate("Customer_boy");
            GameObject boy = res_boy.LoadSync("Customer_boy") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_boy", boy, 50, 5);

            ResLoader res_old = ResLoader.Allocate("Customer_old");
            GameObject old = res_old.LoadSync("Customer_old") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_old", old, 50, 5);

            ResLoader res_exercise = ResLoader.Allocate("Customer_exercise");
            GameObject exercise = res_exercise.LoadSync("Customer_exercise") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_exercise", exercise, 50, 5);

            ResLoader res_newgirl = ResLoader.Allocate("Customer_newgirl");
            GameObject newgirl = res_newgirl.LoadSync("Customer_newgirl") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_newgirl", newgirl, 50, 5);

            ResLoader res_baishe = ResLoader.Allocate("Customer_baishe");
            GameObject baishe = res_baishe.LoadSync("Customer_baishe") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_baishe", baishe, 50, 5);

            ResLoader res_caishen = ResLoader.Allocate("Customer_caishen");
            GameObject caishen = res_caishen.LoadSync("Customer_caishen") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_caishen", caishen, 50, 5);

            ResLoader res_fahai = ResLoader.Allocate("Customer_fahai");
            GameObject fahai = res_fahai.LoadSync("Customer_fahai") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_fahai", fahai, 50, 5);

            ResLoader res_nezha = ResLoader.Allocate("Customer_nezha");
            GameObject nezha = res_nezha.LoadSync("Customer_nezha") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_nezha", nezha, 50, 5);

            ResLoader res_sanxiannv = ResLoader.Allocate("Customer_sanxiannv");
            GameObject sanxiannv = res_sanxiannv.LoadSync("Customer_sanxiannv") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_sanxiannv", sanxiannv, 50, 5);

            ResLoader res_shouxian = ResLoader.Allocate("Customer_shouxian");
            GameObject shouxian = res_shouxian.LoadSync("Customer_shouxian") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_shouxian", shouxian, 50, 5);

            ResLoader res_yudi = ResLoader.Allocate("Customer_yudi");
            GameObject yudi = res_yudi.LoadSync("Customer_yudi") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Customer_yudi", yudi, 50, 5);

            ResLoader Effect_CoinFly_3res = ResLoader.Allocate("Effect_CoinFly_3");
            GameObject Effect_CoinFly_3 = Effect_CoinFly_3res.LoadSync("Effect_CoinFly_3") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Effect_CoinFly_3", Effect_CoinFly_3, 50, 5);

            // The floating coin text, ship tips and money prefabs share the same pool sizing as
            // the customers.
            ResLoader CustomerCoinResTex = ResLoader.Allocate("CustomerCoinsText");
            GameObject CustomerCoinObj = CustomerCoinResTex.LoadSync("CustomerCoinsText") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("CustomerCoinsText", CustomerCoinObj, 50, 5);


            ResLoader ShipAddTipsRes = ResLoader.Allocate("ShipAddTips");
            GameObject ShipAddTipsObj = ShipAddTipsRes.LoadSync("ShipAddTips") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("ShipAddTips", ShipAddTipsObj, 50, 5);

            ResLoader moneyPrefebRes = ResLoader.Allocate("moneyPrefeb");
            GameObject moneyPrefebObj = moneyPrefebRes.LoadSync("moneyPrefeb") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("moneyPrefeb", moneyPrefebObj, 50, 5);


        }
        /// <summary>
        /// args[0] is the pause flag: false means the app resumed, true means it paused.
        /// </summary>
        protected void OnApplicationPauseChange(int key, params object[] args)
        {
            if (!(bool)args[0])//unapuse
            {
                Log.i("Game Unpause.");
                // Offline time is refreshed before the 300 check, so the panel receives the value
                // for the pause that just ended.
                DataClassHandler<GameData>.data.CheckOfflineTime();
                if (DataClassHandler<GameData>.data.m_Offlinetime >= 300)
                {
                    TMonoSingleton<UIMgr>.S.OpenPanel(UIID.OfflinePanel, DataClassHandler<GameData>.data.m_Offlinetime);
                }
            }
            else //pause
            {
                Log.i("Game pause.");
                // Saves the last offline time while the app goes to the background.
                DataClassHandler<GameData>.data.SetLastOfflineTime();
            }

        }

        /// <summary>
        /// Posts a callback to Timer with arguments 10 and -1. Each time it fires, it saves the
        /// last offline time, so the saved value is refreshed during play and not only on pause.
        /// </summary>
        private void AutoSaveOfflineTime()
        {
            TMonoSingleton<Timer>.S.Post2Really((int x) => { DataClassHandler<GameData>.data.SetLastOfflineTime(); }, 10, -1);
        }

        /// <summary>
        /// Unity calls this on both pause and resume, but only pausing schedules notifications. All
        /// four use repeatDay 1440: one is set six hours from now, and three pass 11, 19 and 20 in
        /// place of a DateTime.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {


            if (pauseStatus)
            {

                TMonoSingleton<NotificationMgr>.S.SendNotification(TDLanguageTable.Get("UI_Product_Name"), TDLanguageTable.Get("UI_SendNotification_1"), System.DateTime.Now.AddHours(6), repeatDay: 1440);
                TMonoSingleton<NotificationMgr>.S.SendNotification(TDLanguageTable.Get("UI_Product_Name"), TDLanguageTable.Get("UI_SendNotification_2"), 11, repeatDay: 1440);
                TMonoSingleton<NotificationMgr>.S.SendNotification(TDLanguageTable.Get("UI_Product_Name"), TDLanguageTable.Get("UI_SendNotification_2"), 19, repeatDay: 1440);
                TMonoSingleton<NotificationMgr>.S.SendNotification(TDLanguageTable.Get("UI_Product_Name"), TDLanguageTable.Get("UI_SendNotification_3"), 20, repeatDay: 1440);
            }
        }
    }
}
