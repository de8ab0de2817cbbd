/*
 * Drives one booth of a street. InitBooth copies the unlock state and levels from the saved
 * per-booth record into the base Booth fields, prices the unlock from the booth table, and shows
 * the level children plus gray overlays that mark actions the street's coins cannot pay for. While
 * enabled, the booth listens for coin, seller-level and street-change events, and its buttons open
 * top panels with the booth as argument. Customer handling starts food-wait countdowns only for
 * the first customerCount customers of the current big level, and income figures multiply shared
 * table rates in CommonData.
 */
using System;
using UnityEngine;
using Qarth;
using DG.Tweening;
using UnityEngine.Events;
using SDK;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace SydaTia.Game
{
    public class Seven_Booth : Booth
    {
        /// <summary>
        /// Saved record for this booth, fetched in InitBooth; unlock state and level fields are
        /// read from it and written back through its methods.
        /// </summary>
        Seven_Cell_Data m_data;
        /// <summary>
        /// Unlock price from the booth table's periodStartPrice, compared with the street's coins
        /// to gray out the unlock button.
        /// </summary>
        BigInteger UnlockCost;
        /// <summary>
        /// Every handler added here is removed one for one in OnDisable, so re-enabling does not
        /// stack them. The bubble timer starts here only for unlocked booths; locked ones start it
        /// in OnUnlockBooth.
        /// </summary>
        private void OnEnable()
        {
            booth_UnlockBtn.onClick.AddListener(OnClickUnlock);
            booth_LevelUpBtn.onClick.AddListener(OnClickLevelUp);
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnCoinFresh, UpdateGrayImg);
            m_BubbleBtn.onClick.AddListener(ShowBubble);
            TSingleton<EventSystem>.S.Register<EventID>(EventID.BoothSellerLvFresh, UpdateBoothSellerLv);
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnChangeSteet, OnChangeStreet);
            if(booth_IsUnLock)
            {
                StartBubbleTimerDown();
            }
        }
        private void OnDisable()
        {
            booth_UnlockBtn.onClick.RemoveListener(OnClickUnlock);
            booth_LevelUpBtn.onClick.RemoveListener(OnClickLevelUp);
            m_BubbleBtn.onClick.RemoveListener(ShowBubble);
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnCoinFresh, UpdateGrayImg);
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.BoothSellerLvFresh, UpdateBoothSellerLv);
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnChangeSteet, OnChangeStreet);
            
            m_BubbleTimer = -100;
        }
        /// <summary>
        /// Any street change hides the bubble image, whatever the event parameters.
        /// </summary>
        void OnChangeStreet(int key, params object[] param)
        {
            m_BubbleImg.gameObject.SetActive(false);
        }
        public override void InitBooth(int id)
        {
            booth_id = id;
            booth_Pre = transform;
            booth_td = TDBoothTable.GetData(id);
            m_data = DataClassHandler<GameData>.data.m_Seven_BoothData.GetSeven_Cell_Data(id);
            booth_IsUnLock = m_data.unlock;
            booth_Lv = m_data.lv;
            booth_BigLv = m_data.BigLv;
            booth_SellerLv = m_data.SellerLv;
            UnlockCost = new BigInteger(TDBoothTable.GetData(booth_id).periodStartPrice);
            m_UnlockCostTest.text = StringHelper.FormatBigMoney(UnlockCost);
            // Level and unlock fields are filled in before base.InitBooth and UpdateBoothLv run,
            // so UpdateBoothLv works from the saved values.
            base.InitBooth(id);
            UpdateBoothLv();
            if (booth_IsUnLock)
            {
                // Shows the first BigLv level children and hides the rest; e.g. BigLv 2 with four
                // children shows indices 0 and 1 (BigLv-1 >= i) and hides 2 and 3.
                for (int i = 0; i < booth_LevelChildList.Count; i++)
                {
                    if (m_data.BigLv-1 >= i)
                    {
                        booth_LevelChildList[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        booth_LevelChildList[i].gameObject.SetActive(false);
                    }
                }
                // The gray level-up overlay shows when the next level-up cost exceeds the current
                // street's coin count.
                m_GrayLevelUpImg.gameObject.SetActive((CheckPeriodCostValue() > new BigInteger(DataClassHandler<GameData>.data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetGold))));
                StartBubbleTimerDown();
            }
            else
            {
                for (int i = 0; i < booth_LevelChildList.Count; i++)
                {
                    booth_LevelChildList[i].gameObject.SetActive(false);
                }
                // Locked booths gray the unlock button instead, and the bubble button stays hidden
                // until unlock.
                m_GrayUnlockImg.gameObject.SetActive(UnlockCost > new BigInteger(DataClassHandler<GameData>.data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetGold)));
                m_BubbleBtn.gameObject.SetActive(false);
            }
        }
        public override void InitCustomerCount()
        {
            base.InitCustomerCount();
        }

        /// <summary>
        /// Re-checks affordability on each coin refresh, touching only the overlay for the booth's
        /// current state; it returns early when the overlay already matches, so SetActive runs only
        /// on a change.
        /// </summary>
        void UpdateGrayImg(int key, params object[] param)
        {
            if(booth_IsUnLock)
            {
                if (CheckPeriodCostValue() > new BigInteger(DataClassHandler<GameData>.data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetGold)))
                {
                    if (m_GrayLevelUpImg.gameObject.activeSelf)
                    {
                        return;
                    }
                    m_GrayLevelUpImg.gameObject.SetActive(true);
                }
                else
                {
                    if (m_GrayLevelUpImg.gameObject.activeSelf == false)
                    {
                        return;
                    }
                    m_GrayLevelUpImg.gameObject.SetActive(false);
                }
            }
            else
            {
                if (UnlockCost > new BigInteger(DataClassHandler<GameData>.data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetGold)))
                {
                    if (m_GrayUnlockImg.gameObject.activeSelf)
                    {
                        return;
                    }
                    m_GrayUnlockImg.gameObject.SetActive(true);
                }
                else
                {
                    if(m_GrayUnlockImg.gameObject.activeSelf == false)
                    {
                        return;
                    }
                    m_GrayUnlockImg.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Both click handlers open a top panel and pass this booth as its argument.
        /// </summary>
        void OnClickUnlock()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.BoothUnlockPanel, null, this);
        }
        void OnClickLevelUp()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.BoothLevelUpPanel, null, this);
        }
        /// <summary>
        /// The unlock button hides at once, while the saved unlock, effect, first level child,
        /// seller and level-up button all wait for the PlayBoothUpEffect callback.
        /// </summary>
        public override void OnUnlockBooth()
        {
            booth_UnlockBtn.gameObject.SetActive(false);
            PlayBoothUpEffect(() => {
                m_data.UnlockBooth();
                booth_IsUnLock = m_data.unlock;

                // Spawns a firework effect at the booth centre, scaled up 200 times, and destroys
                // it after 3 seconds through the timer.
                Transform yanhua = "HotelUpStarEffect".LoadRes().transform;
                yanhua.SetParent(transform,false);
                yanhua.localPosition = Vector3.zero;
                yanhua.localScale = new Vector3(200, 200, 200);
                TMonoSingleton<Timer>.S.MyPost2Scale(_ => {
                    Destroy(yanhua.gameObject);
                }, 3f, 1, true);

                booth_LevelChildList[0].gameObject.SetActive(true);
                booth_Seller.gameObject.SetActive(true);
                booth_LevelUpBtn.gameObject.SetActive(true);
                TMonoSingleton<GameCtrl>.S.AddUnlockedBooth(this);
                // On unlock, booth id 3 also requests an app review and booth id 9 starts ship
                // creation.
                if(booth_id == 3)
                {
                    TMonoSingleton<RateMgr>.S.RequestReview();
                }
                if (booth_id == 9)
                {
                    TMonoSingleton<GameCtrl>.S.InitCreatShip();
                }
                StartBubbleTimerDown();
                ShowBubble();
            });
        }
        /// <summary>
        /// A new customer starts its food wait at once only if the queue, as left by
        /// base.EnterBoothAct, holds at most customerCount entries for the current big level.
        /// </summary>
        public override void EnterBoothAct(Customer cus)
        {
            base.EnterBoothAct(cus);
            if (LineCustomerList.Count <= TDBoothIncreaseTable.GetData(m_data.BigLv).customerCount)
            {
                cus.WaitFoodTimeDown(m_data.BigLv);
            }
        }
        /// <summary>
        /// After a departure, if at least customerCount customers remain, the first customerCount
        /// that are not yet waiting start their countdown; e.g. customerCount 3 with 5 in line
        /// checks indices 0 to 2. With fewer left, it returns without changes.
        /// </summary>
        public override void ExitBooth(Customer cus)
        {
            base.ExitBooth(cus);
            if (LineCustomerList.Count < TDBoothIncreaseTable.GetData(m_data.BigLv).customerCount)
            {
                return;
            }
            for (int i = 0; i < TDBoothIncreaseTable.GetData(m_data.BigLv).customerCount; i++)
            {
                if(LineCustomerList[i].IsWaitFoodIng == false)
                {
                    LineCustomerList[i].WaitFoodTimeDown(m_data.BigLv);
                }
            }
        }
        public override void UpdateBoothLv()
        {
            booth_Lv = m_data.lv;
            base.UpdateBoothLv();
            // Level 500 or more shows the top-level image.
            m_TopLevelImgObj.SetActive(booth_Lv >= 500);
        }
        /// <summary>
        /// The saved big level is raised only inside the effect callback, then the child at index
        /// BigLv-1 is shown; e.g. a new BigLv 3 reveals child 2.
        /// </summary>
        public override void AddBoothBigLv()
        {
            base.AddBoothBigLv();
            PlayBoothUpEffect(() => {
                booth_BigLv = m_data.AddBigLv();
                booth_LevelChildList[booth_BigLv - 1].gameObject.SetActive(true);
            });
        }
        /// <summary>
        /// Only turns children on, up to the level returned by SetBigLv; children beyond it keep
        /// their current state.
        /// </summary>
        public  void SetBoothBigLv(int Lv)
        {
            booth_BigLv = m_data.SetBigLv(Lv);
            for (int i = 0; i < booth_BigLv; i++)
            {
                booth_LevelChildList[i].gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Seller-level refreshes carry a booth id in param[0]; an empty payload is dropped and
        /// other booths ignore the event.
        /// </summary>
        public void UpdateBoothSellerLv(int key, params object[] param)
        {
            if(param.Length == 0)
            {
                return;
            }
            if((int)param[0] == this.booth_id)
            {
                booth_SellerLv = m_data.SellerLv;
            }
        }

        public override void CheckSecondValue_value()
        {
            // Per-second income is CommonData divided by produce time in whole seconds.
            // produceTime is in milliseconds and integer division truncates, so 2500 ms gives 2.
            checkSecondValue = CommonData() / new BigInteger(TDBoothIncreaseTable.GetData(m_data.BigLv).produceTime / 1000);
        }
        public override void CheckFoodIncomeValue_value()
        {
            // Food income is CommonData times the global double rate.
            checkFoodIncomeValue = CommonData() * new BigInteger(DataClassHandler<GameData>.data.m_DoubleRate);
        }

        /// <summary>
        /// Multiplies the period level value by the seller profit rate, the big-level revenue rate,
        /// this booth's cookbook bonus and the street type's total cookbook bonus, then divides the
        /// whole product by 100 once.
        /// </summary>
        BigInteger CommonData()
        {
            return CheckPeriodLevelValue() *
                    new BigInteger(TDEmployeeRateTable.GetData(m_data.SellerLv).profitRate) *
                    new BigInteger(TDBoothIncreaseTable.GetData(booth_BigLv).revenueRate) *
                    new BigInteger(m_data.CookBookAdd) *
                    new BigInteger(DataClassHandler<GameData>.data.m_CookBookData.GetTypeCookBookBaseData(TMonoSingleton<GameCtrl>.S.StreetType).m_TotalCookBookAdd) / 100;
        }
    }
}
