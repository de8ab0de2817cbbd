/*
 * Shows the mail collection: one MailItem row per email-table entry. MailType holds the three
 * states a letter passes through, which are saved per letter in GameData. The rows are built once
 * when the panel is first set up, and each open refreshes every row so it matches the saved
 * states. The close button plays the hide animation, and the panel closes itself when that ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// MailInfoCtrl moves a letter from DontKonw to Received when its condition is met, and
    /// clicking a received letter in MailItem moves it to Have_Read.
    /// </summary>
    public enum MailType
    {
        DontKonw,//还未激活
        Received,//刚收到邮件
        Have_Read,//已经查看
    }
    public class EmailCollectPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_CloseBtn;

        [SerializeField]
        private Transform m_Content;

        [SerializeField]
        private GameObject m_MailPrefeb;

        [SerializeField]
        private List<MailItem> m_MailItemList;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            // Rows are created once per panel instance here, not on each open, so the list only
            // grows at initialization.
            CreateMailItem();
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            UpdateMyUI();

            m_CloseBtn.onClick.AddListener(OnCloseBtnClick);
        }

        protected override void OnClose()
        {
            base.OnClose();

            m_CloseBtn.onClick.RemoveAllListeners();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();

            CloseSelfPanel();
        }

        #region 界面交互

        private void OnCloseBtnClick()
        {
            HideSelfWithAnim();
        }

        #endregion

        #region 界面显示

        private void CreateMailItem()
        {
            // The list is serialized, so it may already hold entries from the inspector; it is
            // created only when it is null.
            if(m_MailItemList == null)
            {
                m_MailItemList = new List<MailItem>();
            }

            for (int i = 0; i < TDEmailCollectTable.count; i++)
            {
                var copy = GameObject.Instantiate(m_MailPrefeb);
                // SetParent keeps the world transform here, so the local scale, rotation and
                // anchored position are reset below to place the copy in the layout.
                copy.transform.SetParent(m_Content);

                var cell = copy.GetComponent<MailItem>();

                copy.transform.localScale = Vector3.one;
                copy.transform.localEulerAngles = Vector3.zero;
                copy.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);

                // The row is added before InitItem, so it is in the list even if its table entry
                // is null; in that case MailItem.UpdateMyUI returns without drawing.
                m_MailItemList.Add(cell);

                cell.InitItem(i);
            }
        }

        /// <summary>
        /// Runs on every open so that rows reflect letters received or read since the panel was
        /// built.
        /// </summary>
        private void UpdateMyUI()
        {
            if(m_MailItemList != null) { 
                for (int i = 0; i < m_MailItemList.Count; i++)
                {
                    m_MailItemList[i].UpdateMyUI();
                }
            }
        }

        #endregion
    }
}
