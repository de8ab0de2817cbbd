/*
 * Holds one row of the Recipe table: ID, booth and street numbers, a cost kept as text and an
 * integer revenue increase. TDRecipeTable fills it through ReadRow with the column map from
 * GetFieldHeadIndex, then reads it through the getters.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class TDRecipe
    {
        private EInt m_ID = 0;
        private EInt m_BoothID = 0;
        private EInt m_StreetID = 0;
        /// <summary>
        /// Cost is the only text column here, so ReadRow reads field 3 with ReadString while field
        /// 4, the revenue increase, uses ReadInt.
        /// </summary>
        private string m_Cost;
        private EInt m_RevenueIncrease = 0;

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

        public string cost
        {
            get
            {
                return m_Cost;
            }
        }

        public int revenueIncrease
        {
            get
            {
                return m_RevenueIncrease;
            }
        }

		/// <summary>
		/// For example, a column headed "RevenueIncrease" maps through filedIndex to 4 and is read
		/// as an int. The loop ends when MoreFieldOnRow returns -1.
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
						m_Cost =  dataR.ReadString();
						break;
					case 4:
						m_RevenueIncrease =  dataR.ReadInt();
						break;
				}
			}
		}

		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> outMap = new Dictionary<string, int>(5);

			outMap.Add("ID",0);
			outMap.Add("BoothID",1);
			outMap.Add("StreetID",2);
			outMap.Add("Cost",3);
			outMap.Add("RevenueIncrease",4);
			return outMap;
		}
	}
}
