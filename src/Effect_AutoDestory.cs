/*
 * Returns its object to the pool a configured time after each enable. Disabling cancels the
 * pending timer, so a stale recycle cannot fire later.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class Effect_AutoDestory : MonoBehaviour
    {
        [SerializeField] private float time;
        private int timerid;
        private void OnEnable()
        {
            timerid = TMonoSingleton<Timer>.S.MyPost2Scale(a=> { TMonoSingleton<GameObjectPoolMgr>.S.Recycle(this.gameObject); }, time,1);
        }
        private void OnDisable()
        {
            TMonoSingleton<Timer>.S.Cancel(timerid);
        }
    }
}
