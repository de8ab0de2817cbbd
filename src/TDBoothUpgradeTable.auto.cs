/*
 * Loads the BoothUpgrade data into a static lookup keyed by iD, with a list of rows in file order.
 * During Parse, CompleteRowAdd also records, for each boothID, the iDs of its period rows in file
 * order. GetBoothPeriodLevelID walks those iDs with GetData to find the period that covers a
 * level. Parse must run before that lookup, since the booth map is null until the first row is
 * read.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public static class TDBoothUpgradeTable
    {
        static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "BoothUpgrade");
        static Dictionary<int,TDBoothUpgrade> m_DataCache = new Dictionary<int,TDBoothUpgrade>();
        static List<TDBoothUpgrade> m_DataList = new List<TDBoothUpgrade>();

        /// <summary>
        /// Maps a boothID to the iDs of its period rows in the order they were parsed.
        /// GetBoothPeriodLevelID relies on that order rising by periodStartLevel.
        /// </summary>
        static Dictionary<int, List<int>> m_BoothPeriodLevel;

        /// <summary>
        /// Appends this row's iD to its booth's list, creating the dictionary and the list on first
        /// use.
        /// </summary>
        private static void CompleteRowAdd(TDBoothUpgrade tdData)
        {
            if (m_BoothPeriodLevel == null)
            {
                m_BoothPeriodLevel = new Dictionary<int, List<int>>();
            }
            int tempBoothId = tdData.boothID;
            if (m_BoothPeriodLevel.ContainsKey(tempBoothId))
            {
                m_BoothPeriodLevel[tempBoothId].Add(tdData.iD);
            }
            else
            {
                m_BoothPeriodLevel.Add(tempBoothId, new List<int>());
                m_BoothPeriodLevel[tempBoothId].Add(tdData.iD);
            }
        }

        /// <summary>
        /// Scans the booth's period iDs from last to first and returns the first one whose start
        /// level is at or below level. Example: iDs [10, 11, 12] with start levels 1, 26 and 51, at
        /// level 30: 12 fails, since 51 &gt; 30, and 11 passes, so the result is 11. A level below
        /// every start, or an unknown booth, logs an error and returns 1.
        /// </summary>
        public static int GetBoothPeriodLevelID(int id, int level)
        {
            if (m_BoothPeriodLevel.ContainsKey(id))
            {
                List<int> periodIdList = m_BoothPeriodLevel[id];
                for (int i = periodIdList.Count - 1; i >= 0; i--)
                {
                    if (level >= GetData(periodIdList[i]).periodStartLevel)
                    {
                        return periodIdList[i];
                    }
                }
                Log.e(string.Format("Can't find id {0} in m_BoothPeriodLevel {1}", id, level));
                return 1;
            }
            Log.e(string.Format("Can't find key {0} in m_BoothPeriodLevel", id));
            return 1;
        }

        public static TDTableMetaData metaData
        {
            get
            {
                return m_MetaData;
            }
        }

        
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();
            // Nulling the map lets CompleteRowAdd rebuild it from this load's rows alone.
            m_BoothPeriodLevel = null;

            DataStreamReader dataR = new DataStreamReader(fileData);

            int rowNum = dataR.GetRowCount();
            int[] filedIndex = dataR.GetFieldIndex(TDBoothUpgrade.GetFieldHeadIndex());

            for(int row = 0; row < rowNum; row++)
            {
                TDBoothUpgrade tdData = new TDBoothUpgrade();

                tdData.ReadRow(dataR, filedIndex);
                OnAddRow( tdData);

                tdData.Reset();

                CompleteRowAdd(tdData);
            }
            
            Log.i(string.Format("Parse Success TDBoothUpgrade"));
        }
        
        /// <summary>
        /// Rows are keyed by iD. A repeated iD logs an error and is kept out of the cache and the
        /// list.
        /// </summary>
        private static void OnAddRow(TDBoothUpgrade memberInstance)
        {
            int key = memberInstance.iD;
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDBoothUpgradeTable Id already exists {0}", key));
                return;
            }
            
            m_DataCache.Add(key, memberInstance);
            m_DataList.Add(memberInstance);
        }
        
        public static void Reload(byte[] fileData)
        {
            Parse(fileData);
        }
        
        public static int count
        {
            get
            {
                return m_DataCache.Count;
            }
        }
        
        public static List<TDBoothUpgrade> dataList
        {
            get
            {
                return m_DataList;
            }
        }
        
        /// <summary>
        /// Returns null with a warning when the key is absent.
        /// </summary>
        public static TDBoothUpgrade GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            
            Log.w(string.Format("Can't find key {0} in TDBoothUpgrade", key));
            return null;
        }
    }
}
