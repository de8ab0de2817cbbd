/*
 * A startup node that initializes ads and the security check and adds the UI data, input, common
 * resource and guide modules to GameMgr. It then initializes the color, social, sign and purchase
 * singletons and finishes in one call.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class InitModuleNode : ExecuteNode
    {
        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);
            var timer = TMonoSingleton<Timer>.S;


            TSingleton<AdsMgr>.S.InitAllAdData();
            TSingleton<SecurityMgr>.S.DoSecurityChecker();

            GameMgr.S.AddCom<UIDataModule>();
            GameMgr.S.AddCom<InputModule>();
            GameMgr.S.AddCom<CommonResModule>();
            // Adding GuideModule does not begin guides; StartGuide runs that logic.
            GameMgr.S.AddCom<GuideModule>();

            TSingleton<ColorModule>.S.Init();
            TSingleton<SocialModule>.S.InitSocialModule();
            TSingleton<SignSystem>.S.InitSignSystem();

            TSingleton<PurchaseModule>.S.Init();

            isFinish = true;
        }
    }
}
