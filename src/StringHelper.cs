using Qarth;

namespace SydaTia.Game
{
    public static class StringHelper
    {
        static readonly string[] s_Units = { "", "K", "M", "B", "T" };

        /// <summary>
        /// Below 10000 the number itself; above, three significant places and a unit: K, M, B,
        /// T, then aa, ab and so on. For example, 12345 gives "12.3K".
        /// </summary>
        public static string FormatBigMoney(BigInteger value)
        {
            string digits = value.ToString();
            bool negative = digits.StartsWith("-");
            if (negative)
            {
                digits = digits.Substring(1);
            }
            if (digits.Length <= 4)
            {
                return value.ToString();
            }
            int group = (digits.Length - 1) / 3;
            int whole = digits.Length - group * 3;
            string number = digits.Substring(0, whole);
            if (whole < 3)
            {
                number += "." + digits.Substring(whole, 3 - whole);
            }
            return (negative ? "-" : "") + number + Unit(group);
        }

        static string Unit(int group)
        {
            if (group < s_Units.Length)
            {
                return s_Units[group];
            }
            int n = group - s_Units.Length;
            return string.Format("{0}{1}", (char)('a' + n / 26 % 26), (char)('a' + n % 26));
        }

        /// <summary>
        /// For example, 5400 gives "1h30m".
        /// </summary>
        public static string ChangeSecondToHourMin(int seconds)
        {
            return string.Format("{0}h{1}m", seconds / 3600, seconds % 3600 / 60);
        }
    }
}
