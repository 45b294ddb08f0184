using System;
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;
using System.Reflection;

namespace SequenceMaker
{
    public static class Tools
    {
        /// <summary>
        /// Result of CompareVersion, describing strChkVer relative to strBaseVer.
        /// </summary>
        public enum COMP_VER
        {
            EQUAL = 0,
            NEW = 1,
            OLD = 2,
            ERROR = 3
        }

        /// <summary>
        /// バージョン文字列比較用
        /// </summary>
        /// <param name="strChkVer">比較するバージョン文字列</param>
        /// <param name="strBaseVer">比較元のバージョン文字列</param>
        /// <returns>Enum COMP_VER</returns>
        public static COMP_VER CompareVersion(string strChkVer, string strBaseVer)
        {
            COMP_VER iRet = COMP_VER.EQUAL;

            string[] strComp = new string[4];
            string[] strVer = new string[4];

            // A null argument throws here, outside the try block.
            string[] strChk = strChkVer.Split('.');
            string[] strBase = strBaseVer.Split('.');

            try
            {
                // 要素数が4を超える場合はエラー
                Array.Copy(strChk, strComp, strChk.Length);
                Array.Copy(strBase, strVer, strBase.Length);
            }
            catch (ArgumentException)
            {
                // Reached when either string has five or more parts, for example "1.2.3.4.5",
                // because Array.Copy then overruns the four-slot buffer.
                return COMP_VER.ERROR;
            }

            for (int i = 0; i < 4; i++)
            {
                int iChk; int iBase;

                // 各要素が存在しない場合は０
                int.TryParse(strComp[i], out iChk);
                int.TryParse(strVer[i], out iBase);


                // The first differing part from the left decides and later parts are ignored, so
                // "1.10" against "1.9" gives NEW because 10 > 9.
                if (iChk < iBase)
                {
                    // 比較するバージョンが古い
                    iRet = COMP_VER.OLD;
                    break;
                }
                else if (iChk > iBase)
                {
                    // 比較するバージョンが新しい
                    iRet = COMP_VER.NEW;
                    break;
                }
            }

            return iRet;
        }

        /// <summary>
        /// 四捨五入
        /// </summary>
        public static double Round(double d)
        {
            if (d > 0)
            {
                d = d + 0.5;
            }
            else
            {
                d = d - 0.5;
            }

            return Math.Truncate(d);
        }

        public static string GetNumString(string str)
        {
            // Removes every character other than the ASCII digits 0-9, so "A-12 b3" becomes "123",
            // and text with no digits becomes an empty string.
            return Regex.Replace(str, @"[^0-9]", "");
        }


        /// <summary>
        /// 文字列を指定の文字数ごとに区切る
        /// </summary>
        /// <param name="source">区切る文字列</param>
        /// <param name="count">文字数</param>
        /// <returns>区切られた文字列のリスト</returns>
        public static List<string> SubstringAtCount(string source, int count)
        {
            List<string> list = new List<string>();

            // 分割数
            int loopCount = source.Length / count;

            // Rounds the piece count up so a shorter final piece is kept: "abcdefg" with count 3
            // gives 2 + 1 = 3 pieces, "abc", "def" and "g". An empty source yields an empty list,
            // and a count of zero throws DivideByZeroException above.
            if (source.Length % count != 0)
            {
                loopCount++;
            }

            for (int i = 0; i < loopCount; i++)
            {
                // 分割始まりのインデックス
                int startIndex = count * i;

                if (startIndex >= source.Length)
                {
                    // 処理しようとしているハイドの次のハイドがない場合、処理終わり
                    break;
                }

                if (startIndex + count > source.Length)
                {
                    // 残りの文字列が指定された文字数に満たない場合
                    list.Add(source.Substring(startIndex));
                }
                else
                {
                    // 区切る
                    list.Add(source.Substring(startIndex, count));
                }
            }

            return list;
        }

        /// <summary>
        /// バージョン表示文字列の取得
        /// </summary>
        /// <returns>文字列</returns>
        public static string GetVersionStr()
        {
            // アプリケーションバージョン
            Version appVer = Assembly.GetExecutingAssembly().GetName().Version;

            string result = String.Format("{0}.{1}", appVer.Major.ToString(), appVer.Minor.ToString("00"));
            return result;
        }

        /// <summary>
        /// 詳細バージョン表示文字列の取得
        /// </summary>
        /// <returns>文字列</returns>
        public static string GetDetailVersionStr()
        {
            // アプリケーションバージョン
            Version appVer = Assembly.GetExecutingAssembly().GetName().Version;

            string result = String.Format("{0}.{1}.{2}.{3}"
                                        , appVer.Major.ToString()
                                        , appVer.Minor.ToString()
                                        , appVer.Build.ToString()
                                        , appVer.Revision.ToString());
            return result;
        }

        /// <summary>
        /// Copyright表示用文字列の取得
        /// </summary>
        /// <returns>文字列</returns>
        public static string GetCopyrightStr()
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            // Copyright取得
            Object[] attributes = asm.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            // Expects the assembly to carry an AssemblyCopyrightAttribute; with none, indexing the
            // empty array throws IndexOutOfRangeException.
            return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }

        /// <summary>
        /// 行、列の数字からアドレス文字列を取得
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="column">列</param>
        /// <returns>アドレス文字列</returns>
        public static string ConvertRowColumnToAddress(int row, int column)
        {
            string alpha_list = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string alphaStr = "";
            // Works in base 26 with no zero digit: subtracting 1 before each step maps 1 to A and
            // 26 to Z. For column 28, rem = 27 % 26 = 1 gives "B" and column becomes 1, then rem 0
            // gives "A", so row 5 yields "AB5". A column of zero or less adds no letters.
            while (column > 0)
            {
                int rem = (column - 1) % 26;
                alphaStr = alpha_list.Substring(rem, 1) + alphaStr;
                column = (column - 1) / 26;
            }
            alphaStr += row.ToString();
            return alphaStr;
        }

        /// <summary>
        /// OSビルドバージョンの取得
        /// </summary>
        /// <returns>ビルドバージョン</returns>
        public static int GetOSBuildNumber()
        {
            int iBuildNumber = 0;
            // If WMI returns several instances, the last one's BuildNumber wins; with none, 0 is
            // returned.
            ManagementClass osClass = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection osList = osClass.GetInstances();
            foreach (ManagementObject os in osList)
            {
                iBuildNumber = System.Convert.ToInt32(os["BuildNumber"]);
            };
            osList.Dispose();
            osClass.Dispose();

            return iBuildNumber;
        }

        /// <summary>
        /// 適切なファイル名かどうか
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>適切な場合はtrue、不適切な場合はfalse</returns>
        public static bool IsValidFileName(string fileName)
        {
            bool bRet = true;
            // Matches any control character or any of < > : " / \ | ? *. It also matches a
            // reserved device name such as CON or COM1, alone or before a dot, and a trailing dot
            // or space. A match makes the method return false, so true means none of these were
            // found.
            var regex = new Regex(@"[\x00-\x1f<>:""/\\|?*]|^(CON|PRN|AUX|NUL|COM[0-9]|LPT[0-9]|CLOCK\$)(\.|$)|[\. ]$", RegexOptions.IgnoreCase);
            if( regex.IsMatch(fileName) )
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// ファイルのパスやを確認
        /// </summary>
        /// <param name="pathname">パス</param>
        public static bool IsFileExist(string pathname)
        {
            bool bRet = false;

            // Relative paths are resolved against the process's current directory.
            if (System.IO.Path.IsPathRooted(pathname)==true)
            {
                // 絶対パスの場合
                if (System.IO.File.Exists(pathname)==true)
                {
                    bRet = true;
                }
            }else
            {
                // 相対パスの場合
                if( System.IO.File.Exists(CombinePaths(Environment.CurrentDirectory, pathname))==true)
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// パスを結合する（ドライブ名のみの場合は区切り文字を補う）
        /// </summary>
        public static string CombinePaths(params string[] paths)
        {
            if (paths == null)
                return string.Empty;

            if (paths.Length == 0)
                return string.Empty;

            string str = paths[0];
            // A bare drive such as "C:" gets a separator so Path.Combine yields "C:\data.txt"
            // rather than the drive-relative "C:data.txt". When the caller passes an array
            // directly, this changes that array's first element.
            if (str.EndsWith(System.IO.Path.VolumeSeparatorChar.ToString()))
            {
                paths[0] += System.IO.Path.DirectorySeparatorChar.ToString();
            }
            return System.IO.Path.Combine(paths);
        }
    }

    public static class Extensions
    {
        // ディープコピーを行うメソッド
        public static T DeepClone<T>(this T src)
        {
            // stream化
            using (var mStream = new System.IO.MemoryStream())
            {
                // Every type in src's object graph must be marked serializable, otherwise
                // Serialize throws SerializationException. The result shares no references with
                // src, including nested objects.
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                // シリアライズ/デシリアライズする
                formatter.Serialize(mStream, src);
                // Rewinds the stream, because Serialize leaves the position at the end and
                // Deserialize reads from the current position.
                mStream.Seek(0, System.IO.SeekOrigin.Begin);
                return (T)formatter.Deserialize(mStream);
            }
        }
    }

}
