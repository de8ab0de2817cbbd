using System;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Scaled timers recorded in MyTimerMgr, so that CancelMyAll can stop them all, as a street
    /// change does.
    /// </summary>
    public static class MyTimerExtensions
    {
        /// <summary>
        /// With lessOnFinish, the id is dropped from the record once the last call has run.
        /// </summary>
        public static int MyPost2Scale(this Timer timer, Action<int> callback, float delay, int repeat = 1, bool lessOnFinish = false)
        {
            int id = 0;
            id = timer.Post2Scale(count =>
            {
                if (lessOnFinish && count == repeat)
                {
                    TMonoSingleton<MyTimerMgr>.S.LessMyTimer(id);
                }
                callback(count);
            }, delay, repeat);
            TMonoSingleton<MyTimerMgr>.S.AddMyTimer(id);
            return id;
        }

        public static void CancelMyAll(this Timer timer)
        {
            foreach (int id in TMonoSingleton<MyTimerMgr>.S.m_MyTimerList)
            {
                timer.Cancel(id);
            }
            TMonoSingleton<MyTimerMgr>.S.m_MyTimerList.Clear();
        }
    }
}
