/*
 * Builds the achievement list each time the panel opens. Every open creates one AchievementItem
 * per table entry from the m_listview template and binds each with its index and the street id.
 * The rows are then reordered using the flags set during binding: claimable rows go to the top and
 * maxed rows to the bottom. The close button listener is attached in OnOpen and removed in
 * OnClose. The panel closes itself once its hide animation has finished.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SydaTia.Game 
{
    public class AchievementPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_CLoseBtn;
        [SerializeField]
        private GameObject m_listview;
        [SerializeField]
        private Transform m_ItemParent;
        [SerializeField]
        private Text m_TtitleLan;

        private int StreetId = 1;

        List<AchievementItem> AchItemList = new List<AchievementItem>();

        protected override void OnUIInit()
        {
            base.OnUIInit();
        }
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The street id is read only when more than one argument is passed; otherwise the
            // previous value stays, starting from 1.
            if (args.Length > 1)
            {
                StreetId = (int)args[0];
            }
            // One row per table entry, instantiated on every open; the rows of an earlier open go.
            foreach (AchievementItem item in AchItemList)
            {
                Destroy(item.gameObject);
            }
            AchItemList.Clear();
            for (int i = 0; i < TDMyAchievementTable.count; i++)
            {
                GameObject obj = Instantiate(m_listview);
                // Passing false keeps the template's local layout values instead of its world
                // position, so it fits the parent's layout.
                obj.transform.SetParent(m_ItemParent, false);
                AchievementItem my= obj.GetComponent<AchievementItem>();
                my.OnCellRenderRefresh(i,StreetId);
                AchItemList.Add(my);
            }

            for (int i = 0; i < AchItemList.Count; i++)
            {
                // The child count is read on each pass, so MaxIndex - 1 is always the bottom slot
                // of the list.
                int MaxIndex = m_ItemParent.childCount;
                if (AchItemList[i].CanGetEarn)
                {
                    // Each row already sorts itself in UpdateMyUI; this pass repeats the sort once
                    // all rows exist.
                    AchItemList[i].transform.SetSiblingIndex(0);
                }
                if (AchItemList[i].IsMax)
                {
                    AchItemList[i].transform.SetSiblingIndex(MaxIndex-1);
                }

            }

            m_TtitleLan.text = TDLanguageTable.Get("UI_Achievement_Title");
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            m_CLoseBtn.onClick.AddListener(HideSelfWithAnim);
        }

        protected override void OnClose()
        {
            base.OnClose();
            m_CLoseBtn.onClick.RemoveAllListeners();
        }
        protected override void BeforDestroy()
        {
            base.BeforDestroy();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // Closing only after the hide completes lets the hide animation play first.
            CloseSelfPanel();
        }

    }
}
