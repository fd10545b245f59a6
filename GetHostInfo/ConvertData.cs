/*
 * Turns raw numbers into display text: byte counts become sizes with a unit, millisecond counts
 * become day:hour:minute:second strings, and MAC addresses become colon-separated hex.
 * CapacityToString walks ranges that grow by 1024 each time and hands the matching range's lower
 * bound to Calculate, which does the scaling and rounding.
 */
namespace GetHostInfo
{
    using System;
    using System.Net.NetworkInformation;

    public class ConvertData
    {
        /// <summary>
        /// Checks five ranges in turn: [1, 1024) as B, then KB, MB, GB and TB, each range from min
        /// up to but not including max. The ranges do not overlap, so at most one call to Calculate
        /// sets result. For example, 1536 falls in the KB range with min 1024, and Calculate
        /// returns 1 + round(512/1024, 2), which gives "1.5KB".
        /// </summary>
        public static string CapacityToString(ulong l)
        {
            string result = "";
            ulong min = 1;
            ulong max = min * 1024;
            string unit = "B";
            //B
            if (l >= min && l < max)
            {
                result = Calculate(l, min, 2, unit);
            }

            //KB
            min = max;
            max = max * 1024;
            unit = "KB";
            if (l >= min && l < max)
            {
                result = Calculate(l, min, 2, unit);
            }

            //MB
            min = max;
            max = max * 1024;
            unit = "MB";
            if (l >= min && l < max)
            {
                result = Calculate(l, min, 2, unit);
            }

            //GB
            min = max;
            max = max * 1024;
            unit = "GB";
            if (l >= min && l < max)
            {
                result = Calculate(l, min, 2, unit);
            }

            //TB
            min = max;
            max = max * 1024;
            unit = "TB";
            if (l >= min && l < max)
            {
                result = Calculate(l, min, 2, unit);
            }

            // Zero, and any value of 1024 TB or more, match no range and leave result empty, so
            // both come back as "0B".
            if (result == "")
            {
                return "0B";
            }

            return result;
        }

        /// <summary>
        /// The input is in milliseconds and is cut down to whole seconds first. For example,
        /// 90061000 ms gives 90061 s, which is 1 day with 3661 s left, so 1 hour, then 1 minute and
        /// 1 second: "1:01:01:01". Only hours, minutes and seconds are zero-padded to two digits.
        /// </summary>
        public static string TimeToString(ulong l)
        {
            ulong day = 0;
            ulong hour = 0;
            ulong min = 0;
            ulong sec = 0;
            ulong t = l / 1000;
            day = t / (60 * 60 * 24);
            ulong remaining = t % (60 * 60 * 24);
            hour = remaining / (60 * 60);
            remaining = remaining % (60 * 60);
            min = remaining / 60;
            sec = remaining % 60;
            return string.Format("{0}:{1}:{2}:{3}", day.ToString(), hour.ToString("D2"), min.ToString("D2"), sec.ToString("D2"));
        }

        /// <summary>
        /// Each address byte becomes two uppercase hex digits, with ":" between bytes but not after
        /// the last one. An address with no bytes gives an empty string.
        /// </summary>
        public static string PhysicalAddressToString(PhysicalAddress address)
        {
            string str = "";
            byte[] bytes = address.GetAddressBytes();
            for (int i = 0; i < bytes.Length; i++)
            {
                str += string.Format("{0}", bytes[i].ToString("X2"));
                if (i != bytes.Length - 1)
                {
                    str += ":";
                }
            }
            return str;
        }

        /// <summary>
        /// Adds the whole quotient to the remainder's fraction, rounded to reverseDecimal places.
        /// An exact multiple prints with no decimals, for example 2048/1024 gives "2". The
        /// remainder is held as a float, so the fraction is approximate before rounding. result
        /// stays null only if an exception is caught.
        /// </summary>
        private static string Calculate(ulong l, ulong divisor, int reverseDecimal, string unit)
        {
            string result = null;
            try
            {
                float rmd = l % divisor;
                if (rmd == 0)
                {
                    result = (l / divisor).ToString() + unit;
                }
                else
                {
                    result =(l / divisor + Math.Round(rmd / divisor, reverseDecimal)).ToString() + unit;
                }
            }
            catch
            {
            }

            return result;
        }
    }
}
