/*
 * A pooled street customer that walks a path, queues at a list of booths in order, waits for food
 * and pays. InitCustomer resets the pooled state, picks a skin, resolves booth ids to booths and
 * starts strolling from point 1 toward the first booth's entry point. With no booths it strolls
 * toward point 12, where the walk ends. The FSM built in Awake switches between strolling, queue
 * moving and queue waiting. FinshFood, reached by timer or button, pays coins, frees the queue
 * slot and strolls on to the next booth.
 */
using Qarth;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using System;

namespace SydaTia.Game
{

    public class Customer : MonoBehaviour
    {
        Canvas m_Canvas;
        FSMState m_state;
        FSMSystem m_fsm;
        [HideInInspector]
        public int Stroll_Start_Index;
        [HideInInspector]
        public int Stroll_Target_Index;
        List<Seven_Booth> m_EnterBoothList;
        /// <summary>
        /// Position in m_EnterBoothList; CheckEnterBooth advances it.
        /// </summary>
        int m_EnterBoothIndex;
        [HideInInspector]
        public Seven_Booth m_EnterBooth;
        [HideInInspector]
        public bool IsWaitFoodIng;
        /// <summary>
        /// Slot in the current booth's queue; InitCustomerData sets it to 999 to mean no slot.
        /// </summary>
        [HideInInspector]
        public int BoothLineIndex;
        [SerializeField]
        private SkeletonGraphic m_ManSkele;
        [SerializeField]
        private GameObject FillObj;
        [SerializeField]
        private Image FillImg;
        [SerializeField]
        private Button m_FinishBtn;

        private float produceTime;
        private int FoodTimer;
        private Tweener FoodTweener;

        private string NameID;
        private List<int> BoothListID;
        private string[] SanXianNvNameArray = new string[] { "blue", "green", "red" };
        /// <summary>
        /// Gates the per-frame sorting update; cleared before the object goes back to the pool.
        /// </summary>
        [HideInInspector]
        public bool isCanFixUpdate;
        public void OnEnable()
        {
            TSingleton<EventSystem>.S.Register(EventID.OnChangeSteet, OnChangeStreet);
            // Tapping finishes the food at once. DOScale with From starts at 1.1 times the scale
            // and shrinks back.
            m_FinishBtn.onClick.AddListener(() =>
            {
                FinshFood();
                transform.DOScale(transform.localScale * 1.1f,0.2f).From();
            });
            m_FinishBtn.gameObject.SetActive(false);
        }

        public void OnDisable()
        {
            TSingleton<EventSystem>.S.UnRegister(EventID.OnChangeSteet, OnChangeStreet);
            // Removing all listeners keeps OnEnable from stacking a second handler when the pooled
            // object comes back.
            m_FinishBtn.onClick.RemoveAllListeners();
            m_FinishBtn.gameObject.SetActive(false);
        }
        void OnChangeStreet(int key, object[] param)
        {
            isCanFixUpdate = false;
            // On a street change, every customer returns to the pool along with its leftover coin
            // texts.
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
            //飘字球
            if (transform.childCount > 2)
            {
                // Each pass recycles child 2, and the loop runs childCount - 2 times. It counts on
                // each recycle taking that child out from under this transform.
                for (int i = transform.childCount; i > 2; i--)
                {
                    TMonoSingleton<GameObjectPoolMgr>.S.Recycle(transform.GetChild(2).gameObject);
                }
            }

        }
        public void InitCustomer(string nameid, List<int> boothlistid)
        {
            NameID = nameid;
            InitCustomerData();
            // Street type 3 has its own skin set.
            if (TMonoSingleton<GameCtrl>.S.StreetType == 3)
            {
                SkySetInitialSkinName();
            }
            else
            {
                SetInitialSkinName();
            }
            for (int i = 0; i < boothlistid.Count; i++)
            {
                // Every id must be a key of Seven_UnlockedBoothDic, or the indexer throws.
                m_EnterBoothList.Add(TMonoSingleton<GameCtrl>.S.Seven_UnlockedBoothDic[boothlistid[i]]);
            }

            if (m_EnterBoothList.Count > 0)
            {
                m_EnterBooth = m_EnterBoothList[0];
            }
            else
            {
                ChangeStrollState(1, 12);
                isCanFixUpdate = true;
                return;
            }

            ChangeStrollState(1, m_EnterBooth.booth_td.enterBoothId);
            isCanFixUpdate = true;
        }

        void Awake()
        {
            m_Canvas = GetComponent<Canvas>();
            // Uses y without the * 10 scale; FixedUpdate replaces this value once isCanFixUpdate
            // is set.
            m_Canvas.sortingOrder = ((int)transform.position.y) * (-1);
            InitFsmState();
        }
        void InitFsmState()
        {
            m_fsm = new FSMSystem();
            m_state = new QueueWaitState(m_fsm, this);
            m_fsm.AddState(m_state);
            m_state = new StrollState(m_fsm, this);
            m_fsm.AddState(m_state);
            m_state = new QueueMoveState(m_fsm, this);
            m_fsm.AddState(m_state);
        }
        public void PlayAni(int index, string name, bool loop)
        {
            m_ManSkele.AnimationState.SetAnimation(index, name, loop);
        }
        public void ChangeStrollState(int start, int target)
        {
            Stroll_Start_Index = start;
            Stroll_Target_Index = target;
            m_fsm.ChangeState(StateID.Stroll);
        }
        public Vector3 ChecekQueueMoveEndPos()
        {
            // Adds a jitter of up to 0.05 in x and 0.2 in y to the slot position, so queued
            // customers do not stack exactly.
            return m_EnterBooth.CheckBoothLinePos(this)+ new Vector3(Qarth.RandomHelper.Range(-0.05f,0.05f), Qarth.RandomHelper.Range(-0.2f,0.2f), 0f);
        }

        public void WaitFoodTimeDown(int boothlv)
        {
            // Seconds of food time divided by the speed-up state's integer value: 6000 ms under a
            // state worth 2 gives 3 s.
            produceTime = TDBoothIncreaseTable.GetData(boothlv).produceTime / 1000.0f / (int)TMonoSingleton<GameCtrl>.S.m_SpeedUpState;
            FillImg.fillAmount = 0;
            FillObj.SetActive(true);
            // The fill tween and the timer share produceTime, so the bar fills just as the timer
            // finishes the food.
            FoodTweener = FillImg.DOFillAmount(1, produceTime);
            FoodTimer = TMonoSingleton<Timer>.S.MyPost2Scale((a) =>
            {
                FinshFood();
            }, produceTime, 1);

            m_FinishBtn.gameObject.SetActive(true);

            IsWaitFoodIng = true;
        }

        void FinshFood()
        {
            // The stroll resumes one point past the booth's entry, kept within 2 to 11. Entry 5
            // gives 6, and entry 11 gives 11.
            int start_index = Mathf.Clamp(m_EnterBooth.booth_td.enterBoothId + 1, 2, 11);
            BigInteger coinvalue = m_EnterBooth.CheckFoodIncomeValue();
            TMonoSingleton<AudioMgr>.S.PlaySound("getCoin", false, null, -1);
            m_FinishBtn.gameObject.SetActive(false);
            // Cancelling the timer and killing the tween prevent a second payout when the button
            // finishes first.
            TMonoSingleton<Timer>.S.Cancel(FoodTimer);
            FoodTweener.Kill();
            m_EnterBooth.ExitBooth(this);
            DataClassHandler<GameData>.data.AddCoin(coinvalue, TMonoSingleton<GameCtrl>.S.StreetGold);
            DataClassHandler<GameData>.data.m_AchievementData.AddAchievement(AchievementType.ReceptGuest); //add achievement

            FillObj.SetActive(false);
            FillImg.fillAmount = 0;
            IsWaitFoodIng = false;
            // The stroll that reached this booth targeted its entry point, so the two values
            // normally differ by one. A mismatch is only logged.
            if (Stroll_Target_Index + 1 != start_index)
            {
                Log.e("Stroll_Target_Index + 1 != start_index");
            }
            // With no booth left, the target is 12 and StrollState recycles the customer on
            // arrival.
            ChangeStrollState(start_index, CheckEnterBooth() == null ? 12 : m_EnterBooth.booth_td.enterBoothId);


            Transform coin = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("Effect_CoinFly_3").transform;
            coin.SetParent(transform, false);
            coin.localPosition = new Vector3(0, 236, 0);
            coin.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            //飘字球
            Transform CoinsText = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("CustomerCoinsText").transform;
            CoinsText.SetParent(transform, false);
            CoinsText.localPosition = new Vector3(0, 215f, 0);
            // Cancels the customer's mirrored x scale so the text is not shown flipped.
            CoinsText.localScale = new Vector3(transform.localScale.x == -1 ? -1 : 1, 1, 1);
            CoinsText.GetComponent<CustomerCoinsText>().Init(StringHelper.FormatBigMoney(coinvalue));

            DataClassHandler<GameData>.data.AddGuest(TMonoSingleton<GameCtrl>.S.StreetType);
        }
        void FixedUpdate()
        {
            if (!isCanFixUpdate)
                return;
            m_Canvas.sortingOrder = ((int)(transform.position.y*10)) * (-1);
        }

        /// <summary>
        /// Returns null once past the last booth and leaves m_EnterBooth on the previous one.
        /// </summary>
        public Seven_Booth CheckEnterBooth()
        {
            m_EnterBoothIndex++;
            if (m_EnterBoothIndex > m_EnterBoothList.Count - 1)
            {
                return null;
            }
            m_EnterBooth = m_EnterBoothList[m_EnterBoothIndex];
            return m_EnterBooth;
        }
        public void ClearSelf()
        {
            isCanFixUpdate = false;

            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
        }
        void InitCustomerData()
        {
            if (m_EnterBoothList == null)
            {
                m_EnterBoothList = new List<Seven_Booth>();
            }
            else
            {
                m_EnterBoothList.Clear();
            }

            BoothLineIndex = 999;
            produceTime = 0f;
            m_EnterBoothIndex = 0;
            IsWaitFoodIng = false;
            Stroll_Start_Index = 0;
            Stroll_Target_Index = 0;
            FillObj.SetActive(false);
            //飘字球
            if (transform.childCount > 2)
            {
                for (int i = transform.childCount; i > 2; i--)
                {
                    TMonoSingleton<GameObjectPoolMgr>.S.Recycle(transform.GetChild(2).gameObject);
                }
            }

        }
        
        
        void SetInitialSkinName()
        {
            // The skin is the name plus a numbered variant. old and boy use only variant 1, and
            // newgirl and exercise use default.
            if(NameID == "old" || NameID == "boy")
     
                m_ManSkele.initialSkinName = NameID + "_" + 1;
            else if (NameID == "students")

                m_ManSkele.initialSkinName = NameID + "_" + RandomHelper.Range(1, 6);
            else if (NameID == "girl")

                m_ManSkele.initialSkinName = NameID + "_" + RandomHelper.Range(1, 5);
            else if (NameID == "newgirl" || NameID == "exercise")

                m_ManSkele.initialSkinName = "default";
            else
                m_ManSkele.initialSkinName = NameID + "_" + RandomHelper.Range(1, 3);
            
            // Rebuilds the skeleton so the newly chosen skin applies to this pooled instance.
            m_ManSkele.Initialize(true);
        }
        void SkySetInitialSkinName()
        {
            if (NameID == "sanxiannv")
            {
                m_ManSkele.initialSkinName = SanXianNvNameArray[RandomHelper.Range(0, SanXianNvNameArray.Length)];
            }
            else
            {
                m_ManSkele.initialSkinName = "default";
            }

            m_ManSkele.Initialize(true);
        }
    }
}
