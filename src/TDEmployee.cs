/*
 * Holds one row of the Employee table: an ID, a booth number, a street number and a cost kept as
 * raw text. TDEmployeeTable fills it through ReadRow, using the column map built from
 * GetFieldHeadIndex, and then only reads it through the getters.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class TDEmployee
    {
        private EInt m_ID = 0;
        private EInt m_BoothID = 0;
        private EInt m_StreetID = 0;
        /// <summary>
        /// Stored exactly as the text read from the file; this class does not parse it into
        /// numbers.
        /// </summary>
        private string m_PeriodUpCost;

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

        public int boothID
        {
            get
            {
                return m_BoothID;
            }
        }

        public int streetID
        {
            get
            {
                return m_StreetID;
            }
        }

        public string periodUpCost
        {
            get
            {
                return m_PeriodUpCost;
            }
        }

		/// <summary>
		/// Each column position goes through filedIndex to a field number. For example, a column
		/// headed "StreetID" maps to 2 and is read with ReadInt, while "PeriodUpCost" maps to 3 and
		/// is read as a string.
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
						m_BoothID =  dataR.ReadInt();
						break;
					case 2:
						m_StreetID =  dataR.ReadInt();
						break;
					case 3:
						m_PeriodUpCost =  dataR.ReadString();
						break;
				}
			}
		}

		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> outMap = new Dictionary<string, int>(4);

			outMap.Add("ID",0);
			outMap.Add("BoothID",1);
			outMap.Add("StreetID",2);
			outMap.Add("PeriodUpCost",3);
			return outMap;
		}
	}
}
