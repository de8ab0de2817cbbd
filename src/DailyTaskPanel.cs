/*
 * Lists the daily tasks in a panel. Each time it opens, it destroys the rows from the last open
 * and creates one DailyTaskItem per task-table entry from the m_listview template. It binds each
 * row and then orders them so claimable rows come first and finished rows come last. OnOpen and
 * OnClose add and remove the close button listener, and once the hide animation ends the panel
 * closes itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class DailyTaskPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_CLoseBtn;
        [SerializeField]
        private GameObject m_listview;
        [SerializeField]
        private Transform m_ItemParent;
        [SerializeField]
        private Text m_TitleLan;

        private int StreetId = 1;
        List<DailyTaskItem> TaskItemList = new List<DailyTaskItem>();
        protected override void OnUIInit()
        {
            base.OnUIInit();
        }
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // When more than one argument is passed, the first is taken as the street id;
            // otherwise the previous value, initially 1, is kept.
            if (args.Length > 1)
            {
                StreetId = (int)args[0];
            }
            // The rows of an earlier open go first.
            foreach (DailyTaskItem item in TaskItemList)
            {
                Destroy(item.gameObject);
            }
            TaskItemList.Clear();
            //创建Item
            for (int i = 0; i < TDDailyTaskTable.count; i++)
            {
                // OnCellRenderRefresh is called right after instantiation, so the row already has
                // its flags when the ordering loop below runs.
                var copy = GameObject.Instantiate(m_listview);
                copy.transform.SetParent(m_ItemParent, false);
                var cell = copy.GetComponent<DailyTaskItem>();

                cell.OnCellRenderRefresh(i, StreetId);
                TaskItemList.Add(cell);
            }
            //按完成状态排序
            for (int i = 0; i < TaskItemList.Count; i++)
            {
                // Destroy takes effect later in the frame, so the destroyed rows can still count
                // among the children here; the last index still places the row at the end.
                int ChildCount = m_ItemParent.childCount;
                if (TaskItemList[i].CanGetEarn)
                {
                    // Each claimable row is moved to index 0 in list order, so the last claimable
                    // task in the table ends up on top.
                    TaskItemList[i].transform.SetSiblingIndex(0);
                }
                if (TaskItemList[i].IsMax)
                {
                    TaskItemList[i].transform.SetSiblingIndex(ChildCount-1);
                }
            }
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            m_CLoseBtn.onClick.AddListener(HideSelfWithAnim);
            m_TitleLan.text = TDLanguageTable.Get("UI_DailyTask_Title");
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
            CloseSelfPanel();
        }
    }
}
