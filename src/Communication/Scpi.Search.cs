/*
 * Resolves incoming SCPI commands to responses. SearchCommand walks the configured ScpiCommands
 * list and returns the response of the first entry whose long or short colon-separated form
 * matches, optionally matching the parameter as well. SpecialCommand handles IEEE 488.2 common
 * commands such as *CLS, *ESR? and *IDN? by reading and updating the status registers Sesr, Stb,
 * Seser and Srer that the class shares. When a matched response equals the ResponseInput
 * placeholder, SearchCommand asks the user for the reply through a modal dialog and reports
 * cancellation through isAbort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SequenceMaker;
using StringExtensions;

namespace Communication
{
    public partial class Scpi
    {
        /// <summary>
        /// Group 1 captures a lowercase run that is followed by a colon, whitespace or '?', which
        /// group 2 captures, and group 3 captures a lowercase run that ends the string; in
        /// "MEASure:TEMPerature?" it matches "ure:" and "erature?".
        /// </summary>
        private Regex RegexLower = new Regex(@"([a-z]+)([:\s\?])|([a-z]+$)");

        public Scpi()
        {
        }

        /// <summary>
        /// コマンド検索処理
        /// </summary>
        /// <param name="fullCommand">Scpiプロトコルの先頭にはshortやlongの情報が無条件で付与されてしまうので、それを削除した元のコマンド</param>
        /// <param name="searchCommand">":"で繋がれたコマンド、パラメータを除く(ex.″:MEASure:TEMPerature?″"</param>
        /// <param name="searchParameter">パラメータ(ex.″12″、searchCommandが":ALC:VALue 12"の場合ここには"12"が入る)</param>
        /// <param name="shortSearchCommand">shortコマンド</param>
        /// <param name="matchType">パラメータマッチング方法。0:コマンド, パラメータあり. 1:コマンド、パラメーラなし, 2:コマンドのみ</param>
        /// <param name="response">レスポンス</param>
        /// <param name="isAbort">中止フラグ。中止ならtrue、継続ならfalse</param>
        /// <returns></returns>
        private bool SearchCommand(string fullCommand, string searchCommand, string searchParameter, string shortSearchCommand, MatchType matchType, 
                                   ref string response, ref bool isAbort)
        {
            char[] charSeparate = { ':' };
            bool result = false;
            bool isScpiCommandMatch;

            // Splitting on ':' with empty entries removed drops the leading colon, so
            // ":MEASure:TEMPerature?" becomes ["MEASure", "TEMPerature?"]; the short form is split
            // the same way so that both are handed to CompareCommand as segment lists.
            List<string> longSearchCommand = searchCommand.Split(charSeparate, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<string> shortSearchCommands = shortSearchCommand.Split(charSeparate, StringSplitOptions.RemoveEmptyEntries).ToList();

            // コマンド検索
            for (int i = 0; i < ScpiCommands.Count; i++)
            {
                // Each branch compares the command. CommandAndParameter also needs the stored
                // Parameter to equal searchParameter ignoring case, and NoParameter needs the
                // stored Parameter to be empty; a null stored Parameter fails that test. Any other
                // match type ignores the parameter.
                if (matchType == MatchType.CommandAndParameter)
                {
                    // パラメータありのコマンドの場合
                    isScpiCommandMatch = CompareCommand(longSearchCommand, shortSearchCommands, ScpiCommands[i].LongCommand, ScpiCommands[i].ShortCommand) &&
                                         searchParameter.Equals(ScpiCommands[i].Parameter, StringComparison.OrdinalIgnoreCase);
                }
                else if (matchType == MatchType.NoParameter)
                {
                    // パラメータなしのコマンドの場合
                    isScpiCommandMatch = CompareCommand(longSearchCommand, shortSearchCommands, ScpiCommands[i].LongCommand, ScpiCommands[i].ShortCommand) &&
                                         "".Equals(ScpiCommands[i].Parameter, StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    isScpiCommandMatch = CompareCommand(longSearchCommand, shortSearchCommands, ScpiCommands[i].LongCommand, ScpiCommands[i].ShortCommand);
                }

                // The loop stops at the first matching entry, so when several entries match, the
                // earliest one in ScpiCommands wins.
                if (isScpiCommandMatch == true)
                {
                    result = true;
                    response = ScpiCommands[i].Response;

                    // ユーザ設定での値が"${INPUT}"の場合、入力ボックスを表示する
                    if (response.Trim().Equals(ResponseInput, StringComparison.OrdinalIgnoreCase))
                    {
                        // The trimmed full command is shown in the dialog, and the placeholder
                        // response is replaced only after the user confirms.
                        using (Form_Input form = new Form_Input(fullCommand.Trim(), "", 0))
                        {
                            form.ShowDialog();

                            // キャンセルの場合は、即終了
                            if (form.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                            {
                                // On cancel the loop ends with result already true, so callers
                                // must check isAbort before using response.
                                isAbort = true;
                                break;
                            }

                            response = form.Value;
                        }
                    }

                    break;
                }
            }
            // True whenever an entry matched, including when the input dialog was cancelled;
            // response is left untouched when nothing matched.
            return result;
        }

        /// <summary>
        /// 特殊コマンド処理
        /// </summary>
        /// <param name="searchCommand">検索コマンド</param>
        /// <param name="searchParameter">検索パラメータ</param>
        /// <param name="response">応答データ</param>
        /// <returns></returns>
        private bool SpecialCommand(string searchCommand, string searchParameter, ref string response)
        {
            bool result = false;

            if (searchCommand.Equals("*CLS", StringComparison.OrdinalIgnoreCase))
            {
                // *CLS clears the event register and status byte but keeps the enable masks Seser
                // and Srer, unlike *RST.
                Sesr = 0;
                Stb = 0;
            }
            else if (searchCommand.Equals("*ESE", StringComparison.OrdinalIgnoreCase))
            {
                // The parsed byte becomes the event status enable mask; for example, a parameter
                // of "32" is stored as 32.
                TryParse.StringToValue(searchParameter, out byte value);
                Seser = value;
            }
            else if (searchCommand.Equals("*ESE?", StringComparison.OrdinalIgnoreCase))
            {
                // Format "D" writes the plain decimal value, so 36 gives "36".
                response = Seser.ToString("D");
            }
            else if (searchCommand.Equals("*ESR?", StringComparison.OrdinalIgnoreCase))
            {
                // Reading this register is destructive: a second *ESR? returns "0" unless a bit is
                // set again in between.
                response = Sesr.ToString("D");

                // 標準イベント・ステータス・レジスタを呼んだらクリア
                Sesr = 0;
            }
            else if (searchCommand.Equals("*IDN?", StringComparison.OrdinalIgnoreCase))
            {
                // The reply is four comma-separated identification fields, the last being the
                // version from Tools prefixed with "V".
                response = "BRILAVEL,SequenceMaker,0," + "V" + Tools.GetVersionStr();
            }
            else if (searchCommand.Equals("*OPC", StringComparison.OrdinalIgnoreCase))
            {
                // 操作完了としてOPCビットをセットする
                Sesr = Sesr | SESR.OPC;
            }
            else if (searchCommand.Equals("*OPC?", StringComparison.OrdinalIgnoreCase))
            {
                // OPCビットをセットする
                Sesr = Sesr | SESR.OPC;

                // ３節633頁の最後、1を返しても後続のコマンドに影響しないが1を返す
                response = "1";
            }
            else if (searchCommand.Equals("*RCL", StringComparison.OrdinalIgnoreCase) || searchCommand.Equals("*SAV", StringComparison.OrdinalIgnoreCase))
            {
                // パネル設定用の制御コマンドの為、ここでは単にSESRの実行エラー(４節716頁)をセットするのみ
                Sesr = Sesr | SESR.EXE;
            }
            else if (searchCommand.Equals("*OPT?", StringComparison.OrdinalIgnoreCase))
            {
                response = "0";     // 表6.3-11 (2841頁) ないのでそれを表す値である0を返す
            }
            else if (searchCommand.Equals("*RST", StringComparison.OrdinalIgnoreCase))
            {
                // パネル設定用の制御コマンドの為、ここでは単にステータスレジスタ・イベント・イネーブルをリセットする
                Sesr = 0;
                Stb = 0;

                // Unlike *CLS, *RST also zeroes both enable masks.
                Seser = 0;
                Srer = 0;
            }
            else if (searchCommand.Equals("*SRE", StringComparison.OrdinalIgnoreCase))
            {
                // Sets the service request enable mask from the parsed byte, in the same way as
                // *ESE.
                TryParse.StringToValue(searchParameter, out byte value);
                Srer = value;
            }
            else if (searchCommand.Equals("*SRE?", StringComparison.OrdinalIgnoreCase))
            {
                response = Srer.ToString("D");
            }
            else if (searchCommand.Equals("*STB?", StringComparison.OrdinalIgnoreCase))
            {
                response = Stb.ToString("D");
            }
            else if (searchCommand.Equals("*TRG", StringComparison.OrdinalIgnoreCase))
            {   
                // 本機種では意味がないので何もしない  p47
            }
            else if (searchCommand.Equals("*TST?", StringComparison.OrdinalIgnoreCase))
            {   
                // 本機種では自己診断テストしない。 p 701 
                // 但し、ソフトウェア自己診断は行う(このクラスでは対応せず）
                response = "0"; // :6.3-11 (p2841) 自己診断項目が無いのでそれを表す"0"を返す
            }
            else if (searchCommand.Equals("*WAI", StringComparison.OrdinalIgnoreCase))
            {
                // “待つ”命令で特に何もしない。p646
            }
            else
            {
                // その他のコマンド
                Sesr = Sesr | SESR.CME;
            }

            return result;
        }
    }
}
