/*
 * Holds one row of the MyGuide table: an ID, an integer guide type and five text columns. ReadRow
 * fills the fields from one file row using the column map that GetFieldHeadIndex produces, and the
 * getters expose them read-only.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class TDMyGuide
    {
        private EInt m_ID = 0;
        private EInt m_GuideType = 0;
        /// <summary>
        /// These five values are stored as the text read from the file; nothing in this class
        /// parses them further.
        /// </summary>
        private string m_HandTarget;
        private string m_BubbleTarget;
        private string m_LightSize;
        private string m_HandMovePos;
        private string m_HandRote;

        /// <summary>
        /// Has no body, so the table's call to it after storing a row changes nothing.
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

        public int guideType
        {
            get
            {
                return m_GuideType;
            }
        }

        public string handTarget
        {
            get
            {
                return m_HandTarget;
            }
        }

        public string bubbleTarget
        {
            get
            {
                return m_BubbleTarget;
            }
        }

        public string lightSize
        {
            get
            {
                return m_LightSize;
            }
        }

        public string handMovePos
        {
            get
            {
                return m_HandMovePos;
            }
        }

        public string handRote
        {
            get
            {
                return m_HandRote;
            }
        }

		/// <summary>
		/// The loop runs until MoreFieldOnRow returns -1. For example, a column headed
		/// "HandMovePos" maps through filedIndex to 5 and is read into m_HandMovePos as a string.
		/// Columns mapped to a number outside 0 to 6 set no field.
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
						m_GuideType =  dataR.ReadInt();
						break;
					case 2:
						m_HandTarget =  dataR.ReadString();
						break;
					case 3:
						m_BubbleTarget =  dataR.ReadString();
						break;
					case 4:
						m_LightSize =  dataR.ReadString();
						break;
					case 5:
						m_HandMovePos =  dataR.ReadString();
						break;
					case 6:
						m_HandRote =  dataR.ReadString();
						break;
				}
			}
		}

		/// <summary>
		/// Header names and their field numbers, which must match the ReadRow cases.
		/// </summary>
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> outMap = new Dictionary<string, int>(7);

			outMap.Add("ID",0);
			outMap.Add("GuideType",1);
			outMap.Add("HandTarget",2);
			outMap.Add("BubbleTarget",3);
			outMap.Add("LightSize",4);
			outMap.Add("HandMovePos",5);
			outMap.Add("HandRote",6);
			return outMap;
		}
	}
}
