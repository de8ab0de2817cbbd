using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Lists the current street's eight booths' sellers, one StallHolderItem row each.
    /// </summary>
    public class StallHolderPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_CloseBtn;
        [SerializeField] private Transform m_ItemParent;
        [SerializeField] private GameObject m_Item;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_CloseBtn.onClick.AddListener(HideSelfWithAnim);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // Row ids are the street's local booth ids 1..8, with the street numbered from 1.
            for (int i = 1; i <= 8; i++)
            {
                GameObject row = Instantiate(m_Item);
                row.transform.SetParent(m_ItemParent, false);
                row.GetComponent<StallHolderItem>().OnCellRenderRefresh(i, GameCtrl.S.StreetType + 1);
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
        }
    }
}
