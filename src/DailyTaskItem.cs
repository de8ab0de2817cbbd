/*
 * Shows one daily task row: its icon, description, progress toward the current target, reward and
 * claim button. OnCellRenderRefresh binds the row to a task-table entry and splits that entry's
 * '|' lists of targets and rewards. The player's current level for the task picks one entry from
 * each list. CheckIsDailyTaskFinish sets IsMax, CanGetEarn and NeedCountNow, and UpdateMyUI paints
 * the row from them. UpdateMyUI runs on binding, after each claim and on every OnDailyTaskRefresh
 * event received while the row is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Qarth;
using UnityEngine.UI;


namespace SydaTia.Game
{
    public class DailyTaskItem : MonoBehaviour
    {
        [SerializeField]
        public Image m_ItemBg;

        [SerializeField]
        private Image m_IconImg;
        [SerializeField]
        private Image m_FillImg;
        [SerializeField]
        private Text m_NameText;
        [SerializeField]
        private Text m_FillPercentText;
        [SerializeField]
        private Text m_Earn;
        [SerializeField]
        private Button m_ClickBtn;
        [SerializeField]
        private Image m_Bg;

        [SerializeField]
        private List<GameObject> m_GetObjList;

        //待获得的奖励值
        [SerializeField]
        private Text m_UnEarn;
        [SerializeField]
        private Text m_CangetLan;


        /// <summary>
        /// Stays -1 until OnCellRenderRefresh binds the row, so a refresh event that arrives before
        /// binding is ignored by UpdateMyUI.
        /// </summary>
        private int m_Id = -1;
        private int m_StreetId = 1;

        private TDDailyTask m_TDDailyTask;
        private DailyTaskType m_DailyTasktype;

        /// <summary>
        /// IsMax and CanGetEarn are public so DailyTaskPanel can read them to order the rows;
        /// CheckIsDailyTaskFinish rewrites both on every UI update.
        /// </summary>
        public bool IsMax;
        public bool CanGetEarn;
        /// <summary>
        /// Target count for the current level; past the last level it holds the last target.
        /// </summary>
        private int NeedCountNow;

        private string[] m_Requirmentarray;
        private string[] m_Earnarray;

        /// <summary>
        /// The listener and the event registration are added on enable and removed on disable, so a
        /// row only reacts while it is active.
        /// </summary>
        private void OnEnable()
        {
            m_ClickBtn.onClick.AddListener(OnClickBtnClick);
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnDailyTaskRefresh, UpdateMyUI);
        }
        private void OnDisable()
        {
            m_ClickBtn.onClick.RemoveAllListeners();
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnDailyTaskRefresh, UpdateMyUI);
        }
        //初始化渲染
        public void OnCellRenderRefresh(int Id, int Street)
        {
            // The zero-based row index is used as the task type, while the table entry and the
            // description key use Id + 1.
            m_DailyTasktype = (DailyTaskType)Id;
            m_Id = Id;
            m_TDDailyTask = TDDailyTaskTable.GetData(Id+1);

            // Entries are matched by position: level n uses requirement n-1 and reward n-1.
            m_Requirmentarray = m_TDDailyTask.requirement.Split('|');
            m_Earnarray = m_TDDailyTask.reward.Split('|');

            UpdateMyUI(0);
            m_CangetLan.text = TDLanguageTable.Get("UI_Btn_CanGet");
        }
        //更新界面
        private void UpdateMyUI(int key, params object[] param)
        {
            if (m_Id == -1)
            {
                return;
            }
            // Must run before the rest, because the branches below read the flags and NeedCountNow
            // that it sets.
            CheckIsDailyTaskFinish();
            m_IconImg.sprite   = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_AchievementPanelSpritesData", m_TDDailyTask.iconSprite);
            m_IconImg.SetNativeSize();

            m_NameText.text = string.Format(TDLanguageTable.Get(string.Format("DailyTaskDes_{0}", m_Id + 1)), NeedCountNow);
            if (IsMax)
            {
                //已经全部领取完成
                transform.SetAsLastSibling();
                m_Bg.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_AchievementPanelSpritesData", "chengjiu_bg_1");
                ShowGetImg(2);
                m_ClickBtn.enabled = false;
                // Past the last level no live count is shown; the final target is shown as both
                // numbers and the bar is filled.
                m_FillPercentText.text = string.Format("{0}/{1}", NeedCountNow, NeedCountNow);
                m_FillImg.fillAmount = 1.0f;
                return;
            }
            // The IsMax branch returns before this line, since past the last level, level - 1
            // would lie outside m_Earnarray. With rewards "100|500" and level 2, both texts show
            // 500.
            m_Earn.text = m_UnEarn.text = StringHelper.FormatBigMoney(new BigInteger(m_Earnarray[DataClassHandler<GameData>.data.m_DailyTaskData.GetDailyTasklevel(m_DailyTasktype) - 1]));

            m_FillPercentText.text = string.Format("{0}/{1}", DataClassHandler<GameData>.data.m_DailyTaskData.GetDailyTaskTimes(m_DailyTasktype), NeedCountNow);
            // The float cast avoids integer division: 3 of a target of 10 gives a fill of 0.3
            // rather than 0.
            m_FillImg.fillAmount = DataClassHandler<GameData>.data.m_DailyTaskData.GetDailyTaskTimes(m_DailyTasktype) / (float)NeedCountNow;

            if (CanGetEarn)
            {
                // Claimable rows move to the top of the list and finished rows to the bottom.
                transform.SetAsFirstSibling();
                m_ClickBtn.enabled = true;
                m_Bg.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_AchievementPanelSpritesData", "chengjiu_bg_3");
                ShowGetImg(0);
            }
            else
            {
                //还未达到领取条件                
                m_ClickBtn.enabled = false;
                m_Bg.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_AchievementPanelSpritesData", "chengjiu_bg_2");
                ShowGetImg(1);
                return;
            }
        }

        private void OnClickBtnClick()
        {
            // Checks the saved progress again against the current target instead of relying only
            // on the flag from the last refresh.
            if (CanGetEarn && DataClassHandler<GameData>.data.m_DailyTaskData.GetDailyTaskTimes(m_DailyTasktype) >= int.Parse(m_Requirmentarray[DataClassHandler<GameData>.data.m_DailyTaskData.GetDailyTasklevel(m_DailyTasktype)-1]))
            {
                // The reward is read before CompleteDailyTask is called, so it comes from the
                // level at the moment of the click.
                var EarnValue = new BigInteger(m_Earnarray[DataClassHandler<GameData>.data.m_DailyTaskData.GetDailyTasklevel(m_DailyTasktype) - 1]);
                DataClassHandler<GameData>.data.AddCoin(EarnValue, TMonoSingleton<GameCtrl>.S.StreetDaimond);
                DataClassHandler<GameData>.data.m_DailyTaskData.CompleteDailyTask(m_DailyTasktype);
                TMonoSingleton<EffectControl>.S.PlayMoneyCollectEffect(m_ClickBtn.transform, TMonoSingleton<GameCtrl>.S.StreetDaimond, 1);
                UpdateMyUI(0);
                TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_AcquireToken("Gem", EarnValue.ToString(), "DailyTask");
            }
        }
        /// <summary>
        /// Level n (1-based) is compared with the number of targets. With targets "5|10|20" and
        /// level 2, the target is 10 and the task can be claimed once 10 is reached. With level 4,
        /// 3 &lt; 4, so IsMax is set and the target shown is 20.
        /// </summary>
        private void CheckIsDailyTaskFinish()
        {
            //检查能否领取
            //判断该成就是否已经全部完成
            if (m_TDDailyTask.requirement.Split('|').Length < DataClassHandler<GameData>.data.m_DailyTaskData.GetDailyTasklevel(m_DailyTasktype))
            {
                IsMax = true;
                CanGetEarn = false;
                NeedCountNow = int.Parse(m_Requirmentarray[m_Requirmentarray.Length - 1]);
            }
            else
            {
                IsMax = false;
                string[] Requirementarray = m_TDDailyTask.requirement.Split('|');
                NeedCountNow = int.Parse(Requirementarray[DataClassHandler<GameData>.data.m_DailyTaskData.GetDailyTasklevel(m_DailyTasktype) - 1]);
                if (DataClassHandler<GameData>.data.m_DailyTaskData.GetDailyTaskTimes(m_DailyTasktype) >= NeedCountNow)
                {
                    CanGetEarn = true;
                }
                else
                {
                    CanGetEarn = false;
                }
            }

        }
        /// <summary>
        /// Turns on only the status object at index id and turns off the others. UpdateMyUI uses 0
        /// for claimable, 1 for not yet reached and 2 for all levels done.
        /// </summary>
        public void ShowGetImg(int id)
        {
            for (int i = 0; i < m_GetObjList.Count; i++)
            {
                m_GetObjList[i].SetActive(id == i);
            }
        }
    }
}
