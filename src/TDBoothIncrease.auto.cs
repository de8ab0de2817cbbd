/*
 * Holds one row of the BoothIncrease table: a booth, its stage, its customer count, revenue rate,
 * produce time, level requirement and an icon name. ReadRow reads the row's columns into EInt and
 * string fields through a map from column position to field number. GetFieldHeadIndex supplies
 * that map's header names. The properties hand the values back, casting each EInt to int.
 */
using System.Collections.Generic;

using Qarth;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class TDBoothIncrease
    {
        public void  Reset()
        {
        }
        
        public int  booth
        {
            get { return (int)m_Booth; }
        }
        
        public int  boothStage
        {
            get { return (int)m_BoothStage; }
        }
        
        public int  customerCount
        {
            get { return (int)m_CustomerCount; }
        }
        
        public int  revenueRate
        {
            get { return (int)m_RevenueRate; }
        }
        
        public int  produceTime
        {
            get { return (int)m_ProduceTime; }
        }
        
        public int  levelRequirement
        {
            get { return (int)m_LevelRequirement; }
        }
        
        public string  bigLevelUpIcon
        {
            get { return m_BigLevelUpIcon; }
        }
        

        /// <summary>
        /// These defaults of 0 and null stay in place for any field that has no column in the
        /// loaded data.
        /// </summary>
        EInt m_Booth = 0;
        EInt m_BoothStage = 0;
        EInt m_CustomerCount = 0;
        EInt m_RevenueRate = 0;
        EInt m_ProduceTime = 0;
        EInt m_LevelRequirement = 0;
        string m_BigLevelUpIcon = null;

        
        /// <summary>
        /// Each column position from MoreFieldOnRow is translated through filedIndex into one of
        /// the field numbers 0 to 6. With columns ordered RevenueRate then Booth, for example, a
        /// map of [3, 0] sends column 0 to m_RevenueRate and column 1 to m_Booth. The loop ends
        /// when MoreFieldOnRow returns -1.
        /// </summary>
        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int fieldIndex = 0;
            while ((fieldIndex = dataR.MoreFieldOnRow()) != -1)
            {
                switch (filedIndex[fieldIndex])
                {
                            case 0:m_Booth = (EInt)dataR.ReadInt();
                        break;
                            case 1:m_BoothStage = (EInt)dataR.ReadInt();
                        break;
                            case 2:m_CustomerCount = (EInt)dataR.ReadInt();
                        break;
                            case 3:m_RevenueRate = (EInt)dataR.ReadInt();
                        break;
                            case 4:m_ProduceTime = (EInt)dataR.ReadInt();
                        break;
                            case 5:m_LevelRequirement = (EInt)dataR.ReadInt();
                        break;
                            case 6:m_BigLevelUpIcon = dataR.ReadString();
                        break;
                }
            }
        }

        /// <summary>
        /// The numbers here must stay in step with the ReadRow cases. Dictionary.Add throws on a
        /// repeated name, so each header appears once.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> dicHeadIndex = new Dictionary<string, int>();

            dicHeadIndex.Add("Booth", 0);
            dicHeadIndex.Add("BoothStage", 1);
            dicHeadIndex.Add("CustomerCount", 2);
            dicHeadIndex.Add("RevenueRate", 3);
            dicHeadIndex.Add("ProduceTime", 4);
            dicHeadIndex.Add("LevelRequirement", 5);
            dicHeadIndex.Add("BigLevelUpIcon", 6);

            return dicHeadIndex;
        }
    }
}
