/*
 * Fetches the current time from a web server's HTTP Date header into the shared m_dateTime field,
 * then judges that time against fixed hour windows of the same day to decide whether sign-in is
 * open. GetNetWorkCallBackDateTime has to run first, since every window check reads m_dateTime.
 * When offline or on any failure it stores a fixed 1970 time at 01:01:01, which lies outside every
 * window. The callback runs synchronously before the method returns and receives true only after a
 * successful parse.
 */
using Qarth;
using System;
using UnityEngine;

namespace SydaTia.Game
{
    public class WebTimeCtrl : TSingleton<WebTimeCtrl>
    {
        public DateTime m_dateTime;

        // 从百度获取服务器时间
        public void GetNetWorkCallBackDateTime(Action<bool> action = null)
        {
            if (!CheckNetWork())
            {
                m_dateTime = new DateTime(1970, 1, 1, 1, 1, 1);
                action?.Invoke(false);
                return;
            }
            System.Net.WebRequest wrt = null;
            System.Net.WebResponse wrp = null;
            System.Net.WebHeaderCollection webHeader = null;
            string strDateTime = string.Empty;
            try
            {
                // The GAME_WEBTIME_URL setting points the request at another server.
                wrt = System.Net.WebRequest.Create(Environment.GetEnvironmentVariable("GAME_WEBTIME_URL") ?? "https://www.baidu.com");
                // GetResponse blocks the calling thread, for up to about three seconds with this
                // timeout.
                wrt.Timeout = 3000;
                wrt.Credentials = System.Net.CredentialCache.DefaultCredentials;
                wrp = wrt.GetResponse();
                webHeader = wrp.Headers;
                foreach (var item in webHeader.AllKeys)
                {
                    if (item == "Date")
                    {
                        strDateTime = webHeader[item];
                    }
                }
                // The parse follows the current culture and turns the GMT header into device-local
                // time, so the hour windows are judged in local hours.
                m_dateTime = Convert.ToDateTime(strDateTime);
            }
            catch (Exception)
            {
                // A failed request or a missing or unreadable Date header falls back as offline.
                m_dateTime = new DateTime(1970, 1, 1, 1, 1, 1);
                action?.Invoke(false);
                return;
            }
            finally
            {
                // Runs on success and after the catch's return alike.
                if (wrt != null) wrt.Abort();
                if (wrp != null) wrp.Close();
                if (webHeader != null) webHeader.Clear();
            }
            action?.Invoke(true);
        }
        
        //检查网络
        public bool CheckNetWork()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                return true;
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                return true;
            }
            // Any other reachability value counts as offline; this checks only the device's
            // connection, not that the server answers.
            return false;
        }


        // 获取指定时间的时间戳(10位时间戳)
        private long GetTimestamp(int year, int month, int day, int hour, int minute, int second)
        {
            long time = 0;
            try
            {
                // Out-of-range parts, such as hour 24, throw here and the method returns 0
                // instead.
                DateTime dt = new DateTime(year, month, day, hour, minute, second);

                DateTime originTime = new DateTime(1970, 1, 1);

                time = (long)(dt - originTime).TotalSeconds;
            }
            catch (Exception)
            {
            }
            return time;
        }
        // 获取当前时间的时间戳(10位时间戳)
        private long GetTimestamp(DateTime dateTime)
        {
            // Milliseconds are dropped, so 12:00:00.900 compares equal to 12:00:00 and still
            // counts as inside the 10–12 window.
            return GetTimestamp(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
        }

        // 获取指定数值当前时间的时间戳(10位时间戳)
        private long GetTimeToday(int hour)
        {            return GetTimestamp(m_dateTime.Year, m_dateTime.Month, m_dateTime.Day, hour, 0, 0);
        }

        // 当天的10-12时
        public bool CheckIs10_12()
        {
            if (GetTimestamp(m_dateTime) >= GetTimeToday(10) && GetTimestamp(m_dateTime) <= GetTimeToday(12))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // 当天的18-20时
        public bool CheckIs18_20()
        {
            // Both ends are inclusive: at exactly 20:00:00 this 18–20 check and the 20–22 check
            // both return true.
            if (GetTimestamp(m_dateTime) >= GetTimeToday(18) && GetTimestamp(m_dateTime) <= GetTimeToday(20))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // 当天的20-22时
        public bool CheckIs20_22()
        {
            if (GetTimestamp(m_dateTime) >= GetTimeToday(20) && GetTimestamp(m_dateTime) <= GetTimeToday(22))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // 在特定时间段内且当天还未签到
        public bool CanSignIn()
        {
            // Sign-in is open in 10–12 only while m_IsEarn10 is false and in 18–20 only while
            // m_IsEarn18 is false; the 20–22 window never opens sign-in here.
            bool result1 = CheckIs10_12() && !DataClassHandler<GameData>.data.m_IsEarn10;
            bool result2 = CheckIs18_20() && !DataClassHandler<GameData>.data.m_IsEarn18;

            if (result1)
            {
                return true;
            }
            else if (result2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
