/*
 * Announces a newly unlocked booth, or a thank-you gift when args[1] is "Thanks", with a spinning
 * light behind the icon. OnPanelOpen fills icon, name and title from args and starts the rotation,
 * and the close button hides the panel. OnPanelHideComplete closes the panel, kills the rotation
 * and releases sprites, and only then performs the unlock. The thank-you case opens
 * EmailCollectPanel afterwards, and a booth passed in args[0] is unlocked, counted for
 * achievements and may start a guide.
 */
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    using static Qarth.DataClassHandler<GameData>;

    public class BoothLockedPanel : AbstractAnimPanel
    {
        [SerializeField] private Image m_IconImg;
        [SerializeField] private Text m_NameImg;
        [SerializeField] private Button m_CloseBtn;
        [SerializeField] private Image m_LightImg;
        [SerializeField] private Text m_Title;
        [SerializeField] private Text m_ClickContinue;

        private Booth m_Booth;

        private ResLoader m_ResLoader;
        private bool m_IsMail = false;
        protected override void OnOpen()
        {
            base.OnOpen();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            if (args.Length == 0)
                return;

            // If args[0] is not a Booth, m_Booth is null; icon and name are then not set, and
            // OnPanelHideComplete unlocks nothing.
            m_Booth = args[0] as Booth;

            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            if (m_Booth != null)
            {
                m_IconImg.sprite = GameExtensions.FindSprite(m_ResLoader, "Atlas_BoothCellIocnSpritesData", $"boothcellicon_{m_Booth.booth_id}");
                m_IconImg.SetNativeSize();

                m_NameImg.text = TDLanguageTable.Get($"BoothName_{m_Booth.booth_id}");
            }

            // This spins the light until the panel hides; incremental loops keep adding 150 degrees
            // every 2 seconds.
            m_LightImg.transform.DORotate(new Vector3(0, 0, 150), 2, RotateMode.Fast).SetLoops(-1, LoopType.Incremental);

            m_Title.text = TDLanguageTable.Get("UI_BoothLocked_Title");
            m_ClickContinue.text = TDLanguageTable.Get("UI_Btn_ClickContinue");

            // The thank-you case runs after the booth defaults, so its name, icon and title
            // override them.
            if (args.Length > 1 && args[1].ToString() == "Thanks")
            {
                m_IsMail = true;
                m_NameImg.text = TDLanguageTable.Get("Thanks");
                m_IconImg.sprite = GameExtensions.FindSprite(m_ResLoader, "Atlas_EmailCollectPanelSpritesData", $"gxx-1");
                m_Title.text = TDLanguageTable.Get("UI_Get_Title");
                m_IconImg.SetNativeSize();
            }
        }

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_CloseBtn.onClick.AddListener(HideSelfWithAnim);
            m_ResLoader = ResLoader.Allocate("BoothLockedPanel");
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
            // Kills the endless rotation started in OnPanelOpen, which would otherwise keep
            // running.
            m_LightImg.transform.DOKill();
            m_ResLoader.ReleaseAllRes();

            if (m_IsMail)
                TMonoSingleton<UIMgr>.S.OpenTopPanel<UIID>(UIID.EmailCollectPanel, null);

            if (m_Booth == null)
                return;

            // The unlock is applied when the panel finishes hiding, so it takes effect after the
            // player closes the panel rather than when it opens.
            m_Booth.OnUnlockBooth();

            data.m_AchievementData.AddAchievement(AchievementType.UnlockBooth);

            // Booth 1 starts guide 2 and booth 8 starts guide 11, each only while that guide is
            // unfinished.
            if (m_Booth.booth_id == 1 && !TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(2))
            {
                TMonoSingleton<MyGuideMgr>.S.StartMyGuide(2, null);
            }

            if (m_Booth.booth_id == 8 && !TMonoSingleton<MyGuideMgr>.S.CheckMyGuideIsFinish(11))
            {
                TMonoSingleton<MyGuideMgr>.S.StartMyGuide(11, null);
            }
        }
    }
}
