using System;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public static class GameExtensions
    {
        /// <summary>
        /// True on the first check of a new day; the day is then recorded in the save
        /// (DailyTask_Day), so later checks that day answer false.
        /// </summary>
        public static bool CheckIsNewDay()
        {
            int today = (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay);
            if (DataClassHandler<GameData>.data.DailyTask_Day == today)
            {
                return false;
            }
            DataClassHandler<GameData>.data.SetDailyTask_Day(today);
            return true;
        }

        public static Sprite FindSprite(this ResLoader loader, string atlasName, string spriteName)
        {
            return Resources.Load<Sprite>(atlasName + "/" + spriteName);
        }

        /// <summary>
        /// For example, 3725 gives "01:02:05", and 125 gives "02:05".
        /// </summary>
        public static string SecondToTime(this int seconds)
        {
            TimeSpan ts = TimeSpan.FromSeconds(Math.Max(0, seconds));
            if (ts.TotalHours >= 1)
            {
                return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
            }
            return string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// Places the UI rect over the point the scene camera shows at worldPos; the UI root has
        /// its origin at the centre of the screen.
        /// </summary>
        public static void ScenePosition2UIPosition(Camera sceneCamera, Camera uiCamera, Vector3 worldPos, RectTransform target)
        {
            Vector3 screen = sceneCamera.WorldToScreenPoint(worldPos);
            target.position = new Vector3(screen.x - Screen.width / 2f, screen.y - Screen.height / 2f, 0);
        }
    }
}
