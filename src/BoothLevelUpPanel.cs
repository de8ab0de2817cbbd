/*
 * Lets the player spend street gold to raise a booth's level one step at a time, and shows the
 * booth's income, customer count, speed and progress through its current upgrade period. OnUIInit
 * wires the close button, the ButtonExtension press and bubble events, and allocates the
 * ResLoader. OnPanelOpen takes the Booth from args[0], fills the fixed texts and calls UpdateUI.
 * Each press checks the cost against the coins, pays, records progress, raises the level and calls
 * UpdateUI again, which recomputes the period, next cost, affordability overlay and progress bar.
 * Hiding cancels a pending bubble timer, closes the panel and mask, and releases sprites.
 */
using DG.Tweening;
using Qarth;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    using static Qarth.DataClassHandler<GameData>;

    public class BoothLevelUpPanel : AbstractAnimPanel
    {
        [SerializeField] private Image m_IocnImg;
        [SerializeField] private Text m_NameText;
        [SerializeField] private List<GameObject> m_StarList;
        [SerializeField] private Image m_FillImg;
        [SerializeField] private Text m_NowLevel;
        [SerializeField] private Text m_TopLevel;
        [SerializeField] private Text m_PerText;
        [SerializeField] private Text m_IncomeText;
        [SerializeField] private Text m_CustomerCount;
        [SerializeField] private Text m_SpeedText;
        [SerializeField] private Text m_DesText;
        [SerializeField] private Text m_CostText;
        [SerializeField] private Button m_CloseBtn;
        [SerializeField] private ButtonExtension m_LongClickBtn;
        [SerializeField] private GameObject m_UnClickImg;
        [SerializeField] private Text m_UnCostText;
        [SerializeField] private Image m_TopLevelImg;
        [SerializeField] private GameObject m_LowText;
        [SerializeField] private GameObject m_TopText;
        [SerializeField] private Image m_BubbleImg;

        [SerializeField] private Text m_StarLan;
        [SerializeField] private Text m_LevelLan;
        [SerializeField] private Text m_IncomeLan;
        [SerializeField] private Text m_CountLan;
        [SerializeField] private Text m_SpeedLan;
        [SerializeField] private Text m_TopLevelLan;

        private Booth m_Booth;

        private ResLoader m_ResLoader;

        /// <summary>
        /// Cost of the next level, cached so a press can compare and pay it; UpdateUI replaces it
        /// after every level change.
        /// </summary>
        private BigInteger m_PeriodCostValue;

        private int m_Booth_Id;

        private int periodid = 0;

        /// <summary>
        /// Id returned by Timer.MyPost2Scale for the bubble auto-hide; while it still holds its
        /// starting value no timer has been posted, and OnPanelHideComplete skips the cancel.
        /// </summary>
        private int BubbleTimer = 999988889;
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Without a booth argument nothing is filled in and the mask is not opened.
            if (args.Length == 0)
                return;

            m_Booth = args[0] as Booth;
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            m_PeriodCostValue = m_Booth.CheckPeriodCostValue();

            m_DesText.text = TDLanguageTable.Get($"BoothDes_{m_Booth.booth_id}");

            m_TopLevelImg.gameObject.SetActive(false);
            m_LowText.SetActive(true);
            m_TopText.SetActive(false);

            m_IocnImg.sprite = GameExtensions.FindSprite(m_ResLoader, "Atlas_BoothCellIocnSpritesData", $"boothcellicon_{m_Booth.booth_id}");
            m_IocnImg.SetNativeSize();


            m_NameText.text = TDLanguageTable.Get($"BoothName_{m_Booth.booth_id}");
            for (int i = 0; i < m_StarList.Count; i++)
            {
                // Each star's first child is the filled mark; it is shown for stars below
                // booth_BigLv - 1, so big level 3 fills stars 0 and 1.
                m_StarList[i].transform.GetChild(0).gameObject.SetActive(m_Booth.booth_BigLv - 1 > i);
            }

            m_PerText.text = "x 500%";
            m_CustomerCount.text = (TDBoothIncreaseTable.GetData(m_Booth.booth_BigLv).customerCount).ToString();
            m_SpeedText.text = (TDBoothIncreaseTable.GetData(m_Booth.booth_BigLv).produceTime / 1000).ToString();

            UpdateUI();

            m_StarLan.text = TDLanguageTable.Get("UI_StarLevel");
            m_LevelLan.text = TDLanguageTable.Get("UI_Level") + "501";
            m_IncomeLan.text = TDLanguageTable.Get("UI_BoothLevelUp_Income");
            m_CountLan.text = TDLanguageTable.Get("UI_BoothLevelUp_Count");
            m_SpeedLan.text = TDLanguageTable.Get("UI_BoothLevelUp_Speed");
            m_TopLevelLan.text = TDLanguageTable.Get("UI_TopLevel");
        }

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_CloseBtn.onClick.AddListener(HideSelfWithAnim);
            m_ResLoader = ResLoader.Allocate("BoothLevelUpPanel");
            m_LongClickBtn.onPress.AddListener(OnClickBoothLevelUp);
            m_LongClickBtn.onClickBubble.AddListener(ShowBubble);
        }

        private void OnClickBoothLevelUp()
        {
            // The coin balance for the current street is wrapped as a BigInteger; if the cost
            // exceeds it the press does nothing, with no sound or message.
            if (m_PeriodCostValue > new BigInteger(data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetGold)))
                return;

            TMonoSingleton<AudioMgr>.S.PlaySound("clicklevelUpsound");
            // Payment happens before the level change and UpdateUI, so the next cost and the
            // unaffordable overlay are computed against the reduced balance.
            data.CostCoin(m_PeriodCostValue, TMonoSingleton<GameCtrl>.S.StreetGold);

            data.m_AchievementData.AddAchievement(AchievementType.BoothUpgrade);
            data.m_DailyTaskData.AddDailyTask(DailyTaskType.BoothUpgrade);
            data.m_Seven_BoothData.AddBoothLv(m_Booth.booth_id);
            m_Booth.UpdateBoothLv();
            UpdateUI();

            Transform coin = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("moneyPrefeb").transform;
            // worldPositionStays is false, so the zero position and 0.05 scale are local to the
            // press button.
            coin.SetParent(m_LongClickBtn.transform,false);
            coin.localPosition = Vector3.zero;
            coin.localScale = new Vector3(0.05f, 0.05f, 0.05f);

            // Guide 7, pointing at the GamingPanel double-income button, starts when booth 2
            // reaches exactly level 20 and that guide is unfinished.
            if (m_Booth.booth_id == 2 && m_Booth.booth_Lv == 20 && !TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(7))
            {
                TMonoSingleton<MyGuideMgr>.S.StartMyGuide(7, (TMonoSingleton<UIMgr>.S.FindPanel<UIID>(UIID.GamingPanel) as GamingPanel).GetDoubleIncomBtn());
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            if (BubbleTimer != 999988889)
            {
                TMonoSingleton<Timer>.S.Cancel(BubbleTimer);
            }
            CloseSelfPanel();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
            m_ResLoader.ReleaseAllRes();
        }

        private void UpdateUI()
        {
            periodid = CheckPeriodid();

            m_IncomeText.text = StringHelper.FormatBigMoney(m_Booth.CheckFoodIncomeValue());
            m_PeriodCostValue = m_Booth.CheckPeriodCostValue();
            m_CostText.text = m_UnCostText.text = StringHelper.FormatBigMoney(m_PeriodCostValue);

            // The overlay over the button is shown whenever the next cost is above the coins on
            // hand.
            m_UnClickImg.SetActive(m_PeriodCostValue > new BigInteger(data.GetCoin(TMonoSingleton<GameCtrl>.S.StreetGold)));

            // From level 500 the top-level marker and text replace the level range, and the bar
            // stays full.
            if (m_Booth.booth_Lv >= 500)
            {
                m_TopLevelImg.gameObject.SetActive(true);
                m_LowText.SetActive(false);
                m_TopText.SetActive(true);
                m_FillImg.fillAmount = 1;
            }
            else
            {
                m_NowLevel.text = string.Format($"{TDLanguageTable.Get("UI_Level")}{m_Booth.booth_Lv}");
                // The right-hand label is the last level of the current period, one below the
                // start level of the next period.
                m_TopLevel.text = string.Format($"{TDLanguageTable.Get("UI_Level")}{TDBoothUpgradeTable.GetData(periodid + 1).periodStartLevel - 1}");

                // Progress within the period: with periodStartLevel 21, periodLevelCount 20 and
                // booth_Lv 25, the fill is (25 - 20) / 20 = 0.25; the cast makes the division
                // floating-point.
                m_FillImg.fillAmount = (float)(m_Booth.booth_Lv - (TDBoothUpgradeTable.GetData(periodid).periodStartLevel - 1)) / TDBoothUpgradeTable.GetData(periodid).periodLevelCount;

            }
        }

        public int CheckPeriodid()
        {
            // The period row is looked up in TDBoothUpgradeTable by booth id and current level.
            return TDBoothUpgradeTable.GetBoothPeriodLevelID(m_Booth.booth_id, m_Booth.booth_Lv);
        }

        protected void ShowBubble()
        {
            m_BubbleImg.gameObject.SetActive(true);
            m_BubbleImg.rectTransform.DOScale(1, 0.2f);

            // The callback posted with argument 3 scales the bubble back to zero and then hides
            // it; its id is kept so that hiding the panel can cancel it.
            BubbleTimer = TMonoSingleton<Timer>.S.MyPost2Scale((index) =>
            {
                m_BubbleImg.rectTransform.DOScale(0, 0.2f).OnComplete(() =>
                     {
                         m_BubbleImg.gameObject.SetActive(false);
                     });
            }, 3);
        }

    }
}
