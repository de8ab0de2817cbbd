/*
 * Scales the object up while a pointer is held on it and back to m_NormalScale on release, each
 * over 0.07 seconds, using DOTween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SydaTia.Game
{
    public class PopBtn : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        [SerializeField]
        private Vector3 m_ClickDownScale = new Vector3(1.2f, 1.2f, 1.2f);
        [SerializeField]
        private Vector3 m_NormalScale = Vector3.one;
        private float m_ScaleTime = 0.07f; // 缩放的时间

        public void OnPointerDown(PointerEventData eventData)
        {
            // DOKill stops any scale tween still running, so a quick press and release never leave
            // two tweens driving the scale at once.
            transform.DOKill();
            transform.DOScale(m_ClickDownScale, m_ScaleTime);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            transform.DOKill();
            transform.DOScale(m_NormalScale, m_ScaleTime);
        }
    }
}
