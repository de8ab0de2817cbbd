/*
 * Runs the delivery vehicle that comes to a booth and fills an order. Init picks the booth, an
 * order size and a per-unit time, and ManMove then tweens along the shared path points one index
 * at a time up to the booth's entry index. EndState parks it at the booth's ship point and starts
 * the Update-driven counter, which WaitIng advances by one per produceTime until the order is full
 * and a shipper-button event is sent. OnExit drives on to path index 12, where EndState destroys
 * it and schedules a new ship 30 seconds later; a street change destroys it at once.
 */
using DG.Tweening;
using Qarth;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using Math = System.Math;

namespace SydaTia.Game
{
    /// <summary>
    /// Pooled popup that rises to local y 393 in 0.9 s while fading out; on completion it restores
    /// full opacity so the next Allocate gets a visible instance, then recycles itself.
    /// </summary>
    public class ShipAddTips : MonoBehaviour
    {
        [SerializeField]
        private Image m_IconImg;
        [SerializeField]
        private Text m_text;
        public void Init(ResLoader resloader, string name)
        {
            m_IconImg.sprite = resloader.FindSprite("Atlas_BoothCellIocnSpritesData", name);
            m_IconImg.SetNativeSize();
            transform.DOLocalMoveY(393, 0.9f).OnComplete(() => {
                m_IconImg.color = new Color(1, 1, 1, 1);
                m_text.color = new Color(0f, 0f, 0f, 1);
                TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
            });
            m_IconImg.DOColor(new Color(1, 1, 1, 0), 0.8f);
            m_text.DOColor(new Color(0f, 0f, 0f, 0), 0.8f);
        }
    }
    public class Shipper : MonoBehaviour
    {
        [SerializeField]
        private Image m_FinishImg;

        [SerializeField]
        private Image m_IngImg;

        [SerializeField]
        private Text m_CountText;

        [SerializeField]
        private SkeletonGraphic m_ShopperSkele;

        [SerializeField]
        private Canvas m_Canvas;

        [SerializeField]
        private Image m_Icon;

        [SerializeField]
        private Image m_FillImg;

        [SerializeField]
        private Button m_FinishClickBtn;
        [SerializeField]
        private Button m_ClickBtn;

        /// <summary>
        /// Path index the vehicle is heading to next; Target_Index is the last index it visits
        /// before EndState.
        /// </summary>
        private int Start_Index;
        private int Target_Index;
        private List<Transform> path = new List<Transform>();
        private Vector3 endpos;
        private Booth m_Booth;

        private float moveDuration = 3f;
        private Tweener m_MoveTweener;
        /// <summary>
        /// Order size and units finished so far, shown as NowCount/AllCount.
        /// </summary>
        private int AllCount;
        private int NowCount;
        /// <summary>
        /// Seconds per order unit.
        /// </summary>
        private float produceTime;
        ResLoader m_ResLoader;
        private void Start()
        {
        }
        private void OnEnable()
        {
            m_FinishClickBtn.onClick.AddListener(OnClickFinish);
            m_ClickBtn.onClick.AddListener(OnClickShip);
            m_ClickBtn.gameObject.SetActive(false);
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnChangeSteet, OnChangeStreet);
        }
        private void OnDisable()
        {
            isTimerDown = false;
            m_FinishClickBtn.onClick.RemoveListener(OnClickFinish);
            m_ClickBtn.onClick.RemoveListener(OnClickShip);
            m_ClickBtn.gameObject.SetActive(false);
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnChangeSteet, OnChangeStreet);
        }
        /// <summary>
        /// Clears GameCtrl's ship reference as well as destroying this object.
        /// </summary>
        void OnChangeStreet(int key, params object[] param)
        {
            isTimerDown = false;
            isCanFixUpdate = false;
            Destroy(this.gameObject);
            TMonoSingleton<GameCtrl>.S.m_ShipTrans = null;
        }
        public void Init(Booth boo)
        {
            m_Booth = boo;
            // Every trip starts from path index 2.
            Start_Index = 2;
            Target_Index = TDBoothTable.GetData(boo.booth_id).enterBoothId;
            m_FinishImg.gameObject.SetActive(false);
            m_IngImg.gameObject.SetActive(false);
            m_Icon.sprite = TMonoSingleton<GameplayMgr>.S.m_SpriteRes.FindSprite("Atlas_BoothCellIocnSpritesData", string.Format("boothcellicon_{0}", boo.booth_id));
            m_Icon.SetNativeSize();
            path = TMonoSingleton<GameCtrl>.S.PathPoints;
            m_FillImg.fillAmount = 0;
            // The order size is 20 or 30.
            AllCount = RandomHelper.Range(2, 4) * 10;
            NowCount = 0;
            // E.g. produceTime 6000 ms and customerCount 3 at speed-up state 2 give 6000/1000/3/2
            // = 1 s per unit.
            produceTime = (TDBoothIncreaseTable.GetData(m_Booth.booth_BigLv).produceTime / 1000f / TDBoothIncreaseTable.GetData(m_Booth.booth_BigLv).customerCount) / (int)TMonoSingleton<GameCtrl>.S.m_SpeedUpState;
            endpos = m_Booth.m_ShipPoint.position;
            ManMove();
            // Sorting order is the negated y times 10, so y 3.2 gives -32 and vehicles lower on
            // screen draw on top; FixedUpdate keeps it current while moving.
            m_Canvas.sortingOrder = (int)(transform.position.y * 10) * -1;
            PlayAni(0, "drive", true);
            TMonoSingleton<AudioMgr>.S.PlaySound("mobile");
            isTimerDown = false;
            // Only the first four children are kept; extra ones, such as ShipAddTips popups
            // parented by OnClickShip, are destroyed.
            if(transform.childCount > 4)
            {
                for (int j = 4; j < transform.childCount; j++)
                {
                    Destroy(transform.GetChild(j).gameObject);
                }
            }
            isCanFixUpdate = true;
        }
        private void ManMove()
        {
            // Faces the skeleton toward the next point, with x scale -1 when it moves right.
            float dir = path[Start_Index].position.x - transform.position.x > 0 ? -1 : 1;
            m_ShopperSkele.transform.localScale = new Vector3(dir, 1, 1);
            // Odd indices get a random x offset in [-1,0] and even ones in [0,1], so the route
            // alternates sides.
            float RandomPosX = (Start_Index % 2 != 0) ? RandomHelper.Range(-1f, 0f) : RandomHelper.Range(0f, 1f);
            // Each leg takes 3 s; on completion the index advances and the next leg starts, until
            // Start_Index reaches Target_Index.
            m_MoveTweener = transform.DOMove(path[Start_Index].position + new Vector3(RandomPosX, 0), moveDuration).OnComplete(() => {
                if (Start_Index >= Target_Index)
                {
                    EndState();
                    return;
                }
                Start_Index += 1;
                ManMove();
            });
        }
        private void EndState()
        {
            // Target 12 marks the exit run set by OnExit: the ship is removed and a new one is
            // created 30 s later. Otherwise the vehicle parks at the booth's ship point, facing by
            // booth id parity.
            if(Target_Index >= 12)
            {
                isCanFixUpdate = false;
                TMonoSingleton<GameCtrl>.S.m_ShipTrans = null;
                TMonoSingleton<Timer>.S.MyPost2Scale(_ => {
                    TMonoSingleton<GameCtrl>.S.CreatShip();
                }, 30, 1, true);
                Destroy(this.gameObject);
                return;
            }
            m_ShopperSkele.transform.localScale = new Vector3(m_Booth.booth_id % 2 == 0 ? 1 : -1, 1, 1);
            transform.DOMove(endpos, moveDuration).OnComplete(() => {
                m_IngImg.gameObject.SetActive(true);
                m_CountText.text = string.Format("0/{0}", AllCount);
                isTimerDown = true;
                PlayAni(0, "idle", true);
                // If guide step 5 is not finished, the camera moves to booth 1 and the guide then
                // points at the tap button.
                if (!TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(5))
                {
                    TMonoSingleton<GameCtrl>.S.CameraMoveToBooth(1, () =>
                    {
                        TMonoSingleton<MyGuideMgr>.S.StartMyGuide(5, m_ClickBtn);
                    });
                }
                m_ClickBtn.gameObject.SetActive(true);
            });
        }
        bool isTimerDown = false;

        /// <summary>
        /// Called once per elapsed produceTime. At the order size it stops the timer, swaps the
        /// in-progress image for the finished one, sends this ship to listeners and records the
        /// finish time for OnExit's analytics.
        /// </summary>
        void WaitIng()
        {
            NowCount += 1;
            m_CountText.text = string.Format("{0}/{1}", NowCount, AllCount);
            if (NowCount >= AllCount)
            {
                isTimerDown = false;
                m_ClickBtn.gameObject.SetActive(false);
                m_IngImg.gameObject.SetActive(false);
                m_FinishImg.gameObject.SetActive(true);
                TSingleton<EventSystem>.S.Send(EventID.OnPushShiperBtn, this);
                SendDate_FinishTime = Time.time;
            }
        }
        /// <summary>
        /// Resumes from the path index after the booth's entry index and runs to index 12, where
        /// EndState removes the ship. The wait since finishing is reported rounded to the nearest
        /// 10 s, e.g. 37 s gives 40.
        /// </summary>
        public void OnExit()
        {
            m_FinishImg.gameObject.SetActive(false);
            TMonoSingleton<AudioMgr>.S.PlaySound("mobile");
            PlayAni(0, "drive", true);
            Start_Index = TDBoothTable.GetData(m_Booth.booth_id).enterBoothId + 1;
            Target_Index = 12;
            ManMove();
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("OrderWait", (Math.Round((double)((Time.time - SendDate_FinishTime) / 10), 0) * 10).ToString());
        }
        private float timer;
        /// <summary>
        /// The fill shows progress toward the next unit; time beyond produceTime is discarded when
        /// timer resets to 0.
        /// </summary>
        private void Update()
        {
            if (!isTimerDown)
            {
                return;
            }
            timer += Time.deltaTime;
            m_FillImg.fillAmount = timer / produceTime;
            if (timer >= produceTime)
            {
                WaitIng();
                timer = 0;
            }
        }
        bool isCanFixUpdate = false;
        float SendDate_FinishTime = 0;
        private void FixedUpdate()
        {
            if (!isCanFixUpdate)
            {
                return;
            }
            m_Canvas.sortingOrder = (int)(transform.position.y * 10) * -1;
        }
        public void PlayAni(int index,string name,bool loop)
        {
            m_ShopperSkele.AnimationState.SetAnimation(index, name, loop);
        }
        /// <summary>
        /// Order value is the booth's per-food income times the full order size.
        /// </summary>
        public BigInteger CheckShipIncomeValue()
        {
            return m_Booth.CheckFoodIncomeValue() * AllCount;
        }
        void OnClickFinish()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.ShipPanel, null, this);
        }
        /// <summary>
        /// While the counter runs, a tap sets timer to produceTime so the next Update completes a
        /// unit at once; it also plays a scale bounce and spawns a ShipAddTips popup with the
        /// booth's icon.
        /// </summary>
        void OnClickShip()
        {
            transform.DOScaleY(1.1f, 0.2f).From().OnComplete(() => {
                transform.localScale = new Vector3(transform.localScale.x, 1, 1);
            });
            timer = produceTime;
            GameObject obj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("ShipAddTips");
            obj.transform.SetParent(transform, false);
            obj.transform.localPosition = new Vector3(-15, 341, 0);
            obj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            obj.GetComponent<ShipAddTips>().Init(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, string.Format("boothcellicon_{0}", m_Booth.booth_id));
        }
    }
}
