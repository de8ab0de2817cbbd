/*
 * Loads the Booth data into a static lookup keyed by each row's iD, with a list of rows in file
 * order. It also groups the booths by streetID. CompleteRowAdd fills that grouping row by row
 * during Parse, and GetBoothTypeDic builds it from dataList when it is still null. Parse resets
 * all three stores, so every load starts from nothing.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public static class TDBoothTable
    {
        static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "Booth");
        static Dictionary<int,TDBooth> m_DataCache = new Dictionary<int,TDBooth>();
        static List<TDBooth> m_DataList = new List<TDBooth>();

        /// <summary>
        /// Maps each street ID to its booths in row order. It is null from the start of Parse until
        /// the first row, or a GetBoothTypeDic call, creates it.
        /// </summary>
        static Dictionary<int, List<TDBooth>> boothTypeDic;
        /// <summary>
        /// Reuses the grouping when one exists; otherwise it builds one from dataList. A table that
        /// parsed zero rows leaves the grouping null, so this returns a new empty dictionary. For
        /// example, rows with streetID 1, 1, 2 give {1: [first, second], 2: [third]}.
        /// </summary>
        public static Dictionary<int, List<TDBooth>> GetBoothTypeDic()
        {
            if (boothTypeDic == null)
            {
                boothTypeDic = new Dictionary<int, List<TDBooth>>();
                for (int i = 0; i < dataList.Count; i++)
                {
                    if (boothTypeDic.ContainsKey(dataList[i].streetID))
                    {
                        boothTypeDic[dataList[i].streetID].Add(dataList[i]);
                    }
                    else
                    {
                        List<TDBooth> boothlist = new List<TDBooth>();
                        boothlist.Add(dataList[i]);
                        boothTypeDic.Add(dataList[i].streetID, boothlist);
                    }
                }
            }
            return boothTypeDic;
        }

        /// <summary>
        /// Called after each row is read. It creates the dictionary on first use and appends the
        /// row to its street's list, opening a new list for the first booth seen on a street.
        /// </summary>
        private static void CompleteRowAdd(TDBooth tdData)
        {
            if (boothTypeDic == null)
            {
                boothTypeDic = new Dictionary<int, List<TDBooth>>();
            }
            if (boothTypeDic.ContainsKey(tdData.streetID))
            {
                boothTypeDic[tdData.streetID].Add(tdData);
            }
            else
            {
                List<TDBooth> boothlist = new List<TDBooth>();
                boothlist.Add(tdData);
                boothTypeDic.Add(tdData.streetID, boothlist);
            }
        }

        public static TDTableMetaData metaData
        {
            get
            {
                return m_MetaData;
            }
        }

        
        /// <summary>
        /// The cache, list and street grouping are cleared first, so a Reload replaces them.
        /// </summary>
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();
            boothTypeDic = null;

            DataStreamReader dataR = new DataStreamReader(fileData);

            int rowNum = dataR.GetRowCount();
            int[] filedIndex = dataR.GetFieldIndex(TDBooth.GetFieldHeadIndex());

            for(int row = 0; row < rowNum; row++)
            {
                TDBooth tdData = new TDBooth();

                tdData.ReadRow(dataR, filedIndex);
                OnAddRow( tdData);

                tdData.Reset();

                CompleteRowAdd(tdData);
            }
            
            Log.i(string.Format("Parse Success TDBooth"));
        }
        
        /// <summary>
        /// Rows are keyed by iD. A repeated iD is logged as an error and kept out of both the cache
        /// and the list.
        /// </summary>
        private static void OnAddRow(TDBooth memberInstance)
        {
            int key = memberInstance.iD;
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDBoothTable Id already exists {0}", key));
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
        /// Counts stored rows, which can be fewer than the rows in the file when repeated iDs are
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
        /// The same list instance across loads, because Parse clears it rather than replacing it.
        /// </summary>
        public static List<TDBooth> dataList
        {
            get
            {
                return m_DataList;
            }
        }
        
        /// <summary>
        /// An unknown key logs a warning and returns null.
        /// </summary>
        public static TDBooth GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            
            Log.w(string.Format("Can't find key {0} in TDBooth", key));
            return null;
        }
    }
}
