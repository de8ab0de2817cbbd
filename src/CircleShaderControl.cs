using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// The guide's dark overlay with a round hole: Init shrinks the hole onto the target rect,
    /// EndGuide opens it out and hides the overlay.
    /// </summary>
    public class CircleShaderControl : MonoBehaviour
    {
        /// <summary>
        /// The hole's radius before it shrinks, and the seconds the shrink takes.
        /// </summary>
        private const float START_RADIUS = 1500f;
        private const float SHRINK_TIME = 0.3f;

        [SerializeField] private RectTransform m_Hole;

        private RectTransform m_Target;

        public RectTransform target { get { return m_Target; } }

        public void Init(RectTransform target)
        {
            m_Target = target;
            gameObject.SetActive(true);
            m_Hole.position = target.position;
            float radius = Mathf.Max(target.sizeDelta.x, target.sizeDelta.y) / 2f;
            m_Hole.DOKill();
            m_Hole.localScale = Vector3.one * START_RADIUS / Mathf.Max(radius, 1f);
            m_Hole.sizeDelta = new Vector2(radius * 2, radius * 2);
            m_Hole.DOScale(Vector3.one, SHRINK_TIME);
        }

        public void EndGuide()
        {
            m_Target = null;
            m_Hole.DOKill();
            gameObject.SetActive(false);
        }
    }
}
