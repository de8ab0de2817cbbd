/*
 * Shows the unlock offer for one booth and lets the player buy it with the current street's coins.
 * OnPanelOpen takes the booth from its first argument. It fills the icon, name, description and
 * price, and uses the coin balance to enable the buy button or show a grey cover. OnClickUnlock
 * checks the balance again, spends the coins, hides the panel, opens the locked-booth panel for
 * the same booth and reports analytics events. When hiding completes, the panel closes itself and
 * its mask and releases the sprites it loaded.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    using static Qarth.DataClassHandler<GameData>;

    public class BoothUnlockPanel : AbstractAnimPanel
    {
        [SerializeField] Image m_IocnImg;
        [SerializeField] Text m_NameText;
        [SerializeField] Text m_Des;
        [SerializeField] Text m_Cost;
        [SerializeField] Button m_UnlockBtn;
        [SerializeField] Button m_CloseBtn;
        [SerializeField] GameObject m_UnClickImg;
        [SerializeField] Text m_UnCostText;

        [SerializeField] Text m_TitleLan;
        Booth m_Booth;
        ResLoader m_ResLoader;

        BigInteger m_CostCount;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_CloseBtn.onClick.AddListener(HideSelfWithAnim);
            // The loader is allocated once at UI init and released each time hiding completes, so
            // the sprites fetched in OnPanelOpen are held only while the panel is showing.
            m_ResLoader = ResLoader.Allocate("BoothUnlockPanel");
            m_UnlockBtn.onClick.AddListener(OnClickUnlock);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // With no arguments nothing is refreshed and the mask panel is not opened, so the
            // fields keep whatever a previous open left in them.
            if (args.Length == 0)
            {
                return;
            }

            m_Booth = args[0] as Booth;
            OpenDependPanel(EngineUI.MaskPanel);
            m_CostCount = new BigInteger(TDBoothTable.GetData(m_Booth.booth_id).periodStartPrice);
            m_IocnImg.sprite = m_ResLoader.FindSprite("Atlas_BoothCellIocnSpritesData", $"boothcellicon_{m_Booth.booth_id}");
            m_IocnImg.SetNativeSize();
            m_NameText.text = TDLanguageTable.Get("BoothName_" + m_Booth.booth_id);
            m_Cost.text = m_UnCostText.text = StringHelper.FormatBigMoney(m_CostCount);
            // The button and the grey cover are set as opposites: with a price of 100 and 99 coins
            // the button is disabled and the cover shown, and at 100 coins the button is enabled
            // and the cover hidden.
            m_UnlockBtn.interactable = m_CostCount <= new BigInteger(data.GetCoin(GameCtrl.S.StreetGold));
            m_UnClickImg.SetActive(m_CostCount > new BigInteger(data.GetCoin(GameCtrl.S.StreetGold)));
            m_Des.text = TDLanguageTable.Get("BoothDes_" + m_Booth.booth_id);
            m_TitleLan.text = TDLanguageTable.Get("UI_BoothUnlock_Title");


        }
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
            CloseDependPanel(EngineUI.MaskPanel);
            m_ResLoader.ReleaseAllRes();
        }

        void OnClickUnlock()
        {
            // The balance is read again on click because it may have changed since the panel
            // opened and the button state was set.
            if (m_CostCount > new BigInteger(data.GetCoin(GameCtrl.S.StreetGold)))
            {
                return;
            }
            data.CostCoin(m_CostCount, GameCtrl.S.StreetGold);
            HideSelfWithAnim();
            // The booth is passed on as the new panel's argument, so that panel shows the same
            // booth that was just paid for.
            UIMgr.S.OpenTopPanel(UIID.BoothLockedPanel, null, m_Booth);
            DataAnalysisMgr.S.CustomEvent("BoothUnlock", m_Booth.booth_id.ToString());
            DataAnalysisMgr.S.SatoriEvt_StageUnlock(m_Booth.booth_id.ToString(), SatoriEvtDefine.StageUnlockType.Coins);
        }
    }
}
