// Stand-in for Qarth's SDK parts, which are outside services here: ads (ready, and rewarding
// after a short simulated showing), analytics, audio, notifications and rating (all logged),
// platform login (calls back as a guest), purchase (answers unpaid), the SDK adapter (its exit
// quits) and the security checker (logs and grants nothing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public class AdInterface
    {
        public readonly string name;

        public AdInterface(string name)
        {
            this.name = name;
        }

        public bool isAdReady
        {
            get { return AdsMgr.adsReady; }
        }
    }

    public class AdsMgr : TSingleton<AdsMgr>
    {
        /// <summary>
        /// Whether the ad slots are ready: true unless the environment variable GAME_ADS_READY is
        /// "0" or a test sets it.
        /// </summary>
        public static bool adsReady = Environment.GetEnvironmentVariable("GAME_ADS_READY") != "0";

        readonly Dictionary<string, AdInterface> m_Interfaces = new Dictionary<string, AdInterface>();

        public void InitAllAdData()
        {
            Log.i("Init[AdsMgr]");
        }

        public AdInterface GetAdInterface(string name)
        {
            if (!m_Interfaces.TryGetValue(name, out AdInterface ad))
            {
                ad = new AdInterface(name);
                m_Interfaces.Add(name, ad);
            }
            return ad;
        }
    }

    /// <summary>
    /// Shows an ad: after SHOW_TIME seconds of simulated time the result callback hears
    /// (shown, rewarded, clicked, placement), shown and rewarded when the slots are ready.
    /// </summary>
    public class AdDisplayer
    {
        const float SHOW_TIME = 1f;

        string m_PlacementID;
        Action<bool, bool, bool, string> m_Callback;

        public static AdDisplayer Builder()
        {
            return new AdDisplayer();
        }

        public AdDisplayer SetPlacementID(string id)
        {
            m_PlacementID = id;
            return this;
        }

        public AdDisplayer SetOnAdShowResultCallback(Action<bool, bool, bool, string> callback)
        {
            m_Callback = callback;
            return this;
        }

        public void Show(string tag)
        {
            bool ready = AdsMgr.adsReady;
            Log.i("Ad show {0} [{1}] ready={2}", m_PlacementID, tag, ready);
            TMonoSingleton<Timer>.S.Post2Scale(x => m_Callback?.Invoke(ready, ready, false, m_PlacementID), SHOW_TIME);
        }
    }

    public static class SatoriEvtDefine
    {
        public enum StageUnlockType
        {
            Coins,
            Diamonds,
        }
    }

    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void CustomEvent(string eventName, string label = "")
        {
            Log.i("Analytics {0} {1}", eventName, label);
        }

        public void CustomEventLifeCircleSingle(string eventName)
        {
            CustomEvent(eventName);
        }

        public void SatoriEvt_StageUpdate(string stage, SatoriEvtDefine.StageUnlockType type)
        {
            CustomEvent("StageUpdate", stage + ";" + type);
        }

        public void SatoriEvt_StageUnlock(string stage, SatoriEvtDefine.StageUnlockType type)
        {
            CustomEvent("StageUnlock", stage + ";" + type);
        }

        public void SatoriEvt_AdSceneOpen(string scene)
        {
            CustomEvent("AdSceneOpen", scene);
        }

        public void SatoriEvt_AcquireToken(string token, string count, string source)
        {
            CustomEvent("AcquireToken", token + ";" + count + ";" + source);
        }
    }

    public class SoundButton
    {
        public static string defaultClickSound;
    }

    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        public void PlayBg(string name, bool loop = true)
        {
            Log.i("Audio bg {0}", name);
        }

        public int PlaySound(string name, bool loop = false, Action<int> callback = null, int customID = -1)
        {
            Log.i("Audio {0}", name);
            return -1;
        }
    }

    public class NotificationMgr : TMonoSingleton<NotificationMgr>
    {
        public void SendNotification(string title, string content, DateTime time, int repeatDay = 0)
        {
            Log.i("Notification at {0}: {1} / {2} (repeat {3})", time, title, content, repeatDay);
        }

        public void SendNotification(string title, string content, int hour, int repeatDay = 0)
        {
            Log.i("Notification at {0}:00: {1} / {2} (repeat {3})", hour, title, content, repeatDay);
        }
    }

    public class PlatformLoginMgr : TMonoSingleton<PlatformLoginMgr>
    {
        /// <summary>
        /// Logs in as a guest and calls back at once.
        /// </summary>
        public void InitPlatformLogin(Action callback)
        {
            Log.i("Platform login: guest");
            callback?.Invoke();
        }
    }

    public class WeGameSdkAdapter : TMonoSingleton<WeGameSdkAdapter>
    {
        public void ExitGame(Action callback)
        {
            callback?.Invoke();
            Application.Quit();
        }
    }

    public class SDKMgr : TMonoSingleton<SDKMgr>
    {
        public void Init()
        {
            Log.i("Init[SDKMgr]");
        }
    }

    public class SecurityMgr : TSingleton<SecurityMgr>
    {
        public void DoSecurityChecker()
        {
            Log.i("Security check: nothing granted");
        }
    }

    /// <summary>
    /// The store: every purchase answers unpaid.
    /// </summary>
    public class PurchaseModule : TSingleton<PurchaseModule>
    {
        public void Init()
        {
            Log.i("Init[PurchaseModule]: unpaid");
        }
    }

    public class SignSystem : TSingleton<SignSystem>
    {
        public void InitSignSystem()
        {
        }
    }

    public class ColorModule : TSingleton<ColorModule>
    {
        public void Init()
        {
        }
    }
}

namespace SDK
{
    public class RateMgr : Qarth.TMonoSingleton<RateMgr>
    {
        public void RequestReview()
        {
            Qarth.Log.i("Rate: review requested");
        }
    }
}
