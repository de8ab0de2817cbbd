/*
 * Loads the language_ja table from binary data into rows of Id and Key strings. Parse is
 * registered through the table metadata and is also called by Reload. It clears both caches, reads
 * each row with TDLanguageJa.ReadRow using a map from column positions to field codes, and stores
 * the row by id in a dictionary and, in file order, in a list. GetData looks rows up by id; a
 * missing id logs a warning and returns null.
 */
using System;
using System.Collections.Generic;
using Qarth;
namespace SydaTia.Game
{
    public class TDLanguageJa
    {
        public void Reset()
        {
        }

        private string m_Id;
        public string id { get { return m_Id; } }
        private string m_Key;
        public string key { get { return m_Key; } }
        /// <summary>
        /// MoreFieldOnRow returns the next column position on the row, or -1 at the end of the row.
        /// filedIndex turns that position into a field code from GetFieldHeadIndex, so columns can
        /// appear in any order and unknown codes are skipped.
        /// </summary>
        public void ReadRow(DataStreamReader dataR,int[] filedIndex)
        {
            int index = dataR.MoreFieldOnRow();
            while (index!=-1)
            {
                switch(filedIndex[index])
                {
                    case 0:
                        m_Id = dataR.ReadString();
                        break;
                    case 1:
                        m_Key = dataR.ReadString();
                        break;
                }
                index = dataR.MoreFieldOnRow();
            }
        }
        /// <summary>
        /// The codes 0 and 1 here must match the cases in ReadRow.
        /// </summary>
        public static Dictionary<string,int> GetFieldHeadIndex()
        {
            Dictionary<string,int> dic = new Dictionary<string, int>(2);
            dic.Add("Id", 0);
            dic.Add("Key", 1);
            return dic;
        }

    }
    public static class TDLanguageJaTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse,"language_ja");
        private static Dictionary<string,TDLanguageJa> m_DataCache = new Dictionary<string,TDLanguageJa>();
        private static List<TDLanguageJa> m_DataList = new List<TDLanguageJa>();
        private static void CompleteRowAdd(TDLanguageJa tdData)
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
        /// Clearing both caches first means a reload replaces every row rather than merging with
        /// the old ones.
        /// </summary>
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();
            DataStreamReader dataStreamReader = new DataStreamReader(fileData);
            int rowCount = dataStreamReader.GetRowCount();
            int[] filed = dataStreamReader.GetFieldIndex(TDLanguageJa.GetFieldHeadIndex());
            for (int i = 0; i < rowCount; i++)
            {
                TDLanguageJa tdTableData = new TDLanguageJa();
                tdTableData.ReadRow(dataStreamReader,filed);
                OnAddRow(tdTableData);
                // Reset and CompleteRowAdd are empty, so the row is stored exactly as read.
                tdTableData.Reset();
                CompleteRowAdd(tdTableData);
            }
            Log.i(String.Format("Parse Success TDLanguageJa"));
        }
        private static void OnAddRow(TDLanguageJa memberInstance)
        {
            string id = memberInstance.id;
            // For a duplicate id the first row is kept and the later one is logged and skipped, so
            // the dictionary and list stay the same length and count matches both.
            if(m_DataCache.ContainsKey(id))
            {
                Log.e(String.Format("Invaild,  TDLanguageJaTable Id already exists {0}",id));
                return;
            }
            m_DataCache.Add(id, memberInstance);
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
        public static List<TDLanguageJa> dataList
        {
            get
            {
                return m_DataList;
            }
        }
        public static TDLanguageJa GetData(string key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(String.Format("Can't find key {0} in TDLanguageJa", key));
            return null;
        }
    }
}
