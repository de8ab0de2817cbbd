/*
 * Keeps every currency balance in a serialized list and builds an id-keyed dictionary from it on
 * first access; all lookups then go through that dictionary. Each entry is given this object's
 * recorder, so its own changes are marked dirty. New entries are added to both collections at
 * once, which keeps them in step. InitCoinData guarantees the two starting currencies, and lookup
 * by id creates any missing currency at zero.
 */
using Qarth;
using System.Collections.Generic;

namespace SydaTia.Game
{
    public class CoinData : DataDirtyHandler
    {
        /// <summary>
        /// The persisted form; the dictionary is a cache rebuilt from it.
        /// </summary>
        public List<CoinBaseData> AllTypeCoinDataList;
        private Dictionary<int, CoinBaseData> Dict_AllTypeCoinData;

        //调用只加载到缓存，储存调用存储
        public Dictionary<int, CoinBaseData> GetAllTypeCoinlData()
        {

            // Built only once. After that, the add methods here keep the list and the dictionary
            // in step.
            if (Dict_AllTypeCoinData == null)
            {
                Dict_AllTypeCoinData = new Dictionary<int, CoinBaseData>();
                if (AllTypeCoinDataList == null)
                {
                    AllTypeCoinDataList = new List<CoinBaseData>();
                }
                else
                {
                    for (int i = AllTypeCoinDataList.Count - 1; i >= 0; i--)
                    {
                        // Loaded entries have no recorder until it is attached here. Two saved
                        // entries with the same id make Dictionary.Add throw.
                        AllTypeCoinDataList[i].SetDirtyRecorder(m_Recorder);
                        Dict_AllTypeCoinData.Add(AllTypeCoinDataList[i].id, AllTypeCoinDataList[i]);
                    }
                }
            }
            return Dict_AllTypeCoinData;
        }

        public CoinData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public void InitCoinData()
        {
            // Each default currency is added only when missing, so repeat calls create no
            // duplicates; the data is marked dirty either way.
            if (!GetAllTypeCoinlData().ContainsKey(Define.CURRENCY_SEVEN_GOLD))
            {
                var m_CoinBaseData = new CoinBaseData();
                m_CoinBaseData.SetDirtyRecorder(m_Recorder);
                m_CoinBaseData.id = Define.CURRENCY_SEVEN_GOLD;
                m_CoinBaseData.Count = "0";
                GetAllTypeCoinlData().Add(m_CoinBaseData.id, m_CoinBaseData);
                AllTypeCoinDataList.Add(m_CoinBaseData);
            }
            if (!GetAllTypeCoinlData().ContainsKey(Define.CURRENCY_DIAMOND))
            {
                var m_CoinBaseData = new CoinBaseData();
                m_CoinBaseData.SetDirtyRecorder(m_Recorder);
                m_CoinBaseData.id = Define.CURRENCY_DIAMOND;
                m_CoinBaseData.Count = "0";
                GetAllTypeCoinlData().Add(m_CoinBaseData.id, m_CoinBaseData);
                AllTypeCoinDataList.Add(m_CoinBaseData);
            }
            SetDataDirty();
        }

        public CoinBaseData GetAllTypeCoinlData(int id)
        {
            CoinBaseData m_CoinBaseData = null;
            GetAllTypeCoinlData().TryGetValue(id, out m_CoinBaseData);
            // Never returns null: a missing id is created with count "0".
            if (m_CoinBaseData == null)
            {
                m_CoinBaseData = UnlockNewTypeCoin(id);
            }
            return m_CoinBaseData;
        }

        public CoinBaseData UnlockNewTypeCoin(int id)
        {
            var m_CoinBaseData = new CoinBaseData();
            m_CoinBaseData.SetDirtyRecorder(m_Recorder);
            m_CoinBaseData.id = id;
            m_CoinBaseData.Count = "0";
            // Dictionary.Add throws if the id already exists, so this is only for new ids;
            // GetAllTypeCoinlData(int) checks first.
            GetAllTypeCoinlData().Add(id, m_CoinBaseData);
            AllTypeCoinDataList.Add(m_CoinBaseData);
            SetDataDirty();
            return m_CoinBaseData;
        }
    }
}
