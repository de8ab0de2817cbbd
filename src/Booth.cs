/*
 * Base class for a street booth: it holds level data, shows the unlock and level-up buttons, and
 * manages up to five queue slots for customers. Subclasses fill in the value hooks and the unlock
 * and big-level actions, and CheckSecondValue and CheckFoodIncomeValue return the field their hook
 * sets. A customer claims a slot with AddLineIndex, walks to CheckBoothLinePos, joins
 * LineCustomerList through EnterBoothAct, and is dropped from both collections by ExitBooth. Price
 * and cost grow linearly within periods read from the upgrade table.
 */
using Qarth;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

namespace SydaTia.Game
{
    public class Booth : MonoBehaviour
    {
        [HideInInspector]
        public int booth_id;
        [HideInInspector]
        public Transform booth_Pre;
        [HideInInspector]
        public bool booth_IsUnLock;
        [HideInInspector]
        public int booth_Lv, booth_BigLv;
        [HideInInspector]
        public int booth_SellerLv;
        [HideInInspector]
        public TDBooth booth_td;
        [SerializeField]
        private Transform LineTrans;
        [HideInInspector]
        public List<Customer> LineCustomerList;
        /// <summary>
        /// Maps slot index to occupant; AddLineIndex caps it at five keys.
        /// </summary>
        [HideInInspector]
        public Dictionary<int, Customer> LineCustomerPosDic;

        [SerializeField]
        private Canvas m_Canvas;
        //Booth
        [SerializeField]
        protected List<Transform> booth_LevelChildList;
        /// <summary>
        /// -100 means the repeating bubble timer has not started; afterwards this holds its timer
        /// id.
        /// </summary>
        protected int m_BubbleTimer = -100;

        [SerializeField]
        protected Transform booth_Seller;
        [SerializeField]
        protected Button booth_UnlockBtn;
        [SerializeField]
        protected Button booth_LevelUpBtn;
        [SerializeField]
        private Text booth_LevelUI;
        [SerializeField]
        protected Text m_UnlockCostTest;
        [SerializeField]
        protected Image m_GrayUnlockImg;
        [SerializeField]
        protected Image m_GrayLevelUpImg;
        [SerializeField]
        protected GameObject m_TopLevelImgObj;
        
        [SerializeField]
        protected Image m_BubbleImg;
        [SerializeField]
        protected Text m_BubbleText;
        [SerializeField]
        protected Button m_BubbleBtn;

        [SerializeField]
        public Transform m_ShipPoint;

        [SerializeField]
        protected Dictionary<int, SkeletonGraphic> BoothSpinDic;
        public BigInteger checkSecondValue;
        public BigInteger checkFoodIncomeValue;
        /// <summary>
        /// Reuses the existing collections when the booth is set up again, so no stale queue
        /// survives a re-init.
        /// </summary>
        public virtual void InitBooth(int id)
        {
            InitBoothChild();
            //Customer
            if (LineCustomerPosDic == null)
            {
                LineCustomerPosDic = new Dictionary<int, Customer>();
            }
            else
            {
                LineCustomerPosDic.Clear();
            }

            if (LineCustomerList == null)
            {
                LineCustomerList = new List<Customer>();
            }
            else
            {
                LineCustomerList.Clear();
            }
        }
        void Start()
        {
            // Lower booths get a higher sorting order and draw over higher ones. y is scaled by 10
            // before truncation so small height gaps still give different orders.
            m_Canvas.sortingOrder = ((int)(transform.position.y * 10)) * (-1);
        }
        private void InitBoothChild()
        {
            booth_LevelUpBtn.gameObject.SetActive(booth_IsUnLock);
            booth_UnlockBtn.gameObject.SetActive(!booth_IsUnLock);
            booth_Seller.gameObject.SetActive(booth_IsUnLock);
        }
        public virtual void InitCustomerCount()
        {
            if (LineCustomerList == null)
            {
                LineCustomerList = new List<Customer>();
            }
            else
            {
                LineCustomerList.Clear();
            }
        }
        public virtual void UpdateBoothLv()
        {
            booth_LevelUI.text = string.Format("Lv.{0}", booth_Lv);
            // Booth 1 reaching level 20 starts the ad reward manager, which checks the same level
            // gate itself.
            if (booth_id == 1 && booth_Lv == 20)
            {
                TMonoSingleton<AdRewardMgr>.S.Init();
            }
        }
        public virtual void AddBoothBigLv()
        {
            
        }
        public virtual void OnUnlockBooth()
        {

        }
        public virtual float GetCustomerRate()
        {
            // Customers served per second at this big level: customerCount 2 with produceTime 4000
            // ms gives 2 / 4 = 0.5.
            return (TDBoothIncreaseTable.GetData(booth_BigLv).customerCount*1.0f)/(TDBoothIncreaseTable.GetData(booth_BigLv).produceTime/1000.0f);
        }
        public virtual void CheckSecondValue_value()
        {

        }
        /// <summary>
        /// The override of CheckSecondValue_value has to set checkSecondValue; otherwise the last
        /// stored value comes back.
        /// </summary>
        public BigInteger CheckSecondValue()
        {
            CheckSecondValue_value();
            return checkSecondValue;
        }
        public virtual void CheckFoodIncomeValue_value()
        {

        }
        public BigInteger CheckFoodIncomeValue()
        {
            CheckFoodIncomeValue_value();
            return checkFoodIncomeValue;
        }

        public BigInteger CheckPeriodLevelValue()
        {
            int id = TDBoothUpgradeTable.GetBoothPeriodLevelID(booth_id, booth_Lv);
            // Linear within the period that holds the current level: start price 100, start level
            // 10 and step 5 at level 13 give 100 + 3 * 5 = 115.
            return new BigInteger(TDBoothUpgradeTable.GetData(id).periodStartPrice) + new BigInteger(booth_Lv- TDBoothUpgradeTable.GetData(id).periodStartLevel) * new BigInteger(TDBoothUpgradeTable.GetData(id).periodUpPrice);
        }
        public BigInteger CheckPeriodCostValue()
        {
            int id = TDBoothUpgradeTable.GetBoothPeriodLevelID(booth_id, booth_Lv);
            // Uses the same period formula as CheckPeriodLevelValue, with the cost columns.
            return new BigInteger(TDBoothUpgradeTable.GetData(id).periodStartCost) + new BigInteger(booth_Lv- TDBoothUpgradeTable.GetData(id).periodStartLevel) * new BigInteger(TDBoothUpgradeTable.GetData(id).periodUpCost);
        }






        public bool AddLineIndex(Customer cus)
        {
            // Example: slots 0, 1 and 3 taken gives count 3, and the customer gets slot 2. With
            // five slots taken the customer is refused.
            int count = LineCustomerPosDic.Count;
            if (count >= 5)
            {
                return false;
            }
            // Checking up to count inclusive finds the lowest free slot, since count keys cannot
            // fill count + 1 indices.
            for (int i = 0; i < count + 1; i++)
            {
                if (!LineCustomerPosDic.ContainsKey(i))
                {
                    LineCustomerPosDic.Add(i, cus);
                    cus.BoothLineIndex = i;
                    return true;
                }
            }
            return false;
        }

        public Vector3 CheckBoothLinePos(Customer cus)
        {
            // The slot index selects a child of LineTrans, so LineTrans needs one child for each
            // slot index in use.
            return LineTrans.GetChild(cus.BoothLineIndex).position;
        }
        public virtual void EnterBoothAct(Customer cus)
        {
            LineCustomerList.Add(cus);
        }

        public virtual void ExitBooth(Customer cus)
        {
            // A customer missing from either collection is logged rather than thrown, and the
            // other collection is still cleaned.
            if (LineCustomerList.Contains(cus))
            {
                LineCustomerList.Remove(cus);
            } else
                Log.e("LineCustomerList.Contains(cus) = false");

            if (LineCustomerPosDic.ContainsKey(cus.BoothLineIndex))
            {
                LineCustomerPosDic.Remove(cus.BoothLineIndex);
            }
            else
                Log.e("LineCustomerPosDic.ContainsKey(cus.BoothLineIndex) = false");
        }
        protected void ShowBubble()
        {
            // Returns while a bubble is showing, so a tick during its 3-second display does not
            // restart it.
            if (m_BubbleImg.gameObject.activeSelf)
            {
                return;
            }
            m_BubbleImg.gameObject.SetActive(true);
            m_BubbleText.text = TDTalkTable.GetRandomBoothTalk(booth_id);
            m_BubbleImg.rectTransform.DOScale(1f, 0.2f);
            // After 3, the bubble shrinks over 0.2 and is hidden when that tween ends.
            TMonoSingleton<Timer>.S.MyPost2Scale((a) =>
        {
            m_BubbleImg.rectTransform.DOScale(0f, 0.2f).OnComplete(() =>
            {
                m_BubbleImg.gameObject.SetActive(false);
            });
        }, 3f, 1);

        }

        protected void PlayBoothUpEffect(Action Act)
        {
            // Runs once the camera reaches the booth. Smoke plays for 2, then Act applies the
            // change and the booth pulses.
            TMonoSingleton<GameCtrl>.S.CameraMoveToBooth(booth_id, () =>
            {
                Transform smoke = SpecialSource.GetSpecialSpine(SpecialSpineEffect.Somke).transform;
                smoke.SetParent(transform, false);
                // Smoke sits left of even-numbered booths and right of odd ones.
                smoke.localPosition = new Vector3(booth_id % 2 == 0 ? -80 : 80, -80, 0);
                smoke.localScale = new Vector3(3, 3, 3);
                TMonoSingleton<Timer>.S.MyPost2Scale((a) =>
                {
                    Destroy(smoke.gameObject);
                    Act();
                    // Four yoyo loops return to the start scale, and the reset then sets the scale
                    // to exactly one.
                    transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
                    {
                        transform.localScale = Vector3.one;
                    });
                }, 2f, 1);
            });

        }
        protected void StartBubbleTimerDown()
        {
            // Prevents a second repeating bubble timer from starting.
            if (m_BubbleTimer != -100)
            {
                return;
            }
            m_BubbleBtn.gameObject.SetActive(true);
            m_BubbleImg.gameObject.SetActive(false);
            // Repeats with one delay drawn once from RandomHelper.Range(27, 34), using -1 as the
            // count.
            m_BubbleTimer = TMonoSingleton<Timer>.S.MyPost2Scale((a) =>
            {
                ShowBubble();
            }, RandomHelper.Range(27, 34), -1);
        }

    }
}
