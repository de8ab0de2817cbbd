/*
 * Loads the EmployeeRate table and looks rows up by ID. Parse empties the dictionary and list,
 * reads every row with TDEmployeeRate.ReadRow, and adds each through OnAddRow. count, dataList and
 * GetData all read the stores that the last Parse or Reload filled.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDEmployeeRateTable
	{
		/// <summary>
		/// Links Parse to the table name "EmployeeRate".
		/// </summary>
		private static TDTableMetaData m_MetaData= new TDTableMetaData(Parse, "EmployeeRate");
		private static Dictionary<int, TDEmployeeRate> m_DataCache = new Dictionary<int, TDEmployeeRate>();
        private static List<TDEmployeeRate> m_DataList = new List<TDEmployeeRate>();

		private static void CompleteRowAdd(TDEmployeeRate tdData)
		{
		}

		public static TDTableMetaData metaData{
			get{
				return m_MetaData;
			}
		}

		public static void Parse(byte[] fileData)
		{
             // Clearing first makes Reload a full replacement; without it, the IDs from the
             // previous load would be reported as duplicates.
             m_DataCache.Clear();
             m_DataList.Clear();

			DataStreamReader dataR = new DataStreamReader(fileData);
			int rowNum = dataR.GetRowCount();
			int[] filedIndex = dataR.GetFieldIndex(TDEmployeeRate.GetFieldHeadIndex());

			for(int i = 0; i < rowNum; i++)
			{
				TDEmployeeRate tdData = new TDEmployeeRate();
				tdData.ReadRow(dataR, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}

			Log.i(string.Format("Parse Success TDEmployeeRate"));
		}

		private static void OnAddRow(TDEmployeeRate memberInstance)
		{
            int key = memberInstance.iD;

            // Only the first row with a given ID is kept; later ones are logged as errors and
            // skipped.
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDEmployeeRateTable Id already exists {0}",key));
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

		public static List<TDEmployeeRate> dataList
		{
			get
			{
                return m_DataList;
			}
		}

		public static TDEmployeeRate GetData(int key)
		{
			// Unknown keys log a warning and give null.
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			else
			{
				Log.w(string.Format("Can't find key {0} in TDEmployeeRate", key));
			}
			return null;
		}
	}
}
