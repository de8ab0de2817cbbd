/*
 * Decides which letters the player has earned and keeps flags for new, unread and any letters.
 * InitMailRefresh checks every email-table row. Depending on its mailType, it tests a booth level,
 * a street's guest count or the number of sign-in days against the row's mailNumber. A met
 * condition moves a DontKonw letter to Received in GameData. If any letter was newly received, it
 * sends OnMailRefresh and opens a panel after a delay.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class MailInfoCtrl : TSingleton<MailInfoCtrl>
    {
        /// <summary>
        /// Set only when a letter first moves from DontKonw to Received during this refresh.
        /// </summary>
        private bool m_IsHaveNewMail;
        /// <summary>
        /// These two flags are only ever set to true in this class; a refresh does not clear them.
        /// </summary>
        public bool m_IsHaveNoReadMail;//刷新提示红点
        public bool m_IsHaveEmail;

        public void InitMailRefresh()
        {
            // Cleared before the scan, so the event and the delayed panel fire only for letters
            // received during this call.
            m_IsHaveNewMail = false;
            for (int i = 0; i < TDEmailCollectTable.count;i++)
            {
                RefreshMail(i);
            }
            if (m_IsHaveNewMail)
            {
                TSingleton<EventSystem>.S.Send(EventID.OnMailRefresh);
                // Posts OpenGetMailPanel through Timer with a 2.0 delay instead of opening it at
                // once.
                TMonoSingleton<Timer>.S.Post2Scale((x) => { OpenGetMailPanel();} , 2.0f);
            }
        }

        private void RefreshMail(int id)
        {
            TDEmailCollect _TDEmailCollect = TDEmailCollectTable.GetData(id);
            if(_TDEmailCollect == null)
            {
                return;
            }
            // Rows with a mailType other than 1, 2 or 3 are skipped.
            if (_TDEmailCollect.mailType == 1)
            {
                CheckBooth(_TDEmailCollect.typeuseID, id, _TDEmailCollect.mailNumber);
            }
            if (_TDEmailCollect.mailType == 2)
            {
                CheckGuestsEnter(_TDEmailCollect.typeuseID, id, _TDEmailCollect.mailNumber);
            }
            if (_TDEmailCollect.mailType == 3)
            {
                CheckSignDays(id, _TDEmailCollect.mailNumber);
            }
        }

        /// <summary>
        /// The three checks share one pattern. Once the condition holds, a DontKonw letter becomes
        /// Received. The following Received test then also sees that letter, so a newly received
        /// letter marks mail as unread too. A Have_Read letter only sets m_IsHaveEmail.
        /// </summary>
        private void CheckBooth(int boothID,int ID,int number)
        {
            if(DataClassHandler<GameData>.data.m_Seven_BoothData.GetSeven_Cell_Data(boothID).lv >= number)
            {
                if(DataClassHandler<GameData>.data.GetMailType(ID) == MailType.DontKonw)
                {
                    DataClassHandler<GameData>.data.SetMailType(ID, MailType.Received);
                    m_IsHaveNewMail = true;
                }
                if (DataClassHandler<GameData>.data.GetMailType(ID) == MailType.Received)
                {
                    m_IsHaveNoReadMail = true;
                }
                m_IsHaveEmail = true;
            }
        }

        private void CheckGuestsEnter(int streetid, int ID, int number)
        {
            if(DataClassHandler<GameData>.data.GetGuests(streetid) >= number)
            {
                if (DataClassHandler<GameData>.data.GetMailType(ID) == MailType.DontKonw)
                {
                    DataClassHandler<GameData>.data.SetMailType(ID, MailType.Received);
                    m_IsHaveNewMail = true;
                }
                if (DataClassHandler<GameData>.data.GetMailType(ID) == MailType.Received)
                {
                    m_IsHaveNoReadMail = true;
                }
                m_IsHaveEmail = true;
            }
        }

        private void CheckSignDays(int ID, int number)
        {
            if (DataClassHandler<GameData>.data.m_SignDays >= number)
            {
                if (DataClassHandler<GameData>.data.GetMailType(ID) == MailType.DontKonw)
                {
                    DataClassHandler<GameData>.data.SetMailType(ID, MailType.Received);
                    m_IsHaveNewMail = true;
                }
                if (DataClassHandler<GameData>.data.GetMailType(ID) == MailType.Received)
                {
                    m_IsHaveNoReadMail = true;
                }
                m_IsHaveEmail = true;
            }
        }

        public void OpenGetMailPanel()
        {
            // Opens BoothLockedPanel as a top panel with "Thanks" as its argument.
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.BoothLockedPanel, null, null, "Thanks");
        }
    }
}
