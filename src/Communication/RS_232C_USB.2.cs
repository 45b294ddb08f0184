using System.Text;
using SequenceMaker;

namespace Communication
{
    /// <summary>
    /// RS-232C/USBクラス (.NET Framework 4.8 用に実装)
    /// </summary>
    internal class RS_232C_USB : Comm
    {
        /// <summary>
        /// Index order matters wherever these arrays are used as choice lists: DATA_BITS[0] is 7
        /// and PARITY[0] is Parity.None, so a selected index maps straight to a SerialPort setting.
        /// </summary>
        public static readonly int[] DATA_BITS = new int[] { 7, 8 };
        public static readonly System.IO.Ports.Parity[] PARITY = new System.IO.Ports.Parity[]
                                                               { System.IO.Ports.Parity.None,
                                                                 System.IO.Ports.Parity.Odd,
                                                                 System.IO.Ports.Parity.Even };

        public static readonly System.IO.Ports.StopBits[] STOP_BITS = new System.IO.Ports.StopBits[]
                                                                    { System.IO.Ports.StopBits.One,
                                                                      System.IO.Ports.StopBits.Two };


        /// <summary>
        /// Assigned only in OpenInterface, so calling Close, Send, Receive or BaudRate before a
        /// successful open throws on a null port.
        /// </summary>
        private System.IO.Ports.SerialPort SerialPort;

        /// <summary>
        /// Reads the live SerialPort value, which is the rounded integer from OpenInterface and not
        /// the speed string that was passed in.
        /// </summary>
        public int BaudRate
        {
            get { return SerialPort.BaudRate; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RS_232C_USB()
        {
        }

        /// <summary>
        /// インタフェースのOPEN処理
        /// </summary>
        /// <param name="port">ポート</param>
        /// <param name="speed">通信速度</param>
        /// <param name="term">ターミネータ</param>
        /// <param name="cset">文字セット</param>
        /// <param name="databits">データ長</param>
        /// <param name="parity">パリティ</param>
        /// <param name="stopBits">ストップビット</param>
        /// <param name="xon">ハードウエア制御</param>
        /// <param name="rts">RTS信号線</param>
        /// <param name="dsr">DSR信号線</param>
        /// <returns></returns>
        public override bool OpenInterface(string port,
                                           string speed,
                                           string term,
                                           string cset,
                                           int databits = 8,
                                           System.IO.Ports.Parity parity = System.IO.Ports.Parity.None,
                                           System.IO.Ports.StopBits stopBits = System.IO.Ports.StopBits.One,
                                           System.IO.Ports.Handshake xon = System.IO.Ports.Handshake.None,
                                           bool rts = true,
                                           bool dsr = true)
        {
            // Returns false both when speed does not parse and when the port cannot be opened;
            // only an open failure also sets errMsg.
            bool result = false;
            double wk;

            if (StringExtensions.TryParse.StringToValue(speed, out wk, 1))
            {
                // Speed is rounded before the int cast so that "9600.4" gives 9600 and "9599.6"
                // gives 9600, where a plain truncation would give 9599.
                wk = Tools.Round(wk);
                // Retry budget for the one HResult that is retried: at most 10 attempts with 10 ms
                // sleeps, so about 90 ms of waiting in total.
                int cnt = 10;
                while (true)
                {
                    try
                    {
                        // The terminator and charset are stored before the port opens, so a failed
                        // open still changes them for later calls.
                        terminator = term;
                        charset = cset;

                        // A new SerialPort is created on every attempt; a port object from an
                        // earlier failed attempt is never disposed here.
                        SerialPort = new System.IO.Ports.SerialPort();

                        SerialPort.PortName = port;
                        SerialPort.BaudRate = (int)wk;
                        SerialPort.DataBits = databits;
                        SerialPort.Parity = parity;
                        SerialPort.StopBits = stopBits;
                        SerialPort.Handshake = xon;
                        SerialPort.RtsEnable = rts;
                        // DtrEnable is set from the parameter named dsr, so this parameter drives
                        // the DTR line.
                        SerialPort.DtrEnable = dsr;
                        // GetEncoding throws for an unknown charset name; that exception has a
                        // different HResult, so it ends the loop at once with errMsg set.
                        SerialPort.Encoding = Encoding.GetEncoding(charset);
                        
                        SerialPort.Open();

                        result = true;
                        break;
                    }
                    catch (System.Exception e)
                    {
                        // Only this HResult is retried. The pre-decrement means the tenth failure
                        // is reported instead of retried, and every other exception is reported on
                        // its first occurrence.
                        if (e.HResult == -2147024775 && --cnt > 0)
                        {
                            System.Threading.Thread.Sleep(10);
                            continue;
                        }
                        else
                        {
                            // COMポートを使用できない場合(-2147024775、既に使われてる等)
                            errMsg = e.Message;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// インタフェースのCLOSE処理
        /// </summary>
        /// <returns></returns>
        public override bool CloseInterface()
        {
            bool result = false;

            try
            {
                // SerialPort is not nulled after Dispose, so a second CloseInterface call runs
                // against a disposed object and any exception lands in errMsg.
                if (SerialPort.IsOpen == true)
                {
                    SerialPort.Close();
                }

                SerialPort.Dispose();

                result = true;
            }
            catch (System.Exception e)
            {
                errMsg = e.Message;
            }

            return result;
        }

        /// <summary>
        /// データ送信(文字列)
        /// </summary>
        /// <param name="strMsg">送信文字列</param>
        /// <returns></returns>
        public override bool SendMsg(string strMsg)
        {
            bool result = false;

            try
            {
                errMsg = "";
                // The terminator is appended here, so callers pass the bare command text.
                strMsg += terminator;

                SerialPort.Write(strMsg);
                // Busy-waits without sleeping or DoEvents until the output buffer drains, so the
                // UI thread stays blocked for the whole transmit time at low baud rates.
                do
                {
                } while (SerialPort.BytesToWrite > 0);

                result = true;
            }
            catch (System.Exception e)
            {
                errMsg = e.Message;
            }

            return result;
        }

        /// <summary>
        /// データ送信(バイト配列)
        /// </summary>
        /// <param name="sendData">送信バイトデータ</param>
        /// <returns></returns>
        public override bool SendMsg(byte[] sendData)
        {
            bool result = false;

            try
            {
                errMsg = "";
                // No terminator is added to byte sends; the caller owns framing for binary data.
                SerialPort.Write(sendData, 0, sendData.Length);
                do
                {
                } while (SerialPort.BytesToWrite > 0);

                result = true;
            }
            catch (System.Exception e)
            {
                errMsg = e.Message;
            }

            return result;
        }

        /// <summary>
        /// データ受信処理
        /// </summary>
        /// <param name="timeout_ms">タイムアウト時間[msec]</param>
        /// <returns></returns>
        public override bool ReceiveMsg(long timeout_ms)
        {
            bool result = false;
            char rc;
            System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
            System.Diagnostics.Stopwatch sw2 = new System.Diagnostics.Stopwatch();

            try
            {
                // The shared message buffer and abort flag are reset at the start, so an abort
                // requested before this call is ignored.
                msgBuf.Clear();
                errMsg = "";
                abort = false;

                sw1.Start();
                sw2.Start();

                // ターミネータを検出するまで繰り返し
                while (true)
                {
                    // ReadExisting decodes with SerialPort.Encoding, which is the charset set at
                    // open.
                    if (SerialPort.BytesToRead > 0)
                    {
                        // 受信データ読込
                        BufferWriteString(SerialPort.ReadExisting());
                    }

                    // 受信文字を1バイト取得
                    rc = BufferReadChar();
                    // 受信データがターミネータか？
                    if (IsEndOfTerminator(rc))
                    {
                        break;
                    }

                    // タイムアウトか？
                    if (sw1.ElapsedMilliseconds > timeout_ms)
                    {
                        SetErrorMessage("Timeout", "");
                        return result;
                    }
                    // 受信中止か？
                    if (abort)
                    {
                        SetErrorMessage("Abort", "");
                        return result;
                    }
                    // 10msec毎にUI処理を実施する(キャンセル可能にするため)
                    if (sw2.ElapsedMilliseconds >= 10)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        sw2.Restart();
                    }
                }

                sw1.Stop();
                sw2.Stop();

                result = true;
            }
            catch (System.Exception e)
            {
                SetErrorMessage("Error", e.Message);
            }

            return result;
        }

        /// <summary>
        /// データ受信処理
        /// </summary>
        /// <param name="receiveData">受信データバッファ</param>
        /// <param name="receiveLength">受信データバッファのサイズ</param>
        /// <param name="resultLength">受信データサイズ</param>
        /// <param name="timeout">受信タイムアウト時間[msec]</param>
        /// <param name="checkAbort">中止チェックが必要か。trueの場合は中止される可能性がある</param>
        /// <returns></returns>
        public override bool ReceiveMsg(ref byte[] receiveData, int receiveLength, ref int resultLength, long timeout, bool checkAbort = true)
        {
            int size = receiveLength;
            int rbytes;
            bool result = true;
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

            msgBuf.Clear();
            errMsg = "";
            abort = false;

            sw.Start();

            // Switched to ASCII for the binary read and switched back to the open-time charset at
            // the end, even after an error, because SerialPort.Read takes raw bytes.
            SerialPort.Encoding = Encoding.ASCII;

            try
            {
                // 指定長分を受信する
                //但しタイムアウト超えたら終了
                resultLength = 0;
                while (true)
                {
                    if (SerialPort.BytesToRead > 0)
                    {
                        // size shrinks by the bytes already read, so the next Read fills the array
                        // from resultLength up to receiveLength; e.g. with receiveLength 100,
                        // reading 40 leaves size 60 written at offset 40.
                        rbytes = SerialPort.Read(receiveData, resultLength, size);
                        resultLength += rbytes;
                        size -= rbytes;
                        if (resultLength == receiveLength)
                        {
                            break;
                        }
                    }
                    // On timeout or abort, resultLength keeps the count of bytes received so far,
                    // so a partial buffer can be inspected.
                    if (sw.ElapsedMilliseconds > timeout)
                    {
                        SetErrorMessage("Timeout", "");
                        result = false;
                        break;
                    }
                    // With checkAbort false the abort flag is ignored and only the timeout or a
                    // full buffer ends the loop.
                    if ((checkAbort == true) && (abort == true))
                    {
                        SetErrorMessage("Abort", "");
                        result = false;
                        break;
                    }
                    // Unlike the string receive, DoEvents runs on every pass with no throttle.
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (System.TimeoutException e)
            {
                SetErrorMessage("Error", e.Message);
                result = false;
            }
            catch (System.Exception e)
            {
                SetErrorMessage("Error", e.Message);
                result = false;
            }

            SerialPort.Encoding = Encoding.GetEncoding(charset);

            return result;
        }

        /// <summary>
        /// 受信バッファをクリアする
        /// </summary>
        public override void DiscardReceiveBuffer()
        {
            try
            {
                errMsg = "";
                // Both the shared base buffer and the driver's input buffer are cleared, so stale
                // bytes from either source cannot complete the next receive.
                base.DiscardReceiveBuffer();
                SerialPort.DiscardInBuffer();
            }
            catch (System.Exception e)
            {
                errMsg = e.Message;
            }
        }
    }
}
