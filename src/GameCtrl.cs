/*
 * Controls the street scene. InitGameCtrl loads the game root and the current street prefab,
 * collects its path points (child 0) and booths (child 1), then enables Update, which spawns
 * customers at an interval derived from the unlocked booths' rates. ChangeStreet swaps one street
 * prefab for another: it stops tweens and timers, then rebuilds path points, booths, the ship and
 * the lion state in that order. Booth ids are global (slot + street * 8), while the unlocked-booth
 * dictionary is keyed by the slot within the street. Other classes reach it through the singleton
 * for paths, camera pans and the street currency.
 */
using DG.Tweening;
using LitJson;
using Qarth;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SydaTia.Game
{
    public class GameCtrl : TMonoSingleton<GameCtrl>
    {
        /// <summary>
        /// Indexed by street type 0-3. Each name is both the street prefab to load and part of its
        /// ResLoader name, so m_Loader shares these indices.
        /// </summary>
        private string[] StreetNameArray = { "Seven_Street", "East_Street", "Long_Street", "Sky_Street" };
        private string[] CustomerNameArray = { "basketball", "girl", "students", "old", "boy", "exercise", "newgirl" };
        /// <summary>
        /// Customer prefab names used only on street type 3; other streets draw from
        /// CustomerNameArray.
        /// </summary>
        private string[] SkyCustomerNameArray = { "baishe", "caishen", "fahai", "nezha", "sanxiannv", "shouxian", "yudi" };
        /// <summary>
        /// Camera target heights per booth slot 0-7, with two slots per height; CameraMoveToBooth
        /// clamps its slot into this range.
        /// </summary>
        private float[] CameraBoothY = { 3.86f, 3.86f, 7.13f, 7.13f, 10.77f, 10.77f, 12.76f, 12.76f };
        /// <summary>
        /// Lowest recipe id not yet in the street's cook book list, kept by ChecekCookBookLowestID.
        /// </summary>
        public int CookBookLowestID = 1;

        private ResLoader[] m_Loader;
        private GameObject ui_GameRoot;
        public Transform Bg_Root;
        //切换场景的时候所有的背景都会重新加载，这里记录当前Starreet是因为需要调取当前场景中的方法，以免从Bg_Root中查找。
        //这里使用方法不是 Street 是因为管理不同街区背景的方法不一样，类型对比会比较麻烦，倒不如就用Transform省事。
        public Transform m_SenceCamera;
        public Transform m_TrsCurStreet;
        public List<Transform> PathPoints;
        public Transform CustomerObjParent;
        public List<Seven_Booth> Seven_BoothList;
        /// <summary>
        /// Unlocked booths of the current street, keyed by slot (child index + 1) and not by global
        /// booth id.
        /// </summary>
        public Dictionary<int, Seven_Booth> Seven_UnlockedBoothDic;
        private List<Booth> CanBigLevelUpList;
        private Transform LionTrans;
        public Transform m_ShipTrans;
        public MakeFoodSpeedUpState m_SpeedUpState = MakeFoodSpeedUpState.Nomarl;
        public int StreetType;

        public int StreetGold;
        public int StreetDaimond;
        /// <summary>
        /// Scratch lists reused by CheckEnterBooth and CheckOneUnlockedBooth. CheckEnterBooth
        /// returns this same result instance, so its contents change on the next call.
        /// </summary>
        private List<int> result = new List<int>();
        private List<int> id = new List<int>();
        private List<Booth> unlockedBooth = new List<Booth>();

        private float LastCreateCustomerTime = 0f;
        /// <summary>
        /// Number of booths each new customer is given. CheckCreateCustomerInterval sets it and
        /// CheckEnterBooth reads it.
        /// </summary>
        private int m_CreatEnterBoothCount;
        private float m_CreateCustomerInterval;
        /// <summary>
        /// Gates customer spawning in Update; it is false until setup finishes and during a street
        /// change.
        /// </summary>
        public bool IsCanUpdate = false;
        public void InitGameCtrl()
        {
            // The street type is read first because coin ids, resource loading and lion state all
            // depend on it.
            StreetType = DataClassHandler<GameData>.data.GetCurrentStreet();
            InitCoin(StreetType);
            InitRes();
            TMonoSingleton<AdRewardMgr>.S.Init();
            CheckLionTime();
            InitCreatShip();
            TMonoSingleton<DataAnalysisMgr>.S.CustomEventLifeCircleSingle("GamePanel");
            // Enabled last, so Update only spawns customers once booths and path points exist.
            IsCanUpdate = true;
        }

        public void InitRes()
        {
            // One loader per street, so each street's assets can be released on their own when
            // that street is left.
            m_Loader = new ResLoader[StreetNameArray.Length];
            for (int i = 0; i < m_Loader.Length; i++)
                m_Loader[i] = ResLoader.Allocate("Loader_" + StreetNameArray[i]);

            //创建摄像机和游戏基础场景
            ui_GameRoot = UnityExtensions.LoadRes("GameRoot");
            ui_GameRoot.transform.localPosition = Vector3.zero;
            ui_GameRoot.transform.localRotation = Quaternion.Euler(Vector3.zero);
            ui_GameRoot.transform.localScale = Vector3.one;
            //获取游戏摄像机
            m_SenceCamera = ui_GameRoot.transform.GetChild(1);
            //  初始化摄像机位置及限制
            TSingleton<CameraController>.S.InitCameraCtrl();

            //创建街区背景
            Bg_Root = ui_GameRoot.transform.GetChild(0).GetChild(0);
            CustomerObjParent = Bg_Root.GetChild(0);
            // Loaded through its own street's loader, so ChangeStreet can later release it with
            // m_Loader[StreetType].
            m_TrsCurStreet = UnityExtensions.LoadRes(m_Loader[StreetType], StreetNameArray[StreetType]).transform;
            m_TrsCurStreet.SetParent(Bg_Root);
            m_TrsCurStreet.localPosition = Vector3.zero;
            m_TrsCurStreet.localScale = Vector3.one;
            m_TrsCurStreet.SetAsFirstSibling();

            // Path points and booths are read from this street instance, so these calls must
            // follow the assignment of m_TrsCurStreet.
            CreatPathPoint();
            CreateSeven_Booth();
            TSingleton<CameraController>.S.FitHeightLimit(StreetType);
            ChecekCookBookLowestID(StreetType);
        }
        /// <summary>切换街区</summary>
        public void ChangeStreet(int streetType)
        {
            // Stops Update from spawning customers against the old street while objects are
            // swapped. The spawn counters are reset so the next interval counts from now.
            IsCanUpdate = false;
            m_CreatEnterBoothCount = 0;
            m_CreateCustomerInterval = 0f;
            LastCreateCustomerTime = Time.time;

            //关闭看广告倒计时
            TMonoSingleton<AdRewardMgr>.S.StopADTimeDown();
            //初始化街区基础金币收入和钻石收入
            InitCoin(streetType);
            //加载新的街道
            Transform newStreetTrans = ReadyNextStreet(streetType);
            //停止所有动画
            DOTween.KillAll();
            //停止一切计时器
            TMonoSingleton<Timer>.S.CancelMyAll();
            //检查食谱指引
            ChecekCookBookLowestID(streetType);
            //发送切换街区事件，切换UI 
            TSingleton<EventSystem>.S.Send(EventID.OnChangeSteet, streetType);
            //销毁当前街区并赋值新街区
            m_TrsCurStreet.gameObject.SetActive(false);
            // Destroy only takes effect at the end of the frame, so the old street is hidden and
            // moved out of view at once.
            m_TrsCurStreet.localPosition = new Vector3(9999, 9999, 9999);
            Destroy(m_TrsCurStreet.gameObject);
            newStreetTrans.gameObject.SetActive(true);
            newStreetTrans.localPosition = Vector3.zero;
            newStreetTrans.localScale = Vector3.one;
            // StreetType still holds the old street here, so this releases the resources of the
            // street being left.
            m_Loader[StreetType].ReleaseAllRes();
            m_TrsCurStreet = newStreetTrans;
            StreetType = streetType;
            //切换街区的时候也顺便把数据切换了
            DataClassHandler<GameData>.data.SetCurrentStreet(streetType);

            // Time counter for the new street; when it is 300 or more, the offline panel is opened
            // with it.
            int timecounter = DataClassHandler<GameData>.data.GetToNewStreetCheckTime(StreetType);
            if (timecounter >= 300)
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.OfflinePanel, timecounter);
            }
            //设置路径点
            CreatPathPoint();
            //点亮目标街区摊位
            CreateSeven_Booth();
            //创建快递船
            InitCreatShip();
            // Removes any lion, then either restarts the lion countdown or resets the speed-up
            // state for the new street.
            CheckLionTime();
            //用相机调整视角高度适配
            TSingleton<CameraController>.S.FitHeightLimit(StreetType);
            //发送钻石和金币刷新
            TSingleton<EventSystem>.S.Send(EventID.OnCoinFresh);

            // Pans to the first booth of the new street. Guide 13 starts after the pan, only on
            // street type 1 and only if it is not finished.
            CameraMoveToBooth(Seven_BoothList[0].booth_id, () =>
            {
                if (!TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(13) && streetType == 1)
                {
                    TMonoSingleton<MyGuideMgr>.S.StartMyGuide(13, null);
                }
            });
            // Spawning resumes at once, before the camera pan completes.
            IsCanUpdate = true;
            TMonoSingleton<AdRewardMgr>.S.StartADTimeDown(45);
        }
        public void InitCreatShip()
        {
            // The ship is scheduled only when the street has an unlocked booth and guide 5 is
            // finished; otherwise no ship appears until this is called again.
            if (Seven_UnlockedBoothDic.Count > 0 && TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(5))
            {
                TMonoSingleton<Timer>.S.MyPost2Scale(a =>
                {
                    CreatShip();
                }, 10);
            }
        }
        /// <summary>读取下一个街区摆放位置并隐藏物体确保更换街区流畅不卡顿</summary>
        public Transform ReadyNextStreet(int streetType)
        {
            // Kept inactive and far away so it loads without showing, until ChangeStreet activates
            // it at the origin.
            var trans = UnityExtensions.LoadRes(m_Loader[streetType], StreetNameArray[streetType]).transform;
            trans.gameObject.SetActive(false);
            trans.SetParent(Bg_Root);
            trans.localPosition = new Vector3(9999, 9999, 9999);
            trans.localScale = Vector3.one;
            trans.SetAsFirstSibling();
            return trans;
        }
        public void CreatPathPoint()
        {
            // Child 0 of the street prefab holds the path points. The same list instance is
            // cleared and refilled, so references held elsewhere see the new street's points.
            Transform trans = m_TrsCurStreet.GetChild(0);
            if (PathPoints == null)
            {
                PathPoints = new List<Transform>();
            }
            else
            {
                PathPoints.Clear();
            }
            for (int i = 0; i < trans.childCount; i++)
            {
                PathPoints.Add(trans.GetChild(i));
            }
        }

        /// <summary> 创建顾客 </summary>
        public void CreateCustomer()
        {
            // Depends on m_CreatEnterBoothCount, which the interval check in Update sets just
            // before this call.
            var list = CheckEnterBooth();
            LoadCustomer(list);
        }
        /// <summary>加载顾客，和清除缓存时会调用读取</summary>
        public void LoadCustomer(List<int> boothlist)
        {
            string customername;
            // Street type 3 uses its own customer set; all other streets pick from the shared set.
            if (StreetType == 3)
            {
                customername = SkyCustomerNameArray[RandomHelper.Range(0, SkyCustomerNameArray.Length)];
            }
            else
            {
                customername = CustomerNameArray[RandomHelper.Range(0, CustomerNameArray.Length)];
            }
            // The pool key is "Customer_" plus the chosen name, e.g. Customer_girl.
            var trans = TMonoSingleton<GameObjectPoolMgr>.S.Allocate($"Customer_{customername}").transform;
            trans.SetParent(CustomerObjParent, false);
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            trans.GetComponent<Customer>().InitCustomer(customername, boothlist);
        }
        /// <summary>找到每一条街商店位置并初始化</summary>
        public void CreateSeven_Booth()
        {
            if (Seven_BoothList == null)
            {
                Seven_BoothList = new List<Seven_Booth>();
            }
            else
            {
                Seven_BoothList.Clear();
            }
            if (Seven_UnlockedBoothDic == null)
            {
                Seven_UnlockedBoothDic = new Dictionary<int, Seven_Booth>();
            }
            else
            {
                Seven_UnlockedBoothDic.Clear();
            }
            // Child 1 of the street prefab holds the booths in slot order.
            Transform trans = m_TrsCurStreet.GetChild(1);
            for (int i = 0; i < trans.childCount; i++)
            {
                var boo = trans.GetChild(i).GetComponent<Seven_Booth>();
                Seven_BoothList.Add(boo);
                // Global id = slot + street * 8: the third child (i = 2) on street 1 gets id 11,
                // while its dictionary key stays 3.
                boo.InitBooth(i + 1 + StreetType * 8);
                if (boo.booth_IsUnLock)
                { Seven_UnlockedBoothDic.Add(i + 1, boo); }
            }
        }
        public void AddUnlockedBooth(Seven_Booth boo)
        {
            // Converts the global id back to the slot key: id 11 on street 1 gives 3. A slot that
            // is already present is ignored.
            if (!Seven_UnlockedBoothDic.ContainsKey(boo.booth_id - StreetType * 8))
            {
                Seven_UnlockedBoothDic.Add(boo.booth_id - StreetType * 8, boo);
            }
        }

        private float CheckCreateCustomerInterval()
        {
            // With no booths the interval is 99999 seconds, so no customer is spawned.
            if (Seven_BoothList.Count <= 0 || Seven_UnlockedBoothDic.Count <= 0)
            {
                Log.e("Seven_BoothList.Count <= 0 || Seven_UnlockedBoothDic.Count <= 0");
                return 99999;

            }
            float consumerate = 0f;
            for (int i = 0; i < Seven_BoothList.Count; i++)
            {
                if (Seven_BoothList[i].booth_IsUnLock)
                {
                    // Only unlocked booths add their customer rate.
                    consumerate += Seven_BoothList[i].GetCustomerRate();
                }
            }
            //生成潜在客户倍率
            m_CreatEnterBoothCount = (int)Mathf.Ceil(Seven_UnlockedBoothDic.Count * 1f / 1.5f);
            // Interval in seconds, capped at 3: with 4 booths (a multiplier of 3) and a total rate
            // of 1200, 800*3/1200 = 2 seconds. A zero total rate divides to infinity and the cap gives 3.
            m_CreateCustomerInterval = Mathf.Min(((800 * m_CreatEnterBoothCount) / consumerate), 3000) / 1000f;
            return m_CreateCustomerInterval;

        }
        /// <summary>
        /// Sums the per-second value of the unlocked booths, then scales it by the saved
        /// double-rate multiplier.
        /// </summary>
        public BigInteger CheckToTalSecondValue()
        {
            BigInteger result = 0;
            for (int i = 0; i < Seven_BoothList.Count; i++)
            {
                if (Seven_BoothList[i].booth_IsUnLock)
                {
                    result += Seven_BoothList[i].CheckSecondValue();
                }
            }
            return result * new BigInteger(DataClassHandler<GameData>.data.m_DoubleRate);
        }

        private List<int> CheckEnterBooth()
        {

            if (result.Count > 0) { result.Clear(); }
            if (id.Count > 0) { id.Clear(); }
            foreach (var item in Seven_UnlockedBoothDic.Keys)
            {
                id.Add(item);
            }
            // Copies the unlocked slot keys, then draws m_CreatEnterBoothCount of them at random
            // without repetition: with 4 unlocked and a count of 3, it stops when one key is left.
            while (id.Count > Seven_UnlockedBoothDic.Count - m_CreatEnterBoothCount)
            {
                int a = RandomHelper.Range(0, id.Count);
                result.Add(id[a]);
                id.Remove(id[a]);
            }
            // Returned in ascending slot order. This is the shared result list, which the next
            // call reuses.
            result.Sort();
            return result;
        }
        private Booth CheckOneUnlockedBooth()
        {
            if (unlockedBooth == null)
            {
                unlockedBooth = new List<Booth>();
            }
            else
            {
                unlockedBooth.Clear();
            }
            foreach (var item in Seven_UnlockedBoothDic.Values)
            {
                unlockedBooth.Add(item);
            }
            // With nothing unlocked, it falls back to the first booth of the street.
            if (unlockedBooth.Count <= 0) { return Seven_BoothList[0]; }
            return unlockedBooth[RandomHelper.Range(0, unlockedBooth.Count)];
        }
        /// <summary>搜索当前解锁的摊位可以增加层级的Booth</summary>
        public Booth CheckCanBigLevelUpBooth()
        {

            if (CanBigLevelUpList == null)
            {
                CanBigLevelUpList = new List<Booth>();
            }
            else
            {
                CanBigLevelUpList.Clear();
            }
            foreach (var item in Seven_UnlockedBoothDic.Values)
            {
                // Only booths with BigLv up to 6, whose level meets that BigLv's table
                // requirement, qualify. One of them is picked at random, or null is returned if
                // none qualify.
                if (item.booth_BigLv <= 6)
                {
                    if (item.booth_Lv >= TDBoothIncreaseTable.GetData(item.booth_BigLv).levelRequirement)
                    {
                        CanBigLevelUpList.Add(item);
                    }
                }
            }
            if (CanBigLevelUpList.Count > 0)
            {
                return CanBigLevelUpList[RandomHelper.Range(0, CanBigLevelUpList.Count)];
            }
            return null;
        }

        private void Update()
        {
            if (IsCanUpdate == false)
                return;
            // Spawns when the elapsed time exceeds the interval, which is recomputed each frame,
            // and guide 3 is finished. The interval check also sets m_CreatEnterBoothCount for
            // CreateCustomer.
            if (Seven_UnlockedBoothDic.Count > 0 && Time.time - LastCreateCustomerTime > CheckCreateCustomerInterval() && TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(3))
            {
                LastCreateCustomerTime = Time.time;
                CreateCustomer();
            }
        }
        private void InitCoin(int index)
        {
            // Maps streets 0-3 to their gold currency id; any other index keeps the previous
            // StreetGold. Diamonds share one id across all streets.
            switch (index)
            {
                case 0:
                    StreetGold = Define.CURRENCY_SEVEN_GOLD;
                    break;
                case 1:
                    StreetGold = Define.CURRENCY_EAST_GOLD;
                    break;
                case 2:
                    StreetGold = Define.CURRENCY_LONG_GOLD;
                    break;
                case 3:
                    StreetGold = Define.CURRENCY_SKY_GOLD;
                    break;
            }
            StreetDaimond = Define.CURRENCY_DIAMOND;
        }
        /// <summary>创建狮子</summary>
        public void CreatLion()
        {
            LionTrans = UnityExtensions.LoadRes("LionObj").transform;
            LionTrans.SetParent(Bg_Root, false);
            var Booth = CheckOneUnlockedBooth();
            //这个逻辑奇怪，但是1 3 5 是正渲染，2464默认反方向位置，所以只能这么修改
            LionTrans.position = PathPoints[TDBoothTable.GetData(Booth.booth_id).enterBoothId + 1].position + new Vector3(Booth.booth_id % 2 == 0 ? -1 : 1, -0.5f);
            LionTrans.localScale = new Vector3(Booth.booth_id % 2 == 0 ? 1 : -1, 1, 1);
            // Sorting order follows the same -y*10 rule as walking customers, so the lion layers
            // among them.
            LionTrans.GetComponent<Canvas>().sortingOrder = (int)(LionTrans.position.y * 10) * -1;
        }
        /// <summary>销毁狮子</summary>
        public void DestriyLionObj()
        {
            // Does nothing when no lion has been created.
            if (LionTrans == null) { return; }
            Destroy(LionTrans.gameObject);
        }

        public void CreatShip()
        {
            // Any existing ship is destroyed first, so this method leaves at most one ship.
            if (m_ShipTrans != null)
            {
                Destroy(m_ShipTrans.gameObject);
                m_ShipTrans = null;
            }
            m_ShipTrans = UnityExtensions.LoadRes("ShipObj").transform;
            m_ShipTrans.SetParent(Bg_Root, false);
            m_ShipTrans.localPosition = new Vector3(29f, -2228f, 0f);
            m_ShipTrans.localScale = Vector3.one;
            // The ship is given a random unlocked booth.
            m_ShipTrans.GetComponent<Shipper>().Init(CheckOneUnlockedBooth());
        }

        private void CheckLionTime()
        {
            DestriyLionObj();
            // The lion countdown restarts only while the lion time exceeds the offline time;
            // otherwise the stored speed-up state and m_SpeedUpState go back to normal.
            if (DataClassHandler<GameData>.data.m_LionData.GetTypeLionBaseData(StreetType).m_LionTime - DataClassHandler<GameData>.data.m_Offlinetime > 0)
            {
                TSingleton<EventSystem>.S.Send(EventID.OnLionTimeStart, DataClassHandler<GameData>.data.m_LionData.GetTypeLionBaseData(StreetType).m_LionTime);
            }
            else
            {
                DataClassHandler<GameData>.data.m_LionData.GetTypeLionBaseData(StreetType).SetMakeFoodSpeedUpState((int)MakeFoodSpeedUpState.Nomarl);
                m_SpeedUpState = MakeFoodSpeedUpState.Nomarl;
            }
        }

        public void CameraMoveToBooth(int boothid, Action Act)
        {
            // Turns a booth id into its slot on this street, clamped to the eight heights: id 11
            // on street 1 gives slot 2 and height 7.13, and as an odd id it gets x -0.35.
            var boothSlot = Mathf.Clamp(boothid - 1 - StreetType * 8, 0, 7);
            // Camera input is off during the 0.5 s pan and is turned back on before the callback
            // runs.
            TSingleton<CameraController>.S.ActiveCamera(false);
            m_SenceCamera.GetComponent<ProCamera2DPanAndZoom>().GetCameraTarget.DOLocalMove(new Vector3(boothid % 2 == 0 ? 0.25f : -0.35f, CameraBoothY[boothSlot], 0), 0.5f).OnComplete(() =>
              {
                  TSingleton<CameraController>.S.ActiveCamera(true);
                  Act?.Invoke();
              });
        }

        public Camera GetUICamera()
        {
            // Looks up UIRoot by name on every call.
            return GameObject.Find("UIRoot").GetComponent<UIRoot>().uiCamera;
        }

        public void ChecekCookBookLowestID(int type)
        {
            var list = DataClassHandler<GameData>.data.m_CookBookData.GetTypeCookBookBaseData(type).m_CookBookedList;
            int i = 1;
            // Finds the smallest id from 1 up that is not in the cook book list: with {1, 2, 4} it
            // stops at 3. The check of 1 always runs, but later ids are checked only below the
            // recipe count, so if all of them are present CookBookLowestID keeps its previous
            // value.
            do
            {
                if (list.Where(a => a == i).ToList().Count == 0)
                {
                    CookBookLowestID = i;
                    break;
                }
                i++;
            } while (i < TDRecipeTable.GetDataWithTypeCount(type));
        }
    }
}
