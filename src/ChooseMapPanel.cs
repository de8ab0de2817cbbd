/*
 * Hosts the street map. On each open it collects every ChooseArea child, initialises it with this
 * panel's sprite loader and gives it the panel's hide routine as its close callback. CheckEnterBnt
 * lets a cell hide all cells' enter buttons before showing its own. The close button listener is
 * added on open and removed on close, and an open floating message panel is closed along with the
 * map.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ChooseMapPanel : AbstractAnimPanel
    {
        [SerializeField] Button m_CLoseBtn;
        [SerializeField] Text m_TitleLan;

        ChooseArea[] m_ChooseArea;
        ResLoader m_ResLoader;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_ResLoader = ResLoader.Allocate("ChooseMapPanel");
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            WebTimeCtrl.S.GetNetWorkCallBackDateTime(null);
            // Children are gathered again on every open, so CheckEnterBnt works on the cells from
            // the latest open. Before the first open the array is still null.
            m_ChooseArea = GetComponentsInChildren<ChooseArea>();
            for (int i = 0; i < m_ChooseArea.Length; i++)
            {
                m_ChooseArea[i].InitMyStreet(m_ResLoader, this);
                m_ChooseArea[i].m_CLosePanelOption = HideSelfWithAnim;
            }
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            m_CLoseBtn.onClick.AddListener(HideSelfWithAnim);
            m_TitleLan.text = TDLanguageTable.Get("UI_Map_TItle");
        }

        protected override void OnClose()
        {
            base.OnClose();
            m_CLoseBtn.onClick.RemoveAllListeners();
            if (UIMgr.S.FindPanel(EngineUI.FloatMessagePanel))
            {
                UIMgr.S.ClosePanelAsUIID(EngineUI.FloatMessagePanel);
            }

        }

        protected override void BeforDestroy()
        {
            base.BeforDestroy();
            // The loader is released only when the panel is destroyed, not when it hides, so the
            // map sprites stay loaded between openings.
            m_ResLoader.ReleaseAllRes();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        public void CheckEnterBnt()
        {
            for (int i = 0; i < m_ChooseArea.Length; i++)
            {
                m_ChooseArea[i].CloseEnterBtn();
            }
        }
    }
}
