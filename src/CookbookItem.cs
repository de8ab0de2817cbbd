/*
 * One recipe row in the cookbook list. Init loads the recipe for the current street, shows its
 * icon, text and price, and subscribes to coin refreshes so the grey cover follows the balance. A
 * click buys the recipe: coins are spent, its revenue increase is applied, and the recipe is
 * recorded as bought. The row then slides away and is handed back to the panel to show the next
 * unbought recipe.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    using static Qarth.DataClassHandler<GameData>;

    public class CookbookItem : MonoBehaviour
    {
        [SerializeField] Transform m_Bg;
        [SerializeField] Image m_IconImg;
        [SerializeField] Text m_NameText;
        [SerializeField] Text m_Des;
        [SerializeField] Text m_Cost;
        [SerializeField] Button m_OnLock;
        [SerializeField] public Image m_ItemBg;
        [SerializeField] GameObject m_UnlockBtn;
        [SerializeField] Text m_UnCost;

        public int m_tdid;
        TDRecipe m_Td;
        CookbookPanel m_panel;

        BigInteger m_CostT;
        private void OnEnable()
        {
            m_OnLock.onClick.AddListener(OnClick);
        }

        void UpdateCoinUI(int key, object[] param)
        {
            // The cover is shown exactly when the price exceeds the balance. For example, a price
            // of 500 with 400 coins shows it, and 500 coins hides it.
            m_UnlockBtn.SetActive(m_CostT > new BigInteger(data.GetCoin(GameCtrl.S.StreetGold)));
        }

        private void OnDisable()
        {
            TSingleton<EventSystem>.S.UnRegister(EventID.OnCoinFresh, UpdateCoinUI);
            m_OnLock.onClick.RemoveListener(OnClick);
        }

        /// <summary>
        /// Coins are rechecked on click because the balance may have changed after the last
        /// refresh; a recipe already bought, as during the slide, is not bought again.
        /// </summary>
        void OnClick()
        {
            if (m_CostT > new BigInteger(data.GetCoin(GameCtrl.S.StreetGold)) || data.m_CookBookData.GetTypeCookBookBaseData(GameCtrl.S.StreetType).m_CookBookedList.Contains(m_tdid))
            {
                return;
            }
            data.CostCoin(m_CostT, GameCtrl.S.StreetGold);
            // A booth id of 0 adds the increase to the street-wide total. Any other id adds it to
            // that booth only.
            if (m_Td.boothID == 0)
            {
                data.m_CookBookData.GetTypeCookBookBaseData(GameCtrl.S.StreetType).SetTotalCookBook(new BigInteger(m_Td.revenueIncrease));
            }
            else
            {
                data.m_Seven_BoothData.SetCookBookAdd(m_Td.boothID, new BigInteger(m_Td.revenueIncrease));
            }
            data.m_CookBookData.GetTypeCookBookBaseData(GameCtrl.S.StreetType).SetCookBookedList(m_tdid);
            // After a 0.5 s slide, the row moves to the end of the sibling order, gets new content
            // from the panel and snaps back to its resting position.
            m_Bg.DOLocalMoveX(-1000, 0.5f).OnComplete(() =>
            {
                transform.SetAsLastSibling();
                m_panel.UpdateList(this);
                m_Bg.localPosition = new Vector3(-8f, -24, 0);
            });

            DataAnalysisMgr.S.CustomEvent("RecipeBuy", m_tdid.ToString());
        }
        public void Init(int tdid, Transform panel)
        {
            m_Td = TDRecipeTable.GetDataWithType(GameCtrl.S.StreetType, tdid);
            m_tdid = tdid;
            m_panel = panel.GetComponent<CookbookPanel>();
            m_CostT = new BigInteger(m_Td.cost);
            m_IconImg.sprite = m_panel.m_ResLoader.FindSprite("Atlas_BoothCellIocnSpritesData", $"boothcellicon_{m_Td.boothID}");
            m_IconImg.SetNativeSize();
            // The street-wide recipe icon is kept at full size, and booth icons are shrunk to 70%.
            m_IconImg.transform.localScale = m_Td.boothID == 0 ? Vector3.one : new Vector3(0.7f, 0.7f, 0.7f);
            m_NameText.text = string.Format(TDLanguageTable.Get("UI_CookBook_ItemDes"),
                 m_Td.boothID == 0 ? TDLanguageTable.Get("UI_CookBook_AllAddDes") : TDLanguageTable.Get("BoothName_"+m_Td.boothID),
                 m_Td.revenueIncrease);
            m_Cost.text = m_UnCost.text = StringHelper.FormatBigMoney(m_CostT);
            m_UnlockBtn.SetActive((m_CostT > new BigInteger(data.GetCoin(GameCtrl.S.StreetGold))));
            m_Des.text = TDLanguageTable.Get("CookBookDes_" + m_Td.boothID);
            // Registration happens on every Init, and the matching unregister is in OnDisable.
            TSingleton<EventSystem>.S.Register(EventID.OnCoinFresh, UpdateCoinUI);
        }
    }
}
