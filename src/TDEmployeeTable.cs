/*
 * Loads the Employee table into TDEmployee rows stored both by ID and in file order. Parse empties
 * the stores and fills them row by row through OnAddRow. Reload calls Parse, so it replaces the
 * data instead of adding to it.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDEmployeeTable
	{
		/// <summary>
		/// Pairs Parse with the table name "Employee".
		/// </summary>
		private static TDTableMetaData m_MetaData= new TDTableMetaData(Parse, "Employee");
		private static Dictionary<int, TDEmployee> m_DataCache = new Dictionary<int, TDEmployee>();
        private static List<TDEmployee> m_DataList = new List<TDEmployee>();

		private static void CompleteRowAdd(TDEmployee tdData)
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
			// The column map is built once from the header and reused for every row.
			int[] filedIndex = dataR.GetFieldIndex(TDEmployee.GetFieldHeadIndex());

			for(int i = 0; i < rowNum; i++)
			{
				TDEmployee tdData = new TDEmployee();
				tdData.ReadRow(dataR, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}

			Log.i(string.Format("Parse Success TDEmployee"));
		}

		private static void OnAddRow(TDEmployee memberInstance)
		{
            int key = memberInstance.iD;

            // A second row with an ID already present is logged as an error and left out, so count
            // and dataList agree.
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDEmployeeTable Id already exists {0}",key));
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

		public static List<TDEmployee> dataList
		{
			get
			{
                return m_DataList;
			}
		}

		/// <summary>
		/// Returns null with a warning when the ID is not loaded.
		/// </summary>
		public static TDEmployee GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			else
			{
				Log.w(string.Format("Can't find key {0} in TDEmployee", key));
			}
			return null;
		}
	}
}
