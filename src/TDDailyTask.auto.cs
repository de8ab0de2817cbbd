/*
 * Holds one row of the DailyTask table: a task's ID, street, type, count, requirement, reward and
 * icon sprite. ReadRow fills the EInt and string fields through a column-position-to-field-number
 * map built from the header names in GetFieldHeadIndex. The int properties cast the stored values
 * back to int.
 */
using System.Collections.Generic;

using Qarth;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class TDDailyTask
    {
        public void  Reset()
        {
        }
        
        public int  iD
        {
            get { return (int)m_ID; }
        }
        
        public int  streetID
        {
            get { return (int)m_StreetID; }
        }
        
        public int  taskType
        {
            get { return (int)m_TaskType; }
        }
        
        public int  taskCount
        {
            get { return (int)m_TaskCount; }
        }
        
        /// <summary>
        /// Requirement and reward are returned as the raw strings read from the table; nothing here
        /// parses them.
        /// </summary>
        public string  requirement
        {
            get { return m_Requirement; }
        }
        
        public string  reward
        {
            get { return m_Reward; }
        }
        
        public string  iconSprite
        {
            get { return m_IconSprite; }
        }
        

        /// <summary>
        /// Fields with no matching column in the data keep these 0 and null defaults.
        /// </summary>
        EInt m_ID = 0;
        EInt m_StreetID = 0;
        EInt m_TaskType = 0;
        EInt m_TaskCount = 0;
        string m_Requirement = null;
        string m_Reward = null;
        string m_IconSprite = null;

        
        /// <summary>
        /// MoreFieldOnRow gives column positions until it returns -1. filedIndex turns each
        /// position into a field number, 0 to 6 here, so the columns may appear in any order.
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
                            case 1:m_StreetID = (EInt)dataR.ReadInt();
                        break;
                            case 2:m_TaskType = (EInt)dataR.ReadInt();
                        break;
                            case 3:m_TaskCount = (EInt)dataR.ReadInt();
                        break;
                            case 4:m_Requirement = dataR.ReadString();
                        break;
                            case 5:m_Reward = dataR.ReadString();
                        break;
                            case 6:m_IconSprite = dataR.ReadString();
                        break;
                }
            }
        }

        /// <summary>
        /// Each number must match the ReadRow case for the same field. Dictionary.Add rejects a
        /// repeated header name.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> dicHeadIndex = new Dictionary<string, int>();

            dicHeadIndex.Add("ID", 0);
            dicHeadIndex.Add("StreetID", 1);
            dicHeadIndex.Add("TaskType", 2);
            dicHeadIndex.Add("TaskCount", 3);
            dicHeadIndex.Add("Requirement", 4);
            dicHeadIndex.Add("Reward", 5);
            dicHeadIndex.Add("IconSprite", 6);

            return dicHeadIndex;
        }
    }
}
