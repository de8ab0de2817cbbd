/*
 * Keeps the main gameplay HUD in step with saved game data: the street name, the gold, diamond and
 * income texts, the red points, the guide triggers and a set of reward buttons that slide in and
 * out. OnUIInit and OnOpen fill in the first values, and OnEnable wires the button clicks and the
 * EventSystem handlers that drive later updates. Coin events reach UpdateCoinUI, which animates
 * gold in steps and checks guide and red-point thresholds against cached limits such as the
 * cheapest recipe and the lowest seller cost. Reward buttons share one wobble tween and one timer
 * handle; StartBtnTweener sets them up and EndBtnTweener tears them down.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class GamingPanel : AbstractPanel
	{
		[SerializeField] private Text m_StreetName;
		[SerializeField] private UnityEngine.UI.Button m_DebugSevenBtn;
		[SerializeField] private UnityEngine.UI.Button m_DebugAddCoins;
		[SerializeField] private UnityEngine.UI.Text m_GoldText;
		[SerializeField] private UnityEngine.UI.Text m_IncomeText;
		[SerializeField] private UnityEngine.UI.Text m_DiamondText;
		[SerializeField] private UnityEngine.UI.Text m_DoubleText;
		[SerializeField] private UnityEngine.UI.Button m_AchievementBtn;
		[SerializeField] private UnityEngine.UI.Button m_SellerBtn;
		[SerializeField] private UnityEngine.UI.Button m_CookbookBtn;
		[SerializeField] private UnityEngine.UI.Button m_MapBtn;
		[SerializeField] private UnityEngine.UI.Button m_TeskBtn;
		[SerializeField] private UnityEngine.UI.Button m_ShipBtn;
		[SerializeField] private UnityEngine.UI.Button m_SignBtn;
		[SerializeField] private UnityEngine.UI.Button m_MailBtn;
		[SerializeField] private UnityEngine.UI.Button m_LionBtn;
		[SerializeField] private UnityEngine.UI.Button m_BoothBigLevelUpBtn;
		[SerializeField] private UnityEngine.UI.Button m_RegalBtn;
		[SerializeField] private UnityEngine.UI.Button m_DoubleRewardBtn;
		[SerializeField] private UnityEngine.UI.Button m_LionTimeDownBtn;
		[SerializeField] private UnityEngine.UI.Text m_LionTimeText;
		[SerializeField] private UnityEngine.UI.Button m_SettingBtn;
		[SerializeField] private UnityEngine.UI.Image m_AchieveRedPoint;
		[SerializeField] private UnityEngine.UI.Image m_SellerRedPoint;
		[SerializeField] private UnityEngine.UI.Image m_CookBookRedPoint;
		[SerializeField] private UnityEngine.UI.Image m_TeskRedPoint;
		[SerializeField] private Transform m_LeftPoint;
		[SerializeField] private Transform m_ShipPoint;
		[SerializeField] private Transform m_LionPoint;
		[SerializeField] private UnityEngine.UI.Text m_AchievementLan;
		[SerializeField] private UnityEngine.UI.Text m_cookbookLan;
		[SerializeField] private UnityEngine.UI.Text m_sellerlan;
		[SerializeField] private UnityEngine.UI.Text m_mapLan;
		[SerializeField] private UnityEngine.UI.Text m_settinglan;
		[SerializeField] private UnityEngine.UI.Text m_taskLan;
		[SerializeField] private Transform MailNotificationtrs;
		
		
		private Booth m_PushBigLevelUpBooth;
		private Shipper m_Shipper;
		/// <summary>
		/// Timer handle for the auto-dismiss countdown of the latest reward button. Tapping that
		/// button cancels it.
		/// </summary>
		private int YOYOTweenerTimer;
		private int m_upGoldTimer;
		/// <summary>
		/// Gold value currently shown. UpdateGoldAnimate moves it toward the saved value one step
		/// at a time, and UpdateCoinUI treats gold as changed only while the two differ.
		/// </summary>
		private BigInteger m_GoldLast;
		/// <summary>
		/// Diamond value currently shown. Unlike gold, it jumps straight to the new value without
		/// animation.
		/// </summary>
		private BigInteger m_DiamondLast;
		/// <summary>
		/// Only one wobble tween is kept, so starting a second reward button replaces the handle of
		/// the first.
		/// </summary>
		private Tweener yoyotweener;
		private BigInteger m_LeastBookCookCost;//最低可购买菜谱的价格
		/// <summary>
		/// True while the double text is flashing. It lets OnDoubleTimeUpdate stop the flash once
		/// and lets OnDoubleIncomeDoColor resume it.
		/// </summary>
		private bool isDoubleTimeDowning;
		private Tweener DoubleTimeDownTweener;
		/// <summary>
		/// Diamond cost of the cheapest seller upgrade among the unlocked booths, capped at 20.
		/// Diamonds at or above it light the seller red point.
		/// </summary>
		private int SellerLowest;
		private BigInteger m_NowGoldCount;
		private BigInteger m_NowDiamondCount;

		/// <summary>
		/// Once true, the booth-price check for guide 10 in UpdateCoinUI is skipped.
		/// </summary>
		private bool m_IsFinishGuide10;
		/// <summary>
		/// Handle returned by Timer for the countdown, kept so the countdown can be cancelled.
		/// m_LionTime holds the seconds left.
		/// </summary>
		private int m_LionTimer;//Lion倒计时
		private int m_LionTime;//Lion倒计时

		protected override void OnUIInit()
		{
			base.OnUIInit();

			// The reward buttons are retracted through EndBtnTweener whenever AdRewardMgr invokes
			// this action.
			TMonoSingleton<AdRewardMgr>.S.EndAdTweenerAct += EndBtnTweener;
			
			// Price of the lowest recipe on the current street. Gold at or above it lights the
			// cookbook red point.
			m_LeastBookCookCost = new BigInteger(TDRecipeTable.GetDataWithType(GameCtrl.S.StreetType, GameCtrl.S.CookBookLowestID).cost);

			m_IsFinishGuide10 = TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(10);
		}


		protected override void OnOpen()
		{
			base.OnOpen();

			m_StreetName.text = TDLanguageTable.Get(string.Format("StreetName_{0}",DataClassHandler<GameData>.data.GetCurrentStreet() + 1));

			m_AchievementLan.text = TDLanguageTable.Get("UI_Gaming_Achievement");
			m_cookbookLan.text = TDLanguageTable.Get("UI_Gaming_CookBook");
			m_sellerlan.text = TDLanguageTable.Get("UI_Gaming_Seller");
			m_mapLan.text = TDLanguageTable.Get("UI_Gaming_Map");
			m_settinglan.text = TDLanguageTable.Get("UI_Gaming_Setting");
			m_taskLan.text = TDLanguageTable.Get("UI_Gaming_Task");
			
			

			// Seeds the displayed values, so the first coin event only animates the difference
			// from this point.
			m_GoldLast = new BigInteger(DataClassHandler<GameData>.data.GetCoin(GameCtrl.S.StreetGold));
			m_GoldText.text = StringHelper.FormatBigMoney(m_GoldLast);

			m_DiamondLast = new BigInteger(DataClassHandler<GameData>.data.GetCoin(GameCtrl.S.StreetDaimond));
			m_DiamondText.text = StringHelper.FormatBigMoney(m_DiamondLast);
			m_IncomeText.text = string.Format(TDLanguageTable.Get("UI_Gaming_Income"),StringHelper.FormatBigMoney(GameCtrl.S.CheckToTalSecondValue()));
			
			TMonoSingleton<DataAnalysisMgr>.S.CustomEventLifeCircleSingle("OpenGamingPanel");

			// Guide 0 runs on the first open. After it is finished, any unfinished guide is
			// resumed instead.
			if (!TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(0)) {

				TMonoSingleton<MyGuideMgr>.S.StartMyGuide(0);
			} else {
				TMonoSingleton<MyGuideMgr>.S.CheckUndoneGuide();
			}

			isDoubleTimeDowning = true;
			// Loops back and forth forever over 1.2 s between the text's color and this tint,
			// until OnDoubleTimeUpdate pauses it.
			DoubleTimeDownTweener = m_DoubleText.DOColor(new Color(255 / 255F, 87 / 255F, 74 / 255F), 1.2f).SetLoops(-1, LoopType.Yoyo);
			
			//获取当前街道最低主打美食家级别
			InitSellerLowest();
		}

		public void ChangeStreetUpdateUI(int key, object[] param)
		{
			// Expects param[0] to be the new zero-based street index, shown as
			// StreetName_{index+1}.
			if (param.Length == 0) return;

			m_StreetName.text = TDLanguageTable.Get(string.Format("StreetName_{0}", (int)param[0] + 1));
			m_GoldLast = new BigInteger(DataClassHandler<GameData>.data.GetCoin(GameCtrl.S.StreetGold));
			m_GoldText.text = StringHelper.FormatBigMoney(m_GoldLast);
			m_DiamondLast = new BigInteger(DataClassHandler<GameData>.data.GetCoin(GameCtrl.S.StreetDaimond));
			m_DiamondText.text = StringHelper.FormatBigMoney(m_DiamondLast);
			m_IncomeText.text = string.Format(TDLanguageTable.Get("UI_Gaming_Income"), StringHelper.FormatBigMoney(GameCtrl.S.CheckToTalSecondValue()));

			//获取当前街道最低主打美食家级别
			InitSellerLowest();

			// Visible buttons at indices 0 to 2 are parked at x = -500, and those at 3 and 4 (ship
			// and countdown) at x = 492, the two x values EndBtnTweener uses. Scale zero lets
			// StartBtnTweener grow them in again.
			Button[] rightbtns = { m_BoothBigLevelUpBtn, m_RegalBtn, m_LionBtn, m_ShipBtn, m_LionTimeDownBtn };
			for (int i = 0; i < rightbtns.Length; i++)
			{
				if (rightbtns[i].gameObject.activeSelf)
				{
					rightbtns[i].transform.localPosition = new Vector3(i > 2 ? 492f : -500f, rightbtns[i].transform.localPosition.y, 0);
					rightbtns[i].transform.localScale = Vector3.zero;
					rightbtns[i].gameObject.SetActive(false);
				}
			}
			m_AchieveRedPoint.gameObject.SetActive(false);
			m_SellerRedPoint.gameObject.SetActive(false);
			m_CookBookRedPoint.gameObject.SetActive(false);
			m_TeskRedPoint.gameObject.SetActive(false);
			// Uses the street index from the event rather than GameCtrl.S.StreetType.
			m_LeastBookCookCost = new BigInteger(TDRecipeTable.GetDataWithType((int)param[0], GameCtrl.S.CookBookLowestID).cost);

		}

		private void OnEnable()
		{

			m_CookbookBtn.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.CookbookPanel);
				if (m_CookBookRedPoint.gameObject.activeSelf)
				{
					m_CookBookRedPoint.gameObject.SetActive(false);
				}
			});

			m_LionBtn.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.LionPanel);
				// Cancels the countdown started in StartBtnTweener, so that timer never calls
				// AdRewardMgr.EndADTweemer.
				Timer.S.Cancel(YOYOTweenerTimer);
			});

			m_BoothBigLevelUpBtn.onClick.AddListener(() =>
			{
				
				UIMgr.S.OpenTopPanel(UIID.BoothBigLevelUpPanel, null, m_PushBigLevelUpBooth);
				Timer.S.Cancel(YOYOTweenerTimer);
			});

			m_RegalBtn.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.RegalPanel);
				Timer.S.Cancel(YOYOTweenerTimer);
			});

			m_ShipBtn.onClick.AddListener(() =>
			{
				// m_Shipper is the value last delivered with OnPushShiperBtn to ShowShipBtn.
				UIMgr.S.OpenTopPanel(UIID.ShipPanel, null, m_Shipper);
			});

			m_AchievementBtn.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.AchievementPanel);
				if (m_AchieveRedPoint.gameObject.activeSelf)
				{
					m_AchieveRedPoint.gameObject.SetActive(false);
				}
			});

			m_SellerBtn.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.StallHolderPanel);
				if (m_SellerRedPoint.gameObject.activeSelf)
				{
					m_SellerRedPoint.gameObject.SetActive(false);
				}
			});

			m_DoubleRewardBtn.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.BoostPanel);
			});

			m_TeskBtn.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.DailyTaskPanel);
				if (m_TeskRedPoint.gameObject.activeSelf)
				{
					m_TeskRedPoint.gameObject.SetActive(false);
				}
			});

			m_SettingBtn.onClick.AddListener(()=> 
			{
				UIMgr.S.OpenTopPanel(UIID.SettingPanel);
			});

			m_MapBtn.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.ChooseMapPanel);
				
			});

			TSingleton<EventSystem>.S.Register(EventID.OnCoinFresh, UpdateCoinUI);
			TSingleton<EventSystem>.S.Register(EventID.OnPushBoothBigLevelUpBtn, OnPushBoothBigLevelUpBtn);
			TSingleton<EventSystem>.S.Register(EventID.OnPushLionBtn, (a, b) => { StartBtnTweener(m_LionBtn, AdTweener.LionReward); });
			TSingleton<EventSystem>.S.Register(EventID.OnPushRegalBtn, (a, b) => { StartBtnTweener(m_RegalBtn, AdTweener.RegalReward); });
			TSingleton<EventSystem>.S.Register(EventID.OnPushShiperBtn, ShowShipBtn);
			TSingleton<EventSystem>.S.Register(EventID.OnBoostTimeRefresh, OnDoubleTimeUpdate);
			TSingleton<EventSystem>.S.Register(EventID.OnLionTimeStart, OnLionTimeStart);

			//解锁菜谱
			TSingleton<EventSystem>.S.Register(EventID.OnCookBookRedPoint, (a, b) => 
			{
				// Only recomputes the cheapest recipe price. The red point itself changes only on
				// the next gold change in UpdateCoinUI.
				m_LeastBookCookCost = new BigInteger(TDRecipeTable.GetDataWithType(GameCtrl.S.StreetType, GameCtrl.S.CookBookLowestID).cost);
			});

			TSingleton<EventSystem>.S.Register(EventID.AchievementComplete, (a, b) => { m_AchieveRedPoint.gameObject.SetActive(true); });
			
			TSingleton<EventSystem>.S.Register(EventID.DailyTaskComplete, (a, b) => 
			{
				if (!TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(8))
				{
					// Guide 8 points at the task button each time a daily task completes, until
					// that guide is finished.
					TMonoSingleton<MyGuideMgr>.S.StartMyGuide(8, m_TeskBtn);
				}
				m_TeskRedPoint.gameObject.SetActive(true);
			});

			TSingleton<EventSystem>.S.Register(EventID.OnDoubleIncomeDoColor, (a, b) =>
			{
				isDoubleTimeDowning = true;
				DoubleTimeDownTweener.Play();
			});

			TSingleton<EventSystem>.S.Register(EventID.BoothSellerLvFresh, (a, b) =>
			{
				InitSellerLowest();
			});

			TSingleton<EventSystem>.S.Register(EventID.OnChangeSteet, ChangeStreetUpdateUI);

			m_SignBtn.onClick.AddListener(OnSignBtnCLick);
			m_MailBtn.onClick.AddListener(OnMailBtnClick);
			m_SignBtn.transform.Find("Text").GetComponent<Text>().text = TDLanguageTable.Get("UI_SignIN");
			m_MailBtn.transform.Find("Text").GetComponent<Text>().text = TDLanguageTable.Get("Thanks");
			// The mail and sign-in buttons and their red points are only switched on here, never
			// off.
			if (TSingleton<MailInfoCtrl>.S.m_IsHaveEmail)
			{
				m_MailBtn.gameObject.SetActive(true);
			}
			if (TSingleton<MailInfoCtrl>.S.m_IsHaveNoReadMail)
			{
				m_MailBtn.transform.Find("redpoint").gameObject.SetActive(true);
			}
			if (TSingleton<WebTimeCtrl>.S.CanSignIn())
			{
				m_SignBtn.gameObject.SetActive(true);
				m_SignBtn.transform.Find("redpoint").gameObject.SetActive(true);
			}
		}

		private void OnSignBtnCLick()
		{
			UIMgr.S.OpenTopPanel(UIID.SigninPanel);
			//设置点已经读过了
			m_SignBtn.transform.Find("redpoint").gameObject.SetActive(false);

		}
		private void OnMailBtnClick()
		{
			UIMgr.S.OpenTopPanel(UIID.EmailCollectPanel);
			//设置点已经读过了
			m_MailBtn.transform.Find("redpoint").gameObject.SetActive(false);
		}


		/// <summary>
		/// Runs on every coin refresh. A gold change runs the animation and the threshold checks, a
		/// diamond change updates the diamond text and the seller red point, and the income line is
		/// rewritten every time.
		/// </summary>
		private void UpdateCoinUI(int key, object[] param)
		{
			m_NowGoldCount = new BigInteger(DataClassHandler<GameData>.data.GetCoin(GameCtrl.S.StreetGold));

			m_NowDiamondCount = new BigInteger(DataClassHandler<GameData>.data.GetCoin(GameCtrl.S.StreetDaimond));
			
			if (m_GoldLast != m_NowGoldCount)
			{
				UpdateGoldAnimate();

				if (m_IsFinishGuide10 == false) {
					// If booth cell 2 is already unlocked, the guide is recorded as finished
					// without being shown.
					if (DataClassHandler<GameData>.data.m_Seven_BoothData.GetSeven_Cell_Data(2).unlock)
					{
						m_IsFinishGuide10 = true;
						DataClassHandler<GameData>.data.m_MyGuideData.SetMyGuideBaseFinish(10);
					}
					else
					{
						//如果钱数大于第二个摊位价格 就触发引导
						if (m_NowGoldCount > new BigInteger(TDBoothTable.GetData(2).periodStartPrice))
						{
							m_IsFinishGuide10 = true;
							// The flag is set before the camera move, so the guide starts only
							// once. It targets the first child button of list entry 1.
							GameCtrl.S.CameraMoveToBooth(2, ()=> {
								TMonoSingleton<MyGuideMgr>.S.StartMyGuide(10, GameCtrl.S.Seven_BoothList[1].transform.GetChild(0).GetComponent<Button>());
							});
						}
					}
				}

				// Compares the saved gold, not the animated value, so the red point reflects the
				// final amount at once. Guide 6 is started again on every gold change while it is
				// unfinished.
				if (m_NowGoldCount >= m_LeastBookCookCost)
				{
					m_CookBookRedPoint.gameObject.SetActive(true);
					
					if (!TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(6))
					{
						TMonoSingleton<MyGuideMgr>.S.StartMyGuide(6, m_CookbookBtn);
					}
				}
				else
				{
					if (m_CookBookRedPoint.gameObject.activeSelf)
					{
						m_CookBookRedPoint.gameObject.SetActive(false);
					}
				}
			}

			if (m_DiamondLast != m_NowDiamondCount)
			{
				m_DiamondLast = m_NowDiamondCount;

				// For example, with SellerLowest at 12, 12 diamonds shows the point and 11 hides
				// it.
				m_SellerRedPoint.gameObject.SetActive(m_NowDiamondCount >= new BigInteger(SellerLowest));

				//Seller红点引导
				if (!TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(14) && m_NowDiamondCount >= new BigInteger(SellerLowest))
				{
					TMonoSingleton<MyGuideMgr>.S.StartMyGuide(14, m_SellerBtn);
				}

				m_DiamondText.text = StringHelper.FormatBigMoney(m_NowDiamondCount);
			}

			m_IncomeText.text = string.Format(TDLanguageTable.Get("UI_Gaming_Income"), StringHelper.FormatBigMoney(GameCtrl.S.CheckToTalSecondValue()));
		}

		private void OnPushBoothBigLevelUpBtn(int key, object[] param)
		{
			// Without a booth no button is shown; AdRewardMgr gets a 10 s countdown instead.
			if (param.Length == 0 || (param[0] as Booth) == null)
			{
				TMonoSingleton<AdRewardMgr>.S.StartADTimeDown(10f);
				return;
			}
			
			m_PushBigLevelUpBooth = param[0] as Booth;
			StartBtnTweener(m_BoothBigLevelUpBtn, AdTweener.BoothBigLevelUpReward);
		}

		private void OnDoubleTimeUpdate(int key, object[] param)
		{
			
			// Every boost-time refresh rewrites the text. The first refresh after a resume stops
			// the flashing and resets the color to white.
			m_DoubleText.text = DataClassHandler<GameData>.data.m_DoubleTime.SecondToTime();
			if (isDoubleTimeDowning)
			{
				isDoubleTimeDowning = false;
				DoubleTimeDownTweener.Pause();
				m_DoubleText.color = Color.white;
			}
		}

		/// <summary>
		/// The button slides to m_LeftPoint's x in 0.3 s and grows from zero to full scale in 0.4
		/// s, staying non-interactable until it has grown. It then wobbles 30 units out and back
		/// every 0.7 s, and a single tick after 25 asks AdRewardMgr to end it by type.
		/// </summary>
		private void StartBtnTweener(UnityEngine.UI.Button btn, AdTweener type = AdTweener.BoothBigLevelUpReward)
		{
			btn.interactable = false;
			btn.gameObject.SetActive(true);
			btn.transform.DOLocalMoveX(m_LeftPoint.localPosition.x, 0.3f);
			btn.transform.DOScale(Vector3.one, 0.4f).OnComplete(() =>
			{
				btn.interactable = true;
				yoyotweener = btn.transform.DOBlendableLocalMoveBy(new Vector3(30, 0, 0), 0.7f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
				YOYOTweenerTimer = TMonoSingleton<Timer>.S.MyPost2Scale(time =>
				{
					TMonoSingleton<AdRewardMgr>.S.EndADTweemer(type);
				}, 25, 1);
			});
		}

		private void EndBtnTweener(AdTweener type)
		{
			// Kill(false) stops the wobble where it stands without jumping to its end. The ship
			// and countdown buttons have no wobble to stop. While guide 9 is unfinished, its guide
			// panel closes when the big-level-up button leaves.
			UnityEngine.UI.Button btn = null;
			switch (type)
			{
				case AdTweener.BoothBigLevelUpReward:
					btn = m_BoothBigLevelUpBtn;
					yoyotweener.Kill(false);
					if (!TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(9)
						&& UIMgr.S.FindPanel(UIID.MyGuidePanel))
					{
						UIMgr.S.ClosePanelAsUIID(UIID.MyGuidePanel);
					}
					break;
				case AdTweener.RegalReward:
					btn = m_RegalBtn;
					yoyotweener.Kill(false);
					break;
				case AdTweener.LionReward:
					btn = m_LionBtn;
					yoyotweener.Kill(false);
					break;
				case AdTweener.ShipperReward:
					btn = m_ShipBtn;
					break;
				case AdTweener.LionTimeDown:
					btn = m_LionTimeDownBtn;
					break;
			}
			// Types whose enum value is above 2 slide right to 492, and the others slide left to
			// -500. After the 0.7 s slide the button is shrunk to zero and hidden, ready for
			// StartBtnTweener.
			float val = (int)type > 2 ? 492 : -500;
			btn.transform.DOLocalMoveX(val, 0.7f).OnComplete(()=> {
				btn.transform.localScale = Vector3.zero;
				btn.gameObject.SetActive(false);
			});
		}

		private void ShowShipBtn(int key, object[] param)
		{
			if (param.Length < 1) return;

			// The ship button appears with a scale-up only: no slide, no wobble and no
			// auto-dismiss timer.
			m_Shipper = param[0] as Shipper;

			m_ShipBtn.gameObject.SetActive(true);
			m_ShipBtn.interactable = true;
			m_ShipBtn.transform.DOScale(Vector3.one, 0.4f);
		}

		/// <summary>
		/// World position of the gold text, for code that needs where gold sits on the HUD.
		/// </summary>
		public Vector3 GetGoldVec() { return m_GoldText.transform.position; }

		public Vector3 GetDiamondVec() { return m_DiamondText.transform.position; }

		/// <summary>
		/// Steps 11 times, every 0.05 s, by a tenth of the difference, then snaps to the saved
		/// value. For example, 100 to 200 shows 110, 120 … 200, and the 11th step's 210 is
		/// overwritten with 200. Because m_GoldLast follows each step and the previous timer is
		/// cancelled, a coin event mid-animation restarts from the value on screen.
		/// </summary>
		private void UpdateGoldAnimate()
		{
			BigInteger lastgold = m_GoldLast;
            BigInteger Now = new BigInteger(DataClassHandler<GameData>.data.GetCoin(GameCtrl.S.StreetGold));
			BigInteger Per = ( Now - lastgold ) / 10;
			int index = 0;
			Timer.S.Cancel(m_upGoldTimer);
			m_upGoldTimer = TMonoSingleton<Timer>.S.MyPost2Scale(x =>
			{
				
				index++;
				lastgold += Per;
				m_GoldLast = lastgold;
				m_GoldText.text = StringHelper.FormatBigMoney(lastgold);
				if (index >= 11)
				{
					m_GoldText.text = StringHelper.FormatBigMoney(Now);
					m_GoldLast = Now;
				}

			}, 0.05f, 11);
		}

		/// <summary>
		/// 适配长屏
		/// </summary>
		private void AppropriateLongScreen()
		{
			// A height-to-width ratio above 2, such as 2340x1080 at about 2.17, insets the panel
			// root 60 from the top and 15 from the bottom.
			if ((Screen.height * 1f) / Screen.width > 2f)
			{
				RectTransform rect = UIMgr.S.uiRoot.panelRoot.GetComponent<RectTransform>();
				rect.offsetMax = new Vector2(rect.offsetMax.x, -60);
				rect.offsetMin = new Vector2(rect.offsetMin.x, 15);
			}
		}

		public UnityEngine.UI.Button GetDoubleIncomBtn()
		{
			return m_DoubleRewardBtn;
		}

		public UnityEngine.UI.Button GetBigLevelUpBtn()
		{
			return m_BoothBigLevelUpBtn;
		}

		public UnityEngine.UI.Button GetMapBtn()
		{
			return m_MapBtn;
		}

		//获取当前街道最低主打美食家级别
		private void InitSellerLowest()
		{
			// Starts at 20. For each unlocked booth below seller level 10, it takes the
			// '|'-separated periodUpCost entry at index level minus one; for example, level 3 with
			// "5|8|12" gives 12, so SellerLowest becomes 12. With no booth below level 10 it stays
			// at 20.
			SellerLowest = 20;
			foreach (Seven_Booth seven_booth in GameCtrl.S.Seven_UnlockedBoothDic.Values)
			{
				if (seven_booth.booth_SellerLv < 10)
				{
					SellerLowest = Mathf.Min(int.Parse(TDEmployeeTable.GetData(seven_booth.booth_id).periodUpCost.Split('|')[seven_booth.booth_SellerLv - 1]), SellerLowest);
				}
			}
		}

		//UnLion时间修改
		private void OnLionTimeStart(int key, object[] param)
		{
			// param[0] is the remaining seconds; zero or less changes nothing.
			if (param.Length == 0)
			{
				return;
			}
			m_LionTime = (int)param[0];
			if (m_LionTime <= 0)
			{
				return;
			}

			// The speed-up state is written both to the street's saved data and to GameCtrl, so
			// the two agree.
			DataClassHandler<GameData>.data.m_LionData.GetTypeLionBaseData(GameCtrl.S.StreetType).SetMakeFoodSpeedUpState((int)MakeFoodSpeedUpState.SpeedUp);
			GameCtrl.S.m_SpeedUpState = MakeFoodSpeedUpState.SpeedUp;
			// The button and the lion are created only when the countdown button is hidden, so a
			// second start just restarts the countdown with the new seconds.
			if (!m_LionTimeDownBtn.gameObject.activeSelf)
			{
				m_LionTimeDownBtn.gameObject.SetActive(true);
				m_LionTimeDownBtn.transform.DOLocalMoveX(m_LionPoint.localPosition.x, 0.3f);
				m_LionTimeDownBtn.transform.DOScale(Vector3.one, 0.4f);
				GameCtrl.S.CreatLion();
			}
			
			// Ticks once per second without end and cancels itself when the time reaches zero; the
			// time is saved on every tick so the remaining time can be restored. A countdown still
			// running is replaced.
			Timer.S.Cancel(m_LionTimer);
			m_LionTimer = TMonoSingleton<Timer>.S.MyPost2Scale(x =>
			{
				m_LionTime -= 1;
				DataClassHandler<GameData>.data.m_LionData.GetTypeLionBaseData(GameCtrl.S.StreetType).SetLionTime(m_LionTime);
				m_LionTimeText.text = m_LionTime.SecondToTime();
				// For example, starting at 3, the text shows 2, 1 and then 0. At 0 the state
				// returns to normal, the button slides out and the lion is removed.
				if (m_LionTime <= 0)
				{
					m_LionTime = 0;
					DataClassHandler<GameData>.data.m_LionData.GetTypeLionBaseData(GameCtrl.S.StreetType).SetMakeFoodSpeedUpState((int)MakeFoodSpeedUpState.Nomarl);
					GameCtrl.S.m_SpeedUpState = MakeFoodSpeedUpState.Nomarl;
					//关闭按钮
					EndBtnTweener(AdTweener.LionTimeDown);
					//删除Lion
					GameCtrl.S.DestriyLionObj();
					Timer.S.Cancel(m_LionTimer);
				}
			}, 1, -1);
		}
	}
}
