/*
 * A guide trigger that stores a price parsed as a BigInteger from its first parameter and keeps
 * its listener from Start until Stop.
 */
using System;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class MoneyEnoughTrigger : ITrigger
    {
        private Action<bool, ITrigger> m_Listener;
        private BigInteger m_UpPrice;
        /// <summary>
        /// Fixed at false, so OnEventListerner can only report false to the listener.
        /// </summary>
        public bool isReady
        {
            get
            {
                return false;
            }
        }

        public void SetParam(object[] param)
        {
            // With no parameters m_UpPrice keeps its default value.
            if (param.Length != 0)
            {
                m_UpPrice = new BigInteger((string)param[0]);
            }
        }

        public void Start(Action<bool, ITrigger> l)
        {
            m_Listener = l;
        }

        public void Stop()
        {
            m_Listener = null;
        }

        private void OnEventListerner(int key, params object[] args)
        {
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
