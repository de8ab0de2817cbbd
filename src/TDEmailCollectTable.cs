/*
 * Loads the EmailCollect table into TDEmailCollect rows and serves them by ID. Parse clears both
 * stores and reads every row. OnAddRow then files each row in a dictionary keyed by ID and in a
 * list that keeps file order. Reload only runs Parse again, so a new file fully replaces the old
 * contents rather than merging with them.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDEmailCollectTable
	{
		/// <summary>
		/// Pairs Parse with the table name "EmailCollect" so a loader holding this metadata can
		/// hand the file bytes to Parse.
		/// </summary>
		private static TDTableMetaData m_MetaData= new TDTableMetaData(Parse, "EmailCollect");
		private static Dictionary<int, TDEmailCollect> m_DataCache = new Dictionary<int, TDEmailCollect>();
        private static List<TDEmailCollect> m_DataList = new List<TDEmailCollect>();

		private static void CompleteRowAdd(TDEmailCollect tdData)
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
			int[] filedIndex = dataR.GetFieldIndex(TDEmailCollect.GetFieldHeadIndex());

			for(int i = 0; i < rowNum; i++)
			{
				TDEmailCollect tdData = new TDEmailCollect();
				tdData.ReadRow(dataR, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}

			Log.i(string.Format("Parse Success TDEmailCollect"));
		}

		private static void OnAddRow(TDEmailCollect memberInstance)
		{
            int key = memberInstance.iD;

            // A repeated ID is logged as an error and the later row is dropped. The first row with
            // that ID wins, and the list stays the same length as the dictionary.
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDEmailCollectTable Id already exists {0}",key));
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

		public static List<TDEmailCollect> dataList
		{
			get
			{
                // Returns the table's own list rather than a copy, so a caller's edits change the
                // table and the next Parse empties it under the caller.
                return m_DataList;
			}
		}

		public static TDEmailCollect GetData(int key)
		{
			// A missing key logs a warning and returns null, so callers must check the result.
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			else
			{
				Log.w(string.Format("Can't find key {0} in TDEmailCollect", key));
			}
			return null;
		}
	}
}
