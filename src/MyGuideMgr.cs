/*
 * Runs the tutorial. StartMyGuide closes open panels, logs the step, and opens a tips or guide
 * panel according to the step's guideType in TDMyGuideTable. When a step finishes, FinishGuide
 * reactivates the camera, saves the step as done in GameData, and chains the next step, sometimes
 * after a camera move or a timer. CheckUndoneGuide resumes the chain from the first unfinished
 * step. Several steps depend on the child order of the first booth and on GameCtrl being ready.
 */
using UnityEngine;
using Qarth;
using SydaTia.Game;
using System;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia.Game
{
    public class MyGuideMgr : TMonoSingleton<MyGuideMgr>
    {
        public bool CheckMyGuideIsFinish(int id)
        {
            return DataClassHandler<GameData>.data.m_MyGuideData.GetMyGuideBaseData(id).isFinish;
        }

        public void StartMyGuide(int id, Button targetBtn = null)
        {
            // Closing the listed panels first means none of them stays open over the guide.
            CloseAllAnimePanel();
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Teach", id.ToString());
            switch (TDMyGuideTable.GetData(id).guideType)
            {
                case 0:
                    TSingleton<CameraController>.S.ActiveCamera(false);

                    // The tips panel receives the localized text split at ';', a bubble position
                    // parsed from bubbleTarget, and a callback that finishes this step.
                    TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.MyGuideTipsPanel, null, GetGuideText(string.Format("MyGuide_{0}", id)),
                            Helper.String2Vector3(TDMyGuideTable.GetData(id).bubbleTarget)
                            , new Action(() => 
                            {
                                FinishGuide(id); 
                            })
                            );
                    break;
                // guideType 1 freezes the camera and highlights targetBtn. guideType 2 keeps the
                // camera live and passes GuideMethod.NoBlack to the panel.
                case 1:
                    TSingleton<CameraController>.S.ActiveCamera(false);

                    TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.MyGuidePanel, null, id,targetBtn);
                    break;
                case 2:
                    TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.MyGuidePanel, null, id, targetBtn, GuideMethod.NoBlack);
                    break;
                default:
                    break;
            }
        }

        public void FinishGuide(int id)
        {
            // The camera is reactivated on every finish, even for type 2 steps that never froze
            // it.
            TSingleton<CameraController>.S.ActiveCamera(true);

            DataClassHandler<GameData>.data.m_MyGuideData.SetMyGuideBaseFinish(id);

            switch (id)
            {
                // Step 0 leads to step 1 once the camera reaches booth 1, and step 1 highlights
                // the first child button of the first booth.
                case 0:
                    TMonoSingleton<GameCtrl>.S.CameraMoveToBooth(1, () =>
                    {
                        StartMyGuide(1, TMonoSingleton<GameCtrl>.S.Seven_BoothList[0].transform.GetChild(0).GetComponent<Button>());
                    });
                    break;
                case 1:
                    break;
                case 2:
                    RunGuide_3();
                    break;
                // Step 3 waits on a Timer post with arguments 3 and 1, then moves the camera and
                // starts step 4 on child 9 of the first booth.
                case 3:

                    TMonoSingleton<Timer>.S.MyPost2Scale((x) => { TMonoSingleton<GameCtrl>.S.CameraMoveToBooth(1, () =>
                    {
                        StartMyGuide(4, TMonoSingleton<GameCtrl>.S.Seven_BoothList[0].transform.GetChild(9).GetComponent<Button>());

                    });
                    }, 3, 1);
                    break;
                // Finishing step 4 creates the ship after a Timer post with arguments 10 and 1.
                case 4:
                    TMonoSingleton<Timer>.S.MyPost2Scale((a) =>
                    {
                        TMonoSingleton<GameCtrl>.S.CreatShip();

                    }, 10, 1);
                    break;
                // Step 11 chains straight to step 12, pointing at the gaming panel's map button.
                case 11:
                    StartMyGuide(12, TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel).GetComponent<GamingPanel>().GetMapBtn());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For example, a text of "Hi;Tap here" becomes the two entries "Hi" and "Tap here".
        /// </summary>
        private string[] GetGuideText(string guideKey)
        {
            return TDLanguageTable.Get(guideKey).Split(';');
        }

        /// <summary>
        /// Spawns the guide customer under GameCtrl's customer parent, at its origin with unit
        /// scale, and starts it. Both finishing step 2 and resuming step 3 use this.
        /// </summary>
        private void RunGuide_3()
        {
            Transform a = UnityExtensions.LoadRes("Customer_guide").transform;
            a.SetParent(TMonoSingleton<GameCtrl>.S.CustomerObjParent, false);
            a.localPosition = Vector3.zero;
            a.localScale = Vector3.one;
            a.GetComponent<CustomerGuide>().InitCustomer();
        }

        /// <summary>
        /// Closes every listed panel that is currently open; panels that are not found are skipped.
        /// </summary>
        public void CloseAllAnimePanel()
        {
            TryCLoseAnimePanel(UIID.BoothBigLevelUpPanel);
            TryCLoseAnimePanel(UIID.BoothUnlockPanel);
            TryCLoseAnimePanel(UIID.BoothLockedPanel);
            TryCLoseAnimePanel(UIID.CookbookPanel);
            TryCLoseAnimePanel(UIID.ShipPanel);
            TryCLoseAnimePanel(UIID.BoostPanel);
            TryCLoseAnimePanel(UIID.BoothLevelUpPanel);
            TryCLoseAnimePanel(UIID.LionPanel);
            TryCLoseAnimePanel(UIID.RegalPanel);
            TryCLoseAnimePanel(UIID.SettingPanel);
            TryCLoseAnimePanel(UIID.AchievementPanel);
            TryCLoseAnimePanel(UIID.StallHolderPanel);
            TryCLoseAnimePanel(UIID.DailyTaskPanel);
            TryCLoseAnimePanel(UIID.OfflinePanel);
            TryCLoseAnimePanel(UIID.MyGuidePanel);
            TryCLoseAnimePanel(UIID.MyGuideTipsPanel);
            TryCLoseAnimePanel(UIID.ChooseMapPanel);
            TryCLoseAnimePanel(UIID.SigninPanel);
            TryCLoseAnimePanel(UIID.EmailCollectPanel);
            TryCLoseAnimePanel(UIID.EmailShowPanel);
        }
        /// <summary>
        /// Animated panels hide through their own animation; any other panel is closed directly by
        /// id.
        /// </summary>
        private void TryCLoseAnimePanel(UIID panelId)
        {
            if (TMonoSingleton<UIMgr>.S.FindPanel(panelId) != null)
            {
                AbstractAnimPanel p = TMonoSingleton<UIMgr>.S.FindPanel(panelId) as AbstractAnimPanel;
                if (p != null)
                {
                    p.HideSelfWithAnim();
                }
                else
                {
                    TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(panelId);
                }
            }
        }

        /// <summary>
        /// Resumes only the first unfinished step among ids 1 to 5, then returns. For example,
        /// undone 3 respawns the guide customer just as finishing 2 does.
        /// </summary>
        public void CheckUndoneGuide()
        {
            for (int i = 1; i < 6; i++)
            {
                if (!CheckMyGuideIsFinish(i))
                {
                    switch (i)
                    {
                        case 1:
                            TMonoSingleton<GameCtrl>.S.CameraMoveToBooth(1, () =>
                            { StartMyGuide(1, TMonoSingleton<GameCtrl>.S.Seven_BoothList[0].transform.GetChild(0).GetComponent<Button>()); });
                            break;
                        case 2:
                            // The first booth is unlocked before step 2 is shown again.
                            TMonoSingleton<GameCtrl>.S.Seven_BoothList[0].OnUnlockBooth();
                            StartMyGuide(2);
                            break;
                        case 3:
                            RunGuide_3();
                            break;
                        case 4:
                            TMonoSingleton<Timer>.S.MyPost2Scale((x) =>
                            {
                                TMonoSingleton<GameCtrl>.S.CameraMoveToBooth(1, () =>
                                {
                                    StartMyGuide(4, TMonoSingleton<GameCtrl>.S.Seven_BoothList[0].transform.GetChild(9).GetComponent<Button>());
                                });
                            }, 3, 1);

                            break;
                        // Step 5 resumes with the same ship creation that finishing step 4
                        // schedules.
                        case 5:
                            TMonoSingleton<Timer>.S.MyPost2Scale((a) =>
                            {
                                TMonoSingleton<GameCtrl>.S.CreatShip();

                            }, 10, 1);

                            break;

                        default:
                            break;
                    }

                    return;
                }

            }

        }


    }

}
