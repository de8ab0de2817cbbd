/*
 * Fills a popup from the MessageCell passed as the first open argument: the label and image are
 * shown or hidden by what the cell holds, and the label, image and button are each placed at one
 * of the berths. The button takes the cell, closes the panel, then runs the cell's callback and
 * append callback in that order. Any number of taps before the panel closes all go through the
 * same cell.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Shows a MessageCell: its label, its image (with a label, or alone when forced), each at
    /// its berth; the button closes the panel and calls the cell's callbacks.
    /// </summary>
    public class PopupPanel : AbstractPanel
    {
        /// <summary>
        /// How far from the centre the Top, Bottom, Left and Right berths are.
        /// </summary>
        private const float BERTH_OFFSET = 200f;

        [SerializeField] private Text m_LabelText;
        [SerializeField] private Image m_Img;
        [SerializeField] private Button m_Btn;

        private MessageCell m_Cell;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_Btn.onClick.AddListener(OnClickBtn);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // No argument, or a first argument of another type, leaves every widget as the last
            // cell set it, and the button then closes without callbacks.
            m_Cell = args.Length > 0 ? args[0] as MessageCell : null;
            if (m_Cell == null)
            {
                return;
            }
            bool hasLabel = !string.IsNullOrEmpty(m_Cell.lable);
            m_LabelText.gameObject.SetActive(hasLabel);
            m_LabelText.text = m_Cell.lable;
            // The image needs a name and either a label or the force flag: a name with no label
            // and no force flag gives no image.
            m_Img.gameObject.SetActive(!string.IsNullOrEmpty(m_Cell.imgName) && (hasLabel || m_Cell.isForceShowImg));
            m_Img.sprite = FindSprite(m_Cell.imgName);
            m_LabelText.transform.localPosition = BerthPosition(m_Cell.textLablePos);
            m_Img.transform.localPosition = BerthPosition(m_Cell.imgPosType);
            m_Btn.transform.localPosition = BerthPosition(m_Cell.buttonType);
        }

        /// <summary>
        /// Top, Bottom, Left and Right sit BERTH_OFFSET from the centre in local space, so Right
        /// gives (200, 0, 0); any other berth gives the centre.
        /// </summary>
        private static Vector3 BerthPosition(BerthType berth)
        {
            switch (berth)
            {
                case BerthType.Top:
                    return new Vector3(0, BERTH_OFFSET, 0);
                case BerthType.Bottom:
                    return new Vector3(0, -BERTH_OFFSET, 0);
                case BerthType.Left:
                    return new Vector3(-BERTH_OFFSET, 0, 0);
                case BerthType.Right:
                    return new Vector3(BERTH_OFFSET, 0, 0);
                default:
                    return Vector3.zero;
            }
        }

        private void OnClickBtn()
        {
            // The cell is held in a local before closing, so the callbacks still get it should
            // closing change m_Cell.
            MessageCell cell = m_Cell;
            CloseSelfPanel();
            if (cell != null)
            {
                cell.callBack?.Invoke();
                cell.appendCallBack?.Invoke();
            }
        }
    }
}
