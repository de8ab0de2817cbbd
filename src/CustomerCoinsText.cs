/*
 * A floating coin label taken from an object pool. Init sets its text, rises it to local y 280,
 * and fades it out over 0.7 s after a 0.2 s delay. It then restores full opacity and returns the
 * object to the pool.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Qarth;

namespace SydaTia.Game
{
  
    public class CustomerCoinsText : MonoBehaviour
    {
        Color m_InitColor;
        Text text;
  
        public void Init(string tex)
        {
            text = GetComponent<Text>();
            text.text = tex;
            m_InitColor = new Color(62f / 255f, 39f / 255f, 23f / 255f);

            // The fade ends at 0.9 s, the same time as the rise. Opacity is restored before
            // recycling so the next use starts visible.
            text.DOColor(new Color(m_InitColor.r, m_InitColor.g, m_InitColor.b, 0f), 0.7f).SetDelay(0.2f).OnComplete(() =>
            {
                text.color = new Color(62f / 255f, 39f / 255f, 23f / 255f);
                TMonoSingleton<Qarth.GameObjectPoolMgr>.S.Recycle(this.gameObject);
            });
            transform.DOLocalMoveY(280, 0.9f).SetEase(Ease.Linear);

        }

    }
}
