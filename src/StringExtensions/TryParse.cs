using System.Globalization;
using SequenceMaker;

namespace StringExtensions
{
    public static class TryParse
    {
        /// <summary>
        /// 字串轉數值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool StringToValue(string str, out byte val)
        {
            val = 0;
            // There is no mul scale or comma swap here; the byte parse takes the text as is, and
            // anything outside 0 to 255 fails.
            return byte.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out val);
        }
        /// <summary>
        /// 字串轉數值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="val"></param>
        /// <param name="mul"></param>
        /// <returns></returns>
        public static bool StringToValue(string str, out short val, int mul = 1)
        {
            val = 0;
            // Parsing goes through double so that decimal text and the mul scale work; Tools.Round
            // is applied before the cast, and a value outside short fails.
            var ret = StringToValue(str, out double dVal, mul);
            if (ret)
            {
                dVal = Tools.Round(dVal);
                ret = dVal >= short.MinValue && dVal <= short.MaxValue;
            }
            if (ret)
            {
                val = (short)dVal;
            }
            return ret;
        }
        /// <summary>
        /// 字串轉數值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="val"></param>
        /// <param name="mul"></param>
        /// <returns></returns>
        public static bool StringToValue(string str, out int val, int mul = 1)
        {
            val = 0;
            var ret = StringToValue(str, out double dVal, mul);
            if (ret)
            {
                dVal = Tools.Round(dVal);
                ret = dVal >= int.MinValue && dVal <= int.MaxValue;
            }
            if (ret)
            {
                val = (int)dVal;
            }
            return ret;
        }
        /// <summary>
        /// 字串轉數值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="val"></param>
        /// <param name="mul"></param>
        /// <returns></returns>
        public static bool StringToValue(string str, out long val, int mul = 1)
        {
            val = 0;
            var ret = StringToValue(str, out double dVal, mul);
            if (ret)
            {
                dVal = Tools.Round(dVal);
                // long.MaxValue as a double is 2^63, one past the range.
                ret = dVal >= long.MinValue && dVal < long.MaxValue;
            }
            if (ret)
            {
                val = (long)dVal;
            }
            return ret;
        }
        /// <summary>
        /// 字串轉數值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="val"></param>
        /// <param name="mul"></param>
        /// <returns></returns>
        public static bool StringToValue(string str, out double val, int mul = 1)
        {
            val = 0;
            // Commas become dots so that "1,5" and "1.5" both parse as 1.5 on any PC, but a
            // thousands separator is lost too, so "1,000" fails to parse.
            str = str.Replace(",", ".");
            // InvariantCulture with NumberStyles.Any keeps the result independent of the PC's
            // regional settings.
            var ret = double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out val);
            // The scale is applied even after a failed parse, which is harmless because val is
            // still 0; for example, "2.5" with mul 1000 gives 2500.
            val *= mul;
            return ret;
        }
    }
}
