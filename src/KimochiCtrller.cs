/*
 * Shows a happy or sad mood icon. SetKimochii fades in the sprFades sprites one after another,
 * then the chosen icon, and starts a two-second counter that Update runs down before fading
 * everything out. Awake hides all sprites, so nothing shows until the first call.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
    public class KimochiCtrller : MonoBehaviour
    {
        public List<SpriteRenderer> sprFades;
        public SpriteRenderer sprHappy;
        public SpriteRenderer sprSad;

        /// <summary>
        /// Seconds the mood stays visible, counted down with Time.deltaTime.
        /// </summary>
        private float _fKimochiTime = 2;
        private float _fKimochiCounter;

        public void SetKimochii(bool state)
        {
            if (sprFades != null)
            {
                for (int i = 0; i < sprFades.Count; i++)
                {
                    sprFades[i].gameObject.SetActive(true);
                    sprFades[i].color = new Color(1, 1, 1, 0);
                    sprFades[i].DOKill();
                    // Start times are staggered: with three fade sprites they begin at 0, 0.2 and
                    // 0.4 seconds, and each fade takes 0.5 seconds.
                    sprFades[i].DOFade(1, 0.5f).SetDelay(i * 0.2f);
                }
            }

            sprHappy.gameObject.SetActive(state);
            sprSad.gameObject.SetActive(!state);
            SpriteRenderer tarSpr = state ? sprHappy : sprSad;
            tarSpr.color = new Color(1, 1, 1, 0);
            // DOKill stops any tween left from an earlier call, so a repeated call restarts
            // cleanly from alpha 0.
            tarSpr.DOKill();
            tarSpr.DOFade(1, 0.5f).SetDelay(0.6f).OnComplete(() =>
            {
                tarSpr.transform.DOKill();
                tarSpr.transform.DOShakeScale(0.2f, 0.2f, 20);
            });

            // Calling again before the counter runs out resets it to the full two seconds.
            _fKimochiCounter = _fKimochiTime;
        }

        private void Awake()
        {
            sprHappy.gameObject.SetActive(false);
            sprSad.gameObject.SetActive(false);
            sprFades.ForEach(p => p.gameObject.SetActive(false));
        }

        private void Update()
        {
            if (_fKimochiCounter > 0)
            {
                _fKimochiCounter -= Time.deltaTime;
                // Fading out leaves the objects active at alpha 0; the next call sets their active
                // state again.
                if (_fKimochiCounter <= 0)
                {
                    sprFades.ForEach(p =>
                    {
                        p.DOKill();
                        p.DOFade(0, 0.5f);
                    });
                    sprHappy.DOKill();
                    sprHappy.DOFade(0, 0.5f);
                    sprSad.DOKill();
                    sprSad.DOFade(0, 0.5f);
                }
            }
        }
    }

}
