/*
 * Loads the MyGuide table into TDMyGuide rows kept in a dictionary by ID and in a list in file
 * order. Parse clears both, then reads and adds each row through OnAddRow. Reload calls Parse to
 * replace everything.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDMyGuideTable
	{
		/// <summary>
		/// Links Parse to the table name "MyGuide".
		/// </summary>
		private static TDTableMetaData m_MetaData= new TDTableMetaData(Parse, "MyGuide");
		private static Dictionary<int, TDMyGuide> m_DataCache = new Dictionary<int, TDMyGuide>();
        private static List<TDMyGuide> m_DataList = new List<TDMyGuide>();

		private static void CompleteRowAdd(TDMyGuide tdData)
		{
		}

		public static TDTableMetaData metaData{
			get{
				return m_MetaData;
			}
		}

		public static void Parse(byte[] fileData)
		{
             m_DataCache.Clear();
             m_DataList.Clear();

			DataStreamReader dataR = new DataStreamReader(fileData);
			int rowNum = dataR.GetRowCount();
			int[] filedIndex = dataR.GetFieldIndex(TDMyGuide.GetFieldHeadIndex());

			for(int i = 0; i < rowNum; i++)
			{
				TDMyGuide tdData = new TDMyGuide();
				tdData.ReadRow(dataR, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}

			Log.i(string.Format("Parse Success TDMyGuide"));
		}

		private static void OnAddRow(TDMyGuide memberInstance)
		{
            int key = memberInstance.iD;

            // Duplicate IDs are logged as errors and skipped, so the first one read stays.
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDMyGuideTable Id already exists {0}",key));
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

		public static List<TDMyGuide> dataList
		{
			get
			{
                // Returns the stored list itself; the next Parse clears it in place.
                return m_DataList;
			}
		}

		public static TDMyGuide GetData(int key)
		{
			// A missing ID gives a warning and null.
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			else
			{
				Log.w(string.Format("Can't find key {0} in TDMyGuide", key));
			}
			return null;
		}
	}
}
