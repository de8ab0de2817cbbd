/*
 * Runs a twice-daily check-in with one slot for 10:00-12:00 and one for 18:00-20:00, each granting
 * 50 diamonds once. On open it asks WebTimeCtrl whether the current time falls in either window
 * and stores both answers. It then renders both slots from those answers together with the
 * m_IsEarn10 and m_IsEarn18 flags in GameData. Button listeners and the mask panel are attached in
 * OnOpen and removed in OnClose, so reopening does not stack listeners.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SigninPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_CloseBtn;
        [SerializeField] private Button m_SignBtn10;
        [SerializeField] private Button m_SignBtn18;
        [SerializeField] private Text m_SignText10;
        [SerializeField] private Text m_TitleText10;
        [SerializeField] private Image m_Pencil10;
        [SerializeField] private Text m_SignText18;
        [SerializeField] private Text m_TitleText18;
        [SerializeField] private Image m_Pencil18;
        [SerializeField] private Text m_Title1;
        [SerializeField] private Text m_Title2;

        private bool Is10Oclock = false;

        private bool Is18oclock = false;

        private System.DateTime m_dateTime = new System.DateTime();

        protected override void OnUIInit()
        {
            base.OnUIInit();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            TSingleton<WebTimeCtrl>.S.GetNetWorkCallBackDateTime(null);
            // The window flags are evaluated only when the panel opens; if a window starts or ends
            // while the panel stays open, the slots keep the state they had at opening.
            Is10Oclock = TSingleton<WebTimeCtrl>.S.CheckIs10_12();
            Is18oclock = TSingleton<WebTimeCtrl>.S.CheckIs18_20();

            UpdateMyUI();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            m_CloseBtn.onClick.AddListener(OnCloseBtnClick);
            m_SignBtn10.onClick.AddListener(On10BtnCLick);
            m_SignBtn18.onClick.AddListener(On18BtnClick);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        protected override void OnClose()
        {
            base.OnClose();
            m_CloseBtn.onClick.RemoveAllListeners();
            m_SignBtn10.onClick.RemoveAllListeners();
            m_SignBtn18.onClick.RemoveAllListeners();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }


        void OnCloseBtnClick()
        {
            HideSelfWithAnim();
        }

        void UpdateMyUI()
        {
            // Both slots first get the disabled look and default text. Each is then enabled only
            // if its window is active and its reward not yet taken, so every call rebuilds the
            // whole state instead of patching it.
            m_SignBtn10.enabled = false;
            m_SignBtn18.enabled = false;
            m_SignBtn10.image.sprite = FindSprite("qd-3");
            m_SignBtn18.image.sprite = FindSprite("qd-3");
            m_Pencil10.sprite = FindSprite("qd-5");
            m_Pencil18.sprite = FindSprite("qd-5");

            m_SignText18.text = TDLanguageTable.Get("UI_SignIN");
            m_SignText10.text =TDLanguageTable.Get("UI_SignIN");
            m_TitleText10.text = string.Format(TDLanguageTable.Get("UI_Login"), "10:00-12:00");
            m_TitleText18.text = string.Format(TDLanguageTable.Get("UI_Login"), "18:00-20:00");
            m_Title1.text = TDLanguageTable.Get("UI_SignTitle1");
            m_Title2.text = TDLanguageTable.Get("UI_SignTitle2");

            if (Is10Oclock&&!DataClassHandler<GameData>.data.m_IsEarn10)
            {
                m_SignBtn10.enabled = true;
                m_SignBtn10.image.sprite = FindSprite("qd-2");
                m_Pencil10.sprite = FindSprite("qd-4");
            }
            if (Is18oclock&&!DataClassHandler<GameData>.data.m_IsEarn18)
            {
                m_SignBtn18.enabled = true;
                m_SignBtn18.image.sprite = FindSprite("qd-2");
                m_Pencil18.sprite = FindSprite("qd-4");
            }

            // Claimed slots show the claimed text whether or not their window is active.
            if (DataClassHandler<GameData>.data.m_IsEarn10)
            {
                m_SignText10.text = TDLanguageTable.Get("UI_HadSignIN");
            }
            if (DataClassHandler<GameData>.data.m_IsEarn18)
            {
                m_SignText18.text = TDLanguageTable.Get("UI_HadSignIN");
            }
        }

        private void On10BtnCLick()
        {
            // Grants 50 to the StreetDaimond currency, then Earn10 records the claim; UpdateMyUI
            // runs last so the slot is drawn from the updated flags.
            DataClassHandler<GameData>.data.AddCoin(50, TMonoSingleton<GameCtrl>.S.StreetDaimond);
            DataClassHandler<GameData>.data.Earn10();
            TMonoSingleton<EffectControl>.S.PlayMoneyCollectEffect(m_SignBtn10.transform, TMonoSingleton<GameCtrl>.S.StreetDaimond, 1f);
            UpdateMyUI();
        }

        /// <summary>
        /// Same flow as the 10:00 slot, using Earn18 and the 18:00 button.
        /// </summary>
        private void On18BtnClick()
        {
            DataClassHandler<GameData>.data.AddCoin(50, TMonoSingleton<GameCtrl>.S.StreetDaimond);
            DataClassHandler<GameData>.data.Earn18();
            TMonoSingleton<EffectControl>.S.PlayMoneyCollectEffect(m_SignBtn18.transform, TMonoSingleton<GameCtrl>.S.StreetDaimond, 1f);
            UpdateMyUI();
        }
    }
}
