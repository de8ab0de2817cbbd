// Stand-in for Qarth's EventSystem: handlers registered per enum key, called in order on Send.
using System;
using System.Collections.Generic;

namespace Qarth
{
    public delegate void OnEvent(int key, params object[] param);

    public enum EngineEventID
    {
        OnApplicationPauseChange = 100,
        OnApplicationQuit,
    }

    public enum SDKEventID
    {
        OnFBLoginEvent = 200,
        OnFBRefreshRankScoreEvent,
    }

    public class EventSystem : TSingleton<EventSystem>
    {
        readonly Dictionary<object, List<OnEvent>> m_Handlers = new Dictionary<object, List<OnEvent>>();

        public bool Register<T>(T key, OnEvent fun) where T : IConvertible
        {
            if (!m_Handlers.TryGetValue(key, out List<OnEvent> list))
            {
                list = new List<OnEvent>();
                m_Handlers.Add(key, list);
            }
            if (list.Contains(fun))
            {
                return false;
            }
            list.Add(fun);
            return true;
        }

        public void UnRegister<T>(T key, OnEvent fun) where T : IConvertible
        {
            if (m_Handlers.TryGetValue(key, out List<OnEvent> list))
            {
                list.Remove(fun);
            }
        }

        public bool Send<T>(T key, params object[] param) where T : IConvertible
        {
            if (!m_Handlers.TryGetValue(key, out List<OnEvent> list) || list.Count == 0)
            {
                return false;
            }
            int id = key.ToInt32(null);
            foreach (OnEvent fun in list.ToArray())
            {
                fun(id, param ?? new object[0]);
            }
            return true;
        }
    }
}
