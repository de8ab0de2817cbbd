/*
 * A guide trigger that becomes ready once a GuideEventTrigger event carries 1 as its first
 * argument. Between Start and Stop it answers every such event, telling the listener true once
 * ready and false before.
 */
using System;
using Qarth;

namespace SydaTia.Game
{
    public class StartGameTrigger : ITrigger
    {
        private Action<bool, ITrigger> m_Listener;

        public bool m_CanStart = false;

        public bool isReady
        {
            get
            {
                return m_CanStart;
            }
        }
        /// <summary>
        /// Takes no parameters; any that are given are ignored.
        /// </summary>
        public void SetParam(object[] param)
        {
            if (param.Length == 0)
            {
                return;
            }
        }

        public void Start(Action<bool, ITrigger> l)
        {
            m_Listener = l;
            TSingleton<EventSystem>.S.Register(EventID.GuideEventTrigger, OnEventListerner);
        }

        public void Stop()
        {
            m_CanStart = false;
            m_Listener = null;
            TSingleton<EventSystem>.S.UnRegister(EventID.GuideEventTrigger, OnEventListerner);
        }

        private void OnEventListerner(int key, params object[] args)
        {
            if (args.Length > 0)
            {
                // The argument is cast to int, so DelayControlCommand sending next step id 1 would
                // make this ready.
                if ((int)args[0] == 1)
                {
                    // Readiness stays set until Stop resets it, so later events with other values
                    // still report true.
                    m_CanStart = true;
                }
            }            
            
            // Unlike MyEventTrigger, events with other values still call the listener, which gets
            // false while not ready.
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
