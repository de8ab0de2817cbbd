/*
 * Loads the BoothIncrease data into a static lookup. The metaData entry hands Parse to the table
 * loader under the name "BoothIncrease". Parse clears the stores, builds one TDBoothIncrease per
 * row and stores it in a dictionary keyed by its booth value and in a list kept in row order.
 * GetData and dataList then serve reads until the next Parse or Reload.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public static class TDBoothIncreaseTable
    {
        /// <summary>
        /// The loader reaches Parse through this metadata. The field initializer pairs the Parse
        /// method group with the table name.
        /// </summary>
        static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "BoothIncrease");
        static Dictionary<int,TDBoothIncrease> m_DataCache = new Dictionary<int,TDBoothIncrease>();
        static List<TDBoothIncrease> m_DataList = new List<TDBoothIncrease>();

        private static void CompleteRowAdd(TDBoothIncrease tdData)
        {
        }

        public static TDTableMetaData metaData
        {
            get
            {
                return m_MetaData;
            }
        }

        
        /// <summary>
        /// Clears both stores first, so a Reload replaces the earlier rows instead of adding to
        /// them. Each row goes through ReadRow, then OnAddRow to be stored, then Reset, then
        /// CompleteRowAdd, which does nothing for this table.
        /// </summary>
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);

            int rowNum = dataR.GetRowCount();
            int[] filedIndex = dataR.GetFieldIndex(TDBoothIncrease.GetFieldHeadIndex());

            for(int row = 0; row < rowNum; row++)
            {
                TDBoothIncrease tdData = new TDBoothIncrease();

                tdData.ReadRow(dataR, filedIndex);
                OnAddRow( tdData);

                tdData.Reset();

                CompleteRowAdd(tdData);
            }
            
            Log.i(string.Format("Parse Success TDBoothIncrease"));
        }
        
        /// <summary>
        /// Rows are keyed by their booth value. A later row with a booth value already stored is
        /// logged as an error and put in neither store, so the dictionary and the list always hold
        /// the same rows.
        /// </summary>
        private static void OnAddRow(TDBoothIncrease memberInstance)
        {
            int key = memberInstance.booth;
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDBoothIncreaseTable Id already exists {0}", key));
                return;
            }
            
            m_DataCache.Add(key, memberInstance);
            m_DataList.Add(memberInstance);
        }
        
        public static void Reload(byte[] fileData)
        {
            Parse(fileData);
        }
        
        /// <summary>
        /// Counts stored rows. This can be fewer than the rows in the file when repeated keys are
        /// dropped.
        /// </summary>
        public static int count
        {
            get
            {
                return m_DataCache.Count;
            }
        }
        
        /// <summary>
        /// Returns the same list object each time. Parse clears and refills it in place, so a held
        /// reference sees reloaded contents.
        /// </summary>
        public static List<TDBoothIncrease> dataList
        {
            get
            {
                return m_DataList;
            }
        }
        
        /// <summary>
        /// A missing key logs a warning and returns null, so callers must check the result.
        /// </summary>
        public static TDBoothIncrease GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            
            Log.w(string.Format("Can't find key {0} in TDBoothIncrease", key));
            return null;
        }
    }
}
