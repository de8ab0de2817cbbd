/*
 * Offers a booth's next big-level upgrade in exchange for a rewarded ad. OnUIInit allocates a
 * ResLoader and wires both buttons once. OnPanelOpen takes the Booth from args[0], fills stars,
 * icons and texts from the language and booth-increase tables, and opens the mask panel. The ad
 * callback records achievement and daily-task progress, raises the booth's big level and hides the
 * panel. OnPanelHideComplete then closes the panel, releases loaded sprites and closes the mask.
 */
using DG.Tweening;
using Qarth;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    using static Qarth.DataClassHandler<GameData>;

    public class BoothBigLevelUpPanel : AbstractAnimPanel
    {
        [SerializeField] private Image m_IconImg;
        [SerializeField] private Text m_NameText;
        [SerializeField] private List<GameObject> m_StarList;
        [SerializeField] private Image m_AddIcon;
        [SerializeField] private Image m_IncreaseDscImg;
        [SerializeField] private Text m_IncreaseDscText;
        [SerializeField] private Button m_CloseBtn;
        [SerializeField] private Button m_AdBtn;
        [SerializeField] private Text m_TitleText;
        [SerializeField] private Text m_StarText;
        [SerializeField] private Text m_GetText;
        [SerializeField] private Text m_AddText;
        [SerializeField] private Text m_KaiGao;

        private Booth m_Booth;

        private ResLoader m_ResLoader;

        private int starLevel = 0;
        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_ResLoader = ResLoader.Allocate("BoothBigLevelUpPanel");

            // Closing without watching ends the BoothBigLevelUpReward ad tweener; the ad callback
            // reports it through OnClickBtn instead.
            m_CloseBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AdRewardMgr>.S.EndADTweemer(AdTweener.BoothBigLevelUpReward);
                HideSelfWithAnim();
            });

            m_AdBtn.onClick.AddListener(OnADClick);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The mask opens before the argument check, so it is shown even when no booth is
            // passed; OnPanelHideComplete closes it either way.
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            if (args.Length == 0)
                return;

            m_Booth = args[0] as Booth;

            // Stars show the current big level minus one: with booth_BigLv 3, stars 0 and 1 are
            // active and the rest are hidden.
            starLevel = m_Booth.booth_BigLv - 1;

            for (int i = 0; i < m_StarList.Count; i++)
            {
                m_StarList[i].SetActive(i < starLevel);
            }

            m_IconImg.sprite = GameExtensions.FindSprite(m_ResLoader, "Atlas_BoothCellIocnSpritesData", $"boothcellicon_{m_Booth.booth_id}");
            m_IconImg.SetNativeSize();

            m_NameText.text = TDLanguageTable.Get($"BoothName_{m_Booth.booth_id}");

            // The sprite name combines booth id and current big level; for example, booth 4 at big
            // level 2 loads BigLevelUpIcon4-2.
            m_AddIcon.sprite = GameExtensions.FindSprite(m_ResLoader, "Atlas_BigLevelUpIconSpritesData", $"BigLevelUpIcon{m_Booth.booth_id}-{m_Booth.booth_BigLv}");
            m_AddIcon.SetNativeSize();

            // The description and its icon come from the row for booth_BigLv + 1, the level this
            // upgrade would reach.
            m_IncreaseDscImg.sprite = GameExtensions.FindSprite(m_ResLoader, "BoothUpPanelSpritesData", TDBoothIncreaseTable.GetData(m_Booth.booth_BigLv + 1).bigLevelUpIcon);
            m_IncreaseDscImg.SetNativeSize();
            m_IncreaseDscText.text = TDLanguageTable.Get($"IncreaseDsc_{m_Booth.booth_BigLv + 1}");

            TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_AdSceneOpen("BoothBigLevelUpReward");

            m_TitleText.text = TDLanguageTable.Get("UI_BoothBigLevelUp_Title");
            m_StarText.text = TDLanguageTable.Get("UI_StarLevel");
            m_GetText.text = TDLanguageTable.Get("UI_BoothBIgLevelUp_Get");
            m_AddText.text = TDLanguageTable.Get("UI_BoothBIgLevelUp_Add");
            m_KaiGao.text = TDLanguageTable.Get("UI_Btn_KaiGao");
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
            // Releasing here pairs with the loader allocated once in OnUIInit, so sprites loaded
            // for an opening are freed after each hide.
            m_ResLoader.ReleaseAllRes();

            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        private void OnADClick()
        {
            if (TSingleton<ADShowControl>.S.IsADRewardReady())
                TSingleton<ADShowControl>.S.ShowIncentiveAD(OnADCallBack, "BoothBigLevelUpReward", null, "Reward0");
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("UI_FloatMassage_AD"));
            }
        }

        private void OnADCallBack()
        {
            TMonoSingleton<AdRewardMgr>.S.OnClickBtn(AdTweener.BoothBigLevelUpReward);

            data.m_AchievementData.AddAchievement(AchievementType.Decorate);
            data.m_DailyTaskData.AddDailyTask(DailyTaskType.BoothBigLevelUp);
            m_Booth.AddBoothBigLv();
            // The analytics event sends booth_Lv, the regular level, not the big level that was
            // just raised.
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("BoothRedecorate", m_Booth.booth_Lv.ToString());

            HideSelfWithAnim();
        }
    }
}
