/*
 * Loads the MyAchievement table and serves its rows by ID or as an ordered list. Parse clears both
 * stores, reads each row and adds it through OnAddRow. Reload is only a second call to Parse.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDMyAchievementTable
	{
		/// <summary>
		/// Ties Parse to the table name "MyAchievement".
		/// </summary>
		private static TDTableMetaData m_MetaData= new TDTableMetaData(Parse, "MyAchievement");
		private static Dictionary<int, TDMyAchievement> m_DataCache = new Dictionary<int, TDMyAchievement>();
        private static List<TDMyAchievement> m_DataList = new List<TDMyAchievement>();

		private static void CompleteRowAdd(TDMyAchievement tdData)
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
			int[] filedIndex = dataR.GetFieldIndex(TDMyAchievement.GetFieldHeadIndex());

			for(int i = 0; i < rowNum; i++)
			{
				TDMyAchievement tdData = new TDMyAchievement();
				tdData.ReadRow(dataR, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}

			Log.i(string.Format("Parse Success TDMyAchievement"));
		}

		private static void OnAddRow(TDMyAchievement memberInstance)
		{
            int key = memberInstance.iD;

            // If the ID already exists, the row is logged as an error and discarded, keeping the
            // first row read with that ID.
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDMyAchievementTable Id already exists {0}",key));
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

		public static List<TDMyAchievement> dataList
		{
			get
			{
                // The live list is returned, not a copy, so later reloads are visible through it
                // and caller edits change the table.
                return m_DataList;
			}
		}

		public static TDMyAchievement GetData(int key)
		{
			// Missing IDs log a warning and return null.
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			else
			{
				Log.w(string.Format("Can't find key {0} in TDMyAchievement", key));
			}
			return null;
		}
	}
}
