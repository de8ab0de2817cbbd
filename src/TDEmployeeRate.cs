/*
 * Holds one row of the EmployeeRate table, an ID and an integer profit rate. ReadRow fills it
 * using the column map that GetFieldHeadIndex supplies.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class TDEmployeeRate
    {
        private EInt m_ID = 0;
        private EInt m_ProfitRate = 0;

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

        public int profitRate
        {
            get
            {
                return m_ProfitRate;
            }
        }

		/// <summary>
		/// Stops when MoreFieldOnRow returns -1. A column whose mapped number is neither 0 nor 1
		/// sets no field, so extra columns in the file are ignored.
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
						m_ProfitRate =  dataR.ReadInt();
						break;
				}
			}
		}

		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> outMap = new Dictionary<string, int>(2);

			outMap.Add("ID",0);
			outMap.Add("ProfitRate",1);
			return outMap;
		}
	}
}
