/*
 * Holds the player's whole save and the rules that keep it consistent. The save covers coins,
 * booths, guides, lion speed-up entries and other sub-records, plus loose fields for streets,
 * mail, guest counts, sign-in, ad rewards, double income and analytics counters. InitWithEmptyData
 * builds a fresh save. OnDataLoadFinish repairs a loaded one: it fills null parts, pads lists to
 * the current tables, resets daily fields on a new day, and settles offline and boost time. Each
 * nested record keeps a serialized list plus a lazily built id dictionary, and each mutator calls
 * SetDataDirty so the shared recorder can persist it.
 */
using System;
using System.Collections.Generic;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// 游戏存档数据
	/// </summary>
	public class GameData : IDataClass
	{
		#region 游戏存档数据
		/// <summary>
		/// The sub-records are created by InitWithEmptyData or, when a loaded save lacks them, by
		/// OnDataLoadFinish, so other code can treat them as non-null after either has run.
		/// </summary>
		[SerializeField]
		public CoinData m_CoinData;						//金币
		[SerializeField]
		public Seven_BoothData m_Seven_BoothData;           //摊位表
		[SerializeField]
		public AchievementData m_AchievementData;           //商店表
		[SerializeField]
		public CookBookData m_CookBookData;					//收集表
		[SerializeField]
		public LionData m_LionData;							//重型机械
		[SerializeField]
		public DailyTaskData m_DailyTaskData;				//每日任务

		[SerializeField]
		public MyGuideData m_MyGuideData;					//引导哪些完成了
		#endregion

		#region 邮件系统机制数据
		/// <summary>
		/// Written through SetDailyTask_Day; nothing in this class reads it.
		/// </summary>
		[SerializeField]
		public int DailyTask_Day;

		/// <summary>
		/// One entry per TDStreetTable row, indexed by street id; CheckStreetListState creates it
		/// with only index 0 unlocked and appends locked entries when the table grows.
		/// </summary>
		[SerializeField]
		public List<bool> m_StreetIsUnlockList; //选街道列表

		/// <summary>
		/// Street id kept as decimal text, e.g. "2" for street 2; GetCurrentStreet reads it with
		/// int.Parse, so it must stay numeric.
		/// </summary>
		[SerializeField]
		public string m_CurentStreet; //现在是哪个街道 int

		/// <summary>
		/// Read only when a loaded save has no CookBookData, then handed to its type 0 entry.
		/// </summary>
		[SerializeField]
		public List<int> m_CookBookedList;				//旧存档的收集书列表

		[SerializeField]
		public string m_TotalCookBookAdd;				//旧存档的收集书总属性乘算

		/// <summary>
		/// Indexed by mail id to match TDEmailCollectTable rows; new entries start as DontKonw.
		/// </summary>
		[SerializeField]
		public List<MailType> m_MailList;				//邮件状态列表

		/// <summary>
		/// Per-street guest counts kept as decimal text so they can be parsed into BigInteger and
		/// grow past int range.
		/// </summary>
		[SerializeField]
		public List<string> m_ReceviedGuestsList;		//计算今日接待顾客数量

		/// <summary>
		/// Set by Earn10, cleared on a new day by ResetSign.
		/// </summary>
		[SerializeField]
		public bool m_IsEarn10; //今天是否累计达成过期望值为10

		[SerializeField]
		public bool m_IsEarn18; //今天是否累计达成过期望值为18

		/// <summary>
		/// Running total of sign days, raised at most once per day by AddSignDays and never reset
		/// here.
		/// </summary>
		[SerializeField]
		public int m_SignDays;

		[SerializeField]
		public bool m_IsSignToday; //今天是否已经签到？for弹窗

		/// <summary>
		/// Reset to 0 on a new day; AddWathcADTimes pays its reward from the third view on.
		/// </summary>
		[SerializeField]
		public int m_WatchAdTimes; //今天已经观看的广告次数（仅限今日赚3倍）

		/// <summary>
		/// Seconds of double income left; AddDoubleTime caps it at 21600 and its timer takes off
		/// one per tick.
		/// </summary>
		[SerializeField]
		public int m_DoubleTime; //双倍收益持续时间

		/// <summary>
		/// Guards the daily ad reward so it is paid once until CheckIsNewday clears it.
		/// </summary>
		[SerializeField]
		public bool m_IsEarnToday;
		#endregion

		#region 离线挂机相关
		/// <summary>
		/// "0" means no time recorded; otherwise DateTime.Now.ToString() text, read back with
		/// Convert.ToDateTime.
		/// </summary>
		[SerializeField]
		public string m_LastOfflineTime; //离线时间记录

		/// <summary>
		/// Whole seconds between the saved time and the latest CheckOfflineTime run;
		/// CheckDoubleTime subtracts it from the boost.
		/// </summary>
		[SerializeField]
		public int m_Offlinetime; //离线时间记录
		
		/// <summary>
		/// One timestamp per street id, read and restarted by GetToNewStreetCheckTime.
		/// </summary>
		[SerializeField]
		public List<string> m_StreetOfflineTime; //街道离线记录 先以街道id会List内有序读取

		/// <summary>
		/// 2 while a boost counts down, 1 otherwise; CheckDoubleTime sets it again on load.
		/// </summary>
		public int m_DoubleRate = 1; //双倍收益倍率

		#endregion

		#region  埋点数据
		[SerializeField]
		public int m_LiftADCount = 0;						//买东西次数
		[SerializeField]
		public int m_LiftFinishShipCount;					//战舰通过次数
		[SerializeField]
		public int m_LiftLionCount;							//左下狮子点击次数
		[SerializeField]
		public int m_LiftDoubleIncomeCount;					//双倍收益使用次数
		#endregion

		/// <summary>
		/// Handle of the boost countdown; -1 before any timer is posted, and AddDoubleTime cancels
		/// the old handle before storing a new one so only one countdown ticks.
		/// </summary>
		private int DoublerTimer = -1;

		public GameData()
		{
			// Attaches this object to the shared dirty recorder so its SetDataDirty calls reach
			// the save system.
			SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
		}

		/// <summary>
		/// Builds a brand-new save: each sub-record is created and filled from its tables, the
		/// street starts at StreetType.One, offline time is marked unrecorded with "0", and
		/// analytics counters start at zero. Street, mail and guest lists are left for the Check
		/// methods run in OnDataLoadFinish.
		/// </summary>
		public override void InitWithEmptyData()
		{
			//各种机制类型
			m_Seven_BoothData = new Seven_BoothData();
			m_AchievementData = new AchievementData();
			m_AchievementData.Init();
			m_Seven_BoothData.InitSeven_BoothData();

			m_CoinData = new CoinData();
			m_CoinData.InitCoinData();

			m_DailyTaskData = new DailyTaskData();
			m_DailyTaskData.Init();

			m_MyGuideData = new MyGuideData();
			m_MyGuideData.InitMyGuideData();

			m_CookBookData = new CookBookData();
			m_CookBookData.InitCookBookData();

			m_LionData = new LionData();
			m_LionData.InitLionData();
			//启动程序初始化
			m_LastOfflineTime = "0";
			m_IsEarnToday = false;
			
			DailyTask_Day = 0;

			//埋点初始化
			m_LiftADCount = 0;
			m_LiftFinishShipCount = 0;
			m_LiftLionCount = 0;
			m_LiftDoubleIncomeCount = 0;

			m_CurentStreet = StreetType.One.ToString();
			
			SetDataDirty();
		}

		/// <summary>
		/// Repairs a loaded save, and order matters: the street lists must exist before
		/// CheckOfflineTime indexes m_StreetOfflineTime, m_CurentStreet must be non-empty before
		/// GetCurrentStreet parses it, m_DailyTaskData must exist before CheckIsNewday refreshes
		/// it, and CheckOfflineTime must set m_Offlinetime before CheckDoubleTime subtracts it.
		/// </summary>
		public override void OnDataLoadFinish()
		{
			//1.各种机制类型 防止空值保存
			if (m_Seven_BoothData == null)
			{
				m_Seven_BoothData = new Seven_BoothData();
				m_Seven_BoothData.InitSeven_BoothData();
			}
			else
			{
				// Existing booth data is padded to the current booth table instead of rebuilt, so
				// saved levels are kept.
				m_Seven_BoothData.BoothDataRefresh();
			}
			if(m_CoinData == null)
			{
				m_CoinData = new CoinData();
				m_CoinData.InitCoinData();
			}
			if(m_AchievementData == null)
			{
				m_AchievementData = new AchievementData();
				m_AchievementData.Init();
			}
			// Runs on both freshly created and loaded data.
			m_AchievementData.OndataLoadFinish();
			if(m_DailyTaskData == null)
			{
				m_DailyTaskData = new DailyTaskData();
				m_DailyTaskData.Init();
			}
			m_DailyTaskData.OndataLoadFinish();
			// A missing or empty value counts as no recorded time.
			if(string.IsNullOrEmpty(m_LastOfflineTime))
			{
				m_LastOfflineTime = "0";
			}

			//3.收益统一结算 需要其他方法获取存档主数据
			CheckStreetListState();//检查街道解锁列表长度
			CheckMailList();//检查邮件列表长度
			CheckReceviedGuestList();
			CheckIsNewday(); //检查今日数据刷新
			if(String.IsNullOrEmpty(m_CurentStreet))
			{
				m_CurentStreet = StreetType.One.ToString();
			}
			CheckOfflineTime();
			CheckDoubleTime();//检查双倍收益存档
		

			//给老存档做转化：
			if(m_CookBookData == null)
			{
				// A save without CookBookData is converted: the legacy list and multiplier text
				// move into the type 0 entry, while a null list or empty text leaves that entry's
				// defaults.
				m_CookBookData = new CookBookData();
				m_CookBookData.InitCookBookData();
				if(m_CookBookedList != null)
				{
					m_CookBookData.GetTypeCookBookBaseData(0).m_CookBookedList = m_CookBookedList;
				}
				if(string.IsNullOrEmpty(m_TotalCookBookAdd) == false)
				{
					m_CookBookData.GetTypeCookBookBaseData(0).m_TotalCookBookAdd = m_TotalCookBookAdd;
				}
			}
			if(m_LionData == null)
			{
				m_LionData = new LionData();
				m_LionData.InitLionData();
			}
			
			SetDataDirty();
		}

		//UI显示相关方法
		public void AddCoin(BigInteger A, int type) //完成此类型的添加
		{
			// Routes the amount to the coin record for this type, then broadcasts OnCoinFresh so
			// displays re-read the value.
			m_CoinData.GetAllTypeCoinlData(type).Add(A);
			TSingleton<EventSystem>.S.Send(EventID.OnCoinFresh);
			SetDataDirty();
		}

		public void RestCoin(int type)
		{
			m_CoinData.GetAllTypeCoinlData(type).Rest();
			TSingleton<EventSystem>.S.Send(EventID.OnCoinFresh);
			SetDataDirty();
		}
        
		public void CostCoin(BigInteger A, int type) //完成此类型的减
		{
			m_CoinData.GetAllTypeCoinlData(type).Decale(A);
			TSingleton<EventSystem>.S.Send(EventID.OnCoinFresh);
			SetDataDirty();
        }
        
		public string GetCoin(int type) //现实金币数量
		{
			// Returns the text held by the record's Count for this coin type.
			return m_CoinData.GetAllTypeCoinlData(type).Count;
		}

		/// <summary>
		/// Adds boost seconds and restarts the countdown, e.g. 18000 left plus 7200 gives 25200,
		/// clamped to 21600. Passing 0 only restarts the countdown, as CheckDoubleTime does. Each
		/// tick takes one second off, marks the save dirty and sends OnBoostTimeRefresh; at zero it
		/// sets the rate back to 1, cancels itself and sends OnDoubleIncomeDoColor.
		/// </summary>
		public void AddDoubleTime(int time = 7200) //添加双倍收益时间 业务：初始配置2小时 加一个状态 看广告时调用一次 增加2小时 累计4小时
		{
			m_DoubleTime += time;
			if(m_DoubleTime >= 21600) //最大是6小时
			{
				m_DoubleTime = 21600;
			}
			m_DoubleRate = 2;
			// Cancelling first keeps two countdowns from subtracting at once when the boost is
			// extended.
			TMonoSingleton<Timer>.S.Cancel(DoublerTimer);
			DoublerTimer = TMonoSingleton<Timer>.S.Post2Really((x) =>
			{
				m_DoubleTime--;
				if(m_DoubleTime <= 0)
				{
					m_DoubleTime = 0;
					m_DoubleRate = 1;
					TMonoSingleton<Timer>.S.Cancel(DoublerTimer);
					TSingleton<EventSystem>.S.Send(EventID.OnDoubleIncomeDoColor);
				}
				TSingleton<EventSystem>.S.Send(EventID.OnBoostTimeRefresh);
				SetDataDirty();
			}, 1f, -1);
		}
		private void CheckDoubleTime()
		{
			// Deducts offline seconds, e.g. 3600 saved minus 1000 offline leaves 2600 and restarts
			// the countdown, while 5000 offline goes negative and ends the boost with rate 1.
			m_DoubleTime -= Qarth.DataClassHandler<GameData>.data.m_Offlinetime;
			if(m_DoubleTime > 0)
			{
				
				AddDoubleTime(0); //开启计时器
			}
			else
			{
				m_DoubleTime = 0;
				m_DoubleRate = 1;
			}
		}


		/// <summary>
		/// Counts an ad view for today. From the third view on, 30 of the coin type given by
		/// GameCtrl's StreetDaimond is paid only while m_IsEarnToday is false, so the reward comes
		/// once per day.
		/// </summary>
		public void AddWathcADTimes()
		{
			m_WatchAdTimes++;
			if(m_WatchAdTimes >= 3) //满足观看3个广告的条件
			{
				if(m_IsEarnToday == false)
				{
					DataClassHandler<GameData>.data.AddCoin(30, TMonoSingleton<GameCtrl>.S.StreetDaimond);
				}
				m_IsEarnToday = true;
			}			
			SetDataDirty();
		}

		public string GetLastOfflineTime()
		{
			return m_LastOfflineTime;
		}

		public void SetLastOfflineTime()
		{
			m_LastOfflineTime = DateTime.Now.ToString();
		}

		/// <summary>
		/// Sets m_Offlinetime to whole seconds since the saved time, unless the saved text is "0",
		/// where the old value stays. It then restarts the current street's timestamp, dropping the
		/// seconds it returns, and stamps now as the new last time so the next measurement starts
		/// from this call.
		/// </summary>
		public void CheckOfflineTime() //更新离线时间
		{
			string lastoffLinetime = GetLastOfflineTime();
			if(lastoffLinetime != "0")
			{
					
				DateTime lastOffLinetime = Convert.ToDateTime(lastoffLinetime);
				TimeSpan ts = DateTime.Now - lastOffLinetime;
				m_Offlinetime = (int)ts.TotalSeconds;
			}
			GetToNewStreetCheckTime(GetCurrentStreet()); //初始化街道时间
			SetLastOfflineTime();//重置数据主动保存时刻到即将被顶替
			SetDataDirty();
			
			
		}

		private void CheckIsNewday()
		{
			// GameExtensions.CheckIsNewDay decides the day change; on a new day the ad count,
			// reward flag, daily tasks and sign flags reset, while m_SignDays keeps its total.
			if(GameExtensions.CheckIsNewDay())
				//如果跨日了：
			{
				m_WatchAdTimes = 0; //强制清空，子机制不影响
				m_IsEarnToday = false;
				m_DailyTaskData.RefreshData();
				ResetSign();
			}
		}

		public void SetDailyTask_Day(int day)
		{
			DailyTask_Day = day;
			SetDataDirty();
		}

		public void AddSignDays()
		{
			// The m_IsSignToday guard makes repeated calls on one day count a single sign day.
			if(m_IsSignToday == false)
			{
				m_SignDays++;
				m_IsSignToday = true;
			}
			SetDataDirty();
		}

		#region 埋点记录

		public void AddLiftADCount()
		{
			m_LiftADCount++;
			SetDataDirty();
			// Reports the running total, not the increment, to analytics.
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("LifetimeAdCount", $"{m_LiftADCount}");
		}
		public void AddLiftFinishShipCount()
		{
			m_LiftFinishShipCount++;
			SetDataDirty();
		}
		public void AddLiftLionCount()
		{
			m_LiftLionCount++;
			SetDataDirty();
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("AccelerateActive", $"{m_LiftLionCount}");
		}
		public void AddLiftDoubleIncomeCount()
		{
			m_LiftDoubleIncomeCount++;
			SetDataDirty();
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("DoubleActive", $"{m_LiftDoubleIncomeCount}");
		}
		#endregion

		#region Street
		/// <summary>
		/// On first load, creates both street lists sized to TDStreetTable, unlocking only street 0
		/// and stamping each street with now. It then appends locked entries to the unlock list
		/// when the table has more rows than the save, e.g. 3 saved and 5 rows adds indices 3 and
		/// 4.
		/// </summary>
		public void CheckStreetListState()
		{
			//List
			if(m_StreetIsUnlockList == null)
			{
				m_StreetIsUnlockList = new List<bool>();
				for(int i = 0; i < TDStreetTable.count; i++)
				{
					m_StreetIsUnlockList.Add(false);
				}
				m_StreetIsUnlockList[0] = true; //第一个解锁
			}
			//离线时间
			if(m_StreetOfflineTime == null)
			{
				m_StreetOfflineTime = new List<string>();
				for(int i = 0; i < TDStreetTable.count; i++)
				{
					m_StreetOfflineTime.Add(DateTime.Now.ToString());
				}
			}
			//如果检查table里的数据比List多，那么就添加
			if(TDStreetTable.count > m_StreetIsUnlockList.Count)
			{
				for(int i = m_StreetIsUnlockList.Count; i < TDStreetTable.count; i++)
				{
					m_StreetIsUnlockList.Add(false);
				}
			}
		}

		public void UnlockStreetById(int id)
		{
			// Out-of-range ids are logged and ignored.
			if(id < 0 || id >= m_StreetIsUnlockList.Count)
			{
				Log.e("StreetOut");
				return;
			}

			m_StreetIsUnlockList[id] = true;
			SetDataDirty();
		}
		public bool GetStreetUnlockById(int id)
		{
			if(id < 0 || id >= m_StreetIsUnlockList.Count)
			{
				Log.e("StreetOut");
				return false;
			}
			return m_StreetIsUnlockList[id];
		}

		/// <summary>
		/// Returns seconds since this street's stored timestamp and restarts that stamp at now, so
		/// a second call right after returns about 0. A "0" stamp counts as no time; an
		/// out-of-range id logs and returns 0 without changing anything.
		/// </summary>
		public int GetToNewStreetCheckTime(int StreetType)
		{
			if(StreetType < 0 || StreetType >= m_StreetOfflineTime.Count)
			{
				Log.e("StreetOut");
				return 0;
			}
			int Offlinetime = 0;
			if(m_StreetOfflineTime[StreetType] != "0")
			{
				DateTime lastOffLinetime = Convert.ToDateTime(m_StreetOfflineTime[StreetType]);
				TimeSpan ts = DateTime.Now - lastOffLinetime;
				Offlinetime = (int)ts.TotalSeconds;
			}
			m_StreetOfflineTime[StreetType] = DateTime.Now.ToString();
			return Offlinetime;
		}

		public int GetCurrentStreet()
		{
			return int.Parse(m_CurentStreet);
		}
		public void SetCurrentStreet(int type)
		{
			// The rest screen is not stored, so the last real street stays current.
			if(type == StreetType.Rest) //如果是大家休息中的界面
			{
				return; //不设置也不存储
			}
			m_CurentStreet = type.ToString();
			SetDataDirty();
		}
		#endregion

		#region Mail
		private void CheckMailList()
		{

			// Built with one DontKonw per TDEmailCollectTable row, then padded the same way when
			// the table gains rows.
			if(m_MailList == null)
			{
				m_MailList = new List<MailType>();
				for(int i = 0; i < TDEmailCollectTable.count; i++)
				{
					m_MailList.Add(MailType.DontKonw);
				}
			}
			//如果检查table里的数据比List多，那么就添加
			if(TDEmailCollectTable.count > m_MailList.Count)
			{
				for(int i = m_MailList.Count; i < TDEmailCollectTable.count; i++)
				{
					m_MailList.Add(MailType.DontKonw);
				}
			}
		}

		public MailType GetMailType(int MailID)
		{
			// Out-of-range ids return DontKonw instead of throwing; SetMailType ignores them.
			if(MailID < 0 || MailID >= m_MailList.Count)
			{
				return MailType.DontKonw;
			}
			return m_MailList[MailID];
		}
		public void SetMailType(int MailID,MailType mailType)
		{
			if(MailID < 0 || MailID >= m_MailList.Count)
			{
				return;
			}
			m_MailList[MailID] = mailType;
			SetDataDirty();
		}

		#endregion

		#region 计数 今日接待游客

		private void CheckReceviedGuestList()
		{
			// Starts with three "0" entries; higher street ids are added on demand by AddGuest and
			// GetGuests.
			if(m_ReceviedGuestsList == null)
			{
				m_ReceviedGuestsList = new List<string>();
				for(int i = 0; i < 3; i++)
				{
					m_ReceviedGuestsList.Add("0"); //初始化
				}
			}
		}
		
		/// <summary>
		/// Pads with "0" up to streetid, e.g. 3 entries and streetid 4 adds indices 3 and 4, then
		/// parses the count as BigInteger, adds one and writes it back as text.
		/// </summary>
		public void AddGuest(int streetid)
		{
			if(streetid >= m_ReceviedGuestsList.Count)
			{
				for(int i = m_ReceviedGuestsList.Count; i < streetid + 1; i++)
				{
					m_ReceviedGuestsList.Add("0"); //用默认值补足空隙
				}
			}
			//添加数值 有就加没有就创建 
			BigInteger guestsNumber = new BigInteger(m_ReceviedGuestsList[streetid]);
			guestsNumber += 1;
			m_ReceviedGuestsList[streetid] = guestsNumber.ToString();
			SetDataDirty();
		}
		

		public BigInteger GetGuests(int streetid)
		{
			// Reading also pads the list, so asking about an unseen street grows it and returns 0.
			if(streetid >= m_ReceviedGuestsList.Count)
			{
				for(int i = m_ReceviedGuestsList.Count; i < streetid + 1; i++)
				{
					m_ReceviedGuestsList.Add("0"); //用默认值补足空隙
				}
			}

			return new BigInteger(m_ReceviedGuestsList[streetid]);
		}
		#endregion
		
		#region 签到系统

		/// <summary>
		/// Earn10 and Earn18 both go through AddSignDays, which adds at most one day, so reaching
		/// both targets still counts a single day.
		/// </summary>
		public void Earn10()
		{
			m_IsEarn10 = true;
			AddSignDays();
			SetDataDirty();
		}

		public void Earn18()
		{
			m_IsEarn18 = true;
			AddSignDays();
			SetDataDirty();
		}
		
		/// <summary>
		/// Called by CheckIsNewday at a day change; m_SignDays itself is not touched.
		/// </summary>
		public void ResetSign() //重置签到信息
		{
			m_IsEarn18 = false;
			m_IsEarn10 = false;
			m_IsSignToday = false;
			SetDataDirty();
		}

		#endregion
	}

	#region 重型机械数据
	[Serializable]
	public class LionData : DataDirtyHandler
	{
		/// <summary>
		/// Serialized form of the entries; the dictionary below is a runtime index over the same
		/// objects.
		/// </summary>
		public List<LionBaseData> AllTypeLionDataList;
		private Dictionary<int, LionBaseData> Dict_AllTypeLionData;

		/// <summary>
		/// Builds the id index lazily from the serialized list, reattaching each entry to this
		/// object's recorder. Dictionary.Add throws if two saved entries share an id. Callers
		/// should go through this method, since it also creates the list when it is null.
		/// </summary>
		public Dictionary<int, LionBaseData> GetAllTypeLionData()
		{
			if(Dict_AllTypeLionData == null)
			{
				Dict_AllTypeLionData = new Dictionary<int, LionBaseData>();
				if(AllTypeLionDataList == null)
				{
					AllTypeLionDataList = new List<LionBaseData>();
				}
				else
				{
					for(int i = AllTypeLionDataList.Count - 1; i >= 0; --i)
					{
						AllTypeLionDataList[i].SetDirtyRecorder(m_Recorder);
						Dict_AllTypeLionData.Add(AllTypeLionDataList[i].id, AllTypeLionDataList[i]);
					}
				}
			}
			return Dict_AllTypeLionData;
		}

		public LionData()
		{
			SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
		}

		/// <summary>
		/// Creates one entry per group of eight booth rows by integer division, e.g. 24 rows give
		/// ids 0 to 2 and 20 rows give 0 and 1; ids already present keep their saved state.
		/// </summary>
		public void InitLionData()
		{
			for(int i = 0; i < TDBoothTable.count / 8; i++)
			{
				if(!GetAllTypeLionData().ContainsKey(i))
				{
					LionBaseData lionBaseData = new LionBaseData();
					lionBaseData.id = i;
					lionBaseData.m_MakeFoodSpeedUpState = (int)MakeFoodSpeedUpState.Nomarl; //如果设为0就增益，1就正常，2就减益
					lionBaseData.m_LionTime = 0;
					lionBaseData.SetDirtyRecorder(m_Recorder);

					GetAllTypeLionData().Add(lionBaseData.id, lionBaseData);
					AllTypeLionDataList.Add(lionBaseData);
				}
			}
			SetDataDirty();
		}

		/// <summary>
		/// A missing id is created on demand with normal state, so this does not return null.
		/// </summary>
		public LionBaseData GetTypeLionBaseData(int id)
		{
			LionBaseData mdata = null;
			//保证配置的数据里面有这一路和收集项目一起加一个空数据
			GetAllTypeLionData().TryGetValue(id, out mdata);
			if(mdata == null)
			{
				mdata = AddNewTypeLion(id);
			}
			return mdata;
		}
		/// <summary>
		/// Adds to both the index and the list; Dictionary.Add throws if the id already exists, so
		/// it is meant for ids GetTypeLionBaseData found missing.
		/// </summary>
		public LionBaseData AddNewTypeLion(int id)
		{
			LionBaseData lionBaseData = new LionBaseData();
			lionBaseData.SetDirtyRecorder(m_Recorder);
			lionBaseData.id = id;
			lionBaseData.m_MakeFoodSpeedUpState = (int)MakeFoodSpeedUpState.Nomarl; //如果设为0就增益，1就正常，2就减益
			lionBaseData.m_LionTime = 0;
			GetAllTypeLionData().Add(id, lionBaseData);
			AllTypeLionDataList.Add(lionBaseData);
			SetDataDirty();
			return lionBaseData;
		}
	}

	[Serializable]
	public class LionBaseData : DataDirtyHandler
	{
		public int id;
		public int m_MakeFoodSpeedUpState;
		public int m_LionTime;

		public void SetMakeFoodSpeedUpState(int type)
		{
			m_MakeFoodSpeedUpState = type;
			SetDataDirty();
		}

		public void SetLionTime(int count)
		{
			m_LionTime = count;
			SetDataDirty();
		}
	}
	#endregion


	#region 玩家引导
	[Serializable]
	public class MyGuideData : DataDirtyHandler
	{
		public List<GuideBaseData> AllMyGuideBaseDataList;
		private Dictionary<int, GuideBaseData> Dict_AllMyGuideBaseData;

		/// <summary>
		/// Same lazy index as the other records, built once from the serialized list with recorders
		/// reattached.
		/// </summary>
		public Dictionary<int, GuideBaseData> GetAllMyGuideBaseData()
		{
			if(Dict_AllMyGuideBaseData == null)
			{
				Dict_AllMyGuideBaseData = new Dictionary<int, GuideBaseData>();
				if(AllMyGuideBaseDataList == null)
				{
					AllMyGuideBaseDataList = new List<GuideBaseData>();
				}
				else
				{
					for(int i = AllMyGuideBaseDataList.Count - 1; i >= 0; --i)
					{
						AllMyGuideBaseDataList[i].SetDirtyRecorder(m_Recorder);
						Dict_AllMyGuideBaseData.Add(AllMyGuideBaseDataList[i].id, AllMyGuideBaseDataList[i]);
					}
				}
			}
			return Dict_AllMyGuideBaseData;
		}

		public MyGuideData()
		{
			SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
		}

		/// <summary>
		/// One unfinished entry per TDMyGuide row, keyed by the row's iD; existing entries keep
		/// their finished flag.
		/// </summary>
		public void InitMyGuideData()
		{
			for(int i = 0; i < TDMyGuideTable.count; i++)
			{
				TDMyGuide td = TDMyGuideTable.dataList[i];

				if(!GetAllMyGuideBaseData().ContainsKey(td.iD))
				{
					GuideBaseData guideBase = new GuideBaseData();
					guideBase.id = td.iD;
					guideBase.isFinish = false;
					guideBase.SetDirtyRecorder(m_Recorder);

					GetAllMyGuideBaseData().Add(guideBase.id, guideBase);
					AllMyGuideBaseDataList.Add(guideBase);
				}
			}
			SetDataDirty();
		}

		public GuideBaseData GetMyGuideBaseData(int id)
		{
			GuideBaseData mdata = null;
			//保证配置的数据里面有这一路和收集项目一起加一个空数据
			GetAllMyGuideBaseData().TryGetValue(id, out mdata);
			if(mdata == null)
			{
				mdata = AddNewGuideBase(id);
			}
			return mdata;
		}

		public GuideBaseData AddNewGuideBase(int id)
		{
			GuideBaseData guideBaseData = new GuideBaseData();
			guideBaseData.SetDirtyRecorder(m_Recorder);
			guideBaseData.id = id;
			guideBaseData.isFinish = false;

			GetAllMyGuideBaseData().Add(id, guideBaseData);
			AllMyGuideBaseDataList.Add(guideBaseData);

			// Guide 10 takes its finished flag from booth 2's unlock state at the moment the entry
			// is created.
			if(id == 10)
			{
				guideBaseData.isFinish = DataClassHandler<GameData>.data.m_Seven_BoothData.GetSeven_Cell_Data(2).unlock;
			}

			SetDataDirty();
			return guideBaseData;
		}

		/// <summary>
		/// Unknown ids are ignored instead of being created.
		/// </summary>
		public void SetMyGuideBaseFinish(int id)
		{
			if(GetAllMyGuideBaseData().ContainsKey(id))
			{
				Dict_AllMyGuideBaseData[id].SetFinish();
				SetDataDirty();
			}
		}
		
	}

	[Serializable]
	public class GuideBaseData : DataDirtyHandler
	{
		public int id;
		public bool isFinish; //是否完成
		public void SetFinish()
		{
			isFinish = true;
			SetDataDirty();
		}
	}
	#endregion

	#region 摊位信息数据
	[Serializable]
	public class Seven_BoothData : DataDirtyHandler
	{
		public List<Seven_Cell_Data> Seven_DataList;
		private Dictionary<int, Seven_Cell_Data> Dict_Seven_Data;

		/// <summary>
		/// Lazily indexes the saved booth cells by id and reattaches each to this object's
		/// recorder.
		/// </summary>
		public Dictionary<int, Seven_Cell_Data> GetDict_Seven_Data()
		{
			if(Dict_Seven_Data == null)
			{
				Dict_Seven_Data = new Dictionary<int, Seven_Cell_Data>();
				if(Seven_DataList == null)
				{
					Seven_DataList = new List<Seven_Cell_Data>();
				}
				else
				{
					for(int i = Seven_DataList.Count - 1; i >= 0; --i)
					{
						Seven_DataList[i].SetDirtyRecorder(m_Recorder);
						Dict_Seven_Data.Add(Seven_DataList[i].id, Seven_DataList[i]);
					}
				}
			}
			return Dict_Seven_Data;
		}

		public Seven_BoothData()
		{
			SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
		}


		/// <summary>
		/// Adds a default cell (level 1, locked, no customers, multiplier "1") for each TDBooth row
		/// not yet present.
		/// </summary>
		public void InitSeven_BoothData()
		{
			for(int i = 0; i < TDBoothTable.count; i++)
			{
				TDBooth td = TDBoothTable.dataList[i];

				if(!GetDict_Seven_Data().ContainsKey(td.iD))
				{
					Seven_Cell_Data sevenBd = new Seven_Cell_Data();
					sevenBd.id = td.iD;
					sevenBd.lv = 1;
					sevenBd.unlock = false;
					sevenBd.customerCount = 0;
					sevenBd.BigLv = 1;
					sevenBd.SellerLv = 1;
					sevenBd.CookBookAdd = "1";
					sevenBd.SetDirtyRecorder(m_Recorder);

					GetDict_Seven_Data().Add(sevenBd.id, sevenBd);
					Seven_DataList.Add(sevenBd);
				}
			}
			SetDataDirty();
		}

		/// <summary>
		/// Runs only when the list is shorter than TDBoothTable. It scans table rows from the
		/// list's length onward, e.g. 40 saved cells and 48 rows check rows 40 to 47, adding cells
		/// for ids not yet present.
		/// </summary>
		public void BoothDataRefresh()
		{
			if(Seven_DataList.Count < TDBoothTable.count)
			{
				for(int i = Seven_DataList.Count; i < TDBoothTable.count; i++)
				{
					TDBooth td = TDBoothTable.dataList[i];

					if(!GetDict_Seven_Data().ContainsKey(td.iD))
					{
						Seven_Cell_Data sevenBd = new Seven_Cell_Data();
						sevenBd.id = td.iD;
						sevenBd.lv = 1;
						sevenBd.unlock = false;
						sevenBd.customerCount = 0;
						sevenBd.BigLv = 1;
						sevenBd.SellerLv = 1;
						sevenBd.CookBookAdd = "1";
						sevenBd.SetDirtyRecorder(m_Recorder);

						GetDict_Seven_Data().Add(sevenBd.id, sevenBd);
						Seven_DataList.Add(sevenBd);
					}
				}
				SetDataDirty();
			}
		}

		/// <summary>
		/// Returns every cell to its starting values while keeping its id and its place in the
		/// list.
		/// </summary>
		public void ResetSeven_BoothData()
		{
			for(int i = 0; i < Seven_DataList.Count; i++)
			{
				Seven_DataList[i].unlock = false;
				Seven_DataList[i].lv = 1;
				Seven_DataList[i].customerCount = 0;
				Seven_DataList[i].BigLv = 1;
				Seven_DataList[i].SellerLv = 1;
				Seven_DataList[i].CookBookAdd = "1";
				SetDataDirty();
			}
		}
		

		/// <summary>
		/// Missing ids are created if TDBoothTable has them; otherwise the result is null.
		/// </summary>
		public Seven_Cell_Data GetSeven_Cell_Data(int id)
		{
			Seven_Cell_Data mdata = null;
			//保证配置的数据里面有这一路和收集项目一起加一个空数据
			GetDict_Seven_Data().TryGetValue(id, out mdata);
			if(mdata == null)
			{
				mdata = AddNewBoothBase(id);
			}
			return mdata;
		}

		//newCustomer创建时添加一次后面每次解锁时更新对应的表
		public Seven_Cell_Data AddNewBoothBase(int id)
		{
			// Only ids known to TDBoothTable are added; any other id is logged and null is
			// returned.
			if(TDBoothTable.GetData(id) != null)
			{
				Seven_Cell_Data boothBase = new Seven_Cell_Data();
				boothBase.id = id;
				boothBase.lv = 1;
				boothBase.unlock = false;
				boothBase.customerCount = 0;
				boothBase.BigLv = 1;
				boothBase.SellerLv = 1;
				boothBase.CookBookAdd = "1";
				boothBase.SetDirtyRecorder(m_Recorder);
				
				GetDict_Seven_Data().Add(boothBase.id, boothBase);
				Seven_DataList.Add(boothBase);

				SetDataDirty();
				return boothBase;
			}
			else
			{
				Qarth.Log.e(string.Format("Can't find key {0} in TDBooth && Seven_BoothData", id));
				return null;
			}
			
		}

		/// <summary>
		/// Returns the new level, or 1 when the id is unknown.
		/// </summary>
		public int AddBoothLv(int id)
		{
			int l = 1;
			if(GetDict_Seven_Data().ContainsKey(id))
			{
				l = Dict_Seven_Data[id].AddLv();
				TSingleton<EventSystem>.S.Send(EventID.BoothLvFresh);
				SetDataDirty();
			}
			return l;
		}

		public void UnlockBooth(int id)
		{
			if(GetDict_Seven_Data().ContainsKey(id))
			{
				Dict_Seven_Data[id].UnlockBooth();
			}
			// Marks the save dirty even when the id is unknown.
			SetDataDirty();
		}

		public void AddBoothCustomerCount(int id)
		{
			if(GetDict_Seven_Data().ContainsKey(id))
			{
				Dict_Seven_Data[id].AddCustomerCount();
			}
			SetDataDirty();
		}

		public void LessBoothCustomerCount(int id)
		{
			if(GetDict_Seven_Data().ContainsKey(id))
			{
				Dict_Seven_Data[id].LessCustomerCount();
			}
			SetDataDirty();
		}

		public void AddBoothBigLv(int id)
		{
			if(GetDict_Seven_Data().ContainsKey(id))
			{
				Dict_Seven_Data[id].AddBigLv();
				TSingleton<EventSystem>.S.Send(EventID.BoothBigLvFresh);
				SetDataDirty();
			}
		}
		public void AddBoothSellerLv(int id)
		{
			if(GetDict_Seven_Data().ContainsKey(id))
			{
				Dict_Seven_Data[id].AddSellerLv();
				// This event carries the booth id, unlike the level and big-level refresh events.
				TSingleton<EventSystem>.S.Send(EventID.BoothSellerLvFresh, id);
				SetDataDirty();
			}
		}
		public void SetCookBookAdd(int id, BigInteger addCount)
		{
			if(GetDict_Seven_Data().ContainsKey(id))
			{
				Dict_Seven_Data[id].SetCookBookAdd(addCount);
				SetDataDirty();
			}
		}
	}
	#endregion

	#region 摊位信息数据组件
	[Serializable]
	public class Seven_Cell_Data : DataDirtyHandler
	{
		public int id;

		public bool unlock;

		public int lv;

		public int BigLv;

		public int customerCount;

		public int SellerLv;

		/// <summary>
		/// Decimal text of the cell's multiplier, starting at "1" and changed only by multiplying.
		/// </summary>
		public string CookBookAdd;

		/// <summary>
		/// Levels cap at 500, where the level is returned unchanged. Each step that lands on a
		/// multiple of 10, e.g. 19 to 20, reports the booth id and level to analytics.
		/// </summary>
		public int AddLv()
		{
			if(lv >= 500)
			{
				return lv;
			}
			lv++;
			SetDataDirty();
			if(lv % 10 == 0)
			{
				TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("BoothLevel", $"{id};{lv}");
				TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_StageUpdate($"{id};{lv}", SatoriEvtDefine.StageUnlockType.Coins);
			}
			return lv;
		}
		
		public int AddBigLv()
		{
			BigLv++;
			return BigLv;
		}

		/// <summary>
		/// Clamped at 10, so a cell at 10 stays at 10.
		/// </summary>
		public int AddSellerLv()
		{
			SellerLv++;
			if(SellerLv >= 10)
			{
				SellerLv = 10;
			}
			SetDataDirty();
			return SellerLv;
		}

		public void UnlockBooth()
		{
			unlock = true;
			SetDataDirty();
		}

		public void AddCustomerCount()
		{
			// Keeps customerCount at most 5; LessCustomerCount keeps it at least 0.
			if(customerCount >= 5)
			{
				return;
			}
			customerCount++;
			SetDataDirty();
		}
		
		public void LessCustomerCount()
		{
			if(customerCount <= 0)
			{
				return;
			}
			customerCount--;
			SetDataDirty();
		}

		
		/// <summary>
		/// Multiplies rather than replaces, e.g. "1" times 3 gives "3", then times 2 gives "6".
		/// </summary>
		public void SetCookBookAdd(BigInteger addcount)
		{
			CookBookAdd = ((new BigInteger(CookBookAdd)) * addcount).ToString();
			
			SetDataDirty();
		}

		public void SetLv(int m_lv)
		{
			lv = m_lv;
			SetDataDirty();
		}

		public int SetBigLv(int m_lv)
		{
			BigLv = m_lv;
			SetDataDirty();
			return BigLv;
		}
	}
	#endregion
}
