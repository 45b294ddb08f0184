/*
 * Drives a serial port as the Comm transport. OpenInterface builds and opens the SerialPort with
 * the given line settings and stores the terminator and character set, and every other member then
 * works on that same port object. Text sends append the terminator. Text receives gather incoming
 * characters into the base class buffer until a terminator is seen, the timeout passes or the
 * abort flag is raised, while binary receives read a fixed byte count into the caller's array.
 * Each operation clears errMsg first and records most failures there, so callers check the bool
 * result and then errMsg.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.IO.Ports;


namespace Communication
{
    class RS_232C_USB : Comm
    {
        /// <summary>
        /// Created anew by each OpenInterface call and disposed on close or on a failed open; it is
        /// null until OpenInterface first reaches the creation step, so members that touch it
        /// before then throw.
        /// </summary>
        private SerialPort SerialPort;

        /// <summary>
        /// ボーレート(bps)
        /// </summary>
        public int BaudRate
        {
            get
            {
                // Read from the live port object, so it shows the rate set in OpenInterface after
                // rounding and the cast to int.
                return SerialPort.BaudRate;
            }
        }

        /// <summary>
        /// データビット
        /// </summary>
        public static readonly int[] DATA_BITS = { 7, 8 };

        /// <summary>
        /// パリティービット
        /// </summary>
        public static readonly Parity[] PARITY = { Parity.None, Parity.Odd, Parity.Even };

        /// <summary>
        /// ストップビット
        /// </summary>
        public static readonly StopBits[] STOP_BITS = { StopBits.One, StopBits.Two };

        /// <summary>
        /// コンストラクター
        /// </summary>
        public RS_232C_USB()
        {
        }

        /// <summary>
        /// インターフェイスをオープンする
        /// </summary>
        /// <param name="port">通信ポート番号</param>
        /// <param name="speed">ボーレート(bps)[文字で指定、数値のみ]</param>
        /// <param name="term">終端文字列</param>
        /// <param name="cset">文字コード</param>
        /// <param name="databits">データビット</param>
        /// <param name="parity">パリティー</param>
        /// <param name="stopBits">ストップビット</param>
        /// <param name="xon">フロー制御</param>
        /// <param name="rts">RTS</param>
        /// <param name="dsr">DSR</param>
        /// <returns>成否[true:成功 false:失敗]</returns>
        public override bool OpenInterface(string port, string speed, string term, string cset, int databits = 8, Parity parity = Parity.None, StopBits stopBits = StopBits.One
                                         , Handshake xon = Handshake.None, bool rts = true, bool dsr = true)
        {
            const double defaultSpeed = 1.0;

            bool ret = false;

            // U1281Aがオープン中であることがあるので、waitをかける。
            int retryNum = 10;
 
            // ボーレート
            if ( StringExtensions.TryParse.StringToValue(speed, out double value) )
            {
                // The rounded value is truncated by the int cast below. If parsing reports
                // failure, the method returns false without creating a port, and any earlier
                // SerialPort object stays in the field.
                value = SequenceMaker.Tools.Round(value);
                
                // Kept for later sends and receives; the binary ReceiveMsg also uses charset to
                // restore the port encoding.
                terminator = term;
                charset = cset;
                
                // 通信インターフェイスの設定
                SerialPort = new SerialPort();
                SerialPort.PortName = port;
                SerialPort.BaudRate = (int)value;
                SerialPort.DataBits = databits;
                SerialPort.Parity = parity;
                SerialPort.StopBits = stopBits;
                SerialPort.Handshake = xon;
                SerialPort.RtsEnable = rts;
                // The dsr argument drives the DTR line.
                SerialPort.DtrEnable = dsr;
                
                // 文字コードを設定する
                SerialPort.Encoding = Encoding.GetEncoding(charset);
                
                // The encoding lookup just above sits outside this loop's try, so an unknown
                // charset name throws to the caller. The loop makes at most ten open attempts:
                // only the HResult checked below is retried, 10 ms apart, and any other exception
                // ends the loop at once. On every failure path errMsg is set, the port is disposed
                // and ret stays false.
                while (true)
                {
                    try
                    {   // オープンする
                        SerialPort.Open();
                        ret = true;

                        break;
                    }
                    catch (Exception e)
                    {
                        // Only this error code is retried; retryNum counts down from 10, and
                        // reaching zero turns it into an ordinary failure.
                        if (e.HResult == -2147024775) 
                        {
                            if ( (--retryNum)==0 )
                            {
                                this.errMsg = e.Message;
                                SerialPort.Dispose();

                                break;
                            }
                        }
                        else
                        {
                            this.errMsg = e.Message;
                            SerialPort.Dispose();
 
                            break;
                        }
                    }
                    Thread.Sleep(10);
                }
            }

            return ret;
        }

        /// <summary>
        /// インターフェイスをクローズする
        /// </summary>
        /// <returns>成否[true:成功 false:失敗]</returns>
        public override bool CloseInterface()
        {
            bool ret = false;

            try
            {
                // If no port was ever created, the field is null, the IsOpen access throws, and
                // the catch turns that into false with errMsg set.
                if (SerialPort.IsOpen == true)
                {
                    // ポートをオープンしている場合のみ
                    // オープン状態のまま、ポートをCloseすると、
                    // エラーが発生(U1281Aは別)
                    SerialPort.Close();
                }
                // Dispose runs whether or not the port was open, so the object cannot be reused
                // and a new OpenInterface call is needed.
                SerialPort.Dispose();
                
                ret = true;
            }
            catch (Exception e)
            {
                this.errMsg = e.Message;            
            }

            return ret;
        }

        /// <summary>
        /// 送信 文字列
        /// </summary>
        /// <param name="strMsg">送信文字列</param>
        /// <returns>送信成否[true:成功 false:失敗]</returns>
        public override bool SendMsg(string strMsg)
        {
            bool ret = false;

            try
            {
                // エラーメッセージをクリアする
                this.errMsg = "";
                // Callers pass the bare message; the terminator stored by OpenInterface is added
                // here.
                strMsg += terminator;
               
                // メッセージを送信する
                SerialPort.Write(strMsg);

                // 送信バッファが空になるまで待つ=>データ送信が完了する
                SerialPort.BaseStream.Flush();
                
                // ret becomes true only after both the write and the flush return; a write timeout
                // or a closed port lands in the catch with ret still false.
                ret = true;
            }
            catch(Exception e)
            {
                this.errMsg = e.Message;   
            }
            
            return ret;
        }

        /// <summary>
        /// 送信 バイナリ
        /// </summary>
        /// <param name="sendData">送信データ</param>
        /// <returns>送信成否[true:成功 false:失敗]</returns>
        public override bool SendMsg(byte[] sendData)
        {
            // Sends the bytes exactly as given: no terminator is appended and the port encoding
            // plays no part.
            bool ret = false;

            try
            {
                // エラーメッセージをクリアする
                this.errMsg = "";
                
                // メッセージを送信する
                SerialPort.Write(sendData, 0, sendData.Length);

                // 送信バッファが空になるまで待つ=>データ送信が完了する
                SerialPort.BaseStream.Flush();
                
                ret = true;
            }
            catch(Exception e)
            {
                this.errMsg = e.Message;   
            }
            
            return ret;
        }

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="timeout_ms">タイムアウト[ms]</param>
        /// <returns>受信成否[true:成功 false:失敗]</returns>
        public override bool ReceiveMsg(long timeout_ms)
        {
            bool  ret = false;
            char  c;
            // SW_TIMEOUT measures the whole wait against timeout_ms, while stopwatch only paces
            // Application.DoEvents to about once every 10 ms.
            Stopwatch   SW_TIMEOUT = new Stopwatch();
            Stopwatch   stopwatch = new Stopwatch();

            
            try
            {
                // 受信バッファクリア
                this.msgBuf.Clear();

                // エラーメッセージをクリアする
                this.errMsg = "";

                // 中断フラグをクリアする
                this.abort = false;
                
                // ストップウォッチのスタート    
                SW_TIMEOUT.Start();
                stopwatch.Start();
                
                // Each pass moves newly arrived text into the base buffer, takes one character and
                // tests it with IsEndOfTerminator, and only then checks timeout and abort, so a
                // terminator already received wins even after the deadline.
                for (; ; )
                {
                    // 受信バッファにデータがあるか確認する
                    if (SerialPort.BytesToRead > 0)
                    {
                        // ReadExisting returns everything currently buffered, decoded with the
                        // port encoding, so one pass can append several characters while only one
                        // is examined per pass.
                        this.BufferWriteString(SerialPort.ReadExisting());
                    }
                        
                    // 受信バッファから1文字取り出す
                    c = this.BufferReadChar();
                    
                    // 受信した文字のチェック
                    if (IsEndOfTerminator(c))
                    {   
                        // 終端記号の場合 繰り返しを抜ける
                        break;
                    }

                    // タイムアウト時間を経過したかチェック
                    if (SW_TIMEOUT.ElapsedMilliseconds > timeout_ms)
                    {
                        // タイムアウトのエラーメッセージをセットして繰り返しを抜ける
                        this.SetErrorMessage("Timeout", "");
                        // Returns directly with ret false; the error text goes through
                        // SetErrorMessage rather than straight into errMsg.
                        return ret;
                    }

                    // 中断フラグをチェック
                    if (this.abort == true)
                    {
                        // 中断のエラーメッセージをセットして繰り返しを抜ける
                        this.SetErrorMessage("Abort", "");
                        // abort was cleared at the start, so only a change made during the wait
                        // ends the loop; because the loop pumps Application.DoEvents, form event
                        // handlers can run and set it meanwhile.
                        return ret;
                    }

                    // 10ms以上経過しているか
                    if (stopwatch.ElapsedMilliseconds >= 10)
                    {
                        // フォームイベントの実行権を譲る
                        Application.DoEvents();
                        // ストップウォッチのスタート    
                        stopwatch.Restart();
                    }
                }
                
                // ストップウォッチのストップ    
                SW_TIMEOUT.Stop();
                stopwatch.Stop();
                
                ret = true;
            }
            catch(Exception e)
            {
                // Any exception from the port, such as reading a closed one, ends with false and
                // its message recorded under Error.
                SetErrorMessage("Error", e.Message);   
            }
        
            return ret;
        }
        
        /// <summary>
        /// 受信（バイナリ）
        /// </summary>
        /// <param name="receiveData">受信データ</param>
        /// <param name="receiveLength">受信長[バイト]</param>
        /// <param name="resultLength">実際の受信長[バイト]</param>
        /// <param name="timeout">タイムアウト[ms]</param>
        /// <param name="checkAbort">中断チェック[true:する false:しない]</param>
        /// <returns>受信成否[true:成功 false:失敗]</returns>
        public override bool ReceiveMsg(ref byte[] receiveData, int receiveLength, ref int resultLength, long timeout, bool checkAbort = true)
        {
            // ridx is the count still wanted and resultLength the offset for the next bytes. For
            // example, with receiveLength 10 and a first Read of 4 bytes, resultLength becomes 4
            // and ridx 6, and the next Read fills positions 4 to 9. Read returns whatever is
            // available up to ridx, so data may arrive over several passes, and receiveData must
            // hold at least receiveLength bytes.
            int     ridx = receiveLength;
            int     rl;
            bool    ret = true;
            Stopwatch    stopwatch = new Stopwatch();
            
            // 受信バッファクリア
            this.msgBuf.Clear();

            // エラーメッセージをクリアする
            this.errMsg = "";

            // 中断フラグをクリアする
            this.abort = false;

            // ストップウォッチ スタート    
            stopwatch.Start();
            
            // 転送方式を設定する
            SerialPort.Encoding = Encoding.ASCII;

            // The encoding switched to ASCII just above is restored from charset after the catch
            // blocks, so it is put back on every exit path.
            try
            {
                // 実際の受信長をクリアする
                resultLength = 0;
                                
                while (true)
                {
                    // 受信バッファにデータがあるか確認する
                    if (SerialPort.BytesToRead > 0)
                    {
                        rl = SerialPort.Read(receiveData, resultLength, ridx);
                        resultLength += rl;
                        ridx -= rl;

                        // 受信完了？
                        if (resultLength == receiveLength)
                        {
                            // ループを抜ける
                            break;
                        }
                    }

                    // タイムアウト 経過チェック
                    if (stopwatch.ElapsedMilliseconds > timeout)
                    {
                        // タイムアウトのエラーメッセージをセットして繰り返しを抜ける
                        this.SetErrorMessage("Timeout", "");
                        // Unlike the text receive, a timeout here breaks out of the loop instead
                        // of returning, so the encoding restore still runs and resultLength
                        // reports the bytes received so far.
                        ret = false;

                        // ループを抜ける
                        break;
                    }

                    // 中断フラグチェック
                    if (checkAbort == true && this.abort == true)
                    {
                        // 中断のエラーメッセージをセットして繰り返しを抜ける
                        this.SetErrorMessage("Abort", "");
                        // With checkAbort false, the abort flag is ignored for this transfer,
                        // leaving only the timeout to end a stalled read.
                        ret = false;

                        // ループを抜ける
                        break;
                    }

                    // フォームイベントの実行権を譲る
                    Application.DoEvents();
                }
            }
            catch(TimeoutException e)
            {
                // Timeout exception
                this.SetErrorMessage("Error", e.Message);   
                // A TimeoutException from Read is recorded under Error, not Timeout.
                ret = false;
            }
            catch(Exception e)
            {
                this.SetErrorMessage("Error", e.Message);   
                ret = false;
            }

            // 転送方式を設定する
            SerialPort.Encoding = Encoding.GetEncoding(charset);

            return ret;
        }

        /// <summary>
        /// 受信バッファをクリア（アプリケーションからオーバーライド）
        /// </summary>
        public override void DiscardReceiveBuffer()
        {
            // Clears both layers: text already copied into the base class buffer and bytes still
            // held by the driver, so no stale data reaches the next receive. A failure, such as a
            // closed port, is only recorded in errMsg.
            try
            {
                // エラーメッセージをクリアする
                this.errMsg = "";
                
                // クラス基本受信バッファクリア
                base.DiscardReceiveBuffer();
                
                // デバイス受信バッファクリア
                SerialPort.DiscardInBuffer();
            }
            catch(Exception e)
            {
                this.errMsg = e.Message;   
            }
        }
    }
}
