/*
 * Holds one row of the Talk table: an ID, an integer type and the talk text. ReadRow fills the
 * fields from one file row using the column map from GetFieldHeadIndex, and the getters expose
 * them.
 */
using System;
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class TDTalk
    {
        private EInt m_ID = 0;
        private EInt m_Type = 0;
        private string m_TalkContent;

        public void Reset()
        {
        }

        public int iD
        {
            get
            {
                return m_ID;
            }
        }

        public int type
        {
            get
            {
                return m_Type;
            }
        }

        public string talkContent
        {
            get
            {
                return m_TalkContent;
            }
        }

		/// <summary>
		/// Reads until MoreFieldOnRow returns -1. For example, a column headed "TalkContent" maps
		/// through filedIndex to 2 and is read with ReadString, while a mapped number other than 0,
		/// 1 or 2 sets no field.
		/// </summary>
		public void ReadRow(DataStreamReader dataR, int[] filedIndex)
		{
			int index = 0;
			while((index = dataR.MoreFieldOnRow()) != -1)
			{
				switch(filedIndex[index])
				{
					case 0:
						m_ID =  dataR.ReadInt();
						break;
					case 1:
						m_Type =  dataR.ReadInt();
						break;
					case 2:
						m_TalkContent =  dataR.ReadString();
						break;
				}
			}
		}

		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> outMap = new Dictionary<string, int>(3);

			outMap.Add("ID",0);
			outMap.Add("Type",1);
			outMap.Add("TalkContent",2);
			return outMap;
		}
	}
}
