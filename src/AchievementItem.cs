/*
 * Draws one achievement row and lets the player claim its reward. The owning panel calls
 * OnCellRenderRefresh with a table index, which loads that table row and splits its '|'-separated
 * requirement and reward lists. UpdateMyUI then reads the saved level and progress from GameData.
 * Through CheckIsAchievementFinish it sets IsMax, CanGetEarn and NeedCountNow, and draws the row
 * in one of three states: claimable, in progress or maxed. The same redraw runs on every
 * OnAchievementRefresh event while the object is enabled, and again after a claim.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using System.Collections.Generic;

namespace SydaTia.Game
{
    public class AchievementItem : MonoBehaviour
    {
        [SerializeField]  public Image m_ItemBg;
        [SerializeField]  private Image m_IconImg;
        [SerializeField]  private Image m_FillImg;
        [SerializeField]  private Text m_NameText;
        [SerializeField]  private Text m_FillPercentText;
        [SerializeField]  private Text m_Earn;
        [SerializeField]  private Button m_ClickBtn;
        [SerializeField]  private Image m_Bg;
        [SerializeField]  private List<GameObject> m_GetObjList;
        [SerializeField]  private Text m_UnEarn;

        TDMyAchievement m_TDAchievement;

        AchievementType m_Achievementtype;

        /// <summary>
        /// IsMax and CanGetEarn are public so the panel can sort the rows after binding them.
        /// </summary>
        public bool IsMax;
        public bool CanGetEarn;
        private int NeedCountNow;

        string[] m_Requirmentarray;
        string[] m_Earnarray;

        /// <summary>
        /// -1 marks a row that has no table data yet; UpdateMyUI returns early until
        /// OnCellRenderRefresh sets a real index.
        /// </summary>
        int m_Id = -1;
        int m_StreetId = 1;
        private void OnEnable() {
            m_ClickBtn.onClick.AddListener(OnClickBtnClick);
            // The refresh event can arrive before the row is bound, which is why UpdateMyUI checks
            // m_Id.
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnAchievementRefresh,UpdateMyUI);
        }
        private void OnDisable()
        {
            m_ClickBtn.onClick.RemoveAllListeners();
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnAchievementRefresh,UpdateMyUI);
        }
        public void OnCellRenderRefresh(int Id,int Street) 
        {
            m_Achievementtype = (AchievementType)Id;
            m_Id = Id;
            // Table ids are one above the list index, so index 0 reads table row 1.
            m_TDAchievement = TDMyAchievementTable.GetData(Id+1);
            m_Requirmentarray = m_TDAchievement.requirement.Split('|');
            m_Earnarray = m_TDAchievement.reward.Split('|');
            UpdateMyUI(0, null);
        }
        /// <summary>
        /// The parameters only match the event handler signature and are not used; direct calls
        /// pass 0 and null.
        /// </summary>
        void UpdateMyUI(int key,params object[] param)
        {
            if (m_Id == -1)
            {
                return;
            }
            CheckIsAchievementFinish();
            m_IconImg.sprite=GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_AchievementPanelSpritesData", m_TDAchievement.iconSprite);
            m_IconImg.SetNativeSize();
            // NeedCountNow fills the {0} slot of the description, so the text shows the current
            // level's target, or the last target once maxed.
            m_NameText.text=string.Format(TDLanguageTable.Get(string.Format("MyAchievementDes_{0}",m_Id+1)), NeedCountNow);

            if (IsMax)
            {
                // Maxed rows move to the bottom of their parent; claimable rows move to the top.
                transform.SetAsLastSibling();
                m_Bg.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_AchievementPanelSpritesData", "chengjiu_bg_1");
                ShowGetImg(2);
                m_ClickBtn.enabled = false;
                m_FillPercentText.text = string.Format("{0}/{1}", NeedCountNow, NeedCountNow);
                m_FillImg.fillAmount = 1;
            }
            else
            {

                // The saved level is 1-based. With rewards "100|500|2000" and level 2, the index
                // is 1 and the shown reward is 500.
                m_Earn.text =m_UnEarn.text=StringHelper.FormatBigMoney(new BigInteger(m_Earnarray[DataClassHandler<GameData>.data.m_AchievementData.GetAchievementlevel(m_Achievementtype) - 1]));
                m_FillPercentText.text = string.Format("{0}/{1}", DataClassHandler<GameData>.data.m_AchievementData.GetAchievementTimes(m_Achievementtype), NeedCountNow);
                // Both values are cast to float so the division is not integer division. For
                // example, 30 done against a target of 50 gives a fill of 0.6.
                m_FillImg.fillAmount = (float)DataClassHandler<GameData>.data.m_AchievementData.GetAchievementTimes(m_Achievementtype) / (float)NeedCountNow;

                if (CanGetEarn)
                {
                    transform.SetAsFirstSibling();
                    m_ClickBtn.enabled = true;
                    m_Bg.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_AchievementPanelSpritesData", "chengjiu_bg_3");
                    ShowGetImg(0);
                }
                else 
                {

                    m_ClickBtn.enabled = false;
                    m_Bg.sprite = GameExtensions.FindSprite(TMonoSingleton<GameplayMgr>.S.m_SpriteRes, "Atlas_AchievementPanelSpritesData", "chengjiu_bg_2");
                    ShowGetImg(1);
                }
            }

        }

        void OnClickBtnClick()
        {
            // Before paying out, progress is checked again against the current level's
            // requirement, not just the cached CanGetEarn flag.
            if (CanGetEarn && DataClassHandler<GameData>.data.m_AchievementData.GetAchievementTimes(m_Achievementtype) >= int.Parse(m_Requirmentarray[DataClassHandler<GameData>.data.m_AchievementData.GetAchievementlevel(m_Achievementtype) - 1]))
            {
                BigInteger NewCoin = new BigInteger(m_Earnarray[DataClassHandler<GameData>.data.m_AchievementData.GetAchievementlevel(m_Achievementtype) - 1]);

                DataClassHandler<GameData>.data.AddCoin(NewCoin, TMonoSingleton<GameCtrl>.S.StreetDaimond);

                // The achievement is completed before the redraw, so UpdateMyUI reads the saved
                // state as it is after the claim.
                DataClassHandler<GameData>.data.m_AchievementData.CompleteAchievement(m_Achievementtype);

                //功能特效
                TMonoSingleton<EffectControl>.S.PlayMoneyCollectEffect(m_ClickBtn.transform, TMonoSingleton<GameCtrl>.S.StreetDaimond, 1f);

                UpdateMyUI(0, null);

                TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_AcquireToken("Gem", NewCoin.ToString(), "Achievement");
            }

        }

        /// <summary>
        /// Sets the row state from the saved level. With requirements "10|50|100" there are three
        /// levels. Level 4 is above 3, so the row is maxed with NeedCountNow 100. Level 2 gives
        /// NeedCountNow 50, and CanGetEarn becomes true once progress reaches 50.
        /// </summary>
        void CheckIsAchievementFinish()
        {
            if (m_TDAchievement.requirement.Split('|').Length < DataClassHandler<GameData>.data.m_AchievementData.GetAchievementlevel(m_Achievementtype))
            {
                IsMax = true;
                CanGetEarn = false;
                NeedCountNow = int.Parse(m_Requirmentarray[m_Requirmentarray.Length - 1]);
                return;
            }
            IsMax = false;
            NeedCountNow= int.Parse(m_Requirmentarray[DataClassHandler<GameData>.data.m_AchievementData.GetAchievementlevel(m_Achievementtype) - 1]);

            if (DataClassHandler<GameData>.data.m_AchievementData.GetAchievementTimes(m_Achievementtype) >= NeedCountNow)
            {
                CanGetEarn = true;
            }
            else 
            {
                CanGetEarn = false;
            }
        }

        /// <summary>
        /// Activates only the child at position id, matching UpdateMyUI: 0 means claimable, 1 in
        /// progress, 2 maxed. An id outside the list hides every child.
        /// </summary>
        public void ShowGetImg(int id)
        {
            for (int i = 0; i < m_GetObjList.Count; i++)
            {
                m_GetObjList[i].SetActive(id==i);
            }


        }
        
    }
}
