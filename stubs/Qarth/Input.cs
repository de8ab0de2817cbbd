// Stand-in for Qarth's keyboard input: KeyboardInputter calls the runs registered for a key,
// KeyCodeTracker calls its default listener when the back key (Escape) is released.
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public interface IInputter
    {
        void RegisterKeyCodeMonitor(KeyCode code, Run onKeyDown, Run onKeyUp, Run onKeyHold);
        void LateUpdate();
    }

    public class KeyboardInputter : IInputter
    {
        class Monitor
        {
            public KeyCode code;
            public Run down;
            public Run up;
            public Run hold;
        }

        readonly List<Monitor> m_Monitors = new List<Monitor>();

        public void RegisterKeyCodeMonitor(KeyCode code, Run onKeyDown, Run onKeyUp, Run onKeyHold)
        {
            m_Monitors.Add(new Monitor { code = code, down = onKeyDown, up = onKeyUp, hold = onKeyHold });
        }

        public void LateUpdate()
        {
            foreach (Monitor m in m_Monitors.ToArray())
            {
                if (Input.GetKeyDown(m.code))
                {
                    m.down?.Invoke();
                }
                if (Input.GetKey(m.code))
                {
                    m.hold?.Invoke();
                }
                if (Input.GetKeyUp(m.code))
                {
                    m.up?.Invoke();
                }
            }
        }
    }

    public class KeyCodeTracker
    {
        Run m_DefaultProcess;

        public void SetDefaultProcessListener(Run listener)
        {
            m_DefaultProcess = listener;
        }

        public void LateUpdate()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                m_DefaultProcess?.Invoke();
            }
        }
    }
}
