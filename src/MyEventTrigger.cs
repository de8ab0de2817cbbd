/*
 * A guide trigger that becomes ready when a GuideEventTrigger event carries its configured guide
 * ID. Start registers it for that event, and Stop unregisters it, clears readiness and drops the
 * listener, so events reach it only between those calls.
 */
using System;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class MyEventTrigger : ITrigger
    {
        private Action<bool, ITrigger> m_Listener;
        /// <summary>
        /// This stays -1 until SetParam reads an ID.
        /// </summary>
        private int m_GuideID = -1;
        private bool CanGuide;

        public bool isReady
        {
            get
            {
                return CanGuide;
            }
        }

        public static string GetLastKeyStepKey(int guideID)
        {
            // For example, guide 3 gives "guidekey_3".
            return $"guidekey_{guideID}";
        }

        public void SetParam(object[] param)
        {
            if (param.Length != 0)
            {
                m_GuideID = Helper.String2Int((string)param[0]);
            }
        }

        public void Start(Action<bool, ITrigger> l)
        {
            m_Listener = l;
            TSingleton<EventSystem>.S.Register(EventID.GuideEventTrigger, OnEventListerner);
        }

        public void Stop()
        {
            m_Listener = null;
            CanGuide = false;
            TSingleton<EventSystem>.S.UnRegister(EventID.GuideEventTrigger, OnEventListerner);
        }

        private void OnEventListerner(int key, params object[] args)
        {
            if (args.Length == 0)
            {
                return;
            }
            // The first argument is cast to int, so senders must pass an int, such as
            // DelayControlCommand's next step id.
            if (m_GuideID != (int)args[0])
            {
                return;
            }
            // Readiness stays set until Stop clears it, so the listener is always told true here.
            CanGuide = true;            
            if (isReady)
            {
                m_Listener(true, this);
            }
            else
            {
                m_Listener(false, this);
            }
        }
    }
}
