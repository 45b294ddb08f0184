/*
 * Extension helpers that turn numbers and DateTime values into culture-independent text, test a
 * string against a set, and parse loosely written hex text into bytes. ToByteSequence splits the
 * text into tokens, strips common hex markers, drops any token IsHex rejects, pads odd-length
 * tokens and yields bytes lazily. ToByteArray forces that sequence into an array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace StringExtensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// 數值轉字串
        /// </summary>
        /// <param name="val"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ValueToString(this byte val, string format = "G")
        {
            // The invariant culture keeps the output independent of the machine's regional
            // settings. For example, 255 with "X2" gives "FF", and a format the type does not
            // accept throws FormatException.
            return val.ToString(format, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 數值轉字串
        /// </summary>
        /// <param name="val"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ValueToString(this short val, string format = "G")
        {
            return val.ToString(format, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 數值轉字串
        /// </summary>
        /// <param name="val"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ValueToString(this int val, string format = "G")
        {
            return val.ToString(format, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 數值轉字串
        /// </summary>
        /// <param name="val"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ValueToString(this long val, string format = "G")
        {
            return val.ToString(format, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 數值轉字串
        /// </summary>
        /// <param name="val"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ValueToString(this double val, string format = "G")
        {
            // Under the invariant culture, 1.5 prints as "1.5" even on machines whose culture uses
            // a comma as the decimal separator.
            return val.ToString(format, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 數值轉字串
        /// </summary>
        /// <param name="val"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ValueToString(this decimal val, string format = "G")
        {
            // With "G", decimal keeps its stored scale, so 1.50m prints as "1.50".
            return val.ToString(format, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 數值轉字串
        /// </summary>
        /// <param name="val"></param>
        /// <param name="type">DATE yyyy/MM/dd TIME HH:mm:ss TIMEMS HH:mm:ss.fff DATETIMEMS yyyy/MM/dd HH:mm:ss.fff</param>
        /// <returns></returns>
        public static string ValueToString(this DateTime val, string type = "")
        {
            // Matching is exact and case-sensitive; any other value, including the "" default,
            // falls through to the plain date-and-time branch.
            string str = "";
            if (type == "DATE")
            {
                str = val.ToString("yyyy", CultureInfo.InvariantCulture) + "/" + val.ToString("MM", CultureInfo.InvariantCulture) + "/" + val.ToString("dd", CultureInfo.InvariantCulture);
            }
            else if (type == "TIME")
            {
                str = val.ToString("HH", CultureInfo.InvariantCulture) + ":" + val.ToString("mm", CultureInfo.InvariantCulture) + ":" + val.ToString("ss", CultureInfo.InvariantCulture);
            }
            else if (type == "TIMEMS")
            {
                // HH is the 24-hour clock and fff is milliseconds, so a quarter past three in the
                // afternoon with 42 ms gives "15:15:00.042".
                str = val.ToString("HH", CultureInfo.InvariantCulture) + ":" + val.ToString("mm", CultureInfo.InvariantCulture) + ":" + val.ToString("ss", CultureInfo.InvariantCulture) + "." + val.ToString("fff", CultureInfo.InvariantCulture);
            }
            else if (type == "DATETIMEMS")
            {
                // Date and time are joined by a single space, with milliseconds appended after a
                // dot.
                str = val.ToString("yyyy", CultureInfo.InvariantCulture) + "/" + val.ToString("MM", CultureInfo.InvariantCulture) + "/" + val.ToString("dd", CultureInfo.InvariantCulture) + " "
                    + val.ToString("HH", CultureInfo.InvariantCulture) + ":" + val.ToString("mm", CultureInfo.InvariantCulture) + ":" + val.ToString("ss", CultureInfo.InvariantCulture) + "." + val.ToString("fff", CultureInfo.InvariantCulture);
            }
            else
            {
                // The same as DATETIMEMS but without the milliseconds part.
                str = val.ToString("yyyy", CultureInfo.InvariantCulture) + "/" + val.ToString("MM", CultureInfo.InvariantCulture) + "/" + val.ToString("dd", CultureInfo.InvariantCulture) + " "
                    + val.ToString("HH", CultureInfo.InvariantCulture) + ":" + val.ToString("mm", CultureInfo.InvariantCulture) + ":" + val.ToString("ss", CultureInfo.InvariantCulture);
            }

            return str;
        }

        /// <summary>
        /// 檢查字串是否有相同的item
        /// </summary>
        /// <param name="self"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool IsAny(this string self, params string[] values)
        {
            // Comparison is ordinal through ==, so "a" does not match "A"; no values gives false,
            // and a null self matches only a null entry.
            return values.Any(c => c == self);
        }
        /// <summary>
        /// hex string 轉 byte array 序列
        /// </summary>
        /// <param name="hexadecimalString"></param>
        /// <returns></returns>
        public static IEnumerable<byte> ToByteSequence(this string hexadecimalString)
        {
            char[] delimiters = new char[] { ' ', ',', '-', ':', '\t' };
            // Removing empty entries keeps runs such as ", " or doubled spaces from producing
            // empty tokens.
            string[] hexadecimalArray = hexadecimalString.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            for ( var elementIndex = 0; elementIndex < hexadecimalArray.Length; elementIndex++ )
            {
                // Markers are removed wherever they appear and are case-sensitive. "0x1F", "1FH"
                // and "$1F" all become "1F", but "0X1F" keeps its X and "1Fh" keeps its h, so
                // IsHex rejects both and they are dropped.
                string hexadecimalElement = hexadecimalArray[ elementIndex ].Replace("0x", "").Replace("H", "").Replace("$", "");
                // A rejected token is skipped without an error. A token reduced to nothing, such
                // as a bare "0x", passes IsHex but yields no bytes.
                if (IsHex(hexadecimalElement))
                {
                    if (hexadecimalElement.Length % 2 != 0)
                    {
                        // Padding on the left keeps the value, so "ABC" becomes "0ABC" and yields
                        // 0x0A then 0xBC.
                        hexadecimalElement = "0" + hexadecimalElement;
                    }
                    for ( var byteIndex = 0; byteIndex < hexadecimalElement.Length / 2; byteIndex++ )
                    {
                        // Bytes come out in written order, so "1234" yields 0x12 then 0x34.
                        // Because this is an iterator, nothing runs until enumeration begins, and
                        // each new enumeration parses the text again.
                        yield return Convert.ToByte(hexadecimalElement.Substring(byteIndex * 2, 2), 16);
                    }
                }
            }
        }
        /// <summary>
        /// hex string 轉 byte array
        /// </summary>
        /// <param name="hexadecimalString"></param>
        /// <returns></returns>
        public static byte[] ToByteArray(this string hexadecimalString)
        {
            // Enumerating here runs the whole parse at once, so an exception from a null string
            // surfaces at this call rather than later.
            return ToByteSequence(hexadecimalString).ToArray();
        }
        /// <summary>
        /// Uri.IsHexDigit accepts 0-9, a-f and A-F; an empty string has no characters to reject and
        /// returns true.
        /// </summary>
        internal static bool IsHex(string checkString)
        {
            foreach (char c in checkString)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
