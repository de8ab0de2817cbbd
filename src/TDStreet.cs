/*
 * Holds one row of the Street table: an integer ID, a requirement kept as text and an integer
 * state. ReadRow fills it using the column map from GetFieldHeadIndex, and the getters expose the
 * values.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class TDStreet
    {
		private EInt m_ID = 0;
        private string m_Requirement;
        private EInt m_State = 0;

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

        public string requirement
        {
            get
            {
                return m_Requirement;
            }
        }

        public int state
        {
            get
            {
                return m_State;
            }
        }

		/// <summary>
		/// Columns are matched by header through filedIndex, not by position. For example, a
		/// "State" column maps to 2 and is read with ReadInt wherever it sits in the file.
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
						m_Requirement =  dataR.ReadString();
						break;
					case 2:
						m_State =  dataR.ReadInt();
						break;
				}
			}
		}

		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> outMap = new Dictionary<string, int>(3);

			outMap.Add("ID",0);
			outMap.Add("Requirement",1);
			outMap.Add("State",2);
			return outMap;
		}
	}
}
