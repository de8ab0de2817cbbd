/*
 * Runs at module awake: an empty audio-holding step, then a synchronous load through the shared
 * resource holder's loader.
 */
using Qarth;

namespace SydaTia.Game
{
    public class CommonResModule : AbstractModule
    {
        //内置的Shader集合
        string[] Shders = { "ColorBlend", "WaterWave" };
        protected override void OnComAwake()
        {
            HolderCommondAudio();
            TSingleton<ResHolder>.S.loader.LoadSync();//同步Load.生命周期中不要太长，否则会阻塞运行
        }
        private void HolderCommondAudio()
        {
        }
    }
}
