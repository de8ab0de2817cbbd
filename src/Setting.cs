/*
 * A singleton holding the buzzer setting, read from PlayerPrefs when the singleton initializes and
 * written back on change.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class Setting : TSingleton<Setting>
    {
        private bool m_IsBuzzerAble;
        private const string BUZZER = "BUZZER";

        public override void OnSingletonInit()
        {
            LoadPrefs();
        }

        public bool isBuzzerAble
        {
            get { return m_IsBuzzerAble; }
            set
            {
                // Setting an unchanged value skips the PlayerPrefs write.
                if (m_IsBuzzerAble == value)
                {
                    return;
                }
                m_IsBuzzerAble = value;
                // The value is stored inverted, with 0 for enabled and 1 for disabled, to match
                // LoadPrefs, where a missing key reads as 0 and so enables the buzzer.
                PlayerPrefs.SetInt(BUZZER, value ? 0 : 1);
            }
        }

        private void LoadPrefs()
        {
            m_IsBuzzerAble = PlayerPrefs.GetInt(BUZZER).Equals(0);
        }
    }
}
