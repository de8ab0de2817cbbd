/*
 * Binds a toggle to Setting's isBuzzerAble: opening copies the stored value into the toggle and
 * opens the mask panel under it, each change writes straight back, and the close button hides with
 * animation, after which the panel closes itself and then the mask.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// The vibration switch, kept by Setting.
    /// </summary>
    public class SettingPanel : AbstractAnimPanel
    {
        [SerializeField] private Toggle m_BuzzerToggle;
        [SerializeField] private Button m_CloseBtn;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_CloseBtn.onClick.AddListener(HideSelfWithAnim);
            m_BuzzerToggle.onValueChanged.AddListener(isOn => TSingleton<Setting>.S.isBuzzerAble = isOn);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            m_BuzzerToggle.isOn = TSingleton<Setting>.S.isBuzzerAble;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
        }
    }
}
