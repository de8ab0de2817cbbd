using System;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// A guide's tips bubble. Open args, in any order: the lines (string[]), the bubble's offset
    /// (Vector3) and the Action a tap calls after the panel closes.
    /// </summary>
    public class MyGuideTipsPanel : AbstractPanel
    {
        [SerializeField] private Transform m_Bubble;
        [SerializeField] private Text m_TipsText;
        [SerializeField] private Button m_ClickBtn;

        private Action m_OnDone;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_ClickBtn.onClick.AddListener(OnClickTips);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_OnDone = null;
            foreach (object arg in args)
            {
                if (arg is string[] lines)
                {
                    m_TipsText.text = string.Join("\n", lines);
                }
                else if (arg is Vector3 offset)
                {
                    m_Bubble.localPosition = offset;
                }
                else if (arg is Action done)
                {
                    m_OnDone = done;
                }
            }
        }

        private void OnClickTips()
        {
            Action done = m_OnDone;
            m_OnDone = null;
            CloseSelfPanel();
            done?.Invoke();
        }
    }
}
