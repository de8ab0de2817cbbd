/*
 * Shows a single letter in a top panel with an icon, a title, body text across three text areas
 * and a click-to-continue label. OnPanelOpen takes positional arguments in this order: title,
 * content, sender and icon sprite name, and then draws them. While the panel is open it also opens
 * the shared mask panel, which it closes again on close.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class EmailShowPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_CloseBtn;

        [SerializeField]
        private Image m_IconImg;
        [SerializeField]
        private Text m_TitleText;
        [SerializeField]
        private Text m_Text1;
        [SerializeField]
        private Text m_Text2;
        [SerializeField]
        private Text m_Text3;
        [SerializeField]
        private Text m_ClickCloseText;

        private string m_Titlestr;
        private string m_ContentStr;
        private string m_PeopleStr;
        private string m_Icon;

        protected override void OnUIInit()
        {
            base.OnUIInit();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            // Each argument is read only when it is present, so any that are left out keep their
            // value from the previous open of this panel.
            if (args.Length > 0)
            {
                m_Titlestr = args[0].ToString();
            }
            if (args.Length > 1)
            {
                m_ContentStr = args[1].ToString();
            }
            if (args.Length > 2)
            {
                m_PeopleStr = args[2].ToString();
            }
            if (args.Length > 3)
            {
                m_Icon = args[3].ToString();
            }

            UpdateMyUI();
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            m_CloseBtn.onClick.AddListener(OnCloseBtnClick);
            // The mask opened here is closed in OnClose, so the two stay paired with this panel's
            // open state.
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        protected override void OnClose()
        {
            base.OnClose();

            m_CloseBtn.onClick.RemoveAllListeners();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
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

        private void UpdateMyUI()
        {
            // The content, then the sender, is spread across three text areas; text beyond the
            // third area is cut off.
            TextCount.SetTextWithEllipsis(m_Text1, m_Text2, m_Text3, m_ContentStr + "\nFrom:" + m_PeopleStr);
            m_TitleText.text = TDLanguageTable.Get(m_Titlestr);
            // m_Icon is a sprite name that is looked up here rather than translated.
            m_IconImg.sprite = FindSprite(m_Icon);
            m_IconImg.SetNativeSize();
            m_ClickCloseText.text = TDLanguageTable.Get("UI_Btn_ClickContinue");
        }



        #endregion
    }
}
