/*
 * Builds a lookup table from user-defined command entries and answers incoming SCPI-style text
 * commands from it. MakeScpiCommands must run first: it splits each entry into a path and a
 * parameter and keeps both the long keyword path and its short form, with the lowercase letters
 * removed. SearchCommand then splits a received line at semicolons outside quotes, completes
 * relative headers, and matches each part against the table at three levels of strictness. Parts
 * with no match fall back to built-in IEEE 488.2 common commands, which read and write the private
 * status registers, and the replies are joined with semicolons into Response. The receive buffer
 * methods put together command lines from incoming text under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SequenceMaker;
using System.Windows.Forms;

namespace Communication
{
    /// <summary>
    /// Each instance holds its own state across calls: the command table, the status and enable
    /// registers, and the pending receive text.
    /// </summary>
    [Serializable]
    public partial class Scpi
    {
        /// <summary>
        /// SCPIコマンド
        /// </summary>
        public class ScpiCommand
        {
            /// <summary>
            /// コマンド リファレンス用
            /// </summary>
            public string Command { get; set; } = "";

            /// <summary>
            /// パラメータ
            /// </summary>
            public string Parameter { get; set; } = "";

            /// <summary>
            /// 長いコマンド
            /// </summary>
            public List<string> LongCommand { get; set; } = new List<string>();

            /// <summary>
            /// 短いコマンド
            /// </summary>
            public List<string> ShortCommand { get; set; } = new List<string>();

            /// <summary>
            /// 返答
            /// </summary>
            public string Response { get; set; } = "";

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ScpiCommand()
            {

            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="command">コマンド</param>
            /// <param name="parameter">パラメータ</param>
            /// <param name="longCommand">長いコマンド</param>
            /// <param name="shortCommand">短いコマンド</param>
            /// <param name="response">返答</param>
            public ScpiCommand(string command, string parameter, List<string> longCommand, List<string> shortCommand, string response)
            {
                // The lists are stored as given, not copied, so later changes to them change how
                // this entry matches.
                Command = command;
                Parameter = parameter;
                LongCommand = longCommand;
                ShortCommand = shortCommand;
                Response = response;
            }
        }

        #region ○定数定義
        /// <summary>
        /// A response that is exactly ${INPUT}, ignoring case and surrounding spaces, asks the user
        /// for the reply; a response starting with ${MACRO} runs a workbook macro. Any other
        /// response is sent back as written.
        /// </summary>
        private const string ResponseInput   = "${INPUT}";
        private const string ResponseMacroExec = "${MACRO}";
        
        /// <summary>
        /// Strictness levels that SearchCommand tries in this order, from command plus exact
        /// parameter down to the command path alone.
        /// </summary>
        private enum MatchType
        {
            CommandAndParameter,
            NoParameter,
            CommandOnly,
        }
        #endregion ○定数定義
        
        #region ○構造体
        /// <summary>
        /// Bit layout of the IEEE 488.2 standard event status register. Bits are combined with |
        /// and reported in decimal by *ESR?, so OPC and CME together read as 33.
        /// </summary>
        [System.Flags]
        public enum SESR : byte
        {
            OPC = 0x01,
            RQC = 0x02,
            QYE = 0x04,
            DDE = 0x08,
            EXE = 0x10,
            CME = 0x20,
            URQ = 0x40,
            PON = 0x80,
        }
        
        /// <summary>
        /// RQS and MSS share bit 6, as in IEEE 488.2, so both names give the same value.
        /// </summary>
        [System.Flags]
        public enum STB : byte
        {
            MAV = 0x10,
            ESB = 0x20,
            RQS = 0x40,
            MSS = 0x40,
        }
        #endregion ○構造体
        
        #region ○変数定義
        public string Command { get; set; } = "";
        public string Response { get; set; } = "";

        /// <summary>
        /// 仮想コマンド
        /// </summary>
        private List<VirtualCommand> VirtualCommands = new List<VirtualCommand>();
        
        /// <summary>
        /// *OPC, *OPC? and undefined commands set Sesr bits; *CLS, *RST and ResetStatus clear Sesr
        /// and Stb.
        /// </summary>
        private SESR Sesr;
        private STB Stb;
        
        /// <summary>
        /// Text received but not yet taken out as a command line; every read and write of it goes
        /// through ReceiveBufferSyncObject.
        /// </summary>
        private string ReceiveBuffer = "";
        private object ReceiveBufferSyncObject = new object();

        private List<ScpiCommand> ScpiCommands = new List<ScpiCommand>();
        
        /// <summary>
        /// Enable registers written by *ESE and *SRE and echoed back by their queries; *RST and
        /// ResetStatus clear them, but *CLS keeps them.
        /// </summary>
        private byte Seser;
        private byte Srer;

        /// <summary>
        /// Removes the lowercase tail of each keyword and keeps the following colon, space or
        /// question mark through $2, so "MEASure:VOLTage?" becomes "MEAS:VOLT?". A keyword written
        /// entirely in lowercase vanishes, so the short form can have fewer segments than the long
        /// one.
        /// </summary>
        private readonly Regex RegexLowercaseLetter = new Regex(@"([a-z]+)([:\s\?])|([a-z]+$)", RegexOptions.Compiled);
        /// <summary>
        /// Matches only semicolons followed by an even number of double quotes up to the end, that
        /// is, semicolons outside quoted strings: A "x;y";B splits into A "x;y" and B.
        /// </summary>
        private readonly Regex RegexCompoundCommand = new Regex(";(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)", RegexOptions.Compiled);
        /// <summary>
        /// Same quote rule for commas, also absorbing spaces around them: 1 , "a,b" splits into 1
        /// and "a,b".
        /// </summary>
        private readonly Regex RegexCommaSeparatedDoubleQuote = new Regex(@"\s*,\s*(?=(?:[^\""]*\""[^\""]*\"")*[^\""]*$)", RegexOptions.Compiled);

        /// <summary>
        /// Set by SearchCommand when an input dialog is cancelled or a macro call fails; reset at
        /// the start of every search.
        /// </summary>
        public bool IsAbort { get; set; }
        #endregion ○変数定義
        
        #region ●公開関数
        /// <summary>
        /// SCPIコマンドを作成する
        /// </summary>
        /// <param name="virtualCommands">仮想コマンド</param>
        /// <returns>成否[true：成功 false：失敗]</returns>
        public bool MakeScpiCommands(List<VirtualCommand> virtualCommands)
        {
            char[] splitChar = new char[] { ':' };
            bool ret = true;

            // 仮想コマンドをセットする
            this.VirtualCommands = virtualCommands;

            // SCPIコマンドを初期化する
            Command = "";
            Response = "";
            this.ScpiCommands.Clear();

            for (int index = 0; index < this.VirtualCommands.Count; index++)
            {
                // 文字列の先頭と末尾のスペースを削除
                var cmd = this.VirtualCommands[index].Command.Trim();

                // 空文字列をスキップする
                if (cmd == "")
                {
                    continue;
                }
                
                // パラメータを切り取る
                var param = "";
                // Everything after the first space is the parameter. "SOURce:VOLTage 5" gives path
                // "SOURce:VOLTage" and parameter "5", long segments SOURce and VOLTage, and short
                // segments SOUR and VOLT. A leading colon leaves no empty segment, because of
                // RemoveEmptyEntries.
                var paramIndex = cmd.IndexOf(" ");
                
                if (paramIndex != -1)
                {
                    param = cmd.Substring(paramIndex + 1).Trim();
                    cmd = cmd.Substring(0, paramIndex).Trim();
                }

                // 長いコマンドを変換する
                var longCommand = cmd.Split(splitChar, StringSplitOptions.RemoveEmptyEntries).ToList();

                // 短いコマンドを変換する
                var shortCommand = RegexLowercaseLetter.Replace(cmd, "$2").Split(splitChar, StringSplitOptions.RemoveEmptyEntries).ToList();

                // Entries keep the order of the virtual command list, and matching stops at the
                // first hit, so earlier entries win over later duplicates.
                this.ScpiCommands.Add(new ScpiCommand(cmd, param, longCommand, shortCommand, this.VirtualCommands[index].Response));
            }

            return ret;
        }

        /// <summary>
        /// コマンドを検索する
        /// </summary>
        /// <param name="command">検索するコマンド</param>
        /// <returns>成否[true：成功 false：失敗]</returns>
        public bool SearchCommand(string command)
        {
            var header = "";
            var responses = new List<string>();
            bool ret = true;

            this.Command = command;
            this.Response = "";
            IsAbort = false;

            // 複合コマンドを分割する
            foreach (var scpiCommand in this.RegexCompoundCommand.Split(command))
            {
                // 文字列の先頭と末尾のスペースを削除
                var cmd = scpiCommand.Trim();

                // 空文字列をスキップする
                if (cmd == "")
                {
                    continue;
                }

                // パラメータを切り取る
                var param = "";
                // Uses the same first-space rule as the table entries, so both sides are split the
                // same way before comparing.
                var paramIndex = cmd.IndexOf(" ");

                if (paramIndex != -1)
                {
                    // コマンドとパラメータを切り取る
                    param = cmd.Substring(paramIndex + 1).Trim();
                    cmd = cmd.Substring(0, paramIndex).Trim();
                }

                // The first character decides how the path is completed: common commands starting
                // with * are used as written and leave the header unchanged.
                var c = cmd.FirstOrDefault();
                switch (c)
                {
                    case '*':
                        break;

                    default:
                        // An absolute path such as ":MEAS:VOLT?" sets the header to ":MEAS", the
                        // path without its last keyword.
                        if (c == ':')            // フルサフィックスを探す
                        {
                            // :で分割する
                            int sep = cmd.LastIndexOf(":");
                            
                            // 末尾のコマンドを切り捨てる
                            header = cmd.Substring(0, sep);
                        }
                        else if (header != "")
                        {
                            // A relative part takes its header from an earlier part of the same
                            // line: in "MEAS:VOLT?;CURR?" the second part becomes ":MEAS:CURR?".
                            // header starts empty on every call, so nothing carries over between
                            // lines.
                            cmd = header + ":" + cmd;
                        }
                        else
                        {
                            // The first relative part of a line is treated as absolute and sets
                            // the header for the parts after it.
                            cmd = ":" + cmd;
                            int sep = cmd.LastIndexOf(":");
                            // 末尾のコマンドを切り捨てる
                            header = cmd.Substring(0, sep);
                        }
                        break;
                }

                // ショートサフィックスに変換する
                var shortCmd = RegexLowercaseLetter.Replace(cmd, "$2");

                // 応答するコマンド
                var response = "";

                // 仮想シリアルポートのコマンドを検索する
                bool isAbort = false;
                

                // Levels go from strictest to loosest. With entries "VOLT 5" and "VOLT", the input
                // "VOLT 5" takes the first entry and "VOLT 3" takes the second through
                // NoParameter. If only "VOLT 5" existed, "VOLT 3" would still reach it through
                // CommandOnly.
                if (this.CompareCommand(
                                scpiCommand,
                                cmd,
                                param,
                                shortCmd,
                                MatchType.CommandAndParameter,
                                ref response,
                                ref isAbort))
                {       // パラメータ込みのコマンドのマッチ

                    // An abort skips the remaining parts; the aborted part adds nothing, so
                    // Response holds only the replies of earlier parts.
                    if (isAbort == true)
                    {
                        this.IsAbort = true;
                        ret = false;
                        break;
                    }
                }
                else if(
                        this.CompareCommand(
                                scpiCommand,
                                cmd,
                                param,
                                shortCmd,
                                MatchType.NoParameter,
                                ref response,
                                ref isAbort))
                {   // パラメータなしのコマンドのマッチ

                    if (isAbort == true)
                    {
                        this.IsAbort = true;
                        ret = false;
                        break;
                    }
                }
                else if(
                        this.CompareCommand(
                            scpiCommand,
                            cmd,
                            param,
                            shortCmd,
                            MatchType.CommandOnly,
                            ref response,
                            ref isAbort))
                {   // コマンドのみのマッチ

                    if (isAbort == true)
                    {
                        this.IsAbort = true;
                        ret = false;
                        break;
                    }
                }
                else                        // コードビハインドのコマンドの検索
                {
                    // Built-in commands are consulted only when no table entry matched, so a table
                    // entry such as *IDN? overrides the built-in reply.
                    this.CompareSystemCommand(
                                    cmd,
                                    param,
                                    ref response);
                }

                // "?"で終わっている場合、応答コマンドを配列に格納する
                if (cmd.LastOrDefault() == '?' || response != "")
                {
                    // A query always adds an entry, even an empty one, so reply positions line up
                    // with the queries: for "A?;B?" with only B answered, Response is ";" followed
                    // by B's value. A non-query adds an entry only when it produced text.
                    responses.Add(response);
                }
            }
            
            // 応答する
            this.Response = String.Join(";", responses);
            return ret;
        }

        /// <summary>
        /// ステータス情報をリセットする
        /// </summary>
        public void ResetStatus()
        {
            Sesr = 0x00;
            Stb = 0x00;
            this.Seser = 0x00;
            this.Srer = 0x00;
        }

        /// <summary>
        /// 受信バッファをクリアする
        /// </summary>
        public void ClearReceiveBuffer()
        {
            lock (ReceiveBufferSyncObject)
            {
                ReceiveBuffer = "";
            }
        }

        /// <summary>
        /// 受信バッファに追加する
        /// </summary>
        /// <param name="receiveData">受信データ</param>
        public void StoreReceiveBuffer(string receiveData)
        {
            lock (ReceiveBufferSyncObject)
            {
                // The lock stops appends from interleaving with extraction in GetReceiveCommand
                // when the two run on different threads.
                ReceiveBuffer += receiveData;
            }
        }

        /// <summary>
        /// 受信バッファからコマンドを取り出す
        /// </summary>
        /// <param name="command">受信したコマンド</param>
        /// <returns>成否[true：成功 false：失敗]</returns>
        public bool GetReceiveCommand(ref string command)
        {
            bool ret = false;
            command = "";

            lock (ReceiveBufferSyncObject)
            {
                // 先頭の改行とキャリッジリターンを削除する
                ReceiveBuffer = ReceiveBuffer.TrimStart('\r', '\n');

                // Either CR or LF ends a command. The line end itself stays at the front of the
                // buffer and is removed by the next call's TrimStart: from "\r\n*IDN?\r\nMEAS"
                // this call returns "*IDN?" and leaves "\r\nMEAS", and "MEAS" waits for its own
                // line end. With no complete line, the result is false and command is empty.
                int lineFeedCode = ReceiveBuffer.IndexOfAny(new char[]{ '\r', '\n' } );
                if (lineFeedCode >= 0)
                {
                    // 受信したデータを返す
                    command = ReceiveBuffer.Substring(0, lineFeedCode);

                    // 受信データを受信バッファから削除する
                    ReceiveBuffer = ReceiveBuffer.Remove(0, lineFeedCode);

                    ret = true;
                }
            }

            return ret;
        }
        
        /// <summary>
        /// コマンドを比較する
        /// </summary>
        /// <param name="longSearchCommand">長い検索コマンド</param>
        /// <param name="shortSearchCommand">短い検索コマンド</param>
        /// <param name="longCompareCommand">長い比較コマンド</param>
        /// <param name="shortCompareCommand">短い比較コマンド</param>
        /// <returns>比較結果[true：一致 false：不一致]</returns>
        private bool CompareCommand(
                                    List<string> longSearchCommand,
                                    List<string> shortSearchCommand,
                                    List<string> longCompareCommand,
                                    List<string> shortCompareCommand)
        {
            // The long forms must have the same segment count. Each segment then matches if any
            // pairing of the input's long or short keyword with the entry's long or short keyword
            // is equal, ignoring case. The extra count checks guard the short lists, which can be
            // shorter. For entry "MEASure:VOLTage?", both ":MEAS:VOLT?" and ":MEASURE:VOLTAGE?"
            // match, but ":MEAS:VOLT" does not, since the ? stays on the last segment.
            var ret = true;

            // コマンド数が同じかチェック
            if (longSearchCommand.Count != longCompareCommand.Count)
            {
                // 不一致
                return false;
            }

            for (int i = 0; i < longSearchCommand.Count; i++)
            {
                // 日本語を含むコマンドの場合、StringComparison.OrdinalIgnoreCaseにしないと
                // LastIndexOf()メソッドの":?"で間違ったコマンドと判定される
                if (longSearchCommand[i].Equals(longCompareCommand[i], StringComparison.OrdinalIgnoreCase) ||
                    (longSearchCommand.Count == shortCompareCommand.Count && longSearchCommand[i].Equals(shortCompareCommand[i], StringComparison.OrdinalIgnoreCase)) ||
                    ((longSearchCommand.Count == shortSearchCommand.Count && shortSearchCommand.Count == shortCompareCommand.Count) && ((shortSearchCommand[i].Equals(longCompareCommand[i], StringComparison.OrdinalIgnoreCase)) || (shortSearchCommand[i].Equals(shortCompareCommand[i], StringComparison.OrdinalIgnoreCase)))))
                {

                }
                else
                {
                    // 不一致
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// コマンドを検索する
        /// </summary>
        /// <param name="fullCommand">コマンド</param>
        /// <param name="searchCommand">比較するコマンド</param>
        /// <param name="searchParameter">比較するパラメータ</param>
        /// <param name="shortSearchCommand">短い比較するコマンド</param>
        /// <param name="matchType">検索方法</param>
        /// <param name="response">応答</param>
        /// <param name="isAbort">中断</param>
        /// <returns>結果[true：一致する false：一致しない]</returns>
        private bool CompareCommand(
                                    string fullCommand,
                                    string searchCommand,
                                    string searchParameter,
                                    string shortSearchCommand,
                                    MatchType matchType,
                                    ref string response,
                                    ref bool isAbort)
        {
            var splitChar = new char[] { ':' };
            var result = false;

            // 検索するコマンドの":"で区切る
            var longSearchCommand = searchCommand.Split(splitChar, StringSplitOptions.RemoveEmptyEntries).ToList();
            
            // 検索するショートコマンドの":"で区切る
            var shortSearchCommands = shortSearchCommand.Split(splitChar, StringSplitOptions.RemoveEmptyEntries).ToList();

            // 仮想シリアルポートのコマンドを検索する
            for (int i = 0; i < this.ScpiCommands.Count; i++)
            {
                // 結果を初期化する
                result = false;

                // Each call tests the whole table at one level only; the caller moves to the next
                // level when the whole table fails.
                if(matchType == MatchType.CommandAndParameter)
                {
                    result = this.CompareCommand(longSearchCommand, shortSearchCommands, this.ScpiCommands[i].LongCommand, this.ScpiCommands[i].ShortCommand)
                          && (searchParameter.Equals(this.ScpiCommands[i].Parameter, StringComparison.OrdinalIgnoreCase));
                }
                else if(matchType == MatchType.NoParameter)
                {
                    // Requires the entry to have no parameter but ignores the input's parameter,
                    // so a parameterless entry answers the command sent with any value.
                    result = this.CompareCommand(longSearchCommand, shortSearchCommands, this.ScpiCommands[i].LongCommand, this.ScpiCommands[i].ShortCommand)
                          && ("".Equals(this.ScpiCommands[i].Parameter, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    result = this.CompareCommand(longSearchCommand, shortSearchCommands, this.ScpiCommands[i].LongCommand, this.ScpiCommands[i].ShortCommand);
               }

                if (result == true)
                {
                    response = this.ScpiCommands[i].Response;

                    // The dialog receives the original part of the received line, trimmed.
                    if (response.Trim().Equals(ResponseInput, StringComparison.OrdinalIgnoreCase))
                    {
                        using (var f = new Form_Input(fullCommand.Trim(), "", 0))
                        {
                            f.ShowDialog();
                            // Cancel gives the text Abort and sets isAbort. result stays true, so the
                            // caller treats this as a match and then stops processing.
                            if (f.DialogResult == DialogResult.Cancel)
                            {
                                response = "Abort";
                                isAbort = true;
                                break;
                            }

                            response = f.Value;
                        }
                    }
                    else if (response.Trim().StartsWith(ResponseMacroExec))
                    {
                        // Text after the ${MACRO} marker, whose prefix is compared
                        // case-sensitively, unlike ${INPUT}. It holds the macro name and optional
                        // fixed arguments, comma separated, with surrounding quotes stripped from
                        // each.
                        var arg = response.Trim().Substring(ResponseMacroExec.Length, response.Trim().Length - ResponseMacroExec.Length).TrimStart();
                        
                        var responseArg = new string[0];
                        if (arg.Length > 0)
                        {
                            responseArg = this.RegexCommaSeparatedDoubleQuote.Split(arg);
                            for (var j = 0; j < responseArg.Length; j++)
                            {
                                responseArg[j] = responseArg[j].Trim(new[] { '"' });
                            }
                        }

                        var param = new string[0];
                        if (searchParameter.Length > 0)
                        {
                            // The incoming command's parameter supplies further arguments, split
                            // and unquoted the same way.
                            param = this.RegexCommaSeparatedDoubleQuote.Split(searchParameter);
                            for (var j = 0; j < param.Length; j++)
                            {
                                param[j] = param[j].Trim(new[] { '"' });
                            }
                        }
                        
                        // Fixed arguments come first, then the command's own: the response
                        // ${MACRO} "Book1!Calc", 2 with the input parameter 3,"x" gives
                        // Book1!Calc, 2, 3, x.
                        var arg2 = responseArg.Concat(param).ToArray();

                        // 指定したパラメータを設定する
                        var p1 = Enumerable.Repeat(Type.Missing, 31).ToArray();
                        // Excel's Application.Run takes the macro name plus up to 30 arguments, 31
                        // slots in all. Unused slots stay Type.Missing, and items past the 31st
                        // are dropped.
                        var length = (arg2.Length > 31 ? 31 : arg2.Length);
                        Array.Copy(arg2, 0, p1, 0, length);
                        
                        try
                        {
                            var rc = Globals.ThisAddIn.Application.Run(
                                p1[0], p1[1], p1[2], p1[3], p1[4], p1[5], p1[6], p1[7], p1[8], p1[9], 
                                p1[10], p1[11], p1[12], p1[13], p1[14], p1[15], p1[16], p1[17], p1[18], p1[19],
                                p1[20], p1[21], p1[22], p1[23], p1[24], p1[25], p1[26], p1[27], p1[28], p1[29], p1[30]);

                            // All arguments are passed as strings. Any exception from Run gives
                            // the reply Error and sets isAbort; a macro that returns no value
                            // answers with empty text.
                            response = Convert.ToString((object)rc);
                        }
                        catch (Exception)
                        {
                            response = "Error";
                            isAbort = true;
                        }
                    }
                    // The loop breaks only on a match. Otherwise result ends false: from the last
                    // entry tested, or from its initial value when the table is empty.
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// システムコマンドを検索する
        /// </summary>
        /// <param name="searchCommand">検索するコマンド</param>
        /// <param name="searchParameter">検索するパラメータ</param>
        /// <param name="response">応答</param>
        /// <returns>結果[常にfalse]</returns>
        private bool CompareSystemCommand(
                                    string searchCommand,
                                    string searchParameter,
                                    ref string response)
        {
            // コードビハインドのコマンドを実行する部分
            var result = false;

            // ステータスのクリア
            if (searchCommand.Equals("*CLS", StringComparison.OrdinalIgnoreCase))
            {
                // ステータスをクリアする
                this.Sesr = 0x00;
                // *CLS clears the event register and status byte but keeps the enable registers.
                this.Stb = 0x00;
            }
            // 標準イベントのイネーブルレジスタの設定
            else if (searchCommand.Equals("*ESE", StringComparison.OrdinalIgnoreCase))
            {
                // The parsed byte, 0 to 255, becomes the event enable register.
                StringExtensions.TryParse.StringToValue(searchParameter, out byte ese);
                this.Seser = ese;
            }
            // 標準イベントのイネーブルレジスタの問い合わせ
            else if (searchCommand.Equals("*ESE?", StringComparison.OrdinalIgnoreCase))
            {
                // ToString("D") writes the value in decimal, for example 32 when only bit 5 is
                // set.
                response = this.Seser.ToString("D");
            }
            // 標準イベントステータスレジスタ
            else if (searchCommand.Equals("*ESR?", StringComparison.OrdinalIgnoreCase))
            {
                // The query returns the current bits and then clears them, so an immediate second
                // *ESR? returns 0 unless a later command set a bit.
                response = this.Sesr.ToString("D");
                this.Sesr = 0x00;
            }
            // 機器識別情報の問合せ
            else if (searchCommand.Equals("*IDN?", StringComparison.OrdinalIgnoreCase))
            {
                // The version text comes from SequenceMaker.Tools.GetVersionStr with V in front;
                // the other fields are fixed.
                response = "BRILAVEL,SequenceMaker,0,V" + SequenceMaker.Tools.GetVersionStr();
            }
            // OPC（オペレーション完了）
            else if (searchCommand.Equals("*OPC", StringComparison.OrdinalIgnoreCase))
            {
                this.Sesr |= SESR.OPC;
            }
            // OPC問合せ（オペレーション完了問合せ）
            else if (searchCommand.Equals("*OPC?", StringComparison.OrdinalIgnoreCase))
            {
                // The reply 1 comes back at once, because every command here has finished before
                // the reply is built.
                this.Sesr |= SESR.OPC;
                response = "1";
            }
            // 呼び出し
            else if (searchCommand.Equals("*RCL", StringComparison.OrdinalIgnoreCase))
            {
            }
            // 記憶
            else if (searchCommand.Equals("*SAV", StringComparison.OrdinalIgnoreCase))
            {
            }
            // オプションの問合せ
            else if (searchCommand.Equals("*OPT?", StringComparison.OrdinalIgnoreCase))
            {
                response = "0";
            }
            // リセット
            else if (searchCommand.Equals("*RST", StringComparison.OrdinalIgnoreCase))
            {
                // Clears all four registers, the same as ResetStatus.
                this.Sesr = 0x00;
                this.Stb = 0x00;
                this.Seser = 0x00;
                this.Srer = 0x00;
            }
            // サービスリクエストのイネーブルレジスタの設定
            else if (searchCommand.Equals("*SRE", StringComparison.OrdinalIgnoreCase))
            {
                StringExtensions.TryParse.StringToValue(searchParameter, out byte sre);
                this.Srer = sre;
            }
            // サービスリクエストのイネーブルレジスタの問合せ
            else if (searchCommand.Equals("*SRE?", StringComparison.OrdinalIgnoreCase))
            {
                response = this.Srer.ToString("D");
            }
            // ステータスバイトレジスタ
            else if (searchCommand.Equals("*STB?", StringComparison.OrdinalIgnoreCase))
            {
                response = this.Stb.ToString("D");
            }
            // トリガ
            else if (searchCommand.Equals("*TRG", StringComparison.OrdinalIgnoreCase))
            {
            }
            // セルフテストクエリ
            else if (searchCommand.Equals("*TST?", StringComparison.OrdinalIgnoreCase))
            {
                response = "0";
            }
            // ウェイト要求
            else if (searchCommand.Equals("*WAI", StringComparison.OrdinalIgnoreCase))
            {
            }
            else
            {
                // コマンド未定義
                this.Sesr |= SESR.CME;
            }

            // Always false, whatever branch ran; replies leave only through response. Accepted
            // commands with empty branches, such as *RCL, *SAV, *TRG and *WAI, reply nothing and
            // set no bit. Anything not listed sets CME, which the next *ESR? reports as 32.
            return result;
        }
        #endregion ●公開関数
    }
}
