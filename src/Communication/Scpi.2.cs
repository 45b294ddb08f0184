using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SequenceMaker;
using StringExtensions;

namespace Communication
{
    [Serializable()]
    public class Scpi
    {
        /// <summary>
        /// Placeholder response that opens an input dialog instead of returning fixed text; it is
        /// compared trimmed and case-insensitively.
        /// </summary>
        private const string ResponseInput = "${INPUT}";

        private List<VirtualCommand> VirtualCommands = new List<VirtualCommand>();
        private string ReceiveBuffer = "";
        private object ReceiveBufferSyncObject = new object();
        /// <summary>
        /// Bit values of the standard event status register reported by *ESR? and cleared by *CLS,
        /// *RST and ResetStatus.
        /// </summary>
        [Flags]
        public enum SESR : byte
        {
            OPC = 1,            // 操作が終了
            RQC = 2,            // 要求指示
            QYE = 4,            // 照会エラー
            DDE = 8,            // デバイス依存エラー
            EXE = 16,           // 実行エラー
            CME = 32,           // コマンドエラー
            URQ = 64,           // ユーザ要求
            PON = 128           // 電源投入時
        }

        /// <summary>
        /// RQS and MSS share bit 64, so the two names are the same flag value.
        /// </summary>
        [Flags]
        public enum STB : byte
        {
            MAV = 16,           // 出力データあり
            ESB = 32,           // SESRに何れかのビットがセット時
            RQS = 64,           // マスタサマリビットを読込み
            MSS = 64            // MAVビット以外のSTBビットがセット時
        }

        private enum MatchType
        {
            CommandAndParameter = 0,
            NoParameter = 1,
            CommandOnly = 2
        }

        public class ScpiCommand
        {
            public string Command { get; set; } = "";
            public string Parameter { get; set; } = "";
            public List<string> LongCommand { get; set; } = new List<string>();
            public List<string> ShortCommand { get; set; } = new List<string>();
            public string Response { get; set; } = "";

            public ScpiCommand()
            {

            }

            public ScpiCommand(string command, string parameter, List<string> longCommand, List<string> shortCommand, string response)
            {
                Command = command;
                Parameter = parameter;
                LongCommand = longCommand;
                ShortCommand = shortCommand;
                Response = response;
            }
        }

        private List<ScpiCommand> ScpiCommands = new List<ScpiCommand>();
        public string Command { get; set; } = "";
        public string Response { get; set; } = "";
        public bool IsAbort { get; set; }      // on:終了、off:続行

        /// <summary>
        /// Removes lowercase runs from a mnemonic and keeps the following ':', whitespace or '?'
        /// (group 2). For example "MEASure:VOLTage?" becomes "MEAS:VOLT?". A lowercase run at the
        /// very end has no group 2 and is removed entirely.
        /// </summary>
        private Regex RegexLower = new Regex(@"([a-z]+)([:\s\?])|([a-z]+$)");
        /// <summary>
        /// Splits on ';' only when an even number of double quotes follow, so a semicolon inside a
        /// quoted string parameter does not split the command.
        /// </summary>
        private Regex RegexCompoundCommand = new Regex(@";(?=(?:[^""]*""[^""]*"")*[^""]*$)");

        private SESR Sesr;
        private STB Stb;

        private byte Seser;     // 標準イベントイネーブル
        private byte Srer;      // サービス要求イネーブル

        public Scpi()
        {
        }

        /// <summary>
        /// ユーザ設定コマンドリストからScpiCommands作成する
        /// </summary>
        /// <returns></returns>
        public bool MakeScpiCommands(List<VirtualCommand> virtualCommands)
        {
            // Always returns true; malformed entries are still added as they stand.
            char[] charSeparate = { ':' };
            bool result = true;

            // The list is kept by reference, not copied, so later edits to the caller's list are
            // visible here but are not re-parsed until this method runs again.
            VirtualCommands = virtualCommands;
            Command = "";
            Response = "";

            ScpiCommands.Clear();
            for (int i = 0; i < VirtualCommands.Count; i++)
            {
                string command = VirtualCommands[i].Command.Trim();

                // 空欄行がデフォルトで存在する
                if (command == "")
                {
                    continue;
                }

                string parameter = "";

                // Only the first space separates command from parameter, so "VOLT 1 2" keeps "1 2"
                // as its parameter.
                int index = command.IndexOf(" ");
                if (index != -1)
                {
                    parameter = command.Substring(index + 1).Trim();
                    command = command.Substring(0, index).Trim();
                }

                List<string> longCommand = command.Split(charSeparate, StringSplitOptions.RemoveEmptyEntries).ToList();

                // 小文字部分を取り除いたものをショートコマンドとする
                List<string> shortCommand = RegexLower.Replace(command, "$2").Split(charSeparate, StringSplitOptions.RemoveEmptyEntries).ToList();

                // Commands keep list order; on duplicates the first entry wins, because the search
                // stops at the first match.
                ScpiCommands.Add(new ScpiCommand(command, parameter, longCommand, shortCommand, VirtualCommands[i].Response));
            }

            return result;
        }

        /// <summary>
        /// コマンド検索処理
        /// </summary>
        /// <returns></returns>
        public bool SearchCommand(string command)
        {
            // Parent path shared by the parts of one compound line, such as ":MEAS" after
            // ":MEAS:VOLT?". It resets on every call, so it never carries across lines.
            string prevCommand = "";
            List<string> responses = new List<string>();
            bool result = true;

            Command = command;
            Response = "";
            IsAbort = false;

            // 複数コマンドを送信した場合は分割してコマンド検索を行う
            // 例：/VOLT:RANG LOW;SKIP 0;IMP HI;MODE SINGLE/
            foreach (string shotCommand in RegexCompoundCommand.Split(command))
            {
                string fullCommand = shotCommand.Trim();

                if (fullCommand == "")
                    continue;

                string searchParameter = "";
                int index = fullCommand.IndexOf(" ");
                if (index != -1)
                {
                    searchParameter = fullCommand.Substring(index + 1).Trim();
                    fullCommand = fullCommand.Substring(0, index).Trim();
                }

                char firstChar = fullCommand.FirstOrDefault();
                if (firstChar == ':')
                {
                    // ":"で始まるコマンドの場合は、それを親コマンドとして記憶する
                    int lastIndex = fullCommand.LastIndexOf(":");
                    // A leading-colon command resets the parent. ":ROUT:CLOS" stores ":ROUT". A
                    // bare ":X" stores "", so the next relative part is treated as top level.
                    prevCommand = fullCommand.Substring(0, lastIndex);
                }
                else if (firstChar == '*')
                {
                    // *は親コマンド付きで送信されても無視する
                    // ex.) :ROUT:auto:STAR? の後に*cls等を送信されても無視する。*cls等は親コマンドがつかない
                }
                else
                {
                    // ROUTE:CLOSE 11 の中のROUTE:のような場合
                    if (prevCommand != "")
                    {
                        // Relative parts inherit the last parent, so "ROUT:CLOS 1;OPEN 2" looks up
                        // ":ROUT:OPEN" for the second part.
                        fullCommand = prevCommand + ":" + fullCommand;
                    }
                    else
                    {
                        // ECHO :ME の中の:MEのような場合
                        fullCommand = ":" + fullCommand;

                        // (例）ECHO :MEAS:VOLT?の場合、":MEAS:VOLT"を親コマンドとして記憶する
                        int lastIndex = fullCommand.LastIndexOf(":");
                        prevCommand = fullCommand.Substring(0, lastIndex);
                    }
                }

                string shortSearchCommand = RegexLower.Replace(fullCommand, "$2");

                string longMatchResponse = "";
                bool isAbort = false;
                // 各コマンド検索
                // コマンドのみの場合も検索（ユーザがパラメータ無しで送信してきた場合、パラメータありの検索はマッチしない）
                if (SearchCommand(shotCommand, fullCommand, searchParameter, shortSearchCommand, MatchType.CommandAndParameter, ref longMatchResponse, ref isAbort) == true ||
                    SearchCommand(shotCommand, fullCommand, searchParameter, shortSearchCommand, MatchType.NoParameter, ref longMatchResponse, ref isAbort) == true ||
                    SearchCommand(shotCommand, fullCommand, searchParameter, shortSearchCommand, MatchType.CommandOnly, ref longMatchResponse, ref isAbort) == true)
                {
                    if (isAbort == true)
                    {
                        // A Cancel in the input dialog stops processing the remaining parts, and
                        // Response stays empty because the join below is skipped.
                        IsAbort = true;
                        result = false;
                        break;
                    }
                }
                else
                {
                    // コマンドリスト内にコマンドが存在しない場合、特殊コマンドか確認
                    SpecialCommand(fullCommand, searchParameter, ref longMatchResponse);
                }

                // Every query adds an entry, even an empty one, so the positions of query answers
                // in the joined response stay aligned. A non-query adds an entry only when it has
                // a response.
                if (((fullCommand.LastOrDefault() == '?')) || (longMatchResponse != ""))
                {
                    responses.Add(longMatchResponse);
                }
            }

            // 複数コマンド送信した場合は結果響きに「;」で区切って返す
            //（例：コマンドVOLT:RANG;VOLT:RANG? を送信したなら、レスポンスは vol1_rangelist;vol1_range とする
            Response = string.Join(";", responses);
            return result;
        }

        /// <summary>
        /// 状態リセット
        /// </summary>
        public void ResetStatus()
        {
            Sesr = 0;
            Stb = 0;
            
            Seser = 0;
            Srer = 0;
        }

        /// <summary>
        /// 受信バッファのクリア
        /// </summary>
        public void ClearReceiveBuffer()
        {
            lock (ReceiveBufferSyncObject)
            {
                ReceiveBuffer = "";
            }
        }

        /// <summary>
        /// 受信データを格納処理
        /// </summary>
        /// <param name="receiveData"></param>
        public void StoreReceiveBuffer(string receiveData)
        {
            lock (ReceiveBufferSyncObject)
            {
                ReceiveBuffer += receiveData;
            }
        }

        /// <summary>
        /// 先頭の改行コード（\r,\n）を取り除いたデータの先頭から改行コード（\r,\n）までを受信コマンドとして返す
        /// たとえば、\r,\ncom1\n\rcom2\r\ncom3\r\n だったら、返値の引数commandには「com1」が格納される
        /// </summary>
        /// <param name="command">返値の受信コマンド</param>
        /// <returns>バッファに格納されている受信データに改行コードが存在するかを返す。存在していれば true、なければ false を返す。</returns>
        public bool GetReceiveCommand(ref string command)
        {
            bool result = false;
            command = "";

            lock (ReceiveBufferSyncObject)
            {
                // Leading CR/LF are dropped first, so blank lines between commands never produce
                // an empty command.
                ReceiveBuffer = ReceiveBuffer.TrimStart(new char[] { '\r', '\n' });

                int crlfIndex = ReceiveBuffer.IndexOfAny(new char[] { '\r', '\n' });
                if (crlfIndex >= 0)
                {
                    command = ReceiveBuffer.Substring(0, crlfIndex);
                    // The terminator itself stays in the buffer; the next call trims it away as a
                    // leading CR/LF.
                    ReceiveBuffer = ReceiveBuffer.Remove(0, crlfIndex);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// longSearchコマンドとlongCompareコマンドを比較する
        /// 大文字小文字は区別しない
        /// 
        /// ロングコマンドの比較を行うが、ショートコマンドが指定されていた場合には対応したショートコマンドで比較する
        /// (例）比較対象が AVERAGE と　AVEr の場合、命令側が　AVERAGE　でもマッチしない
        /// ショートコマンドもサポートしているので、命令側が AVER か AVEr の場合はマッチする
        /// </summary>
        private bool ComapreCommand(List<string> longSearchCommand, List<string> shortSearchCommand, List<string> longCompareCommand, List<string> shortCompareCommand)
        {
            bool result = true;

            // Paths with different segment counts never match, even when one is a prefix of the
            // other.
            if (longSearchCommand.Count != longCompareCommand.Count)
            {
                return false;
            }

            // 例)：：比較対象が VOLT1:AVERAGE　でコマンドがVOLT1:AVER　の場合、最初のコマンド間は.Equalsにより大文字小文字に関わらずマッチ
            //      その後 AVERAGE と AVER のコマンド間は　AVERAGE != AVER　となり、a.vol1_aver.DEF　がマッチしない
            //      このためロングコマンド同士の比較ができなかった場合には、コマンドに対応したショートコマンド同士も比較する
            for (int i = 0; i < longSearchCommand.Count; i++)
            {
                if (!longSearchCommand[i].Equals(longCompareCommand[i], StringComparison.OrdinalIgnoreCase))
                {
                    // Match when the sent segment equals the entry's short form. This accepts
                    // "AVER" against "AVERage", while "AVERAGE" sent against an entry written
                    // "AVEr" fails because the entry's short form is "AVE".
                    if (longSearchCommand.Count == shortCompareCommand.Count)
                    {
                        if (longSearchCommand[i].Equals(shortCompareCommand[i], StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                    }

                    // Also tries the short form of the sent segment, so a mixed-case "AVEr" sent
                    // reduces to "AVE" and matches.
                    if (longSearchCommand.Count == shortSearchCommand.Count && shortSearchCommand.Count == shortCompareCommand.Count)
                    {
                        if (shortSearchCommand[i].Equals(longCompareCommand[i], StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        if (shortSearchCommand[i].Equals(shortCompareCommand[i], StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                    }

                    result = false;
                    break;
                }
            }

            return result;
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

            // The split drops empty segments, so the leading ':' added during the search does not
            // create an empty first segment.
            List<string> longSearchCommand = searchCommand.Split(charSeparate, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<string> shortSearchCommands = shortSearchCommand.Split(charSeparate, StringSplitOptions.RemoveEmptyEntries).ToList();

            // コマンド検索
            for (int i = 0; i < ScpiCommands.Count; i++)
            {
                if (matchType == MatchType.CommandAndParameter)
                {
                    // パラメータありのコマンドの場合
                    isScpiCommandMatch = ComapreCommand(longSearchCommand, shortSearchCommands, ScpiCommands[i].LongCommand, ScpiCommands[i].ShortCommand) &&
                                         searchParameter.Equals(ScpiCommands[i].Parameter, StringComparison.OrdinalIgnoreCase);
                }
                else if (matchType == MatchType.NoParameter)
                {
                    // パラメータなしのコマンドの場合
                    isScpiCommandMatch = ComapreCommand(longSearchCommand, shortSearchCommands, ScpiCommands[i].LongCommand, ScpiCommands[i].ShortCommand) &&
                                         "".Equals(ScpiCommands[i].Parameter, StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    isScpiCommandMatch = ComapreCommand(longSearchCommand, shortSearchCommands, ScpiCommands[i].LongCommand, ScpiCommands[i].ShortCommand);
                }

                if (isScpiCommandMatch == true)
                {
                    result = true;
                    response = ScpiCommands[i].Response;

                    // ユーザ設定での値が"${INPUT}"の場合、入力ボックスを表示する
                    if (response.Trim().Equals(ResponseInput, StringComparison.OrdinalIgnoreCase))
                    {
                        // The dialog is modal and runs on the calling thread, so the send blocks
                        // until the user answers.
                        Form_Input form = new Form_Input(fullCommand.Trim(), "", 0);
                        form.ShowDialog();

                        // キャンセルの場合は、即終了
                        if (form.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                        {
                            isAbort = true;
                            break;
                        }

                        response = form.Value;
                    }

                    break;
                }
            }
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
                Sesr = 0;
                Stb = 0;
            }
            else if (searchCommand.Equals("*ESE", StringComparison.OrdinalIgnoreCase))
            {
                // The parse result is ignored; a parameter that does not parse leaves the out
                // value at 0, which clears the enable register.
                searchParameter.StringToValue(out byte value);
                Seser = value;
            }
            else if (searchCommand.Equals("*ESE?", StringComparison.OrdinalIgnoreCase))
            {
                response = Seser.ToString("D");
            }
            else if (searchCommand.Equals("*ESR?", StringComparison.OrdinalIgnoreCase))
            {
                // Reading the register clears it, so a second *ESR? returns 0 unless new events
                // were set.
                response = ((byte)Sesr).ToString("D");

                // 標準イベント・ステータス・レジスタを呼んだらクリア
                Sesr = 0;
            }
            else if (searchCommand.Equals("*IDN?", StringComparison.OrdinalIgnoreCase))
            {
                // The firmware field is a fixed "0" and the version comes from the running
                // application.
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
                // Clears the same four registers as ResetStatus.
                Stb = 0;

                Seser = 0;
                Srer = 0;
            }
            else if (searchCommand.Equals("*SRE", StringComparison.OrdinalIgnoreCase))
            {
                searchParameter.StringToValue(out byte value);
                Srer = value;
            }
            else if (searchCommand.Equals("*SRE?", StringComparison.OrdinalIgnoreCase))
            {
                response = Srer.ToString("D");
            }
            else if (searchCommand.Equals("*STB?", StringComparison.OrdinalIgnoreCase))
            {
                // Stb is only ever cleared in this class, so this query always returns 0.
                response = ((byte)Stb).ToString("D");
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

            // Always returns false; callers use only the response and register side effects.
            return result;
        }
    }
}
