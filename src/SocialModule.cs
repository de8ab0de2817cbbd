/*
 * A social singleton that subscribes to the SDK's login and rank-score refresh events and
 * refreshes rank info at init and after each login; the refresh and score handlers have empty
 * bodies.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class SocialModule : TSingleton<SocialModule>
    {
        public void InitSocialModule()
        {
            TSingleton<EventSystem>.S.Register(SDKEventID.OnFBLoginEvent, OnFBLoginEvent);
            TSingleton<EventSystem>.S.Register(SDKEventID.OnFBRefreshRankScoreEvent, OnFBRefreshScoreEvent);
            RefreshRankInfo();
        }

        protected void OnFBLoginEvent(int key, params object[] args)
        {
            RefreshRankInfo();
        }

        protected void OnFBRefreshScoreEvent(int key, params object[] args)
        {
        }

        protected void RefreshRankInfo()
        {
        }
    }
}
