// Stand-in for Qarth's BigInteger, an arbitrary-size integer, over System.Numerics.BigInteger.
using System;

namespace Qarth
{
    public class BigInteger
    {
        readonly System.Numerics.BigInteger m_Value;

        public BigInteger(System.Numerics.BigInteger value)
        {
            m_Value = value;
        }

        public BigInteger(long value) : this(new System.Numerics.BigInteger(value))
        {
        }

        /// <summary>
        /// Decimal digits with an optional sign; null or empty is 0.
        /// </summary>
        public BigInteger(string value) : this(string.IsNullOrEmpty(value) ? System.Numerics.BigInteger.Zero : System.Numerics.BigInteger.Parse(value))
        {
        }

        public static implicit operator BigInteger(long value) { return new BigInteger(value); }

        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value + b.m_Value); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value - b.m_Value); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value * b.m_Value); }
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value / b.m_Value); }
        public static BigInteger operator %(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value % b.m_Value); }

        public static bool operator <(BigInteger a, BigInteger b) { return a.m_Value < b.m_Value; }
        public static bool operator >(BigInteger a, BigInteger b) { return a.m_Value > b.m_Value; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a.m_Value <= b.m_Value; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a.m_Value >= b.m_Value; }

        public static bool operator ==(BigInteger a, BigInteger b)
        {
            if (a is null || b is null)
            {
                return a is null && b is null;
            }
            return a.m_Value == b.m_Value;
        }

        public static bool operator !=(BigInteger a, BigInteger b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is BigInteger b && b.m_Value == m_Value; }
        public override int GetHashCode() { return m_Value.GetHashCode(); }
        public override string ToString() { return m_Value.ToString(); }
    }
}
