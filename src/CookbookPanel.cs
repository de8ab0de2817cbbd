/*
 * Lists the current street's unbought recipes as up to five reusable rows. OnOpen walks recipe ids
 * upward, skips ones already bought and creates a row for each remaining one. UpdateList later
 * refills a bought row with the next unbought id. The id counter and the row count are set once in
 * OnUIInit and are not reset in OnOpen, and both methods advance the same counter.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    using static Qarth.DataClassHandler<GameData>;

    public class CookbookPanel : AbstractAnimPanel
    {
        [SerializeField] Transform m_ItemParent;
        [SerializeField] Button m_CloseBtn;
        [SerializeField] GameObject m_Item;

        [SerializeField] Text m_TitleText;
       

        public ResLoader m_ResLoader;
        int m_count;
        int id;
        List<int> edlist;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_ResLoader = ResLoader.Allocate("CookbookPanel");
            m_CloseBtn.onClick.AddListener(HideSelfWithAnim);
            m_count = 0;
            id = 1;
            edlist = new List<int>();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            edlist = data.m_CookBookData.GetTypeCookBookBaseData(GameCtrl.S.StreetType).m_CookBookedList;
            // The loop stops after five rows (count 0 through 4) or when the id reaches the recipe
            // count. Because the check uses >=, an id equal to the count is never considered: with
            // a count of 8, only ids 1 to 7 are looked at.
            while (m_count <= 4)
            {
                if (edlist.Where(a => a == id).ToList().Count == 0)
                {
                    GameObject gameObj = Instantiate(m_Item);
                    gameObj.transform.SetParent(m_ItemParent, false);
                    gameObj.GetComponent<CookbookItem>().Init(id, transform);
                    m_count++;
                }
                id++;
                if (id >= TDRecipeTable.GetDataWithTypeCount(GameCtrl.S.StreetType))
                {
                    break;
                }
            }

            m_TitleText.text = TDLanguageTable.Get("UI_CookBook_Title");
        }

        public void UpdateList(CookbookItem item)
        {
            // Searches at most ten ids ahead, within the street's recipes, for one not yet bought;
            // if none is found, the row keeps its old content.
            for (int i = 0; i < 10; i++)
            {
                if (id < TDRecipeTable.GetDataWithTypeCount(GameCtrl.S.StreetType) && edlist.Count > 0 && edlist.Where(a => a == id).ToList().Count == 0)
                {
                    item.Init(id, transform);
                    // The bought row has just been moved last, so the first child holds the lowest
                    // listed id. That id is stored before the red-point event is sent.
                    GameCtrl.S.CookBookLowestID = m_ItemParent.GetChild(0).GetComponent<CookbookItem>().m_tdid;
                    TSingleton<EventSystem>.S.Send(EventID.OnCookBookRedPoint);
                    id++;
                    break;
                }
                id++;
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
            m_ResLoader.ReleaseAllRes();
        }

    }
}
