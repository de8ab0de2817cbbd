/*
 * Renders one booth seller cell in a list and upgrades the seller's level with diamonds.
 * OnCellRenderRefresh binds the cell to a booth by slot and street, loads its cell data and
 * employee row, draws it and subscribes to coin refresh events; OnDisable drops that subscription
 * along with the button listener. Locked booths show only a lock overlay. Unlocked booths show
 * icons, level progress out of 10 and the next upgrade price, which is also the threshold that
 * toggles m_UnlockBtn. Upgrading spends diamonds, raises the seller level through the booth data
 * and redraws the cell.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class StallHolderItem : MonoBehaviour
    {
        [SerializeField]
        public Image m_ItemBg;
        [SerializeField]
        Image m_IconImg=null;
        [SerializeField]
        Image m_SkillImg=null;
        [SerializeField]
        Image m_FillImg = null;
        [SerializeField]
        Text m_NameText = null;
        [SerializeField]
        Text m_FillPercentText = null;
        [SerializeField]
        Text m_LevelText = null;
        [SerializeField]
        Text m_Cost = null;
        [SerializeField]
        Button m_UpgradeBtn = null;
        [SerializeField]
        Transform m_LockRoot;
        [SerializeField]
        Image m_LockRootImg;
        [SerializeField]
        Image m_LockHideImg;
        [SerializeField]
        GameObject m_UnlockBtn;
        [SerializeField]
        Text m_UnCost;
        [SerializeField]
        Text m_UnLevelUpLan;
        [SerializeField]
        Text m_LevelUpLan;
        [SerializeField]
        Text m_zanweiLan;

        TDEmployee m_Employee;
        /// <summary>
        /// Slot within a street, starting at 1; combined with m_StreetId to form a booth index.
        /// </summary>
        private int m_Id = 1;
        private int m_StreetId = 1;
        Seven_Cell_Data m_ItemData;
        BigInteger m_Upprice = 0;
        void OnEnable()
        {
            m_UpgradeBtn.onClick.AddListener(OnUpgradeBtnClick);
        }
        void OnDisable()
        {
            m_UpgradeBtn.onClick.RemoveAllListeners();
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnCoinFresh, OnDiamondMoneyRefresh);
        }

        /// <summary>
        /// Last diamond balance seen, used to skip coin refresh events that did not change
        /// diamonds.
        /// </summary>
        BigInteger m_LastDiamond = 0;
        public void OnCellRenderRefresh(int Id,int Street)
        {
            m_Id = Id;
            m_StreetId = Street;
            m_LastDiamond = new BigInteger(DataClassHandler<GameData>.data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetDaimond));
            // Booths are numbered eight per street: slot 3 on street 2 gives 3 + (2 - 1) * 8 = 11.
            m_ItemData = DataClassHandler<GameData>.data.m_Seven_BoothData.GetSeven_Cell_Data(m_Id + (m_StreetId - 1) * 8);
            if (m_ItemData == null)
            {
                return;
            }
            m_Employee = TDEmployeeTable.GetData(m_ItemData.id);
            UpdateMyUI(0);
            // Subscription happens only when booth data exists; a null result returns before
            // drawing or subscribing.
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnCoinFresh, OnDiamondMoneyRefresh);
            
            m_UnLevelUpLan.text = TDLanguageTable.Get("UI_Btn_LevelUp");
            m_LevelUpLan.text = TDLanguageTable.Get("UI_Btn_LevelUp");
            m_zanweiLan.text = TDLanguageTable.Get("UI_Seller_ZanWei");
        }

        void UpdateMyUI(int key, params object[] param)
        {
            if (m_ItemData.unlock)
            {
                m_LockRoot.gameObject.SetActive(false);
                m_IconImg.sprite = TMonoSingleton<GameplayMgr>.S.m_SpriteRes.FindSprite("Atlas_SellerPanelSpritesData", $"tanzhujiemian-0{m_Id}");
                m_SkillImg.sprite = TMonoSingleton<GameplayMgr>.S.m_SpriteRes.FindSprite("Atlas_BoothCellIocnSpritesData", $"boothcellicon_{m_Id}");
                
                m_SkillImg.SetNativeSize();
                m_IconImg.SetNativeSize();
                m_SkillImg.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                if (m_ItemData.SellerLv < 10)
                {
                    // periodUpCost is a '|' separated list indexed by current level minus one, so
                    // at level 1 the first entry is the price to reach level 2. Level 10 is the
                    // cap and uses price 0.
                    m_Upprice = new BigInteger(m_Employee.periodUpCost.Split('|')[m_ItemData.SellerLv - 1]);
                }
                else
                {
                    m_Upprice = 0;
                }
                // The profit rate is divided by 100 for display, so a stored 150 appears as 1.5.
                m_NameText.text = string.Format(TDLanguageTable.Get("UI_CookBook_ItemDes"),  TDLanguageTable.Get(string.Format("BoothName_{0}", m_Id + (m_StreetId - 1) * 8)),TDEmployeeRateTable.GetData(m_ItemData.SellerLv).profitRate/100f );
                UpdateCell();
            }
            else
            {
                m_LockRoot.gameObject.SetActive(true);
                m_LockHideImg.sprite = TMonoSingleton<GameplayMgr>.S.m_SpriteRes.FindSprite("Atlas_SellerPanelSpritesData", $"BoothItemNameHide{m_Id}");
                m_LockHideImg.SetNativeSize();
            }
            
        }

        void OnDiamondMoneyRefresh(int key, params object[] param)
        {
            // Returns when the diamond balance is unchanged, and m_LastDiamond is only updated
            // once both checks pass.
            if (m_LastDiamond == new BigInteger(DataClassHandler<GameData>.data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetDaimond)))
            {
                return;
            }

            if (m_ItemData == null || !m_ItemData.unlock||m_ItemData.SellerLv>=10)
            {
                return;
            }
            m_LastDiamond = new BigInteger(DataClassHandler<GameData>.data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetDaimond));
            // Only m_UnlockBtn is refreshed here; text and fill stay as last drawn.
            m_UnlockBtn.SetActive(m_LastDiamond < m_Upprice);
        }

        void UpdateCell()
        {
            if (m_ItemData == null || !m_ItemData.unlock)
            {
                return;
            }
            if (m_ItemData.SellerLv < 10)
            {
                m_Cost.text = m_UnCost.text = StringHelper.FormatBigMoney(m_Upprice);
            }
            else
            {
                m_Cost.text = m_UnCost.text = TDLanguageTable.Get("UI_TopLevel");
            }
            m_LevelText.text = string.Format("Lv.{0}", m_ItemData.SellerLv);
            m_FillPercentText.text = $"{m_ItemData.SellerLv}/10";
            // Level 4 fills 0.4 of the bar and reads "4/10".
            m_FillImg.fillAmount = m_ItemData.SellerLv / 10f;
            m_UnlockBtn.SetActive(new BigInteger(DataClassHandler<GameData>.data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetDaimond)) < m_Upprice);
            // At the level cap m_UnlockBtn is always shown, overriding the price comparison above.
            if (m_ItemData.SellerLv >= 10)
            {
                m_UnlockBtn.SetActive(true);
            }

        }

        void OnUpgradeBtnClick()
        {
            // Affordability is checked against the price computed at the last redraw; when the
            // balance is short, nothing happens.
            if(new BigInteger(DataClassHandler<GameData>.data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetDaimond))>=m_Upprice)
            {
                DataClassHandler<GameData>.data.CostCoin(m_Upprice, TMonoSingleton<GameCtrl>.S.StreetDaimond);
                DataClassHandler<GameData>.data.m_Seven_BoothData.AddBoothSellerLv(m_ItemData.id);
                // The redraw recomputes the price for the new level before the event is logged
                // with that level.
                UpdateMyUI(0);
                DataClassHandler<GameData>.data.m_AchievementData.AddAchievement(AchievementType.UpgradeEmployee);
                DataClassHandler<GameData>.data.m_DailyTaskData.AddDailyTask(DailyTaskType.SellerLevelUp);
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("EmployeeUpgrade", m_ItemData.SellerLv.ToString());
            }
        }
    }
}
