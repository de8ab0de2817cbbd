/*
 * Handles keyboard input for the game. On awake it builds a key code tracker, whose default
 * handler calls the SDK exit and may show a quit hint, and a keyboard inputter that maps F1–F4 and
 * Space to handlers. Both are stepped every late update, so they must be created in OnComAwake
 * before the first late update. F4 unlocks every booth and raises its levels; F2, F3 and Space
 * have empty handlers.
 */
using UnityEngine;
using Qarth;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class InputModule : AbstractModule
    {
        private IInputter m_KeyboardInputter;
        private KeyCodeTracker m_KeyCodeTracker;

        public override void OnComLateUpdate(float dt)
        {
            m_KeyboardInputter.LateUpdate();
            m_KeyCodeTracker.LateUpdate();
        }

        protected override void OnComAwake()
        {
            m_KeyCodeTracker = new KeyCodeTracker();
            // ShowBackKeydownTips is registered as the tracker's default listener.
            m_KeyCodeTracker.SetDefaultProcessListener(ShowBackKeydownTips);

            m_KeyboardInputter = new KeyboardInputter();
            // Each monitor takes three callbacks; only the middle one is set here for every key.
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F1, null, OnClickF1, null);
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F2, null, OnClickF2, null);
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F3, null, OnClickF3, null);
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F4, null, OnClickF4, null);

            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.Space, null, OnClickSpace, null);
        }

        private void ShowBackKeydownTips()
        {
            TMonoSingleton<WeGameSdkAdapter>.S.ExitGame(null);

            // The quit hint shows only when the stored channel_exit_key preference is 1; an absent
            // key reads as 0.
            if (PlayerPrefs.GetInt("channel_exit_key", 0) == 1)
            {
                TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("Press Again to Quit"));
            }

        }

        private void OnClickF1()
        {
            // Debug key: adds 100 diamonds (GameCtrl's StreetDaimond).
            DataClassHandler<GameData>.data.AddCoin(100, TMonoSingleton<GameCtrl>.S.StreetDaimond);
        }

        private void OnClickF2()
        {
        }
        private void OnClickF3()
        {
        }
        private void OnClickF4()
        {
            // Every booth in Seven_BoothList is unlocked if it is still locked, has its saved
            // level set to 499 and its display refreshed, and has its big level set to 7.
            var list = TMonoSingleton<GameCtrl>.S.Seven_BoothList;
            for (int i = 0; i < list.Count; i++)
            {
                if(list[i].booth_IsUnLock == false)
                {
                    list[i].OnUnlockBooth();

                }
                // The level is written to the saved cell data found by booth_id before
                // UpdateBoothLv runs.
                DataClassHandler<GameData>.data.m_Seven_BoothData.GetSeven_Cell_Data(list[i].booth_id).SetLv(499);
                list[i].UpdateBoothLv();
                list[i].SetBoothBigLv(7);
            }
        }
        private void OnClickSpace()
        {

            
        }

        private void OnSceneLoadResult(string sceneName, bool result)
        {
            Log.i("SceneLoad:" + sceneName + " " + result);
        }
    }
}
