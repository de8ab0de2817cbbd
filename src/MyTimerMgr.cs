/*
 * Keeps a shared list of timer ids that callers register and remove. Duplicates are allowed, and
 * LessMyTimer removes only the first match.
 */
using System.Collections.Generic;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class MyTimerMgr : TMonoSingleton<MyTimerMgr>
    {
        public List<int> m_MyTimerList = new List<int>();
        public void AddMyTimer(int index)
        {
            if (m_MyTimerList == null) { m_MyTimerList = new List<int>(); }
            m_MyTimerList.Add(index);
        }
        public void LessMyTimer(int index)
        {
            m_MyTimerList.Remove(index);
        }

    }
}
