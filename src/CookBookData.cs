/*
 * Keeps cook book groups the same way the coin store keeps currencies: a persisted list plus a
 * dictionary cache built from it on first access. Each entry is created with an empty id list and
 * a multiplier of "1", and new entries go into both collections. InitCookBookData creates one
 * group for every eight booth table rows. Lookup by id creates any group that is missing.
 */
using Qarth;
using System.Collections.Generic;

namespace SydaTia.Game
{
    public class CookBookData : DataDirtyHandler
    {

        public List<CookBookBaseData> AllTypeCookBookDataList;
        private Dictionary<int, CookBookBaseData> Dict_AllTypeCookBookData;

        //调用只加载到缓存，储存调用存储
        public Dictionary<int, CookBookBaseData> GetAllTypeCookBookData()
        {
            
            if (Dict_AllTypeCookBookData == null)
            {
                Dict_AllTypeCookBookData = new Dictionary<int, CookBookBaseData>();
                if (AllTypeCookBookDataList == null)
                {
                    AllTypeCookBookDataList = new List<CookBookBaseData>();
                }
                else
                {

                    for (int i = AllTypeCookBookDataList.Count - 1; i >= 0; i--)
                    {
                        // Loaded entries get the recorder here. Duplicate saved ids make
                        // Dictionary.Add throw.
                        AllTypeCookBookDataList[i].SetDirtyRecorder(m_Recorder);
                        Dict_AllTypeCookBookData.Add(AllTypeCookBookDataList[i].id, AllTypeCookBookDataList[i]);
                    }
                }
            }
            return Dict_AllTypeCookBookData;
        }

        public CookBookData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public void InitCookBookData()
        {
            //因为显示的是系统4个，全部初始化
            for (int i = 0; i < TDBoothTable.count/8; i++)
            {
                // Existing groups keep their saved lists and multiplier; only missing ids are
                // created.
                if (!GetAllTypeCookBookData().ContainsKey(i))
                {
                    var m_CookBookBaseData = new CookBookBaseData();
                    m_CookBookBaseData.SetDirtyRecorder(m_Recorder);
                    m_CookBookBaseData.id = i; 
                    m_CookBookBaseData.m_CookBookedList =new List<int>();
                    m_CookBookBaseData.m_TotalCookBookAdd = "1";
                    GetAllTypeCookBookData().Add(m_CookBookBaseData.id, m_CookBookBaseData);
                    AllTypeCookBookDataList.Add(m_CookBookBaseData);
                }
            }
            SetDataDirty();
        }
        
        public CookBookBaseData GetTypeCookBookBaseData(int id)
        {
            CookBookBaseData m_CookBookBaseData = null;
            GetAllTypeCookBookData().TryGetValue(id, out m_CookBookBaseData);
            // Never returns null; an unknown id gets a new group.
            if (m_CookBookBaseData == null)
            {
                m_CookBookBaseData = AddNewTypeCookBook(id);
            }
            return m_CookBookBaseData;
        }

        public CookBookBaseData AddNewTypeCookBook(int id)
        {
            var m_CookBookBaseData = new CookBookBaseData();
            m_CookBookBaseData.SetDirtyRecorder(m_Recorder);
            m_CookBookBaseData.id = id;
            m_CookBookBaseData.m_CookBookedList =new List<int>();
            m_CookBookBaseData.m_TotalCookBookAdd = "1";
            // Throws for an id that already exists, so call it only for new ids or go through
            // GetTypeCookBookBaseData.
            GetAllTypeCookBookData().Add(id, m_CookBookBaseData);
            AllTypeCookBookDataList.Add(m_CookBookBaseData);
            SetDataDirty();
            return m_CookBookBaseData;
        }

        
    }
}
