/*
 * Tracks daily task counters and 1-based tier levels indexed by the task enum, with table row ids
 * one higher. AddDailyTask increments a counter and broadcasts a refresh. When the count reaches
 * the current tier's target, taken from the requirement string split on '|', it also broadcasts
 * completion, and CompleteDailyTask then advances the level. RefreshData resets every task to
 * count 0 and level 1, sized to the current table.
 */
using Qarth;
using System.Collections.Generic;

namespace SydaTia.Game
{
    public class DailyTaskData : DataDirtyHandler
    {
        public List<int> m_DailyTaskList;
        public List<int> m_DailyTaskLevel;
        public DailyTaskData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

		public void Init()
		{
			m_DailyTaskList = new List<int>();
			m_DailyTaskLevel = new List<int>();
			for (int i = 0; i < TDDailyTaskTable.count; i++)
			{
				m_DailyTaskList.Add(0);
				m_DailyTaskLevel.Add(1);
			}
			// Marks the new lists dirty straight away.
			SetDataDirty();
		}

		public void OndataLoadFinish()
		{
			// Pads both lists for table rows added after saving, starting from the counter list's
			// length.
			if (TDDailyTaskTable.count > m_DailyTaskList.Count)
			{
				for (int i = m_DailyTaskList.Count; i < TDDailyTaskTable.count; i++)
				{
					m_DailyTaskList.Add(0);
					m_DailyTaskLevel.Add(1);
				}
			}
        }

        public void AddDailyTask(DailyTaskType atype)
        {
            m_DailyTaskList[(int)atype] += 1;
            TSingleton<EventSystem>.S.Send(EventID.OnDailyTaskRefresh);
            // The data is marked dirty before the completion check. The refresh event always goes
            // out before any completion event.
            SetDataDirty();

            //检查是否达标
            if (CheckIsDailTaskFinish(atype))
            {
                TSingleton<EventSystem>.S.Send(EventID.DailyTaskComplete);
            }
        }

        public int GetDailyTaskTimes(DailyTaskType atype)
        {
            return m_DailyTaskList[(int)atype];

        }

        public void CompleteDailyTask(DailyTaskType atype)
        {
            // The level rises only if the count meets the current tier's target; the refresh and
            // the dirty mark happen regardless.
            if (m_DailyTaskList[(int)atype] >= int.Parse(TDDailyTaskTable.GetData((int)atype + 1).requirement.Split('|')[m_DailyTaskLevel[(int)atype] - 1]))
            {
                m_DailyTaskLevel[(int)atype] += 1;
            }
            TSingleton<EventSystem>.S.Send(EventID.OnDailyTaskRefresh);
            SetDataDirty();
        }

        public int GetDailyTasklevel(DailyTaskType atype)
        {

            return m_DailyTaskLevel[(int)atype];
        }

        private bool CheckIsDailTaskFinish(DailyTaskType atype)
        {
            TDDailyTask tdDailyTask = TDDailyTaskTable.GetData((int)atype + 1);
            //完全达标
            if (tdDailyTask.requirement.Split('|').Length < GetDailyTasklevel(atype))
            {
                return false;
            }
            else
            {
                // Level 1 with "3|5" picks a target of 3. A count of 3 returns true and reports
                // "type;1" to analytics.
                int aimtime = int.Parse(tdDailyTask.requirement.Split('|')[GetDailyTasklevel(atype) - 1]);
                if (GetDailyTaskTimes(atype) >= aimtime)
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("DailyTask", string.Format("{0};{1}", atype, GetDailyTasklevel(atype)));
                    return true;
                }
                return false;
            }
        }

        public void RefreshData()
        {
            // Both lists are emptied and refilled to the current table size, so any saved length
            // is replaced. The lists must already exist.
            if (m_DailyTaskLevel.Count > 0 || m_DailyTaskList.Count > 0)
            {
                m_DailyTaskList.Clear();
                m_DailyTaskLevel.Clear();
            }
            for (int i = 0; i < TDDailyTaskTable.count; i++)
            {
                m_DailyTaskList.Add(0);
                m_DailyTaskLevel.Add(1);
            }
            SetDataDirty();
        }
    }
}
