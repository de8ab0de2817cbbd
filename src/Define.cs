/*
 * Central constants: ad and state keys, currency ids, booth type ids, click sound keys, and a few
 * numeric settings.
 */
using Qarth;

namespace SydaTia.Game
{
    public class Define
    {
        public const string AD_SHOP_REWARD = "ShopReward";
        public const string BONUS_CLICKED = "BonusClicked";
        public const string BUZZ_STATE = "BuzzState";

        /// <summary>
        /// Currency ids start at 1. CoinData creates ids 1 and 2 by default, and other ids only
        /// when they are looked up.
        /// </summary>
        public const int CURRENCY_SEVEN_GOLD = 1;
        public const int CURRENCY_DIAMOND = 2;
        public const int CURRENCY_EAST_GOLD = 3;
        public const int CURRENCY_LONG_GOLD = 4;
        public const int CURRENCY_SKY_GOLD = 5;

        /// <summary>
        /// Booth type ids start at 0, unlike the currency ids.
        /// </summary>
        public const int BOOTH_TYPE_SEVEN = 0;
        public const int BOOTH_TYPE_EAST = 1;
        public const int BOOTH_TYPE_LONG = 2;
        public const int BOOTH_TYPE_SKY = 3;

        /// <summary>
        /// The sound keys share one prefix and differ only in the trailing number.
        /// </summary>
        public const string ON_BITCOIN_CLICK = "CLICK_SOUND_401";
        public const string ON_PHONE_CLICK = "CLICK_SOUND_402";
        public const string ON_GOLD_CLICK = "CLICK_SOUND_403";
        public const string ON_CAR_CLICK = "CLICK_SOUND_404";
        public const string ON_SPIRIT_CLICK = "CLICK_SOUND_405";
        public const string ON_SEED_CLICK = "CLICK_SOUND_406";
        public const string ON_RELNAME_CLCK = "CLICK_SOUND_407";
        public const string ON_JADE_CLICK = "CLICK_SOUND_408";

        public const string CLICK_WHEEL_START = "ClickWheelStart";

        /// <summary>
        /// These are const, so code that references them has their values embedded at compile time.
        /// </summary>
        public const int WHEEL_COSTDIAMOND = 15;

        public const int OFFINE_CONIN_RATE = 1;

        /// <summary>
        /// AD_MAIN_INTER has the same value as AdDefine.AD_PLACEMENT_MAIN_INTER.
        /// </summary>
        public const string AD_MAIN_INTER = "MainInter";
        public const string AD_MAIN_REWARD = "MainReward";
    }
}
