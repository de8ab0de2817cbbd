/*
 * Loads the Street table into TDStreet rows keyed by ID and also kept as an ordered list. Parse
 * clears both stores and then adds every row through OnAddRow. Reload runs Parse again, so the new
 * file replaces the old rows.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDStreetTable
	{
		/// <summary>
		/// Pairs Parse with the table name "Street".
		/// </summary>
		private static TDTableMetaData m_MetaData= new TDTableMetaData(Parse, "Street");
		private static Dictionary<int, TDStreet> m_DataCache = new Dictionary<int, TDStreet>();
        private static List<TDStreet> m_DataList = new List<TDStreet>();

		private static void CompleteRowAdd(TDStreet tdData)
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
			int[] filedIndex = dataR.GetFieldIndex(TDStreet.GetFieldHeadIndex());

			for(int i = 0; i < rowNum; i++)
			{
				TDStreet tdData = new TDStreet();
				tdData.ReadRow(dataR, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}

			Log.i(string.Format("Parse Success TDStreet"));
		}

		private static void OnAddRow(TDStreet memberInstance)
		{
            int key = memberInstance.iD;

            // When an ID repeats, the error is logged and the later row is not stored.
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDStreetTable Id already exists {0}",key));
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

		public static List<TDStreet> dataList
		{
			get
			{
                // The list returned is the table's own instance.
                return m_DataList;
			}
		}

		public static TDStreet GetData(int key)
		{
			// An unknown ID logs a warning and returns null.
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			else
			{
				Log.w(string.Format("Can't find key {0} in TDStreet", key));
			}
			return null;
		}
	}
}
