/*
 * Holds one cook book group's recorded ids and a running multiplier kept as a string.
 */
using Qarth;
using System.Collections.Generic;

namespace SydaTia.Game
{
    public class CookBookBaseData:DataDirtyHandler
    {
        public int id;
        public string m_TotalCookBookAdd;
        public List<int> m_CookBookedList;


        /// <summary>
        /// Appends without a duplicate check. The list must already exist, which CookBookData
        /// ensures when it creates the entry.
        /// </summary>
        public void SetCookBookedList(int id)
        {
            m_CookBookedList.Add(id);
            SetDataDirty();
        }

        public void SetTotalCookBook(BigInteger count)
        {
            // Multiplies rather than adds: starting from "1", a count of 2 and then 3 gives "6".
            m_TotalCookBookAdd = (new BigInteger(m_TotalCookBookAdd) * count).ToString();
            SetDataDirty();
        }
    }
}
