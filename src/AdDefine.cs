/*
 * Holds string keys for ad placements, ad tags naming the panels that request ads, and DATA_ event
 * names, all as public static fields.
 */
using Qarth;

namespace SydaTia.Game
{
    public class AdDefine
    {

        /// <summary>
        /// AD_PLACEMENT_MAIN_INTER has the same value as Define.AD_MAIN_INTER.
        /// </summary>
        public static string AD_PLACEMENT_MAIN_BANER = "MainBanner";
        public static string AD_PLACEMENT_GOLD_REWARD = "GoldReward";
        public static string AD_PLACEMENT_MAP_REWARD = "MapReward";
        public static string AD_PLACEMENT_MODEL_REWARD = "ModelReward";
        public static string AD_PLACEMENT_MAIN_INTER = "MainInter";

        /// <summary>
        /// Tags naming the panel from which an ad is requested.
        /// </summary>
        public static string AD_TAG_TIMEREWARDPANEL = "TimeRewardPanel";
        public static string AD_TAG_BOUNSPANEL = "BounsPanel";
        public static string AD_TAG_UPGRADEITEM = "UpgradeItem";
        public static string AD_TAG_LEVELUPPANEL = "LevelUpPanel";
        public static string AD_TAG_BATTERYPANEL = "BatteryPanel";
        public static string AD_TAG_WELCOMPANEL = "WelcomePanel";

        public static string AD_TAG_SHOPMANPANEL = "ShopManPanel";
        public static string AD_TAG_PIGPANEL = "PigPanel";
        public static string AD_TAG_JUICEMANPANEL = "JuiceManPanel";
        public static string AD_TAG_RANDOMCHANGE = "RandomChangePanel";
        public static string AD_UPGRADEJUCIEBOXPANEL = "UpgradeJuiceBoxPanel";

        /// <summary>
        /// These are static fields rather than const, so they are read at run time and can be
        /// reassigned.
        /// </summary>
        public static string DATA_CLICK_BOUNS = "ClickBouns";
        public static string DATA_UPGRADE_ITEM_INDEX = "UpdateItemLevelUp";
        public static string DATA_CLICK_RATEBUTTON = "ClickRate";

    }
}
