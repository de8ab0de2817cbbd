/*
 * Shows and hides a group of sprites together with a particle effect, fading their colors over
 * half a second and tracking whether the group is shown. Awake starts everything transparent and
 * stopped.
 */
using UnityEngine;
using DG.Tweening;

namespace SydaTia.Game
{
    public class ShitsCtrller : MonoBehaviour
    {
        public SpriteRenderer[] ShitRenders;
        public ParticleSystem ShitParticle;
        private bool _bState;
        public bool State { get { return _bState; } }

        void Awake()
        {
            for (int i = 0; i < ShitRenders.Length; i++)
            {
                ShitRenders[i].color = Color.clear;
            }
            ShitParticle.Stop();
        }

        public void Show()
        {
            transform.localPosition = new Vector3(-1.5f, -2f, 0);
            for (int i = 0; i < ShitRenders.Length; i++)
            {
                // Resetting to clear first makes every Show fade in from transparent, whatever
                // color a previous call left.
                ShitRenders[i].color = Color.clear;
                ShitRenders[i].DOColor(Color.white, 0.5f);
            }
            ShitParticle.Play();
            _bState = true;
        }
        public void ThrowAway()
        {
            for (int i = 0; i < ShitRenders.Length; i++)
            {
                ShitRenders[i].DOColor(Color.clear, 0.5f);
            }
            ShitParticle.Stop();
            // State turns false at once, before the fade-out finishes.
            _bState = false;
        }
    }
}
