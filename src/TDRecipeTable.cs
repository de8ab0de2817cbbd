/*
 * Loads the Recipe table into TDRecipe rows stored by ID and in file order, and adds lookups split
 * by a type number. Parse clears the stores and adds each row through OnAddRow. GetDataWithType
 * shifts an ID by a fixed per-type offset before calling GetData. GetDataWithTypeCount returns a
 * fixed count for each type.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public static class TDRecipeTable
	{
		private static TDTableMetaData m_MetaData= new TDTableMetaData(Parse, "Recipe");
		private static Dictionary<int, TDRecipe> m_DataCache = new Dictionary<int, TDRecipe>();
        private static List<TDRecipe> m_DataList = new List<TDRecipe>();

		private static void CompleteRowAdd(TDRecipe tdData)
        {
        }

        /// <summary>
        /// Adds a fixed offset per type before the ID lookup: 0 for type 0, 165 for type 1, 330 for
        /// type 2 and 495 for type 3. For example, GetDataWithType(2, 10) looks up key 340. Any
        /// other type returns null without logging, while a shifted key that is not loaded logs
        /// through GetData and returns null.
        /// </summary>
        public static TDRecipe GetDataWithType(int type, int id)
        {
            switch (type)
            {
                case 0:
                    return GetData(id);
                case 1:
                    return GetData(id + 165);
                case 2:
                    return GetData(id + 330);
                case 3:
                    return GetData(id + 495);
                default:
                    return null;
            }

        }

        /// <summary>
        /// The counts are constants, not computed from the loaded rows, so loading a file with a
        /// different number of rows does not change them.
        /// </summary>
        public static int GetDataWithTypeCount(int type)
        {
            switch (type)
            {
                case 0:
                    return 166;
                case 1:
                    return 165;
                case 2:
                    return 165;
                case 3:
                    return 183;
                default:
                    return 0;
            }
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
			int[] filedIndex = dataR.GetFieldIndex(TDRecipe.GetFieldHeadIndex());

			for(int i = 0; i < rowNum; i++)
			{
				TDRecipe tdData = new TDRecipe();
				tdData.ReadRow(dataR, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}

			Log.i(string.Format("Parse Success TDRecipe"));
		}

		private static void OnAddRow(TDRecipe memberInstance)
		{
            int key = memberInstance.iD;

            // A repeated ID is logged as an error and the row is dropped, keeping the first.
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDRecipeTable Id already exists {0}",key));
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

		public static List<TDRecipe> dataList
		{
			get
			{
                return m_DataList;
			}
		}

		public static TDRecipe GetData(int key)
		{
			// Returns null with a warning when the key is absent; GetDataWithType passes this
			// result straight back.
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			else
			{
				Log.w(string.Format("Can't find key {0} in TDRecipe", key));
			}
			return null;
		}
	}
}
