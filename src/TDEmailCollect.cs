/*
 * Holds one row of the EmailCollect data table: four integer columns and six text columns. A
 * loader first calls GetFieldHeadIndex to learn which header name goes with which field number. It
 * then calls ReadRow once per row with the resulting column map. After that the row is only read
 * through its getters. A field whose column is absent from the file keeps its default: 0 for the
 * integers and null for the strings.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	public class TDEmailCollect
    {
        /// <summary>
        /// EInt converts implicitly to and from int, as the 0 initializers and the int getters
        /// show. m_ID is the key TDEmailCollectTable stores the row under.
        /// </summary>
        private EInt m_ID = 0;
        private EInt m_TypeuseID = 0;
        private EInt m_MailType = 0;
        private EInt m_MailNumber = 0;
        private string m_EmailName;
        private string m_EmailContent;
        private string m_SendPeople;
        private string m_SendIcon;
        private string m_SendIconShow;
        private string m_Envelope;

        /// <summary>
        /// Has no body; the table calls it after storing each row, so it leaves the row as ReadRow
        /// filled it.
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

        public int typeuseID
        {
            get
            {
                return m_TypeuseID;
            }
        }

        public int mailType
        {
            get
            {
                return m_MailType;
            }
        }

        public int mailNumber
        {
            get
            {
                return m_MailNumber;
            }
        }

        public string emailName
        {
            get
            {
                return m_EmailName;
            }
        }

        public string emailContent
        {
            get
            {
                return m_EmailContent;
            }
        }

        public string sendPeople
        {
            get
            {
                return m_SendPeople;
            }
        }

        public string sendIcon
        {
            get
            {
                return m_SendIcon;
            }
        }

        public string sendIconShow
        {
            get
            {
                return m_SendIconShow;
            }
        }

        public string envelope
        {
            get
            {
                return m_Envelope;
            }
        }

		/// <summary>
		/// Loops until MoreFieldOnRow returns -1, which ends the current row. filedIndex turns each
		/// column position into a field number from GetFieldHeadIndex, so the file's column order
		/// does not have to match this class. For example, if column 0 is headed "EmailName",
		/// filedIndex[0] is 4 and that column is read with ReadString into m_EmailName. A mapped
		/// number with no case sets no field.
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
						m_TypeuseID =  dataR.ReadInt();
						break;
					case 2:
						m_MailType =  dataR.ReadInt();
						break;
					case 3:
						m_MailNumber =  dataR.ReadInt();
						break;
					case 4:
						m_EmailName =  dataR.ReadString();
						break;
					case 5:
						m_EmailContent =  dataR.ReadString();
						break;
					case 6:
						m_SendPeople =  dataR.ReadString();
						break;
					case 7:
						m_SendIcon =  dataR.ReadString();
						break;
					case 8:
						m_SendIconShow =  dataR.ReadString();
						break;
					case 9:
						m_Envelope =  dataR.ReadString();
						break;
				}
			}
		}

		/// <summary>
		/// Keys are the header names expected in the file. Each value must equal the ReadRow case
		/// that reads that column with the matching int or string read.
		/// </summary>
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> outMap = new Dictionary<string, int>(10);

			outMap.Add("ID",0);
			outMap.Add("TypeuseID",1);
			outMap.Add("MailType",2);
			outMap.Add("MailNumber",3);
			outMap.Add("EmailName",4);
			outMap.Add("EmailContent",5);
			outMap.Add("SendPeople",6);
			outMap.Add("SendIcon",7);
			outMap.Add("SendIconShow",8);
			outMap.Add("Envelope",9);
			return outMap;
		}
	}
}
