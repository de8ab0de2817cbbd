/*
 * Drives table loading for the game. On awake it registers the tables to preload and the tables to
 * delay-load, clears the finished flag, and starts a coroutine to preload every table. When that
 * completes, the constant arrays are set up and the flag turns true. SwitchLanguage reloads only
 * the language table for a given key and uses the same flag.
 */
using Qarth;

namespace SydaTia.Game
{
    public class TableModule : AbstractModule
    {
        /// <summary>
        /// False from the start of any load until its completion callback runs. Callers poll
        /// isTableLoadFinish to know the data is ready.
        /// </summary>
        bool m_IsTableLoadFinish;
        public bool isTableLoadFinish
        {
            get { return m_IsTableLoadFinish; }
        }

        /// <summary>
        /// Builds a one-entry metadata array that pairs the language parser with the keyed table
        /// name, then reads it on the module's actor.
        /// </summary>
        public void SwitchLanguage(string key)
        {
            TDTableMetaData[] switchMetaDatas = new TDTableMetaData[]
            {
                new TDTableMetaData(TDLanguageTable.Parse, FormatTableName(TDLanguageTable.metaData.tableName, key)),
            };
            m_IsTableLoadFinish = false;
            actor.StartCoroutine(TableMgr.S.ReadAll(switchMetaDatas, OnLanguageSwitchLoadFinish));
        }

        /// <summary>
        /// For example, a raw name "Language" with key "fr" gives "Language_fr".
        /// </summary>
        string FormatTableName(string rawName, string key)
        {
            return string.Format("{0}_{1}", rawName, key);
        }

        /// <summary>
        /// The metadata arrays are set before PreReadAll starts, so the coroutine sees the preload
        /// list.
        /// </summary>
        protected override void OnComAwake()
        {
            InitPreLoadTableMetaData();
            InitDelayLoadTableMetaData();
            m_IsTableLoadFinish = false;
            actor.StartCoroutine(TableMgr.S.PreReadAll(OnTableLoadFinish));
        }

        void OnLanguageSwitchLoadFinish()
        {
            m_IsTableLoadFinish = true;
            Log.i("OnLanguageSwitchLoadFinish.");
        }

        /// <summary>
        /// The constant arrays are set up before the flag turns true, so anything waiting on the
        /// flag finds them ready.
        /// </summary>
        void OnTableLoadFinish()
        {
            TDConstTable.InitArrays(typeof(ConstType));
            m_IsTableLoadFinish = true;
        }

        /// <summary>
        /// The array order is the order of the entries passed to the loader.
        /// </summary>
        void InitPreLoadTableMetaData()
        {
            TableConfig.preLoadTableArray = new TDTableMetaData[]
            {
                //解析优先级高的表放在这~

                //必须预加载的表
                TDConstTable.metaData,
                TDLanguageTable.GetLanguageMetaData(),
                TDGuideTable.metaData,
                TDGuideStepTable.metaData,

                TDAdConfigTable.metaData,
                TDAdPlacementTable.metaData,
                TDSocialAdapterTable.metaData,
                TDPurchaseTable.metaData,
                TDRemoteConfigTable.metaData,
                TDAppConfigTable.metaData,

                //预加载其他表
                TDBoothTable.metaData,
                TDBoothIncreaseTable.metaData,
                TDBoothUpgradeTable.metaData,
                TDDailyTaskTable.metaData,
                TDEmployeeTable.metaData,
                TDEmployeeRateTable.metaData,
                TDMyAchievementTable.metaData,
                TDRecipeTable.metaData,
                TDMyGuideTable.metaData,
                TDTalkTable.metaData,
                TDStreetTable.metaData,
                TDEmailCollectTable.metaData,
            };
        }

        /// <summary>
        /// No table is delay-loaded; the array is left empty.
        /// </summary>
        void InitDelayLoadTableMetaData()
        {
            TableConfig.delayLoadTableArray = new TDTableMetaData[]
            {
            };
        }
    }
}
