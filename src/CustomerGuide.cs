/*
 * Runs a scripted tutorial customer. It walks the street's path points one leg at a time to booth
 * 1's entry, steps to a fixed spot, pans the camera and starts guide step 3 with the finish
 * button. Pressing that button pays 16 coins and walks the customer on to point 12, where it is
 * destroyed. Start_Index and Target_Index carry the walk across both phases.
 */
using DG.Tweening;
using Qarth;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CustomerGuide : MonoBehaviour
    {
        [SerializeField] public Canvas m_Canvas;
        [SerializeField] private SkeletonGraphic m_ManSkele;
        [SerializeField] private GameObject FillObj;
        [SerializeField] Button m_FinishBtn;
        List<Transform> path = new List<Transform>();
        private int Start_Index;
        private int Target_Index;
        private float moveDuration = 5f;
        private Tweener m_MoveTweener;

        public void InitCustomer()
        {
            path = TMonoSingleton<GameCtrl>.S.PathPoints;
            Start_Index = 2;
            Target_Index = TDBoothTable.GetData(1).enterBoothId;
            PlayAni(0, "walk", true);
            m_FinishBtn.onClick.AddListener(OnExit);
            m_FinishBtn.gameObject.SetActive(false);
            ManMove();
        }
        private void ManMove()
        {
            // Faces right when the next point lies to the right, otherwise left, including when
            // the x values are equal.
            float dir = path[Start_Index].position.x - this.transform.position.x > 0 ? 1 : -1;
            this.transform.localScale = new Vector3(dir, 1, 1);
            // Every leg takes 5 seconds whatever its length.
            m_MoveTweener = transform.DOMove(path[Start_Index].position, moveDuration).OnComplete(() =>
            {
                // Each point from Start_Index through Target_Index is visited once before the walk
                // ends.
                if (Start_Index >= Target_Index)
                {
                    EndState();
                }
                else
                {
                    Start_Index++;
                    ManMove();
                }
            });
        }
        private void EndState()
        {
            // Only the exit walk targets 12, so reaching it removes the customer; a lower target
            // is the guided arrival.
            if (Target_Index >= 12)
            {
                Destroy(this.gameObject);
            }
            else 
            {
                this.transform.DOLocalMove(new Vector3(-912, 1171, 0), moveDuration).OnComplete(() => {
                    FillObj.gameObject.SetActive(true);
                    PlayAni(0, "idle", true);
                    TMonoSingleton<GameCtrl>.S.CameraMoveToBooth(1, () =>
                    {
                        TMonoSingleton<MyGuideMgr>.S.StartMyGuide(3, m_FinishBtn);
                        m_FinishBtn.gameObject.SetActive(true);
                    });
                });
            }
        }
        public void OnExit()
        {
            var flyCoin = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("Effect_CoinFly_3").transform;
            flyCoin.SetParent(this.transform, false);
            flyCoin.localPosition = new Vector3(0, 236, 0);
            flyCoin.localScale = new Vector3(0.7f, 0.7f, 0.7f);

            var text = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("CustomerCoinsText").transform;
            text.SetParent(this.transform, false);
            text.localPosition = new Vector3(0, 215, 0);
            // Counter-flips the text against a mirrored parent: a parent at x -1 gives the text
            // -1, so the product stays 1 and the text reads normally.
            text.localScale = new Vector3(this.transform.localScale.x == -1 ? -1 : 1, 1, 1);
            text.GetComponent<CustomerCoinsText>().Init(StringHelper.FormatBigMoney(16));
            DataClassHandler<GameData>.data.AddCoin(16 , TMonoSingleton<GameCtrl>.S.StreetGold);
            // 播放走路动画
            PlayAni(0, "walk", true);
            m_FinishBtn.gameObject.SetActive(false);
            // The exit walk resumes one point past booth 1's entry.
            Start_Index = TDBoothTable.GetData(1).enterBoothId+1;
            Target_Index = 12;
            FillObj.gameObject.SetActive(false);
            ManMove();
        }
        // 层级刷帧更新
        void FixedUpdate()
        {
            // Lower on screen sorts in front: y 2.35 gives (int)23.5 = 23, so order -23, which is
            // ahead of a customer at y 3 with order -30.
            m_Canvas.sortingOrder = (int)(transform.position.y * 10) * -1;
        }
        public void PlayAni(int index, string name, bool loop)
        {
            m_ManSkele.AnimationState.SetAnimation(index, name, loop);
        }
    }
}
