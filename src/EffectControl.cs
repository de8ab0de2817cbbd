/*
 * Plays a coin burst that flies pooled icons from a world point to the gaming panel's gold or
 * diamond counter. InitMgr must run first, because it loads the MoneyCollect prefab and registers
 * the pool that PlayMoneyCollectEffect allocates from. Each icon is returned to that pool when its
 * flight ends.
 */
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class EffectControl : TMonoSingleton<EffectControl>
    {

        [SerializeField] Transform m_EffectRoot;

        private ResLoader m_ResLoader;
        public void InitMgr()
        {
            m_ResLoader = ResLoader.Allocate("EffectControl");

            GameObject MoneyCollect = m_ResLoader.LoadSync("MoneyCollect") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("MoneyCollect", MoneyCollect, 20, 5);

        }

        public void PlayMoneyCollectEffect(Transform MoneyStart, int MoneyType, float FlyTime = 1f)
        {

            GamingPanel Panel = TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel) as GamingPanel;
            Vector3 Target;

            // With no gaming panel open there is no counter to fly to, so nothing is spawned.
            if (Panel == null)
            {
                return;
            }


            for (int i = 0; i < RandomHelper.Range(4,10); i++)
            {
                GameObject money = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("MoneyCollect");
                money.transform.SetParent(Panel.transform);
                // Only the diamond type picks the diamond sprite and counter; every other value
                // falls back to gold.
                if (MoneyType == TMonoSingleton<GameCtrl>.S.StreetDaimond)
                {
                    money.GetComponent<Image>().sprite = TMonoSingleton<GameplayMgr>.S.m_SpriteRes.FindSprite("Atlas_GamingPanelSpritesData","xcjzhujiemian-4");
                    Target = Panel.GetDiamondVec();
                }
                else
                {
                    money.GetComponent<Image>().sprite = TMonoSingleton<GameplayMgr>.S.m_SpriteRes.FindSprite("Atlas_GamingPanelSpritesData","xcjzhujiemian-3");
                    Target = Panel.GetGoldVec();
                }

                money.transform.localScale = Vector3.one;
                money.transform.position = MoneyStart.position;

                // Each icon first scatters to a random local offset within 75 units of the panel
                // origin on each axis, over 0.15 seconds.
                Vector3 OriginPos = new Vector3((float)RandomHelper.Range(-75, 75), (float)RandomHelper.Range(-75, 75), 0f);

                // The second tween only starts from the first one's completion callback, so the
                // scatter always finishes before the icon flies toward its counter.
                money.transform.DOLocalMove(OriginPos,0.15f).OnComplete(() =>
                {
                    money.transform.DOMove(Target, FlyTime).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        // Recycling in the final callback hands the icon back to the pool instead
                        // of destroying it.
                        TMonoSingleton<GameObjectPoolMgr>.S.Recycle(money);

                    });

                });

            }
        }
    }

}
