/*
 * Tracks a counter and a 1-based tier level for each achievement type, indexed by the enum value,
 * while the table row id is one higher than that index. Init or OndataLoadFinish must size both
 * lists to the table before any other call. AddAchievement increments the count and broadcasts a
 * refresh. When the count reaches the current tier's target, it also broadcasts completion, and
 * CompleteAchievement then advances the level. Tier targets come from the row's requirement string
 * split on '|'.
 */
using Qarth;
using System.Collections.Generic;

namespace SydaTia.Game
{
    public class AchievementData : DataDirtyHandler
    {
        public List<int> m_AcievementList;
        public List<int> m_AchievementLevel;
        public AchievementData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }
        public void Init()
        {
            m_AcievementList = new List<int>();
            m_AchievementLevel = new List<int>();
            // One entry per table row, with count 0 and level 1, so the first target is
            // requirement part 0.
            for (int i = 0; i < TDMyAchievementTable.count; i++)
            {
                m_AcievementList.Add(0);
                m_AchievementLevel.Add(1);
            }
        }

        public void OndataLoadFinish()
        {
            // Pads both lists for rows added to the table after the data was saved. It starts from
            // the counter list's length, so the two lists are expected to stay equal in length.
            if (TDMyAchievementTable.count > m_AcievementList.Count)
            {
                for (int i = m_AcievementList.Count; i < TDMyAchievementTable.count; i++)
                {
                    m_AcievementList.Add(0);
                    m_AchievementLevel.Add(1);
                }
            }
        }

        public void AddAchievement(AchievementType atype)
        {
            // Counts are cumulative; nothing shown resets them when the level rises.
            m_AcievementList[(int)atype] += 1;
            TSingleton<EventSystem>.S.Send(EventID.OnAchievementRefresh);
            //检查是否达标
            if (CheckIsAchievementFinish(atype))
            {
                TSingleton<EventSystem>.S.Send(EventID.AchievementComplete);
            }
            this.SetDataDirty();
        }

        public int GetAchievementTimes(AchievementType atype)
        {
            return m_AcievementList[(int)atype];
        }

        public void CompleteAchievement(AchievementType atype)
        {
            // Checks the target again before advancing. If the count is below the current tier,
            // the level stays the same, but the refresh and the dirty mark still happen.
            if (m_AcievementList[(int)atype] >= int.Parse(TDMyAchievementTable.GetData((int)atype + 1).requirement.Split('|')[m_AchievementLevel[(int)atype] - 1]))
            {
                m_AchievementLevel[(int)atype] += 1;
            }
            TSingleton<EventSystem>.S.Send(EventID.OnAchievementRefresh);
            this.SetDataDirty();
        }

        public int GetAchievementlevel(AchievementType atype)
        {
            return m_AchievementLevel[(int)atype];
        }

        private bool CheckIsAchievementFinish(AchievementType atype)
        {
            TDMyAchievement tdAchievement = TDMyAchievementTable.GetData((int)atype + 1);
            //完全达标
            if (tdAchievement.requirement.Split('|').Length < GetAchievementlevel(atype))
            {
                return false;
            }
            else
            {
                // Level 2 with "5|10|20" picks part 1, a target of 10. A count of 10 returns true
                // and reports "type;2" to analytics.
                int aimtime = int.Parse(tdAchievement.requirement.Split('|')[GetAchievementlevel(atype) - 1]);
                if (GetAchievementTimes(atype) >= aimtime)
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Achievement", string.Format("{0};{1}", atype, GetAchievementlevel(atype)));
                    return true;
                }
                return false;
            }
        }
    }
}
