// Stand-in for Qarth's Timer: callbacks after a delay on scaled (Post2Scale) or real
// (Post2Really) time, repeated a number of times or, with -1, until cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public class Timer : TMonoSingleton<Timer>
    {
        class Item
        {
            public int id;
            public Action<int> callback;
            public float interval;
            public float due;
            public int repeat;
            public int count;
            public bool real;
        }

        readonly List<Item> m_Items = new List<Item>();
        int m_NextId = 1;

        /// <summary>
        /// Calls back every delay seconds of scaled time, repeat times (-1: until cancelled),
        /// with the number of calls so far; answers the id Cancel takes.
        /// </summary>
        public int Post2Scale(Action<int> callback, float delay, int repeat = 1)
        {
            return Post(callback, delay, repeat, false);
        }

        public int Post2Really(Action<int> callback, float delay, int repeat = 1)
        {
            return Post(callback, delay, repeat, true);
        }

        int Post(Action<int> callback, float delay, int repeat, bool real)
        {
            var item = new Item { id = m_NextId++, callback = callback, interval = delay, repeat = repeat, real = real };
            item.due = Now(real) + delay;
            m_Items.Add(item);
            return item.id;
        }

        static float Now(bool real)
        {
            return real ? Time.unscaledTime : Time.time;
        }

        public bool Cancel(int id)
        {
            return m_Items.RemoveAll(i => i.id == id) > 0;
        }

        void Update()
        {
            foreach (Item item in m_Items.ToArray())
            {
                while (m_Items.Contains(item) && Now(item.real) >= item.due)
                {
                    item.count++;
                    if (item.repeat >= 0 && item.count >= item.repeat)
                    {
                        m_Items.Remove(item);
                    }
                    item.due += Math.Max(item.interval, 0.0001f);
                    try
                    {
                        item.callback(item.count);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
