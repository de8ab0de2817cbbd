/*
 * The first startup node: it initializes resources and the app config, seeds the random helper
 * from the current clock ticks, and finishes in the same call.
 */
using Qarth;
using System;

namespace SydaTia.Game
{
    public class InitEnvironmentNode : ExecuteNode
    {
        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);
            

            TMonoSingleton<ResMgr>.S.InitResMgr();
            AppConfig.S.InitAppConfig();
            RandomHelper.seed = (int)DateTime.Now.Ticks;
            isFinish = true;
        }
    }
}
