using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// A button for holding: onPress fires on the press and then repeatedly while it is held;
    /// onClickBubble fires on a tap that did not repeat.
    /// </summary>
    public class ButtonExtension : Button
    {
        /// <summary>
        /// Seconds held before the first repeat, then between repeats.
        /// </summary>
        private const float PRESS_DELAY = 0.4f;
        private const float PRESS_INTERVAL = 0.1f;

        public UnityEvent onPress = new UnityEvent();
        public UnityEvent onClickBubble = new UnityEvent();

        private bool m_IsPressing;
        private bool m_HasRepeated;
        private float m_NextPressTime;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_IsPressing = true;
            m_HasRepeated = false;
            m_NextPressTime = Time.unscaledTime + PRESS_DELAY;
            onPress.Invoke();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            m_IsPressing = false;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (IsActive() && IsInteractable() && !m_HasRepeated)
            {
                onClickBubble.Invoke();
            }
        }

        private void OnDisable()
        {
            m_IsPressing = false;
        }

        private void Update()
        {
            if (m_IsPressing && Time.unscaledTime >= m_NextPressTime)
            {
                m_HasRepeated = true;
                m_NextPressTime += PRESS_INTERVAL;
                onPress.Invoke();
            }
        }
    }
}
