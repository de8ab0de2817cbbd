/*
 * Displays one tutorial step. It sizes and places a highlight rectangle over a target button, then
 * positions an animated hand and a tip bubble from a guide table row. Unless the step is
 * non-blocking, it also enables a circular darkening overlay and turns off camera touch. Open
 * arguments are read by position: step id, target button, then guide method. Clicking the target
 * reports the step finished to the guide manager and closes the panel. Closing kills the hand
 * tween and removes the button listener; for Block guides it also ends the overlay and turns
 * camera touch back on.
 */
using DG.Tweening;
using Qarth;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class MyGuidePanel : AbstractPanel
    {

        [SerializeField]
        CircleShaderControl m_CircleShaderControl;
        [SerializeField]
        Button m_TargetBtn;
        [SerializeField]
        Transform m_GuideHandBg;
        [SerializeField]
        Transform m_GuideMove;
        [SerializeField]
        Transform m_Hand;
        [SerializeField]
        Transform m_GuideMethod1;
        [SerializeField]
        Image m_GuideTipsImg;
        [SerializeField]
        Text m_GuideTipsText;
        [SerializeField]
        RectTransform m_GuideTargetRect;
        /// <summary>
        /// Left at the enum's default when fewer than three arguments are passed; on a later open
        /// without a third argument it keeps its earlier value.
        /// </summary>
        GuideMethod m_GuideMethod;
        int m_GuidestepId = -1;
        TDMyGuide m_TD;
        protected override void OnUIInit()
        {
            base.OnUIInit();
        }
        protected override void OnOpen()
        {
            base.OnOpen();
        }
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            // args[0] must be a boxed int, or the cast throws.
            if (args.Length != 0)
            {
                m_GuidestepId = (int)args[0];
                m_TD = TDMyGuideTable.GetData(m_GuidestepId);
            }

            if (args.Length > 1)
            {
                // The listener is added on each open that passes a button; OnClickTargetBtn and
                // OnClose both remove it.
                m_TargetBtn = args[1] as Button;
                m_TargetBtn.onClick.AddListener(OnClickTargetBtn);
            }
            if (args.Length > 2)
            {
                m_GuideMethod = (GuideMethod)args[2];
            }

            // LoadGuide runs before the overlay's Init, so the highlight rectangle is already
            // sized and placed when Init receives it.
            LoadGuide();

            // NoBlack hides the overlay and returns before camera touch is changed.
            if (m_GuideMethod == GuideMethod.NoBlack)
            {
                m_CircleShaderControl.gameObject.SetActive(false);
                return;
            }

            m_CircleShaderControl.gameObject.SetActive(true);

            m_CircleShaderControl.Init(m_GuideTargetRect);

            TSingleton<CameraController>.S.CantouchCamera(false);
        }
        protected override void OnClose()
        {
            if (m_GuideMethod == GuideMethod.Block)
            {
                m_CircleShaderControl.EndGuide();

                TSingleton<CameraController>.S.CantouchCamera(true);
            }
            m_Hand.DOKill();
            m_TargetBtn.onClick.RemoveListener(OnClickTargetBtn);
            base.OnClose();
        }
        /// <summary>
        /// 初始化位置
        /// </summary>
        void LoadGuide()
        {
            // lightSize is stored as width-height; e.g. "200-120" gives a 200 by 120 rectangle. A
            // missing dash or a non-integer part throws.
            string[] size= TDMyGuideTable.GetData(m_GuidestepId).lightSize.Split('-');
            m_GuideTargetRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, int.Parse(size[0]));
            m_GuideTargetRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, int.Parse(size[1]));
            if (m_GuideMethod == GuideMethod.Block)
            {

                // In Block mode, step 12 hides the hand and bubble, places the rectangle directly
                // on the button, and returns before any hand or bubble setup.
                m_Hand.gameObject.SetActive(m_GuidestepId != 12);
                m_GuideTipsImg.gameObject.SetActive(m_GuidestepId != 12);
                if (m_GuidestepId == 12)
                {
                    m_GuideTargetRect.position = m_TargetBtn.transform.position;
                    return;
                }
                else
                {
                    // Other Block steps treat the target as a scene object: its world position is
                    // converted from the scene camera to the UI camera and written into the
                    // rectangle.
                    GameExtensions.ScenePosition2UIPosition(TMonoSingleton<GameCtrl>.S.m_SenceCamera.GetComponent<Camera>(), TMonoSingleton<GameCtrl>.S.GetUICamera(), m_TargetBtn.transform.position, m_GuideTargetRect);
                }
                
            }
            else
            {
                // Non-Block guides copy the target's position directly, as a UI element already in
                // canvas space.
                m_GuideTargetRect.position = m_TargetBtn.transform.position;
            }
            // Table offsets are added to the rectangle's local position, so the hand and bubble
            // follow the highlight wherever it lands.
            m_Hand.transform.localPosition = Helper.String2Vector3(m_TD.handTarget) + m_GuideTargetRect.localPosition;

            // Moves by handMovePos over 0.7 seconds and back again, without end; OnClose stops it
            // with DOKill on the hand.
            m_Hand.transform.DOBlendableLocalMoveBy(Helper.String2Vector3(m_TD.handMovePos), 0.7f)
            .SetLoops(-1, LoopType.Yoyo);

            m_GuideTipsImg.transform.localPosition = Helper.String2Vector3(m_TD.bubbleTarget) + m_GuideTargetRect.localPosition;
            m_Hand.transform.localRotation = Quaternion.Euler(Helper.String2Vector3(TDMyGuideTable.GetData(m_GuidestepId).handRote));

            // Steps 7, 8 and 10 mirror the hand horizontally; every other step resets the scale,
            // so a flip from an earlier step is not kept.
            if (m_GuidestepId == 7 || m_GuidestepId == 8 || m_GuidestepId == 10)
            {
                m_Hand.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                m_Hand.transform.localScale = Vector3.one;
            }
            // 如果方位不一样做翻转

            m_GuideTipsText.text = TDLanguageTable.Get($"MyGuide_{ m_GuidestepId}");
        }

        void OnClickTargetBtn()
        {
            // Reports completion before closing; the listener removal here is done again in
            // OnClose.
            TMonoSingleton<MyGuideMgr>.S.FinishGuide(m_GuidestepId);
            CloseSelfPanel();
            m_TargetBtn.onClick.RemoveListener(OnClickTargetBtn);
        }

    }
}
