/*
 * One letter slot in the mail collection. InitItem stores the row index, its saved MailType and
 * its email-table entry. UpdateMyUI reads the saved state again and draws either a locked
 * placeholder or the envelope, sender icon and name, plus a red dot for unread letters. A click on
 * a locked letter shows a float message. Otherwise the click saves a Received letter as Have_Read,
 * opens EmailShowPanel with the translated texts and redraws the slot.
 */
using UnityEngine;
using Qarth;
using UnityEngine.UI;


namespace SydaTia.Game
{
    public class MailItem : MonoBehaviour
    {

        [SerializeField]
        private Button m_ClickBtn;
        [SerializeField]
        private Image m_EmailImg;
        [SerializeField]
        private Image m_SmallIcon;
        [SerializeField]
        private GameObject m_RedPoint;
        [SerializeField]
        private Text m_MailName;

        private int ItemID;
        /// <summary>
        /// Cached by UpdateMyUI; the click handler reads this cached value, not the saved one.
        /// </summary>
        private MailType m_MailType;
        private TDEmailCollect m_TDEmailCollect;

        public void InitItem(int ID)
        {
            ItemID = ID;
            m_MailType = DataClassHandler<GameData>.data.GetMailType(ItemID);
            m_TDEmailCollect = TDEmailCollectTable.GetData(ItemID);
            UpdateMyUI();
        }

        private void OnEnable()
        {
            m_ClickBtn.onClick.AddListener(OnCLickBtnClick);
        }
        private void OnDisable()
        {
            m_ClickBtn.onClick.RemoveAllListeners();
        }

        //更新界面
        public void UpdateMyUI()
        {
            // Null until InitItem runs, or when the table has no entry for the id; then nothing is
            // drawn.
            if (m_TDEmailCollect == null)
            {
                return;
            }
            m_MailType = DataClassHandler<GameData>.data.GetMailType(ItemID);
            m_RedPoint.SetActive(m_MailType == MailType.Received);


            // Turned on first because the DontKonw case below is the only one that hides it.
            m_SmallIcon.gameObject.SetActive(true);
            //UI显示
            switch (m_MailType)
            {
                case MailType.DontKonw:
                    m_EmailImg.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_EmailCollectPanelSpritesData","sj-21");
                    // Locked letters show a placeholder sprite and "? ? ?" instead of their real
                    // envelope and name.
                    m_MailName.text = "? ? ?";
                    m_SmallIcon.gameObject.SetActive(false);
                    break;
                case MailType.Received:
                    m_EmailImg.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_EmailCollectPanelSpritesData", m_TDEmailCollect.envelope);
                    m_SmallIcon.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_EmailCollectPanelSpritesData",m_TDEmailCollect.sendIcon);
                    m_MailName.text = TDLanguageTable.Get(m_TDEmailCollect.emailName);
                    break;
                case MailType.Have_Read:
                    m_EmailImg.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_EmailCollectPanelSpritesData", m_TDEmailCollect.envelope);
                    m_SmallIcon.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_EmailCollectPanelSpritesData", m_TDEmailCollect.sendIcon);
                    m_MailName.text = TDLanguageTable.Get(m_TDEmailCollect.emailName);
                    break;
            }
        }

        private void OnCLickBtnClick()
        {
            //没有获取到，提示未获取到
            if(m_MailType == MailType.DontKonw)
            {
                TSingleton<FloatMessage>.S.ShowMsg("暂时还未收到信件");
                return;
            }
            //获得过，但是没读过，打开时就变成读过
            if (m_MailType == MailType.Received)
            {
                // The state is saved before the show panel opens, so the UpdateMyUI call after it
                // removes the red dot.
                DataClassHandler<GameData>.data.SetMailType(ItemID, MailType.Have_Read);
            }
            OpenMailShowPanel(m_TDEmailCollect.emailName, m_TDEmailCollect.emailContent, m_TDEmailCollect.sendPeople,m_TDEmailCollect.sendIconShow);
            UpdateMyUI();
        }

        #region 打开信件面板，展示信件信息
        /// <summary>
        /// The name, content and sender keys are translated here, and the icon name is passed as it
        /// is. The argument order matches what EmailShowPanel reads: title, content, sender, icon.
        /// </summary>
        private void OpenMailShowPanel(string MailName, string MailContext, string MailPeople,string Icon)
        {
            string Title = TDLanguageTable.Get(MailName);
            string Content = TDLanguageTable.Get(MailContext);
            string People = TDLanguageTable.Get(MailPeople);
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.EmailShowPanel, null, Title, Content, People, Icon);
        }
        #endregion
    }

}
