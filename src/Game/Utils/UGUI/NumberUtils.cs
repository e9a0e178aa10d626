/*
 * Formats counts and amounts for UI text with the Chinese large-number units 万 (10^4) and 亿
 * (10^8), or a Y suffix in one variant. Each method picks a branch by magnitude and decides how
 * many decimals to keep. The ulong formatters are shared by overloads that first convert from
 * long. ParseTenThousand instead returns a number rounded to a multiple of ten thousand.
 * Thresholds and decimal rules differ from method to method, so a caller must pick the one that
 * matches its display.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Utils.UGUI
{
    public class NumberUtils
    {
        public static string GetParsedLongNumber(long number)
        {
            string str = string.Empty;
            double unit = 0;
            double unit1 = 0;
            double unit2 = 0;

            if (number >= 100000000)//亿
            {
                unit = 100000000;
                unit1 = Math.Truncate(number / unit);//得到整数
                // unit2 holds the first two decimal digits, truncated rather than rounded:
                // 123,456,789 gives unit1 1 and unit2 Truncate(23,456,789 / 1,000,000) = 23, so
                // the text is "1.23亿".
                unit2 = Math.Truncate((number % unit) / (unit / 100));//得到小部分

                // A single-digit unit2 needs the leading zero: 105,000,000 gives unit2 5 and
                // prints "1.05亿", where "." alone would read "1.5亿".
                if (unit2 < 10)
                {
                    str = unit1 + ".0" + unit2 + "亿";
                }
                else
                {
                    str = unit1 + "." + unit2 + "亿";
                }
            }
            else if (number >= 10000)//万
            {
                unit = 10000;
                unit1 = Math.Truncate(number / unit);//得到整数
                // Same scheme in 万: 12,345 gives 1 and Truncate(2,345 / 100) = 23, so the text is
                // "1.23万".
                unit2 = Math.Truncate((number % unit) / (unit / 100));//得到小部分

                if (unit2 < 10)
                {
                    str = unit1 + ".0" + unit2 + "万";
                }
                else
                {
                    str = unit1 + "." + unit2 + "万";
                }
            }
            else if (number > 0)//正数
            {
                str = number.ToString();
            }
            else if (number > -10000)
            {
                str = number.ToString();
            }
            else if (number > -100000000)//万
            {
                // Negative amounts go through float division and F2, which rounds instead of
                // truncating: -12,367 gives "-1.24万".
                str = (number / 10000f).ToString("F2") + "万";
            }
            else//亿
            {
                str = (number / 100000000f).ToString("F2") + "亿";
            }
            return str;
        }

        public static string ParseNumberNoFloat(ulong number)
        {
            return GetParsedNumberNoFloat(number);
        }

        public static string ParseNumberNoFloat(long number)
        {
            ulong unumber = (ulong)number;
            return GetParsedNumberNoFloat(unumber);
        }

        private static string GetParsedNumberNoFloat(ulong number)
        {
            string str = string.Empty;
            // No decimals are kept, and F0 rounds to the nearest whole unit, so 123,456 gives
            // "12万" and 16,000 gives "2万".
            if (number >= 100000000)
            {
                str = (number / 100000000f).ToString("F0") + "亿";
            }
            else if (number >= 10000)
            {
                str = (number / 10000f).ToString("F0") + "万";
            }
            else
            {
                str = number.ToString();
            }
            return str;
        }

        public static long ParseTenThousand(long number)
        {
            if (number < 10000)
                return 0;

            string str = string.Empty;
            // Rounds through text to the nearest whole ten-thousand and scales back: 125,600
            // becomes "13" and returns 130,000. Values under 10,000 return 0 instead of rounding
            // up.
            str = (number / 10000f).ToString("F0");
            long result = long.Parse(str);
            return result * 10000;
        }

        public static string ParseNumberWithTwoFloat(long number)
        {
            ulong unumber = (ulong)number;
            return GetParsedNumberWithTwoFloat(unumber);
        }

        /// <summary>
        /// 处理服务器发过来的押注
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        private static string GetParsedNumberWithTwoFloat(ulong number)
        {
            string str = string.Empty;

            // 亿 keeps two decimals but 万 keeps none: 150,000,000 gives "1.50亿" and 123,456 gives
            // "12万".
            if (number >= 100000000)
            {
                str = (number / 100000000f).ToString("F2") + "亿";
            }
            else if (number >= 10000)
            {
                str = (number / 10000f).ToString("F0") + "万";
            }
            else
            {
                str = number.ToString();
            }
            return str;
        }


        
        /// <summary>
        /// 将数字转字符串
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string GetParsedNumberForBRDZBet(ulong number)
        {
            string str = string.Empty;
            // The 亿 form starts only at 1,000,000,000 while still dividing by 10^8, so
            // 1,234,567,890 gives "12.35亿". Anything smaller is written in full with N0 group
            // separators of the current culture.
            if (number >= 1000000000)
            {
                str = (number / 100000000f).ToString("F2") + "亿";
            }
            else
            {
                str = number.ToString("N0");
            }
            return str;
        }

        /// <summary>
        /// 将数字转字符串
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string GetParsedNumberForBRDZFlyPoint(long number)
        {
            string str = string.Empty;
            // Works like the bet formatter with a Y suffix and treats negatives symmetrically:
            // beyond ±1,000,000,000 the value is shown in units of 10^8, so -2,000,000,000 gives
            // "-20.00Y". In between, both N0 branches give the full grouped number.
            if (number >= 1000000000)
            {
                str = (number / 100000000f).ToString("F2") + "Y";
            }
            else if (number >= 0)
            {
                str = number.ToString("N0");
            }
            else if (number > -1000000000)
            {
                str = number.ToString("N0");
            }
            else
            {
                str = (number / 100000000f).ToString("F2") + "Y";
            }
            return str;
        }

        public static string GetParsedNumberForChipRate(ulong number)
        {
            string str = string.Empty;
            // Only the exact chip values below are mapped; any other number, such as 500, returns
            // an empty string.
            if (number == 100)
            {
                str = "1佰";
            }
            else if (number == 1000)
            {
                str = "1仟";
            }
            else if (number == 10000)
            {
                str = "1万";
            }
            else if (number == 100000)
            {
                str = "10万";
            }
            else if (number == 1000000)
            {
                str = "100万";
            }
            else if (number == 10000000)
            {
                str = "1仟万";
            }
            else if (number == 100000000)
            {
                str = "1亿";
            }
            return str;
        }

    }

}
