/*
 * Loads the DailyTask table from raw bytes: Parse clears both stores, reads each row through the
 * row type's field map, and files it in a dictionary by iD and in a list in file order. A row
 * whose iD is already present is logged and skipped, so the first such row wins. metaData pairs
 * Parse with the table name for whatever loads tables; count and GetData only read the dictionary.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// DailyTask rows keyed by ID; a row's index in DailyTaskType is its ID minus one.
    /// </summary>
    public static class TDDailyTaskTable
    {
        static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "DailyTask");
        static Dictionary<int,TDDailyTask> m_DataCache = new Dictionary<int,TDDailyTask>();
        static List<TDDailyTask> m_DataList = new List<TDDailyTask>();

        private static void CompleteRowAdd(TDDailyTask tdData)
        {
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
            // Clearing first makes a second Parse replace the rows instead of adding to them.
            m_DataCache.Clear();
            m_DataList.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);

            int rowNum = dataR.GetRowCount();
            // Maps the row type's field heads to their columns in this data, so ReadRow finds each
            // field wherever the file puts it.
            int[] filedIndex = dataR.GetFieldIndex(TDDailyTask.GetFieldHeadIndex());

            for(int row = 0; row < rowNum; row++)
            {
                TDDailyTask tdData = new TDDailyTask();

                tdData.ReadRow(dataR, filedIndex);
                OnAddRow( tdData);

                tdData.Reset();

                CompleteRowAdd(tdData);
            }
            
            Log.i(string.Format("Parse Success TDDailyTask"));
        }
        
        private static void OnAddRow(TDDailyTask memberInstance)
        {
            int key = memberInstance.iD;
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDDailyTaskTable Id already exists {0}", key));
                return;
            }
            
            m_DataCache.Add(key, memberInstance);
            m_DataList.Add(memberInstance);
        }
        
        public static int count
        {
            get
            {
                // Counts distinct iDs, so skipped duplicates are not included.
                return m_DataCache.Count;
            }
        }
        
        public static TDDailyTask GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            
            // A missing key logs a warning and returns null, so callers must check the result.
            Log.w(string.Format("Can't find key {0} in TDDailyTask", key));
            return null;
        }
    }
}
