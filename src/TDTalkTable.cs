/*
 * Loads the Talk table and groups its lines by their type field, so that a booth's lines can be
 * drawn at random. Parse clears all three stores, then files each row by iD in the dictionary and
 * list, and after that appends it to its type's list. GetData reads by iD, GetRandomBoothTalk by
 * type.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
	/// <summary>
	/// Bubble lines keyed by iD, grouped by their type, which is the booth id they belong to.
	/// </summary>
	public static class TDTalkTable
	{
		private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "Talk");
		private static Dictionary<int, TDTalk> m_DataCache = new Dictionary<int, TDTalk>();
		private static List<TDTalk> m_DataList = new List<TDTalk>();
		private static Dictionary<int, List<TDTalk>> m_BoothTalkDic = new Dictionary<int, List<TDTalk>>();

		private static void CompleteRowAdd(TDTalk tdData)
		{
			// Unlike OnAddRow, grouping has no duplicate check: a row whose iD was taken is still
			// added to its type's list, so it can be drawn here though GetData returns the first
			// row.
			if (!m_BoothTalkDic.ContainsKey(tdData.type))
			{
				m_BoothTalkDic.Add(tdData.type, new List<TDTalk>());
			}
			m_BoothTalkDic[tdData.type].Add(tdData);
		}

		/// <summary>
		/// One of the booth's lines, drawn at random; empty when the booth has none.
		/// </summary>
		public static string GetRandomBoothTalk(int boothId)
		{
			List<TDTalk> list;
			// A type with no rows, or one never seen, gives an empty string rather than null, so
			// the caller can show it as is.
			if (!m_BoothTalkDic.TryGetValue(boothId, out list) || list.Count == 0)
			{
				return string.Empty;
			}
			return list[RandomHelper.Range(0, list.Count)].talkContent;
		}

		public static TDTableMetaData metaData
		{
			get
			{
				return m_MetaData;
			}
		}

		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			// The grouping is cleared too, or a reparse would add the same lines to each booth
			// again.
			m_BoothTalkDic.Clear();

			DataStreamReader dataR = new DataStreamReader(fileData);
			int rowNum = dataR.GetRowCount();
			int[] filedIndex = dataR.GetFieldIndex(TDTalk.GetFieldHeadIndex());

			for (int i = 0; i < rowNum; i++)
			{
				TDTalk tdData = new TDTalk();
				tdData.ReadRow(dataR, filedIndex);
				OnAddRow(tdData);
				tdData.Reset();
				CompleteRowAdd(tdData);
			}

			Log.i(string.Format("Parse Success TDTalk"));
		}

		private static void OnAddRow(TDTalk memberInstance)
		{
			int key = memberInstance.iD;
			if (m_DataCache.ContainsKey(key))
			{
				Log.e(string.Format("Invaild,  TDTalkTable Id already exists {0}", key));
				return;
			}
			m_DataCache.Add(key, memberInstance);
			m_DataList.Add(memberInstance);
		}

		public static int count
		{
			get
			{
				return m_DataCache.Count;
			}
		}

		public static TDTalk GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Log.w(string.Format("Can't find key {0} in TDTalk", key));
			return null;
		}
	}
}
