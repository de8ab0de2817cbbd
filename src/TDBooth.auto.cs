/*
 * Holds one row of the Booth table. ReadRow fills the fields from a DataStreamReader through a
 * column map built from the header names that GetFieldHeadIndex lists, and each int property casts
 * its stored EInt back to int. TDBoothTable creates one instance per row, then calls ReadRow and
 * Reset on it.
 */
using System.Collections.Generic;

using Qarth;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class TDBooth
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
        
        public string  periodStartPrice
        {
            get { return m_PeriodStartPrice; }
        }
        
        public int  enterBoothId
        {
            get { return (int)m_EnterBoothId; }
        }
        

        /// <summary>
        /// Each field keeps its default of 0, or null for the string, when the data has no column
        /// mapped to it, because ReadRow assigns only the fields whose column it meets on the row.
        /// </summary>
        EInt m_ID = 0;
        EInt m_BoothID = 0;
        EInt m_StreetID = 0;
        string m_PeriodStartPrice = null;
        EInt m_EnterBoothId = 0;

        
        /// <summary>
        /// MoreFieldOnRow gives the position of the next column on the row, or -1 once the row is
        /// done. filedIndex turns that position into a field number from GetFieldHeadIndex. A
        /// column whose field number matches no case is not read here.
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
                            case 3:m_PeriodStartPrice = dataR.ReadString();
                        break;
                            case 4:m_EnterBoothId = (EInt)dataR.ReadInt();
                        break;
                }
            }
        }

        /// <summary>
        /// Maps each header name to a field number. Each number must equal the ReadRow case that
        /// reads that field, or the column's value lands in the wrong field.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> dicHeadIndex = new Dictionary<string, int>();

            dicHeadIndex.Add("ID", 0);
            dicHeadIndex.Add("BoothID", 1);
            dicHeadIndex.Add("StreetID", 2);
            dicHeadIndex.Add("PeriodStartPrice", 3);
            dicHeadIndex.Add("EnterBoothId", 4);

            return dicHeadIndex;
        }
    }
}
