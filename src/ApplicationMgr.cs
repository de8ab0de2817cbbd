/*
 * Fills in the setup hooks of the application manager base: frame rate, tween settings and the SDK
 * manager; a screen that never sleeps; and a game start that waits for platform login.
 */
using UnityEngine;

using Qarth;

using DG.Tweening;

namespace SydaTia.Game
{
    [TMonoSingleton ("[App]/ApplicationMgr")]
    public class ApplicationMgr : AbstractApplicationMgr<ApplicationMgr> 
    {

        protected override void InitThirdLibConfig()
        {
            // 游戏帧率
            Application.targetFrameRate = 60;
            // DoTween初始化
            DOTween.Init (false, true, LogBehaviour.ErrorsOnly);
            DOTween.defaultEaseType = Ease.Linear;
            TMonoSingleton<SDKMgr> .S.Init ();
        }

        protected override void InitAppEnvironment()
        {
            // 设置常亮
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        protected override void StartGame()
        {
            // GameMgr is initialised only inside the login callback, so game setup waits until
            // platform login finishes.
            TMonoSingleton<PlatformLoginMgr>.S.InitPlatformLogin (delegate {
                
                GameMgr.S.InitGameMgr();
                
                
                return;
            });
        }
    }
}
