using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// The game's module manager. InitGameMgr runs the start process, and when it has finished,
    /// starts the game and the guides.
    /// </summary>
    public class GameMgr : AbstractModuleMgr<GameMgr>
    {
        /// <summary>
        /// Set once the network time page has answered.
        /// </summary>
        public static bool s_GameInNet = false;

        public void InitGameMgr()
        {
            Log.i("Init[GameMgr]");
            AddCom<StartProcessModule>().StartProcess(OnStartProcessFinish);
        }

        private void OnStartProcessFinish()
        {
            TMonoSingleton<GameplayMgr>.S.InitGameplay();
            GetCom<GuideModule>().StartGuide();
        }
    }
}
