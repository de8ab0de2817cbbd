/*
 * Holds one row of the MyAchievement table. It has four integer columns (ID, street, task type,
 * task count) and four text columns (requirement, reward, intro, icon sprite). GetFieldHeadIndex
 * supplies the header-to-field map, and ReadRow uses that map to fill one row. The values are then
 * read through the getters.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class TDMyAchievement
    {
        private EInt m_ID = 0;
        private EInt m_StreetID = 0;
        private EInt m_TaskType = 0;
        private EInt m_TaskCount = 0;
        /// <summary>
        /// Requirement and reward are kept as the raw text from the file; this class does not split
        /// or parse them.
        /// </summary>
        private string m_Requirement;
        private string m_Reward;
        private string m_Intro;
        private string m_IconSprite;

        /// <summary>
        /// Empty; it is called after the row is stored and changes nothing.
        /// </summary>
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

        public int streetID
        {
            get
            {
                return m_StreetID;
            }
        }

        public int taskType
        {
            get
            {
                return m_TaskType;
            }
        }

        public int taskCount
        {
            get
            {
                return m_TaskCount;
            }
        }

        public string requirement
        {
            get
            {
                return m_Requirement;
            }
        }

        public string reward
        {
            get
            {
                return m_Reward;
            }
        }

        public string intro
        {
            get
            {
                return m_Intro;
            }
        }

        public string iconSprite
        {
            get
            {
                return m_IconSprite;
            }
        }

		/// <summary>
		/// Maps each column through filedIndex to a case. For example, a column headed "TaskCount"
		/// maps to 3 and is read with ReadInt, while "Reward" maps to 5 and is read with
		/// ReadString. The loop ends when MoreFieldOnRow returns -1.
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
						m_StreetID =  dataR.ReadInt();
						break;
					case 2:
						m_TaskType =  dataR.ReadInt();
						break;
					case 3:
						m_TaskCount =  dataR.ReadInt();
						break;
					case 4:
						m_Requirement =  dataR.ReadString();
						break;
					case 5:
						m_Reward =  dataR.ReadString();
						break;
					case 6:
						m_Intro =  dataR.ReadString();
						break;
					case 7:
						m_IconSprite =  dataR.ReadString();
						break;
				}
			}
		}

		/// <summary>
		/// The numbers here must line up with the ReadRow cases; changing one side alone would read
		/// a column into the wrong field or with the wrong type.
		/// </summary>
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> outMap = new Dictionary<string, int>(8);

			outMap.Add("ID",0);
			outMap.Add("StreetID",1);
			outMap.Add("TaskType",2);
			outMap.Add("TaskCount",3);
			outMap.Add("Requirement",4);
			outMap.Add("Reward",5);
			outMap.Add("Intro",6);
			outMap.Add("IconSprite",7);
			return outMap;
		}
	}
}
