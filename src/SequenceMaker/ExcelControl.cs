using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.Media;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Media;
using Microsoft.VisualBasic;

namespace SequenceMaker
{
    public partial class ExcelControl
    {
        //抜けるときは戻る位置
        Excel.Range startcell = null;
        //次に実行する位置
        Excel.Range execcell = null;
        //出力位置
        Excel.Range outputcell = null;
        //出力する列数
        int outidx = 0;
        //書き込む列
        Excel.Range writecell = null;
        /// <summary>
        /// writeidx goes with writecell and ofs_keep + ofs into every WriteCell and SimpleOutput
        /// call here, so together they fix where result text lands; nothing here assigns writecell
        /// or writeidx.
        /// </summary>
        int writeidx = 0;

        //測定処理を継続するか
        bool continueMeas = false;
        //測定継続回数
        int measCount = 0;
        //送信オプション
        Communication.Comm.SEND_OPTION send_opt;
        /// <summary>
        /// cmd holds the text to send or the parameter in use. InterfaceControlPre reads it only to
        /// test that the start cell is not empty and then clears it. #WRITE, #SEND, #QUERY, #READ,
        /// #SENDBIN, #IMG, #BIN, #FILE and #POLL? store their payload in it, and CommandSendCheck
        /// and InterfaceControlCheck read it.
        /// </summary>
        string cmd = null;
        /// <summary>
        /// When true, SetIdx calls RestoreColor for the current idx before changing it.
        /// </summary>
        bool cmd_valid = false;

        //現在位置
        int idx = 0;
        //出力のオフセット
        int ofs = 0;
        /// <summary>
        /// ofs_keep is added to ofs in every write offset below; InterfaceControlPre sets both to
        /// zero, while #OUTPUT resets only ofs.
        /// </summary>
        int ofs_keep;

        //シングルスタートか
        bool isSingleStart;
        //ファイナル
        Excel.Range finalCell = null;
        //ファイナルまで抜けるか
        bool isBeforeFinal = false;
        //ファイナル処理中か
        bool isFinalProcessing = false;
        //コンマ分離か
        bool isSeparateComma;
        //分離文字
        string[] delimiterList;
        //無条件実行フラグ
        bool isOverwrite;
        //フォーマットを保持するか
        bool isKeepFormat;
        //画面を書き換えるか
        bool isDrawDisp;
        //指数表示形式
        string exponentFormat;
        //スタック
        private Stack<Excel.Range> stackcell = new Stack<Excel.Range>();
        //濃淡の有無
        bool isCellColor;
        //濃淡の色
        object cellColor;
        //キャプチャモードか
        bool isCapture;
        //バイナリモードか
        bool isBinary;
        //ファイルモードか
        bool isFile;
        //データポーリングか
        bool isPoll;
        //データサイズ
        int receivesize = 0;
        //バイナリの解析
        Binary.BinaryBase binaryData;
        /// <summary>
        /// These parsers are created once per ExcelControl and are not recreated by
        /// InterfaceControlPre, so they last across runs.
        /// </summary>
        private Binary.Ieee4882Binary ieee4882Binary = new Binary.Ieee4882Binary();
        private Binary.SimpleBinary simpleBinary = new Binary.SimpleBinary();
        //カメラの起動
        Camera.CameraControl cameracontrol = new Camera.CameraControl();

        /// <summary>
        /// #EXEC creates this object when it is null and sets it back to null once the program
        /// finishes. Stop kills the program and nulls the field, and the #EXEC branch checks for
        /// null before it reads the output.
        /// </summary>
        ExternalProgram externalProgram = null;
        /// <summary>
        /// Created by the first #SOUND that finds its file and reused by later ones, each of which
        /// opens its own file on the same player.
        /// </summary>
        MediaPlayer mediaPlayer = null;
        /// <summary>
        /// Set only by #TIMEOUT through SetTimeout, and only after Validator.IsTimeoutOK accepts
        /// the text and the text converts.
        /// </summary>
        private int ControlTimeout_ms;
        /// <summary>
        /// Set by #CMDWAIT through SetWaiting; #POLLINBIT? and #POLLINBYTE? pass it to Waiting_ms
        /// between reads, so it sets their polling interval.
        /// </summary>
        private int ControlWait_ms;





        /// <summary>
        /// InterfaceControlCheck takes this struct by ref and uses itfNo as the index into intf and
        /// isopen-style per-slot lists, so itfNo must be a zero-based slot below InterfaceCount.
        /// </summary>
        private struct I_PARAM
        {
            public ExcelControl owner;
            public int itfNo;
        }

        /// <summary>
        /// #POLL? clears this list and fills it with the 1 to 8 conditions that follow the command
        /// text.
        /// </summary>
        List<string> pollCond = new List<string>();


        ///////////////////////////////////////////////
        // VISA.

        List<Communication.Comm> intf = new List<Communication.Comm>();
        /// <summary>  
        /// インターフェイスのオープン状態  
        /// </summary>  
        List<bool> isopen = new List<bool>();
        /// <summary>  
        /// 実行中か  
        /// </summary>  
        public bool isstart { get; private set; }





        /// <summary>
        /// Fills intf and isopen with InterfaceCount entries so that every slot index used by
        /// InterfaceOpen, InterfaceClose and InterfaceAbort exists; InterfaceOpen replaces each
        /// placeholder Comm with the typed object for that slot.
        /// </summary>
        public ExcelControl()
        {
            for (int i = 0; i < Ribbon.InterfaceCount; i++)
            {
                intf.Add(new Communication.Comm());
                isopen.Add(false);
            }
        }

        #region Interface Open/Close
        /// <summary>
        /// [Interface Open]インターフェイスを開く
        /// </summary>
        /// <returns></returns>
        private bool InterfaceOpen()
        {
            // Walks every slot and skips those already open, so a #OPEN during a run only opens
            // slots that are closed. The settings collections are indexed by slot; each case reads
            // its own settings and builds the matching Comm subclass, and ret records whether the
            // driver check passed. The first slot that fails shows a message, closes every
            // interface and returns false, so a failed call leaves no slot open.
            bool ret;
            int majorPart, minorPart;
            string devno = "", spdno = "";
            string term = "";
            string charset = "";
            int databits = 8;
            System.IO.Ports.Parity parity = System.IO.Ports.Parity.None;
            System.IO.Ports.StopBits stopbits = System.IO.Ports.StopBits.One;
            System.IO.Ports.Handshake xonxoff = System.IO.Ports.Handshake.None;
            bool rtsflag = true;
            bool dsrflag = true;
            bool eoiflag = true;
            bool dclflag = true;
            bool eomflag = false;
            List<VirtualCommand> virtualcmds = null;
            bool scpiflag = true;

            for (int i = 0; i < Ribbon.InterfaceCount; i++)
            {


                ret = true;
                // The stored type number is cast to INTERFACE_TYPE. A value outside the named
                // cases lands in default, which sets the slot to null while ret stays true, so the
                // slot is skipped without a message.
                int itf = Int32.Parse(Properties.Settings.Default.Interface[i]);
                if (isopen[i] == false)
                {
                    // The stored terminator and charset settings are indexes into Comm.TERM_STR
                    // and Comm.CHARSET_STR; these values are passed to every OpenInterface
                    // overload except the virtual one.
                    term = Communication.Comm.TERM_STR[Int32.Parse(Properties.Settings.Default.InterfaceTerminator[i])];
                    charset = Communication.Comm.CHARSET_STR[Int32.Parse(Properties.Settings.Default.InterfaceCharset[i])];
                    switch ((INTERFACE_TYPE)itf)
                    {
                        case INTERFACE_TYPE.RS_USB:
                            intf[i] = new Communication.RS_232C_USB();
                            // For RS_USB the port number comes from Comport.GetComportNo on the
                            // stored port setting. Data bits, parity and stop bits are stored as
                            // indexes into the RS_232C_USB tables.
                            devno = Communication.Comport.GetComportNo(Properties.Settings.Default.InterfaceRsComport[i]);
                            spdno = Properties.Settings.Default.InterfaceRsSpeed[i];
                            databits = Communication.RS_232C_USB.DATA_BITS[Int32.Parse(Properties.Settings.Default.InterfaceRsData[i])];
                            parity = Communication.RS_232C_USB.PARITY[Int32.Parse(Properties.Settings.Default.InterfaceRsParity[i])];
                            stopbits = Communication.RS_232C_USB.STOP_BITS[Int32.Parse(Properties.Settings.Default.InterfaceRsStopBits[i])];
                            // The XON flag picks software handshake or none; the RTS and DSR flags
                            // are passed to OpenInterface separately.
                            if (bool.Parse(Properties.Settings.Default.InterfaceRsFlowXon[i]))
                            {
                                xonxoff = System.IO.Ports.Handshake.XOnXOff;
                            }
                            else
                            {
                                xonxoff = System.IO.Ports.Handshake.None;
                            }
                            rtsflag = bool.Parse(Properties.Settings.Default.InterfaceRsFlowRts[i]);
                            dsrflag = bool.Parse(Properties.Settings.Default.InterfaceRsFlowDsr[i]);
                            break;
                        case INTERFACE_TYPE.LAN:
                            intf[i] = new Communication.LAN();
                            devno = Properties.Settings.Default.InterfaceLanIp[i];
                            spdno = Properties.Settings.Default.InterfaceLanPort[i];
                            break;
                        case INTERFACE_TYPE.GPIB_NI:
                            intf[i] = new Communication.GPIB_NI();
                            devno = Tools.GetNumString(Properties.Settings.Default.InterfaceGpibNiBoardId[i]);
                            spdno = Properties.Settings.Default.InterfaceGpibNiAddress[i];
                            eoiflag = bool.Parse(Properties.Settings.Default.InterfaceGpibNiEoi[i]);
                            dclflag = bool.Parse(Properties.Settings.Default.InterfaceGpibNiDcl[i]);
                            // GPIB_NI needs the driver to be present and to report a version of at
                            // least 17.6. For example, 17.5 or 16.9 is refused with the update
                            // message, while 17.6 or 18.0 passes. A version that cannot be read is
                            // reported like a missing driver.
                            ret = Communication.GPIB_NI.IsValid();
                            if (ret == false)
                            {
                                MessageBox.Show(Properties.Resources.MsgCheckDriverNI, Properties.Resources.AppName);
                            }
                            else
                            {
                                majorPart = minorPart = 0;
                                if (Communication.GPIB_NI.GetVersionNumber(ref majorPart, ref minorPart) == false)
                                {
                                    ret = false;
                                    MessageBox.Show(Properties.Resources.MsgCheckDriverNI, Properties.Resources.AppName);
                                }
                                else if (majorPart < 17 || (majorPart == 17 && minorPart < 6))
                                {
                                    ret = false;
                                    MessageBox.Show(Properties.Resources.MsgUpdateDriverNI, Properties.Resources.AppName);
                                }

                            }
                            break;
                        case INTERFACE_TYPE.GPIB_CONTEC:
                            spdno = Properties.Settings.Default.InterfaceGpibContecAddress[i];
                            eoiflag = bool.Parse(Properties.Settings.Default.InterfaceGpibContecEoi[i]);
                            dclflag = bool.Parse(Properties.Settings.Default.InterfaceGpibContecDcl[i]);
                            // GPIB_CONTEC tries the 98PC driver first and WDM second. With WDM,
                            // the configured board ID is mapped to a driver number through
                            // GpibContecUtility, and that number is used as devno. When neither
                            // driver is found, or the board has no driver, the slot becomes null
                            // with ret false, and the else-if below closes everything and returns
                            // false.
                            if (Communication.GPIB_CONTEC_98PC.IsValid())
                            {
                                intf[i] = new Communication.GPIB_CONTEC_98PC();
                                devno = Properties.Settings.Default.InterfaceGpibContecBoardId[i];
                                ret = true;
                            }
                            else if (Communication.GPIB_CONTEC_WDM.IsValid())
                            {
                                intf[i] = new Communication.GPIB_CONTEC_WDM();
                                // ボードにドライバを取割り当て
                                Communication.GpibContecUtility gpibContec = new Communication.GpibContecUtility();
                                gpibContec.GetDriverInfo();
                                int boardid = Int32.Parse(Properties.Settings.Default.InterfaceGpibContecBoardId[i]);
                                string driverNo;
                                if (gpibContec.SearchDriverNo(boardid, out driverNo))
                                {
                                    devno = driverNo;
                                    ret = true;
                                }
                                else
                                {
                                    intf[i] = null;
                                    ret = false;
                                    MessageBox.Show(Properties.Resources.MsgCheckDriverContec, Properties.Resources.AppName);
                                }
                            }
                            else
                            {
                                intf[i] = null;
                                ret = false;
                                MessageBox.Show(Properties.Resources.MsgCheckDriverContec, Properties.Resources.AppName);
                            }
                            break;
                        case INTERFACE_TYPE.VISA:
                            intf[i] = new Communication.VISA();
                            devno = Properties.Settings.Default.InterfaceVisaAddress[i];
                            spdno = "";
                            eomflag = bool.Parse(Properties.Settings.Default.InterfaceVisaEom[i]);
                            dclflag = bool.Parse(Properties.Settings.Default.InterfaceVisaDcl[i]);
                            // For VISA, ret simply follows VISA.IsValid with no message here. When
                            // it is false, the try below sets isopen false and shows the
                            // connection error.
                            ret = Communication.VISA.IsValid();
                            break;
                        case INTERFACE_TYPE.VIRTUAL:
                            intf[i] = new Communication.Virtual();
                            // Virtual commands are looked up by the 1-based slot number i + 1, and
                            // only they and the SCPI flag reach OpenInterface for this type.
                            virtualcmds = Ribbon.virtualInterfaceConfig.GetVirtualCommands(i + 1);
                            scpiflag = bool.Parse(Properties.Settings.Default.InterfaceVirtualScpi[i]);
                            break;
                        default:
                            intf[i] = null;
                            break;
                    }
                    if (intf[i] != null)
                    {
                        try
                        {
                            if (ret)
                            {
                                // Each interface family has its own OpenInterface overload. The
                                // type tested here must match the case above that prepared these
                                // arguments.
                                if (itf == (int)INTERFACE_TYPE.RS_USB) // Serialport.
                                {
                                    isopen[i] = intf[i].OpenInterface(devno, spdno, term, charset, databits, parity, stopbits, xonxoff, rtsflag, dsrflag);
                                }
                                else if (itf == (int)INTERFACE_TYPE.GPIB_NI || itf == (int)INTERFACE_TYPE.GPIB_CONTEC) // GPIB.
                                {
                                    isopen[i] = intf[i].OpenInterface(devno, spdno, term, charset, eoiflag, dclflag);
                                }
                                else if (itf == (int)INTERFACE_TYPE.VISA) // VISA.
                                {
                                    isopen[i] = intf[i].OpenInterface(devno, spdno, term, charset, eomflag, dclflag);
                                }
                                else if (itf == (int)INTERFACE_TYPE.VIRTUAL) // VIRTUAL.
                                {
                                    isopen[i] = intf[i].OpenInterface(virtualcmds, scpiflag);
                                }
                                else // 上記以外.
                                {
                                    isopen[i] = intf[i].OpenInterface(devno, spdno, term, charset);
                                }

                            }
                            else
                            {
                                isopen[i] = false;
                            }

                            if (isopen[i])
                            {
                                // The receive buffer of a newly opened interface is emptied so
                                // that data left from before is not taken as the first reply.
                                intf[i].DiscardReceiveBuffer();
                            }
                            else
                            {
                                // The message names the slot as "#n" counted from 1, so slot index
                                // 1 shows "#2". The interface's ErrMsg is appended when it is not
                                // empty.
                                if (intf[i].ErrMsg != "")
                                {
                                    MessageBox.Show(string.Format(Properties.Resources.MsgErrConnect + System.Environment.NewLine + Properties.Resources.InterfaceLabel + " #{0}" + System.Environment.NewLine + Ribbon.InterfaceString[itf] + ":" + intf[i].ErrMsg, i + 1), Properties.Resources.AppName);
                                }
                                else
                                {
                                    MessageBox.Show(string.Format(Properties.Resources.MsgErrConnect + System.Environment.NewLine + Properties.Resources.InterfaceLabel + " #{0}" + System.Environment.NewLine + Ribbon.InterfaceString[itf], i + 1), Properties.Resources.AppName);
                                }
                                // Closing all interfaces here also closes the slots opened earlier
                                // in this same loop before false is returned.
                                InterfaceClose();
                                return false;
                            }
                        }
                        catch
                        {
                            // An exception while opening gets the same message without ErrMsg, and
                            // it also closes everything.
                            MessageBox.Show(string.Format(Properties.Resources.MsgErrConnect + System.Environment.NewLine + Properties.Resources.InterfaceLabel + " #{0}" + System.Environment.NewLine + Ribbon.InterfaceString[itf], i + 1), Properties.Resources.AppName);
                            InterfaceClose();
                            return false;
                        }

                    }
                    else if (!ret)
                    {
                        // A driver that is missing was reported above; the run does not start.
                        InterfaceClose();
                        return false;
                    }
                }
            }
            // Reached only when each slot was already open, opened now, or left with a type that
            // has no interface.
            return true;
        }


        /// <summary>
        /// [Interface Close]インターフェイスを閉じる
        /// </summary>
        /// <returns></returns>
        private bool InterfaceClose()
        {
            // Closes only the slots marked open and clears their flags, so a second call finds
            // nothing to close. Always returns true.
            for (int i = 0; i < Ribbon.InterfaceCount; i++)
            {
                if (isopen[i])
                {
                    intf[i].CloseInterface();
                    isopen[i] = false;
                }
            }
            return true;
        }
        /// <summary>
        /// [Interface Abort]中止要求
        /// </summary>
        private void InterfaceAbort()
        {
            // Asks each open interface to abort what it is doing but leaves isopen set, so
            // InterfaceClose still closes those interfaces afterwards. Stop calls this when it
            // does not redirect to #FINAL.
            for (int i = 0; i < Ribbon.InterfaceCount; i++)
            {
                if (isopen[i])
                {
                    intf[i].AbortInterface();
                }
            }
        }

        #endregion

        #region Interface Control

        /// <summary>
        /// Prepares a run. The start point is the first cell on the active sheet whose whole value
        /// is "#START", or the active cell when no such cell exists or when Start was called with
        /// single = true. An empty start cell or a failed Validator.IsValidParameter returns false
        /// before the counters, cursor or suspend state are touched.
        /// </summary>
        private bool InterfaceControlPre()
        {
            // アクティブシートからスタート記号を探す
            Excel.Worksheet worksheet = Globals.ThisAddIn.Application.ActiveSheet as Excel.Worksheet;
            // 次に実行するセルを検索する
            startcell = worksheet.Cells.Find("#START", Type.Missing, Excel.XlFindLookIn.xlValues, Excel.XlLookAt.xlWhole, Type.Missing, Excel.XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);
            if (startcell is null || isSingleStart)
            {
                // スタート記号が無ければ、またはF5キーならアクティブなセルを初期条件にする
                startcell = Globals.ThisAddIn.Application.ActiveCell;
            }

            // 次に実行するセルを読み込む
            ReadCell(out cmd, startcell);
            // ReadCell yields null for an empty cell. cmd is read here only for that check and is
            // cleared a few lines below.
            if (cmd is null)
            {
                MessageBox.Show(Properties.Resources.MsgEmptyCell, Properties.Resources.AppName);
                return false;
            }

            // Validate parameters.
            if (Validator.IsValidParameter() == false)
                return false;

            // 初期値の設定
            continueMeas = true;

            // Every run starts with count 0, idx 0 and output offsets 0. finalCell and both final
            // flags are cleared so that a #FINAL found by a Stop in the previous run is not
            // reused.
            measCount = 0;
            cmd = null;
            idx = 0;
            ofs = 0;
            ofs_keep = 0;

            finalCell = null;
            isBeforeFinal = false;
            isFinalProcessing = false;

            // Options that #SPLIT, #OW, #FORMAT and #SPLITDELIMITER change during a run are
            // reloaded from settings here, so one run's changes do not carry into the next.
            // isKeepFormat always starts false and isDrawDisp always starts true.
            isSeparateComma = Properties.Settings.Default.OptionSeparateComma;
            delimiterList = new string[Properties.Settings.Default.OptionSeparateDelimiter.Count];
            // The delimiters are copied into a new array, so #SPLITDELIMITER replaces this array
            // without changing the stored setting.
            Properties.Settings.Default.OptionSeparateDelimiter.CopyTo(delimiterList, 0);
            isOverwrite = Properties.Settings.Default.OptionNotOverWriteMsg;
            isKeepFormat = false;
            isDrawDisp = true;
            exponentFormat = Properties.Settings.Default.OptionExponentFormat;

            // 残っているスタックをクリアーしておく
            ClearRange();

            // This is paired with EnableSuspend in InterfaceControlPost. Start calls Post whenever
            // Pre has succeeded, whether or not the interfaces open.
            ExecutionState.DisableSuspend();

            // カーソルキー待機中にする
            Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlWait;

            return true;
        }

        private bool InterfaceControlPost(bool msg)
        {
            // Undoes what Pre set. It restores the cursor and turns both isDrawDisp and Excel
            // screen updating back on through ScreenUpdating(true), even if #DISP(OFF2) was left
            // in force. It shows the end message only when msg is true and OptionNotEndMsg is off,
            // and it scrolls back to startcell.
            Globals.ThisAddIn.Application.Cursor = Excel.XlMousePointer.xlDefault;
            ScreenUpdating(true);
            if (msg && !Properties.Settings.Default.OptionNotEndMsg)
            {
                MessageBox.Show(Properties.Resources.MsgEnd, Properties.Resources.AppName);
            }
            ScrollCell(startcell);

            ExecutionState.EnableSuspend();

            // Assigning false to StatusBar returns the status bar to Excel's own text, which
            // clears any waiting message left by Waiting_ms.
            Globals.ThisAddIn.Application.StatusBar = false;


            return true;
        }

        /// <summary>
        /// 送信前にコマンドを確認する
        /// </summary>
        /// <returns>true:送信する false:中止</returns>
        private bool CommandSendCheck()
        {
            // When OptionSendCheck is on, each command is shown before it is sent. Cancel resets
            // idx to 0 and clears continueMeas, which Waiting_ms and the polling loops check. With
            // the option off, the method always returns true.
            bool result = false;

            if (Properties.Settings.Default.OptionSendCheck)
            {
                DialogResult answer = MessageBox.Show(Properties.Resources.MsgCommandSendCheck + System.Environment.NewLine + cmd, Properties.Resources.AppName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.OK)
                {
                    result = true;
                }
                else
                {
                    SetIdx(0);
                    continueMeas = false;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Reads the cell ReadCell finds from rng with offsets idx and -1, and matches it against
        /// "#" plus the 1-based slot numbers up to InterfaceCount. The result is zero-based, so
        /// "#2" gives 1. Any other text, including an empty cell, gives slot 0.
        /// </summary>
        private int GetInterfaceNo(Excel.Range rng)
        {
            string str;
            ReadCell(out str, rng, idx, -1);
            for (int ii = 0; ii < Ribbon.InterfaceCount; ii++)
            {
                if (str == "#" + StringExtensions.StringExtensions.ValueToString(ii + 1, "G"))
                {
                    return ii;
                }
            }
            return 0;
        }

        /// <summary>
        /// All changes to idx go through here so that, while cmd_valid is true, RestoreColor resets
        /// the colour at the old position first. Assigning idx directly would skip that step.
        /// </summary>
        private void SetIdx(int val)
        {
            if (cmd_valid)
            {
                RestoreColor(idx);
            }
            idx = val;
        }

        /// <summary>
        /// Picks the number format for a value written to a cell. Text containing ',' or ';' gets
        /// "@" (text), so Excel keeps it as written. A value that double.TryParse accepts and that
        /// contains e or E gets exponentFormat. Everything else gets "General". For example, "1,2"
        /// gives "@", "1.5E-3" gives exponentFormat, and both "42" and "abc" give "General".
        /// </summary>
        private string GetCellFormat(string str)
        {
            string format;
            if (str.Contains(',') | str.Contains(';'))
            {
                format = "@";
            }
            else
            {
                double res;
                if (double.TryParse(str, out res))
                {
                    if (str.Contains('e') || str.Contains('E'))
                    {
                        format = exponentFormat;
                    }
                    else
                    {
                        format = "General";
                    }
                }
                else
                {
                    format = "General";
                }
            }
            return format;
        }

        /// <summary>
        /// An image name that does not exist as given is tried relative to the active workbook's
        /// folder. If it is still missing, the image is dropped and only the message is shown. OK
        /// moves to the next column; any other result resets idx, closes the interfaces and stops
        /// the run.
        /// </summary>
        private void DispMessageBox(string message, string imageFile = "")
        {
            if (imageFile != "" && Tools.IsFileExist(imageFile) == false)
            {
                // 作業フォルダを基準位置にする
                string path = Globals.ThisAddIn.Application.ActiveWorkbook.Path;
                imageFile = Tools.CombinePaths(path, imageFile);

                if (File.Exists(imageFile) == false)
                {
                    imageFile = "";
                }
            }
            ImageBoxForm form = new ImageBoxForm()
            {
                Text = Properties.Resources.AppName,
                Message = message,
                ImageFile = imageFile,
            };
            DialogResult result = form.ShowDialog();

            form.Dispose();

            if (result == DialogResult.OK)
            {
                SetIdx(idx + 1);
            }
            else
            {
                SetIdx(0);
                InterfaceClose();
                Stop();
            }
        }

        /// <summary>
        /// Waits by checking a Stopwatch in a loop with 1 ms sleeps and DoEvents, so Excel keeps
        /// handling input and a Stop that clears continueMeas ends the wait at the next turn. Every
        /// 100 ms it appends the remaining seconds to the status bar text saved at entry. For
        /// wait_ms 2500, this shows 2.5, then 2.4, 2.3 and so on. The saved text is restored when
        /// the wait runs to its end.
        /// </summary>
        private void Waiting_ms(int wait_ms)
        {
            int sec = 0;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            string statusBar = Globals.ThisAddIn.Application.StatusBar;

            while (true)
            {
                // The stop check comes before the time check, so a stop is honoured even when the
                // deadline has been reached.
                if (!continueMeas)
                {
                    // STOPキーです
                    sw.Stop();
                    return;
                }
                if (sw.ElapsedMilliseconds >= wait_ms)
                {
                    break;
                }
                // sec counts 100 ms steps, so the shown value is (wait_ms - 100 * sec) / 1000
                // rounded to one decimal place.
                if (sw.ElapsedMilliseconds >= 100 * sec)
                {
                    string msg = string.Format(Properties.Resources.Waiting, StringExtensions.StringExtensions.ValueToString((double)(wait_ms - 100*sec)/1000, "0.0"));
                    Globals.ThisAddIn.Application.StatusBar = statusBar + " " + msg;
                    sec++;
                }
                System.Threading.Thread.Sleep(1);
                System.Windows.Forms.Application.DoEvents();
            }
            sw.Stop();
            Globals.ThisAddIn.Application.StatusBar = statusBar;
        }

        /// <summary>
        /// Text that StringToValue cannot convert, or a result of zero or less, causes no wait at
        /// all; the #WAIT branch advances idx in every case.
        /// </summary>
        private void Waiting_sec(string wait_sec)
        {
            int wait_ms;

            if (StringExtensions.TryParse.StringToValue(wait_sec, out wait_ms, 1000))
            {
                if (wait_ms > 0)
                {
                    Waiting_ms(wait_ms);
                }
            }
        }

        /// <summary>
        /// Accepts the text only if Validator.IsContWaitOK approves it and StringToValue converts
        /// it. On success, ControlWait_ms changes and execution moves on; otherwise idx is reset,
        /// the interfaces are closed and the run stops.
        /// </summary>
        private void SetWaiting(string wait_sec)
        {
            if (Validator.IsContWaitOK(wait_sec))
            {
                if (StringExtensions.TryParse.StringToValue(wait_sec, out ControlWait_ms, 1000))
                {
                    SetIdx(idx + 1);
                    return;
                }
            }

            SetIdx(0);
            InterfaceClose();
            Stop();
        }

        /// <summary>
        /// Works the same way as SetWaiting, but for ControlTimeout_ms and Validator.IsTimeoutOK.
        /// </summary>
        private void SetTimeout(string timeout_sec)
        {
            if (Validator.IsTimeoutOK(timeout_sec))
            {
                if (StringExtensions.TryParse.StringToValue(timeout_sec, out ControlTimeout_ms, 1000))
                {
                    SetIdx(idx + 1);
                    return;
                }
            }

            SetIdx(0);
            InterfaceClose();
            Stop();
        }

        /// <summary>
        /// Builds a quoted, sheet-qualified reference that Evaluate and Application.Range accept
        /// even when the sheet name contains spaces. A bare address takes the sheet of execcell, so
        /// execcell must already be set. "My Sheet!B2" is split at the last "!" into "'My
        /// Sheet'!B2", and a name that already starts with a quote is left unchanged.
        /// </summary>
        private string GetfullrangeName(string range)
        {
            string fullrangename;
            string sheetname = execcell.Parent.Name;
            if (range.Contains("!"))
            {
                if (range.StartsWith("'") == true)
                {
                    // "'SHET3'!A2"
                    fullrangename = range;
                }
                else
                {
                    // "SHEET3!A2"
                    int pos = range.LastIndexOf("!");
                    fullrangename = ("'" + range.Substring(0, pos) + "'") + range.Substring(pos);
                }
            }
            else
            {
                // "$A$4"
                fullrangename = "'" + sheetname + "'!" + range;
            }

            return fullrangename;
        }

        /// <summary>
        /// Asks Excel to evaluate ISREF on the qualified reference. A false result, or an exception
        /// thrown by Evaluate, shows errmsg with the cell text, resets idx, closes the interfaces
        /// and stops the run. Callers touch the cell only when this returns true.
        /// </summary>
        private bool IsValidCell(string cell, string errmsg)
        {
            bool result = false;

            string fullrangename = GetfullrangeName(cell);

            try
            {
                if (Globals.ThisAddIn.Application.Evaluate("ISREF(" + fullrangename + ")") == false)
                {
                    MessageBox.Show(errmsg + "\r\n" + cell, Properties.Resources.AppName);
                    SetIdx(0);
                    InterfaceClose();
                    Stop();
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(errmsg + "\r\n" + cell, Properties.Resources.AppName);
                SetIdx(0);
                InterfaceClose();
                Stop();
            }

            return result;
        }

        /// <summary>
        /// Redirects execution by replacing execcell. The #JMP branch calls SetIdx(0) first, so
        /// execution continues at idx 0 of the new cell. An invalid target leaves execcell
        /// unchanged because IsValidCell has already stopped the run.
        /// </summary>
        private void Jumping(string cell)
        {
            if (IsValidCell(cell, Properties.Resources.MsgErrNotJumping))
            {
                string fullrangename = GetfullrangeName(cell);
                execcell = Globals.ThisAddIn.Application.Range[fullrangename];
            }
        }

        /// <summary>
        /// Only the exact, case-sensitive text "OFF" clears outputcell. Any other text must pass
        /// IsValidCell, or the run stops.
        /// </summary>
        private void SetOutputCell(string cell)
        {
            if (cell == "OFF")
            {
                outputcell = null;
            }
            else
            {
                if (IsValidCell(cell, Properties.Resources.MsgErrNotOutputCell))
                {
                    string fullrangename = GetfullrangeName(cell);
                    outputcell = Globals.ThisAddIn.Application.Range[fullrangename];
                }
            }
        }

        /// <summary>
        /// Ranges pushed here stay until they are popped or until ClearRange empties the stack at
        /// the start of each run.
        /// </summary>
        private void PushRange(Excel.Range rng)
        {
            stackcell.Push(rng);
        }

        /// <summary>
        /// Returns null rather than throwing when the stack is empty, so callers must handle null.
        /// </summary>
        private Excel.Range PopRange()
        {
            if (stackcell.Count > 0)
            {
                return stackcell.Pop();
            }
            return null;
        }

        private void ClearRange()
        {
            stackcell.Clear();
        }

        private long CountRange()
        {
            return stackcell.Count;
        }

        /// <summary>
        /// Adds one to a numeric cell. An empty cell, for which ReadCell gives null, counts as 0
        /// and becomes 1; "4" becomes 5. Text that StringToValue cannot convert is left unchanged.
        /// The new value is written with the "General" format, and execution moves to the next
        /// column in every case.
        /// </summary>
        public void Plus(string cell)
        {
            string readbuff;
            double val = 0;

            if (IsValidCell(cell, Properties.Resources.MsgErrNotPlusCell))
            {
                string fullrangename = GetfullrangeName(cell);
                ReadCell(out readbuff, Globals.ThisAddIn.Application.Range[fullrangename]);
                // 読み込む場所が無いときは０＋１＝１、数値でなければ書き込まない
                if (readbuff is null || StringExtensions.TryParse.StringToValue(readbuff, out val))
                {
                    val++;

                    WriteCell(StringExtensions.StringExtensions.ValueToString(val, "G"), Globals.ThisAddIn.Application.Range[fullrangename], 0, 0, "General", true);
                }
            }

            SetIdx(idx + 1);
        }

        /// <summary>
        /// The inner fallback clears the whole MergeArea when ClearContents on the range itself
        /// throws, as Excel does for part of a merged area. Any other failure shows a message,
        /// resets idx and clears continueMeas without closing the interfaces.
        /// </summary>
        public void ClearCell(string cell)
        {
            try
            {
                if (IsValidCell(cell, Properties.Resources.MsgErrNotClearCell))
                {
                    string fullrangename = GetfullrangeName(cell);

                    try
                    {
                        Globals.ThisAddIn.Application.Range[fullrangename].ClearContents();
                    }
                    catch (Exception)
                    {
                        Globals.ThisAddIn.Application.Range[fullrangename].MergeArea.ClearContents();
                    }
                }

                SetIdx(idx + 1);
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.MsgErrNotClearCell, Properties.Resources.AppName);
                SetIdx(0);
                continueMeas = false;
            }
        }

        /// <summary>
        /// on_off sets isDrawDisp, the add-in's own drawing flag, and screen_updating sets Excel's
        /// Application.ScreenUpdating. #DISP(OFF) turns off only the first, while OFF2 turns off
        /// both. When drawing goes from on to off, RestoreColor runs at idx first.
        /// </summary>
        public void ScreenUpdating(bool on_off, bool screen_updating = true)
        {
            if (isDrawDisp && !on_off)
            {
                RestoreColor(idx);
            }
            isDrawDisp = on_off;
            Globals.ThisAddIn.Application.ScreenUpdating = screen_updating;
        }

        /// <summary>
        /// #CALC switches Excel between manual and automatic calculation. InterfaceControlPost does
        /// not set it back, so the setting outlasts the run.
        /// </summary>
        public void CalcAuto(bool auto)
        {
            if (auto)
            {
                Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationAutomatic;
            }
            else
            {
                Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationManual;
            }
        }

        /// <summary>
        /// 実行開始
        /// </summary>
        /// <param name="single">アクティブなセルから開始するか</param>
        public void Start(bool single = false)
        {
            // isstart makes a second call return at once while a run is active, for example a call
            // arriving during the DoEvents in Waiting_ms. completed becomes true only once every
            // interface has opened, so the end message is shown only for a run that reached
            // InterfaceControl. A failed Pre returns without calling Post because Pre fails before
            // changing the cursor or suspend state.
            bool completed = false;

            if (isstart)
            {
                // 実行中
                return;
            }
            isSingleStart = single;
            isstart = true;

            if (!InterfaceControlPre())
            {
                isstart = false;
                return;
            }

            // A false result from InterfaceOpen has already closed every slot, so only Post
            // remains to be called.
            if (InterfaceOpen())
            {
                completed = true;
                InterfaceControl();
                InterfaceClose();
            }
            InterfaceControlPost(completed);

            isstart = false;
        }

        /// <summary>
        /// 実行停止
        /// </summary>
        /// <param name="needFinalize">ファイナル処理を探すか</param>
        public void Stop(bool needFinalize = false)
        {
            // Clearing continueMeas ends Waiting_ms and the polling loops. A running external
            // program is killed and the field is cleared, which the #EXEC branch checks for.
            continueMeas = false;
            if (externalProgram != null)
            {
                externalProgram.Kill();
                externalProgram = null;
            }

            // The #FINAL search runs only when a finalize is requested, the run did not start from
            // the active cell, and no redirect to #FINAL has already been requested or started.
            // When a cell is found, isBeforeFinal is set and the method returns before
            // InterfaceAbort, leaving the interfaces open.
            if (needFinalize && !isSingleStart && !isBeforeFinal && !isFinalProcessing)
            {
                // ファイナル記号を探す
                Excel.Workbook workbook = Globals.ThisAddIn.Application.ActiveWorkbook;
                if (workbook != null)
                {
                    // Sheets are searched in workbook order for a whole-cell "#FINAL", and the
                    // first match wins.
                    foreach (Excel.Worksheet sheet in workbook.Sheets)
                    {
                        finalCell = sheet.Cells.Find("#FINAL", Type.Missing, Excel.XlFindLookIn.xlValues, Excel.XlLookAt.xlWhole, Type.Missing, Excel.XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);
                        if (finalCell != null)
                        {
                            break;
                        }
                    }
                    if (finalCell != null)
                    {
                        // ファイナルまで抜ける
                        isBeforeFinal = true;
                        return;
                    }
                }
            }

            InterfaceAbort();
        }

        /// <summary>
        /// Interprets one command text. It returns true when the text is taken as an add-in
        /// command: a recognised keyword, or any other text beginning with "#". It returns false
        /// for plain text and for #WRITE, #SEND, #QUERY, #READ and #SENDBIN; these, and #IMG, #BIN,
        /// #FILE and #POLL? when exec is false and their arguments parse, load cmd, send_opt or a
        /// mode flag instead. For most keywords, exec false only recognises the command, while exec
        /// true carries it out and moves idx on through SetIdx, SimpleOutput or a stop.
        /// </summary>
        private bool IsAddinCommand(string command, bool exec)
        {
            string buff = "";
            bool result = true;

            // "#MSG(\"文字\")"の時のコード
            // "#MSG(\"文\",ファイル名"の時のコード
            if (CompareKeyword(command, new string[] { "#MSG(", "#MESSAGE(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);

                    // Splits on commas, with any surrounding spaces, that lie outside double
                    // quotes; a comma counts only when an even number of quotes follows it. The
                    // outer quotes are then trimmed. For example, "a, b", pic.png gives the parts
                    // a, b and pic.png.
                    string[] args = Regex.Split(buff, @"\s*,\s*(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                    for (int ii = 0; ii < args.Length; ii++)
                    {
                        args[ii] = args[ii].Trim('"');
                    }

                    // Only one part (message) or two parts (message and image) are accepted; any
                    // other count writes "Error" and advances.
                    if (args.Length == 1)
                    {
                        // Messageを表示する、OKが押されたら次へ、Cancelが押されたら終了
                        DispMessageBox(args[0]);
                    }
                    else if (args.Length == 2)
                    {
                        DispMessageBox(args[0], args[1]);
                    }
                    else
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                }
            }
            else if (CompareKeyword(command, new string[] { "#SLP(", "#SLEEP(", "#WAI(", "#WAIT(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    // Waiting_sec does not move idx itself; this step advances once the wait ends
                    // or a stop cuts it short.
                    Waiting_sec(buff);
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#CMDWAIT(", "#CMDWAI(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    SetWaiting(buff);
                }
            }
            else if (CompareKeyword(command, new string[] { "#TIMEOUT(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    SetTimeout(buff);
                }
            }
            else if (CompareKeyword(command, new string[] { "#JMP(", "#JUMP(", "#GTO(", "#GOTO(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    // An empty jump target is a plain step, not an error.
                    if (buff != "")
                    {
                        SetIdx(0);
                        Jumping(buff);
                    }
                    else
                    {
                        SetIdx(idx + 1);
                    }
                }
            }
            else if (CompareKeyword(command, new string[] { "#OUTPUT(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    if (buff != "")
                    {
                        // outidx and ofs restart at 0 for the new output location, even if the
                        // cell then fails IsValidCell.
                        outidx = 0;
                        ofs = 0;
                        SetOutputCell(buff);
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#SUB(", "#SUBROUTINE(", "#FNC(", "#FUNCTION(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    if (buff != "")
                    {
                        // Subroutine handles the move to the next position itself, so this branch
                        // does not call SetIdx.
                        Subroutine(buff);
                    }
                    else
                    {
                        SetIdx(idx + 1);
                    }
                }
            }
            else if (CompareKeyword(command, new string[] { "#WRITE(" }))
            {
                // This runs for both values of exec and only prepares the send: cmd and send_opt
                // are set, and false is returned so the text goes to the interface.
                buff = GetCommandParameter(command);
                cmd = buff;
                send_opt = Communication.Comm.SEND_OPTION.SEND_ONLY;
                result = false;
            }
            else if (CompareKeyword(command, new string[] { "#SEND(" }))
            {
                // #SEND leaves send_opt at whatever value it last had.
                buff = GetCommandParameter(command);
                cmd = buff;
                result = false;
            }
            else if (CompareKeyword(command, new string[] { "#QUERY(" }))
            {
                buff = GetCommandParameter(command);
                cmd = buff;
                send_opt = Communication.Comm.SEND_OPTION.SEND_AND_RECEIVE;
                result = false;
            }
            else if (CompareKeyword(command, new string[] { "#READ", "#READ?" }))
            {
                // #READ sends nothing: cmd is empty and the option is receive-only.
                cmd = "";
                send_opt = Communication.Comm.SEND_OPTION.RECEIVE_ONLY;
                result = false;
            }
            else if (CompareKeyword(command, new string[] { "#SENDBIN(" }))
            {
                buff = GetCommandParameter(command);
                cmd = buff;
                send_opt = Communication.Comm.SEND_OPTION.SEND_BINARY_ONLY;
                result = false;
            }
            else if (CompareKeyword(command, new string[] { "#COUNT", "#COUNT?" }))
            {
                if (exec)
                {
                    // The run counter measCount is written with the "General" format.
                    SimpleOutput(StringExtensions.StringExtensions.ValueToString(measCount, "G"), "General");
                }
            }
            else if (CompareKeyword(command, new string[] { "#PLUS(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    if (buff != "")
                    {
                        Plus(buff);
                    }
                    else
                    {
                        SetIdx(idx + 1);
                    }
                }
            }
            else if (CompareKeyword(command, new string[] { "#CLEAR(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    if (buff != "")
                    {
                        ClearCell(buff);
                    }
                    else
                    {
                        SetIdx(idx + 1);
                    }
                }
            }
            else if (CompareKeyword(command, new string[] { "#START" }))
            {
                if (exec)
                {
                    // Time log: the time each pass starts goes beside #START, in that pass's column.
                    if (Properties.Settings.Default.OptionTimeLog)
                    {
                        SimpleOutput(StringExtensions.StringExtensions.ValueToString(DateTime.Now, "DATETIMEMS"), "yyyy/mm/dd hh:mm:ss.000");
                    }
                    else
                    {
                        // Without the time-log option, #START is an ordinary step that moves to
                        // the next column.
                        SetIdx(idx + 1);
                    }
                }
            }

            else if (CompareKeyword(command, new string[] { "#END", "#STOP" }))
            {
                if (exec)
                {
                    // #END and #STOP call Stop without needFinalize, so no #FINAL search happens.
                    SetIdx(0);
                    InterfaceClose();
                    Stop();
                }
            }
            else if (CompareKeyword(command, new string[] { "#OPEN" }))
            {
                if (exec)
                {
                    if (!InterfaceOpen())
                    {
                        SetIdx(0);
                        InterfaceClose();
                        Stop();
                    }
                    SetIdx(idx + 1);
                }
            }

            else if (CompareKeyword(command, new string[] { "#CLOSE" }))
            {
                if (exec)
                {
                    if (!InterfaceClose())
                    {
                        SetIdx(0);
                        InterfaceClose();
                        Stop();
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#DISP(" }))
            {
                if (exec)
                {
                    {
                        buff = GetCommandParameter(command);
                        // Only the exact texts "OFF", "ON" and "OFF2" change anything; other text
                        // is ignored, but the step still advances.
                        if (buff == "OFF")
                        {
                            ScreenUpdating(false, true);
                        }
                        else if (buff == "ON")
                        {
                            ScreenUpdating(true, true);
                        }
                        else if (buff == "OFF2")
                        {
                            ScreenUpdating(false, false);

                        }
                        else
                        {
                            // NOP
                        }
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#CALC(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    if (buff == "OFF")
                    {
                        CalcAuto(false);
                    }
                    else if (buff == "ON")
                    {
                        CalcAuto(true);
                    }
                    else
                    {
                        // NOP
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#SPLIT(", "#SPL(", "#SPRIT(", "#SPR(", "#KUGIRI(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    if (buff == "OFF")
                    {
                        isSeparateComma = false;
                    }
                    else if (buff == "ON")
                    {
                        isSeparateComma = true;
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#SPLITDELIMITER(", "#SPLDELIM(", "#SPRITDELIMITER(", "#SPRDELIM(", "#KUGIRIMOJI(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    // Each character becomes a delimiter of its own, so "/-" gives { "/", "-" },
                    // and an empty parameter gives an empty list.
                    delimiterList = new string[buff.Length];
                    for (int ii = 0; ii < buff.Length; ii++)
                    {
                        delimiterList[ii] = buff[ii].ToString();
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#OW" }))
            {
                if (exec)
                {
                    // #OW only turns isOverwrite on; the next InterfaceControlPre reloads it from
                    // settings.
                    isOverwrite = true;
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#IMG(", "#IMAGE(" }))
            {
                // #IMG, #BIN and #FILE do their work when exec is false: the first part becomes
                // cmd and the optional second part becomes receivesize, which is 0 when absent.
                // For example, a parameter of "X?, 1000" gives cmd "X?" and receivesize 1000. A
                // size that does not convert writes "Error". When exec is true, these commands
                // only advance.
                if (exec == false)
                {
                    buff = GetCommandParameter(command);
                    string[] args = Regex.Split(buff, @"\s*,\s*(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                    for (int ii = 0; ii < args.Length; ii++)
                    {
                        args[ii] = args[ii].Trim('"');
                    }

                    if (args.Length == 1 || args.Length == 2)
                    {
                        // This branch sets isCapture, #BIN sets isBinary and #FILE sets isFile.
                        // None of them clears the other two flags here.
                        cmd = args[0];
                        receivesize = 0;
                        isCapture = true;
                        if (args.Length == 2)
                        {
                            if (!StringExtensions.TryParse.StringToValue(args[1], out receivesize))
                            {
                                SimpleOutput("Error");
                                return result;
                            }
                        }
                        result = false;
                    }
                    else
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                }
                else
                {
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#BIN(", "#BINARY(" }))
            {
                if (exec == false)
                {
                    buff = GetCommandParameter(command);
                    string[] args = Regex.Split(buff, @"\s*,\s*(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                    for (int ii = 0; ii < args.Length; ii++)
                    {
                        args[ii] = args[ii].Trim('"');
                    }

                    if (args.Length == 1 || args.Length == 2)
                    {
                        cmd = args[0];
                        receivesize = 0;
                        isBinary = true;
                        if (args.Length == 2)
                        {
                            if (!StringExtensions.TryParse.StringToValue(args[1], out receivesize))
                            {
                                SimpleOutput("Error");
                                return result;
                            }
                        }
                        result = false;
                    }
                    else
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                }
                else
                {
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#FILE(" }))
            {
                if (exec == false)
                {
                    buff = GetCommandParameter(command);
                    string[] args = Regex.Split(buff, @"\s*,\s*(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                    for (int ii = 0; ii < args.Length; ii++)
                    {
                        args[ii] = args[ii].Trim('"');
                    }

                    if (args.Length == 1 || args.Length == 2)
                    {
                        cmd = args[0];
                        receivesize = 0;
                        isFile = true;
                        if (args.Length == 2)
                        {
                            if (!StringExtensions.TryParse.StringToValue(args[1], out receivesize))
                            {
                                SimpleOutput("Error");
                                return result;
                            }
                        }
                        result = false;
                    }
                    else
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                }
                else
                {
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#DATE?" }))
            {
                if (exec)
                {
                    DateTime now = DateTime.Now;
                    SimpleOutput(StringExtensions.StringExtensions.ValueToString(now, "DATE"), "yyyy/mm/dd");
                }
            }
            else if (CompareKeyword(command, new string[] { "#TIME?" }))
            {
                if (exec)
                {
                    DateTime now = DateTime.Now;
                    SimpleOutput(StringExtensions.StringExtensions.ValueToString(now, "TIME"), "hh:mm:ss");
                }
            }
            else if (CompareKeyword(command, new string[] { "#TIMEMS?" }))
            {
                if (exec)
                {
                    DateTime now = DateTime.Now;
                    SimpleOutput(StringExtensions.StringExtensions.ValueToString(now, "TIMEMS"), "hh:mm:ss.000");
                }
            }
            else if (CompareKeyword(command, new string[] { "#DATETIME?" }))
            {
                if (exec)
                {
                    DateTime now = DateTime.Now;
                    SimpleOutput(StringExtensions.StringExtensions.ValueToString(now, ""), "yyyy/mm/dd hh:mm:ss");
                }
            }
            else if (CompareKeyword(command, new string[] { "#DATETIMEMS?" }))
            {
                if (exec)
                {
                    DateTime now = DateTime.Now;
                    SimpleOutput(StringExtensions.StringExtensions.ValueToString(now, "DATETIMEMS"), "yyyy/mm/dd hh:mm:ss.000");
                }
            }
            else if (CompareKeyword(command, new string[] { "#VER?", "#VERSION?" }))
            {
                if (exec)
                {
                    SimpleOutput(Tools.GetVersionStr(), "0.00");
                }
            }
            else if (CompareKeyword(command, new string[] { "#MACRO(", "#MACRO?(" }))
            {
                if (exec)
                {
                    // The "?" form writes the macro's return value; the plain form only runs the
                    // macro and advances.
                    bool Receive = CompareKeyword(command, new string[] { "#MACRO?(" });
                    buff = GetCommandParameter(command);

                    string[] argArray = Regex.Split(buff, @"\s*,\s*(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                    for (int ii = 0; ii < argArray.Length; ii++)
                    {
                        argArray[ii] = argArray[ii].Trim('"');
                    }
                    // Run関数は可変長引数なので、オプションパラメータでもObject型を渡す必要がある。
                    object[] args = Enumerable.Repeat(Type.Missing, 31).ToArray();
                    // オブジェクト配列にコピー（分岐処理）
                    int arglen = (argArray.Length > args.Length ? args.Length : argArray.Length);
                    // At most 31 items are copied: the macro name in args[0] and up to 30
                    // arguments, which is the limit of Application.Run. Parts beyond that are
                    // dropped, and every argument is passed as a string.
                    Array.Copy(argArray, 0, args, 0, arglen);
                    try
                    {
                        if (Receive)
                        {
                            var ret = Globals.ThisAddIn.Application.Run(args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7], args[8], args[9], args[10], args[11], args[12], args[13], args[14], args[15], args[16], args[17], args[18], args[19], args[20], args[21], args[22], args[23], args[24], args[25], args[26], args[27], args[28], args[29], args[30]);
                            // If the macro returns nothing, ret is null and ToString throws into
                            // the catch below, which writes "Error".
                            var retStr = ret.ToString();
                            var retformat = this.GetCellFormat(retStr);
                            SimpleOutput(retStr, retformat);
                        }
                        else
                        {
                            Globals.ThisAddIn.Application.Run(args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7], args[8], args[9], args[10], args[11], args[12], args[13], args[14], args[15], args[16], args[17], args[18], args[19], args[20], args[21], args[22], args[23], args[24], args[25], args[26], args[27], args[28], args[29], args[30]);
                            // 戻り値が不要の場合
                            SetIdx(idx + 1);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from Run, such as an unknown macro name, writes "Error" to
                        // the output cell and advances.
                        SimpleOutput("Error");
                    }

                }
            }
            else if (CompareKeyword(command, new string[] { "#EXEC(", "#EXEC?(" }))
            {
                if (exec)
                {
                    bool Receive = CompareKeyword(command, new string[] { "#EXEC?(" });
                    buff = GetCommandParameter(command);

                    string execFile = "";
                    string execArgu = "";
                    string[] args = Regex.Split(buff, @"\s*,\s*(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                    for (int ii = 0; ii < args.Length; ii++)
                    {
                        args[ii] = args[ii].Trim('"');
                    }
                    if (args.Length == 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    else if (args.Length == 1)
                    {
                        execFile = args[0];
                    }
                    else
                    {
                        execFile = args[0];
                        // Every part after the program name is wrapped in quotes, with inner
                        // quotes escaped as \", and the parts are joined by spaces. For example,
                        // parts tool.exe, a b and x give the argument string "a b" "x".
                        for (int ii = 1; ii < args.Length; ii++)
                        {
                            if (ii != 1)
                            {
                                execArgu += " ";
                            }
                            // 引数内の引用符はエスケープする
                            execArgu += "\"" + args[ii].Replace("\"", "\\\"") + "\"";
                        }
                    }
                    // 絶対パスではない場合
                    if (!ExternalProgram.Exist(execFile))
                    {
                        // 作業フォルダを基準位置にする
                        string path = Globals.ThisAddIn.Application.ActiveWorkbook.Path;
                        // A program that ExternalProgram.Exist does not find as given is resolved
                        // against the active workbook's folder.
                        execFile = Tools.CombinePaths(path, execFile);
                    }

                    // The same object is reused with new path and arguments, and it is set to null
                    // after each #EXEC, so Stop kills only a program that is still running.
                    if (externalProgram is null)
                    {
                        externalProgram = new ExternalProgram();
                    }
                    externalProgram.Pathname = execFile;
                    externalProgram.Argument = execArgu;
                    result = externalProgram.Exec();
                    // Stop drops the program while it runs; its output is then not written.
                    if (result && externalProgram != null)
                    {
                        if (Receive)
                        {
                            // Trailing CR and LF characters are trimmed from the program's output
                            // before its format is chosen.
                            string retStr = externalProgram.StandardOutputString.TrimEnd('\r', '\n');
                            var retformat = this.GetCellFormat(retStr);
                            SimpleOutput(retStr, retformat);
                        }
                        else
                        {
                            SetIdx(idx + 1);
                        }
                    }
                    else
                    {
                        // A failed Exec, or a Stop during the run, writes "Error" and advances.
                        SimpleOutput("Error");
                    }
                    externalProgram = null;
                }
            }

            else if (CompareKeyword(command, new string[] { "#EVAL?(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);

                    try
                    {
                        object value = Globals.ThisAddIn.Application.Evaluate(buff);

                        // Evaluate reports Excel errors as Int32 values. The value plus the
                        // constant is compared with seven XlCVError members, and a match writes
                        // "Error". Other Int32 results are written as numbers.
                        if (value.GetType() == typeof(Int32))
                        {
                            int errorCode = (int)value + 2146828288;
                            if (errorCode == (int)Excel.XlCVError.xlErrDiv0 || errorCode == (int)Excel.XlCVError.xlErrNA || errorCode == (int)Excel.XlCVError.xlErrName || errorCode == (int)Excel.XlCVError.xlErrNull || errorCode == (int)Excel.XlCVError.xlErrNum || errorCode == (int)Excel.XlCVError.xlErrRef || errorCode == (int)Excel.XlCVError.xlErrValue)
                            {
                                // Eval()の結果がExcelセルの表示エラーだった場合
                                SimpleOutput("Error");
                                return result;
                            }
                        }

                        string retStr = "";
                        // A Range result is written only when it is a single cell with a value; a
                        // multi-cell or empty range writes an empty string.
                        if (Information.TypeName(value) == "Range")
                        {
                            Excel.Range r = (Excel.Range)value;
                            // １個で中身があるか（shape名とかにマッチしないよう）
                            if ((r.Value != null) && (r.Count == 1))
                            {
                                retStr = r.Value.ToString();
                            }
                        }
                        else
                        {
                            retStr = value.ToString();
                        }
                        var retformat = this.GetCellFormat(retStr);
                        SimpleOutput(retStr, retformat);
                    }
                    catch (Exception)
                    {
                        SimpleOutput("Error");
                    }
                }
            }
            else if (CompareKeyword(command, new string[] { "#KF(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    if (buff == "OFF")
                    {
                        isKeepFormat = false;
                    }
                    else if (buff == "ON")
                    {
                        isKeepFormat = true;
                    }
                    else
                    {
                        // NOP
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#GTL" }))
            {
                if (exec)
                {
                    // The slot is read beside execcell through GetInterfaceNo, falling back to
                    // slot 0, and that interface is sent GoToLocal.
                    int ii = GetInterfaceNo(execcell);
                    intf[ii].GoToLocal();
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#LINE(" }))
            {
                if (exec)
                {
                    // LINEアクセストークンの発行が終了するので、
                    // 投稿もイベントを登録したMACROも動かないようにする
                    DateTime endDate = DateTime.ParseExact("2025/03/31 00:00:00", "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    // After a fixed cutoff date, #LINE shows a message and moves on without
                    // sending anything.
                    DateTime nowDate = DateTime.Now.Date;
                    if (nowDate > endDate)
                    {
                        MessageBox.Show(Properties.Resources.MsgErrLineServiceEnded, Properties.Resources.AppName);
                        SetIdx(idx + 1);
                        return result;
                    }
                    buff = GetCommandParameter(command);
                    try
                    {
                        // Before that date, the parameter is posted through SNS.LINE with the
                        // access token from settings, and any exception writes "Error".
                        var line = new SNS.LINE(Properties.Settings.Default.OptionLineAccessToken);
                        line.SendMsg(buff);
                        SetIdx(idx + 1);
                    }
                    catch (Exception)
                    {
                        SimpleOutput("Error");
                    }
                }
            }
            else if (CompareKeyword(command, new string[] { "#INPUT?(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    // Cancel writes "Abort", closes the interfaces and stops. Any other way of
                    // closing the dialog writes the entered value in the format GetCellFormat
                    // picks.
                    Form_Input f = new Form_Input(buff);
                    f.ShowDialog();
                    if (f.DialogResult == DialogResult.Cancel)
                    {
                        SimpleOutput("Abort");
                        InterfaceClose();
                        Stop();
                    }
                    else
                    {
                        var retStr = f.Value;
                        var retformat = this.GetCellFormat(retStr);
                        SimpleOutput(retStr, retformat);
                    }

                }
            }
            else if (CompareKeyword(command, new string[] { "#FORMAT(" }))
            {
                if (exec)
                {
                    // The new format applies to every later value that GetCellFormat recognises as
                    // a number with an exponent, until the next run reloads it.
                    exponentFormat = GetCommandParameter(command);
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#INBIT?(", "#DINBIT(" }))
            {
                if (exec)
                {
                    // Each digital I/O command checks the driver, parses its arguments, opens the
                    // device named in settings, does one transfer and closes the device. A
                    // non-zero result from any step writes "Error", and a failed transfer still
                    // closes the device first. For example, #INBIT?(3) with the bit set writes "1"
                    // and logs "B3,1" when the monitor is open.
                    if (!Io.DIO_CONTEC.IsValid())
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    buff = GetCommandParameter(command);
                    short bitno;
                    if (!StringExtensions.TryParse.StringToValue(buff, out bitno))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    Io.DIO_CONTEC dio = new Io.DIO_CONTEC(Properties.Settings.Default.OptionContecDigitalIoDeviceName);
                    if (dio.OpenDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    bool bitval = false;
                    if (dio.InputData(bitno, ref bitval) != 0)
                    {
                        dio.CloseDevice();
                        SimpleOutput("Error");
                        return result;
                    }
                    if (dio.CloseDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    // The bit is written as "1" or "0" through Convert.ToInt32, so the cell gets
                    // "General" format.
                    string str = Convert.ToInt32(bitval).ToString();
                    var formatStr = this.GetCellFormat(str);
                    SimpleOutput(str, formatStr);
                    if (IsCommandMonitorEnable())
                    {
                        string msg = string.Format("B{0},{1}", bitno, str);
                        this.OutputCommandMonitor(msg, Properties.Settings.Default.OptionContecDigitalIoDeviceName, Direction.Input);
                    }
                }
            }
            else if (CompareKeyword(command, new string[] { "#INBYTE?(", "#DINBYTE?(" }))
            {
                if (exec)
                {
                    if (!Io.DIO_CONTEC.IsValid())
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    buff = GetCommandParameter(command);
                    short byteno;
                    if (!StringExtensions.TryParse.StringToValue(buff, out byteno))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    Io.DIO_CONTEC dio = new Io.DIO_CONTEC(Properties.Settings.Default.OptionContecDigitalIoDeviceName);
                    if (dio.OpenDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    byte byteval = 0;
                    if (dio.InputData(byteno, ref byteval) != 0)
                    {
                        dio.CloseDevice();
                        SimpleOutput("Error");
                        return result;
                    }
                    if (dio.CloseDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    // The byte is written in decimal, from 0 to 255.
                    string str = byteval.ToString();
                    var formatStr = this.GetCellFormat(str);
                    SimpleOutput(str, formatStr);
                    if (IsCommandMonitorEnable())
                    {
                        string msg = string.Format("P{0},{1}", byteno, str);
                        this.OutputCommandMonitor(msg, Properties.Settings.Default.OptionContecDigitalIoDeviceName, Direction.Input);
                    }
                }
            }
            else if (CompareKeyword(command, new string[] { "#OUTBIT(", "#DOUTBIT(" }))
            {
                if (exec)
                {
                    if (!Io.DIO_CONTEC.IsValid())
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    buff = GetCommandParameter(command);
                    // Splits only on commas outside quotes, without trimming the parts, and
                    // requires exactly two: the number, then the value.
                    string[] args = new Regex(@",(?=(?:[^""]*""[^""]*"")*[^""]*$)").Split(buff);
                    if (args.Length != 2)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    short bitno;
                    if (!StringExtensions.TryParse.StringToValue(args[0], out bitno))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    int bitval;
                    if (!StringExtensions.TryParse.StringToValue(args[1], out bitval))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    // Only 0 and 1 are accepted as bit values, and they are passed on as false and
                    // true.
                    if (!(bitval == 0 || bitval == 1))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    Io.DIO_CONTEC dio = new Io.DIO_CONTEC(Properties.Settings.Default.OptionContecDigitalIoDeviceName);
                    if (dio.OpenDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    if (dio.OutputData(bitno, Convert.ToBoolean(bitval)) != 0)
                    {
                        dio.CloseDevice();
                        SimpleOutput("Error");
                        return result;
                    }
                    if (dio.CloseDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    if (IsCommandMonitorEnable())
                    {
                        string msg = string.Format("B{0},{1}", bitno, bitval);
                        this.OutputCommandMonitor(msg, Properties.Settings.Default.OptionContecDigitalIoDeviceName, Direction.Output);
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#OUTBYTE(", "#DOUTBYTE(" }))
            {
                if (exec)
                {
                    if (!Io.DIO_CONTEC.IsValid())
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    buff = GetCommandParameter(command);
                    string[] args = new Regex(@",(?=(?:[^""]*""[^""]*"")*[^""]*$)").Split(buff);
                    if (args.Length != 2)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    short byteno;
                    if (!StringExtensions.TryParse.StringToValue(args[0], out byteno))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    byte byteval;
                    // The value must convert to a byte, so 256 or -1 writes "Error".
                    if (!StringExtensions.TryParse.StringToValue(args[1], out byteval))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    Io.DIO_CONTEC dio = new Io.DIO_CONTEC(Properties.Settings.Default.OptionContecDigitalIoDeviceName);
                    if (dio.OpenDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    if (dio.OutputData(byteno, byteval) != 0)
                    {
                        dio.CloseDevice();
                        SimpleOutput("Error");
                        return result;
                    }
                    if (dio.CloseDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    if (IsCommandMonitorEnable())
                    {
                        string msg = string.Format("P{0},{1}", byteno, byteval);
                        this.OutputCommandMonitor(msg, Properties.Settings.Default.OptionContecDigitalIoDeviceName, Direction.Output);
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#POLL?(", "#POLLING?(" }))
            {
                if (exec == false)
                {
                    buff = GetCommandParameter(command);
                    string[] args = Regex.Split(buff, @"\s*,\s*(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                    for (int ii = 0; ii < args.Length; ii++)
                    {
                        args[ii] = args[ii].Trim('"');
                    }

                    // Accepts 2 to 9 parts: the query in cmd and 1 to 8 conditions in pollCond.
                    // Any other count returns true without writing anything.
                    if (2 <= args.Length && args.Length <= 9)
                    {
                        cmd = args[0];
                        pollCond.Clear();
                        for (int ii = 1; ii < args.Length; ii++)
                        {
                            pollCond.Add(args[ii]);
                        }
                        send_opt = Communication.Comm.SEND_OPTION.SEND_AND_RECEIVE;
                        isPoll = true;
                        result = false;
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    SimpleOutput("Error");
                }
            }
            else if (CompareKeyword(command, new string[] { "#POLLINBIT?(", "#POLLDINBIT?("}))
            {
                if (exec)
                {
                    if (!Io.DIO_CONTEC.IsValid())
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    buff = GetCommandParameter(command);
                    string[] args = new Regex(@",(?=(?:[^""]*""[^""]*"")*[^""]*$)").Split(buff);
                    if (args.Length != 2)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    short bitno;
                    if (!StringExtensions.TryParse.StringToValue(args[0], out bitno))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    int tagetval;
                    if (!StringExtensions.TryParse.StringToValue(args[1], out tagetval))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    if (!(tagetval == 0 || tagetval == 1))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    // The bit value to wait for is converted to a bool so it can be compared with
                    // each read.
                    bool tagetbit = Convert.ToBoolean(tagetval);
                    Io.DIO_CONTEC dio = new Io.DIO_CONTEC(Properties.Settings.Default.OptionContecDigitalIoDeviceName);
                    if (dio.OpenDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    // Each read is written to the same cell through WriteCell, not SimpleOutput,
                    // so ofs does not move and the cell shows the latest value. Reads repeat every
                    // ControlWait_ms until the bit equals the target, a read or write fails, or
                    // Stop clears continueMeas, which writes "Abort". Every exit closes the device
                    // and advances.
                    while (true)
                    {
                        bool bitval = false;
                        if (dio.InputData(bitno, ref bitval) != 0)
                        {
                            WriteCell("Error", writecell, writeidx, ofs_keep + ofs);
                            break;
                        }
                        string str = Convert.ToInt32(bitval).ToString();
                        string format = this.GetCellFormat(str);
                        // 書けなかった
                        if (!WriteCell(str, writecell, writeidx, ofs_keep + ofs, format))
                        {
                            break;
                        }
                        if (IsCommandMonitorEnable())
                        {
                            string msg = string.Format("B{0},{1}", bitno, str);
                            this.OutputCommandMonitor(msg, Properties.Settings.Default.OptionContecDigitalIoDeviceName, Direction.Input);
                        }
                        if (tagetbit == bitval)
                        {
                            break;
                        }
                        Waiting_ms(ControlWait_ms);
                        if (!continueMeas)
                        {
                            // STOPキーですよー
                            WriteCell("Abort", writecell, writeidx, ofs_keep + ofs);
                            break;
                        }
                        // メッセージ処理中でもSTOPキーを監視する
                        System.Windows.Forms.Application.DoEvents();
                    }
                    if (dio.CloseDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#POLLINBYTE?(", "#POLLDINBYTE?(" }))
            {
                if (exec)
                {
                    if (!Io.DIO_CONTEC.IsValid())
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    buff = GetCommandParameter(command);
                    string[] args = new Regex(@",(?=(?:[^""]*""[^""]*"")*[^""]*$)").Split(buff);
                    if (args.Length < 2 || 9 < args.Length)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    short byteno;
                    if (!StringExtensions.TryParse.StringToValue(args[0], out byteno))
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    // Every target must convert to a byte. Polling ends when a read equals any of
                    // them, so 2, 1, 255 polls byte 2 until it reads 1 or 255.
                    List<byte> tagetval = new List<byte>();
                    byte targetbyte;
                    for (int ii = 1; ii < args.Length; ii++)
                    {
                        if (!StringExtensions.TryParse.StringToValue(args[ii], out targetbyte))
                        {
                            SimpleOutput("Error");
                            return result;
                        }
                        tagetval.Add(targetbyte);
                    }

                    Io.DIO_CONTEC dio = new Io.DIO_CONTEC(Properties.Settings.Default.OptionContecDigitalIoDeviceName);
                    if (dio.OpenDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    while (true)
                    {
                        byte byteval = 0;
                        if (dio.InputData(byteno, ref byteval) != 0)
                        {
                            WriteCell("Error", writecell, writeidx, ofs_keep + ofs);
                            break;
                        }
                        string str = byteval.ToString();
                        string format = this.GetCellFormat(str);
                        // 書けなかった
                        if (!WriteCell(str, writecell, writeidx, ofs_keep + ofs, format))
                        {
                            break;
                        }
                        if (IsCommandMonitorEnable())
                        {
                            string msg = string.Format("P{0},{1}", byteno, str);
                            this.OutputCommandMonitor(msg, Properties.Settings.Default.OptionContecDigitalIoDeviceName, Direction.Input);
                        }
                        if (tagetval.IndexOf(byteval) >= 0)
                        {
                            break;
                        }
                        Waiting_ms(ControlWait_ms);
                        if (!continueMeas)
                        {
                            // STOPキーですよー
                            WriteCell("Abort", writecell, writeidx, ofs_keep + ofs);
                            break;
                        }
                        // メッセージ処理中でもSTOPキーを監視する
                        System.Windows.Forms.Application.DoEvents();
                    }
                    if (dio.CloseDevice() != 0)
                    {
                        SimpleOutput("Error");
                        return result;
                    }
                    SetIdx(idx + 1);
                }
            }
            else if (CompareKeyword(command, new string[] { "#CAMERA?", "#CAMERA?(" }))
            {
                if (exec)
                {
                    // The Camera method does its own output and advancing.
                    buff = GetCommandParameter(command);
                    Camera(buff);
                }
            }
            else if (CompareKeyword(command, new string[] { "#CAMERAFILE?", "#CAMERAFILE?(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    CameraSave(buff);
                }
            }
            else if (CompareKeyword(command, new string[] { "#SOUND(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);
                    PlaySound(buff);
                }
            }
            else if (CompareKeyword(command, new string[] { "#PUT?(" }))
            {
                if (exec)
                {
                    buff = GetCommandParameter(command);

                    // Only the first comma separates target and formula, so "B2, A1*2" gives
                    // target "B2" and formula "A1*2", and "C1, SUM(A1,A2)" keeps the whole sum as
                    // the formula. Both parts must be non-empty.
                    int commaPos = buff.IndexOf(",");

                    string putTargetString;
                    string putFormulaString;

                    if (commaPos != -1)
                    {
                        putTargetString = buff.Substring(0, commaPos).Trim();
                        putFormulaString = buff.Substring(commaPos + 1).Trim();

                        if (putTargetString == "" || putFormulaString == "")
                        {
                            SimpleOutput("Error");
                            return result;
                        }
                    }
                    else
                    {
                        SimpleOutput("Error");
                        return result;
                    }

                    Excel.Range putRange;
                    // An invalid target has already stopped the run inside IsValidCell, so nothing
                    // is written.
                    if (IsValidCell(putTargetString, Properties.Resources.MsgErrNotOutputCell))
                    {
                        string fullRangeName = GetfullrangeName(putTargetString);
                        putRange = Globals.ThisAddIn.Application.Range[fullRangeName];
                    }
                    else
                    {
                        return result;
                    }

                    try
                    {
                        // 解析とアサイン
                        object evalResult = Globals.ThisAddIn.Application.Evaluate(putFormulaString);

                        // 変換失敗の場合の処理
                        if (evalResult.GetType() == typeof(Int32))
                        {
                            // When Evaluate returns one of the XlCVError codes, the formula text
                            // itself is written instead of an error.
                            int errorCode = (int)evalResult + 2146828288;
                            if (errorCode == (int)Excel.XlCVError.xlErrDiv0 || errorCode == (int)Excel.XlCVError.xlErrNA || errorCode == (int)Excel.XlCVError.xlErrName || errorCode == (int)Excel.XlCVError.xlErrNull || errorCode == (int)Excel.XlCVError.xlErrNum || errorCode == (int)Excel.XlCVError.xlErrRef || errorCode == (int)Excel.XlCVError.xlErrValue)
                            {
                                evalResult = putFormulaString;
                            }
                        }

                        string putStrEmpl = "";

                        if (Information.TypeName(evalResult) == "Range")
                        {
                            Excel.Range r = (Excel.Range)evalResult;
                            if ((r.Value != null) && (r.Count == 1))
                            {
                                putStrEmpl = r.Value.ToString();
                            }
                        }
                        else
                        {
                            putStrEmpl = evalResult.ToString();
                        }

                        var format = this.GetCellFormat(putStrEmpl);

                        // A failed write to the target puts "Error" in the output cell.
                        if (WriteCell(putStrEmpl, putRange, 0, 0, format) == false)
                        {
                            SimpleOutput("Error");
                            return result;
                        }

                        SetIdx(idx + 1);
                    }
                    catch (Exception)
                    {
                        SimpleOutput("Error");
                    }

                }
            }
            else if (command.Length >= 1 && command.Substring(0, 1) == "#")
            {
                // Any other text starting with "#" is skipped as a no-op step and returns true, so
                // it is never sent to an interface.
                if (exec)
                {
                    SetIdx(idx + 1);
                }
            }
            else
            {
                //コマンド文字で無い場合はなにもしない
                result = false;
            }

            return (result);
        }

        /// <summary>
        /// キーワードが含まれているか
        /// </summary>
        /// <param name="target"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        private bool CompareKeyword(string target, params string[] keyword)
        {
            // Matches target against each non-empty keyword, ignoring case, and stops at the first
            // match.
            bool result = false;
            for (int ii = 0; ii < keyword.Length; ii++)
            {
                if (keyword[ii].Length != 0)
                {
                    // Cutting both to the shorter length keeps Substring in range. A target
                    // shorter than the keyword then compares unequal, so "#WA" never matches
                    // "#WAIT(".
                    int caplen = (keyword[ii].Length < target.Length ? keyword[ii].Length : target.Length);
                    if (string.Compare(target.Substring(0, caplen), keyword[ii], true) == 0)
                    {
                        // A keyword ending in "(" matches as a prefix, so "#wait(2)" matches
                        // "#WAIT(". Any other keyword needs the same length as target, so "#READX"
                        // does not match "#READ".
                        if ((keyword[ii].Substring(keyword[ii].Length - 1, 1) == "(") || keyword[ii].Length == target.Length)
                        {
                            // 前方一致
                            result = true;
                            break;
                        }
                    }
                }
            }
            return (result);
        }

        string GetCommandParameter(string command)
        {
            string buff = "";
            // The match is greedy and runs from the first "(" to the last ")"; Singleline lets it
            // span line breaks inside a cell. "#MSG(a(b))" gives "a(b)", and text without a
            // closing parenthesis gives "".
            Match match = Regex.Match(command, @"\((.*)\)", RegexOptions.Singleline);
            if (match.Success)
            {
                buff = match.Groups[1].Value;
            }
            return (buff);
        }
        #endregion

        #region SimpleOutput
        /// <summary>
        /// Cellに単純な文字を出力
        /// </summary>
        /// <param name="str"></param>
        /// <param name="format"></param>
        private void SimpleOutput(string str, string format = "")
        {
            // With OptionCommTimeLog on, ofs is stepped once before writing, which leaves one slot
            // free. For example, with ofs 0 the value goes to ofs_keep + 1 and ofs ends at 2; with
            // the option off, it goes to ofs_keep + 0 and ofs ends at 1.
            if (SequenceMaker.Properties.Settings.Default.OptionCommTimeLog)
            {
                ofs++;
            }
            WriteCell(str, writecell, writeidx, ofs_keep + ofs, format);

            SetIdx(idx + 1);

            // ofs moves after each output, so successive results in one pass go to successive
            // offsets.
            ofs++;
        }
        #endregion

        private void CameraSave(string fileName)
        {
            // Uses the same offset steps as SimpleOutput, and writes the file name that
            // CameraControl.CameraSave returns.
            if (SequenceMaker.Properties.Settings.Default.OptionCommTimeLog)
            {
                ofs++;
            }

            fileName = cameracontrol.CameraSave(fileName);
            WriteCell(fileName, writecell, writeidx, ofs_keep + ofs);

            SetIdx(idx + 1);

            ofs++;
        }

        private void PlaySound(string fileName)
        {
            // An empty name, or a file found neither as given nor under the workbook's folder, is
            // skipped without an error.
            if (fileName == "")
            {
                SetIdx(idx + 1);
                return;
            }
            if (Tools.IsFileExist(fileName) == false)
            {
                // 作業フォルダを基準位置にする
                string path = Globals.ThisAddIn.Application.ActiveWorkbook.Path;
                fileName = Tools.CombinePaths(path, fileName);

                if (File.Exists(fileName) == false)
                {
                    SetIdx(idx + 1);
                    return;
                }
            }
            else if (!Path.IsPathRooted(fileName))
            {
                // WPFのファイルパスは絶対パスが必要
                fileName = Path.GetFullPath(fileName);
            }

            // MediaPlayer needs an absolute URI, so a relative name that exists as given is first
            // expanded with Path.GetFullPath.
            try
            {
                if (mediaPlayer is null)
                {
                    mediaPlayer = new MediaPlayer();
                }
                mediaPlayer.Open(new Uri(fileName, UriKind.Absolute));
                mediaPlayer.Play();
            }
            catch (Exception)
            {
                // SimpleOutput has already moved on to the next cell.
                SimpleOutput("Error");
                return;
            }

            SetIdx(idx + 1);
        }

        #region Command Monitor
        /// <summary>
        /// コマンドモニター出力判定関数。
        /// </summary>
        /// <returns>true:出力する false:出力しない</returns>
        /// <since>rev.18.00</since>
        private bool IsCommandMonitorEnable()
        {
            // インスタンス未定義の場合は出力しない
            if (!(Ribbon.commandMonitorForm is null || Ribbon.commandMonitorForm.IsDisposed || !Ribbon.commandMonitorForm.Visible))
            {
                // コマンドモニターが開いている場合は出力する
                return true;
            }
            // Output is enabled only when the monitor form exists, is not disposed and is visible;
            // any other state lands here.
            return false;
        }
        /// <summary>
        /// コマンドモニター出力関数（チャンネル指定用）。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="interfaceNo">インターフェイスNo。省略時は空欄。</param>
        /// <param name="direction">方向。省略時は空欄。</param>
        /// <since>rev.18.00</since>
        private void OutputCommandMonitor(string message, int interfaceNo = -1, Direction direction = Direction.None)
        {
            // The channel is shown as "#n" counted from 1, so slot 0 shows "#1", and it is left
            // blank for -1. Send and Receive are marked "S" and "R"; any other direction is blank.
            string channel = "";
            string gpibcmd = "";
            // インスタンス未定義の場合は出力しない
            if (!this.IsCommandMonitorEnable())
            {
                return;
            }
            if (interfaceNo != -1)
            {
                channel = "#" + (interfaceNo + 1).ToString();
            }
            if (direction == Direction.Send)
            {
                gpibcmd = "S";
            }
            else if (direction == Direction.Receive)
            {
                gpibcmd = "R";
            }
            Ribbon.commandMonitorForm.OutputLog(DateTime.Now, channel, gpibcmd, message);
        }
        /// <summary>
        /// コマンドモニター出力関数（デバイス名指定用）。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="deviceName">デバイス名</param>
        /// <param name="direction">方向</param>
        /// <since>rev.18.00</since>
        private void OutputCommandMonitor(string message, string deviceName, Direction direction = Direction.None)
        {
            // Logs under the device name and marks Input as "I" and Output as "O"; any other
            // direction is blank.
            string gpibcmd = "";
            // インスタンス未定義の場合は出力しない
            if (!this.IsCommandMonitorEnable())
            {
                return;
            }
            if (direction == Direction.Input)
            {
                gpibcmd = "I";
            }
            else if (direction == Direction.Output)
            {
                gpibcmd = "O";
            }
            Ribbon.commandMonitorForm.OutputLog(DateTime.Now, deviceName, gpibcmd, message);
        }

        /// <summary>
        /// コマンドモニター方向列挙型
        /// </summary>
        /// <since>rev.18.00</since>
        public enum Direction
        {
            /// <summary>
            /// Send and Receive are used by the slot overload of OutputCommandMonitor, and Input
            /// and Output by the device-name overload. None gives a blank mark.
            /// </summary>
            None,
            Send,
            Receive,
            Input,
            Output,
        };
        #endregion

        /// <summary>
        /// [Interface Control Check]インターフェイスモードを継続するかチェックする
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool InterfaceControlCheck(ref I_PARAM param)
        {
            // Returns true whenever send_opt is RECEIVE_ONLY or SEND_AND_RECEIVE. For SEND_ONLY,
            // it returns true only when cmd contains "?" on a real interface or a SCPI virtual
            // one, or when MsgBuf is not empty on a non-SCPI virtual one. For example, "*IDN?"
            // gives true and "*RST" gives false on a real interface.
            bool result = false;

            if (intf[param.itfNo].GetType() != typeof(Communication.Virtual))
            {
                // && binds before ||, so the "?" test applies only to the SEND_ONLY case.
                result = send_opt == Communication.Comm.SEND_OPTION.SEND_ONLY && cmd.Contains("?") || send_opt == Communication.Comm.SEND_OPTION.RECEIVE_ONLY || send_opt == Communication.Comm.SEND_OPTION.SEND_AND_RECEIVE;
            }
            else if (((Communication.Virtual)intf[param.itfNo]).SupportScpi)
            {
                result = send_opt == Communication.Comm.SEND_OPTION.SEND_ONLY && cmd.Contains("?") || send_opt == Communication.Comm.SEND_OPTION.RECEIVE_ONLY || send_opt == Communication.Comm.SEND_OPTION.SEND_AND_RECEIVE;
            }
            else
            {
                result = send_opt == Communication.Comm.SEND_OPTION.SEND_ONLY && intf[param.itfNo].MsgBuf != "" || send_opt == Communication.Comm.SEND_OPTION.RECEIVE_ONLY || send_opt == Communication.Comm.SEND_OPTION.SEND_AND_RECEIVE;
            }

            return (result);
        }
    }
}
