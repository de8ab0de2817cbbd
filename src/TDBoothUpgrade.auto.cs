/*
 * Holds one row of the BoothUpgrade table, which describes one level period of a booth. The period
 * has a starting level, a level count, and price and cost values kept as strings. ReadRow fills
 * the fields from the row's columns through the header map from GetFieldHeadIndex, and the int
 * properties cast the stored EInt values back. TDBoothUpgradeTable reads periodStartLevel to pick
 * the period that covers a given level.
 */
using System.Collections.Generic;

using Qarth;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class TDBoothUpgrade
    {
        public void  Reset()
        {
        }
        
        public int  iD
        {
            get { return (int)m_ID; }
        }
        
        public int  boothID
        {
            get { return (int)m_BoothID; }
        }
        
        public int  streetID
        {
            get { return (int)m_StreetID; }
        }
        
        /// <summary>
        /// The first level this period covers. TDBoothUpgradeTable.GetBoothPeriodLevelID compares a
        /// level against this value.
        /// </summary>
        public int  periodStartLevel
        {
            get { return (int)m_PeriodStartLevel; }
        }
        
        public int  periodLevelCount
        {
            get { return (int)m_PeriodLevelCount; }
        }
        
        /// <summary>
        /// The four price and cost values are returned exactly as read; nothing here converts them
        /// to numbers.
        /// </summary>
        public string  periodStartPrice
        {
            get { return m_PeriodStartPrice; }
        }
        
        public string  periodUpPrice
        {
            get { return m_PeriodUpPrice; }
        }
        
        public string  periodStartCost
        {
            get { return m_PeriodStartCost; }
        }
        
        public string  periodUpCost
        {
            get { return m_PeriodUpCost; }
        }
        

        /// <summary>
        /// Fields with no column in the data keep 0 or null.
        /// </summary>
        EInt m_ID = 0;
        EInt m_BoothID = 0;
        EInt m_StreetID = 0;
        EInt m_PeriodStartLevel = 0;
        EInt m_PeriodLevelCount = 0;
        string m_PeriodStartPrice = null;
        string m_PeriodUpPrice = null;
        string m_PeriodStartCost = null;
        string m_PeriodUpCost = null;

        
        /// <summary>
        /// Reads every column on the row. Each position from MoreFieldOnRow is mapped through
        /// filedIndex to a field number from 0 to 8, and reading stops at -1. Columns whose number
        /// has no case are skipped by the switch.
        /// </summary>
        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int fieldIndex = 0;
            while ((fieldIndex = dataR.MoreFieldOnRow()) != -1)
            {
                switch (filedIndex[fieldIndex])
                {
                            case 0:m_ID = (EInt)dataR.ReadInt();
                        break;
                            case 1:m_BoothID = (EInt)dataR.ReadInt();
                        break;
                            case 2:m_StreetID = (EInt)dataR.ReadInt();
                        break;
                            case 3:m_PeriodStartLevel = (EInt)dataR.ReadInt();
                        break;
                            case 4:m_PeriodLevelCount = (EInt)dataR.ReadInt();
                        break;
                            case 5:m_PeriodStartPrice = dataR.ReadString();
                        break;
                            case 6:m_PeriodUpPrice = dataR.ReadString();
                        break;
                            case 7:m_PeriodStartCost = dataR.ReadString();
                        break;
                            case 8:m_PeriodUpCost = dataR.ReadString();
                        break;
                }
            }
        }

        /// <summary>
        /// The field numbers here are the ReadRow case labels. Renaming a header or renumbering a
        /// field means changing both places.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> dicHeadIndex = new Dictionary<string, int>();

            dicHeadIndex.Add("ID", 0);
            dicHeadIndex.Add("BoothID", 1);
            dicHeadIndex.Add("StreetID", 2);
            dicHeadIndex.Add("PeriodStartLevel", 3);
            dicHeadIndex.Add("PeriodLevelCount", 4);
            dicHeadIndex.Add("PeriodStartPrice", 5);
            dicHeadIndex.Add("PeriodUpPrice", 6);
            dicHeadIndex.Add("PeriodStartCost", 7);
            dicHeadIndex.Add("PeriodUpCost", 8);

            return dicHeadIndex;
        }
    }
}
