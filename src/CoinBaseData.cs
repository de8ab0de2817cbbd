/*
 * Stores one currency balance as a decimal string and does its arithmetic through BigInteger,
 * marking the data dirty after each change.
 */
using Qarth;

namespace SydaTia.Game
{
    public class CoinBaseData : DataDirtyHandler
    {
        public int id;

        /// <summary>
        /// Must hold a parsable integer before Add or Decale; CoinData sets it to "0" when it
        /// creates an entry.
        /// </summary>
        public string Count;
        // 增加数量
        public void Add(BigInteger A)
        {
            // A negative A subtracts, and the result is clamped: Count "5" with A of -8 gives 0,
            // not -3.
            BigInteger newcount = new BigInteger(Count) + A;
            if (newcount <= 0)
            {
                newcount = 0;
            }
            Count = newcount.ToString();
            SetDataDirty();
        }

        public void Rest()
        {
            Count = new BigInteger(0).ToString();
            SetDataDirty();
        }

        // 减少数量
        public void Decale(BigInteger A)
        {
            // Takes A away; the result is clamped at 0.
            BigInteger newcount = new BigInteger(Count) - A;
            if (newcount <= 0)
            {
                newcount = 0;
            }
            Count = newcount.ToString();
            SetDataDirty();
        }
    }
}
