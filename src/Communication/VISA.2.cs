/*
 * Wraps a VISA message session behind the Comm base class so the test tool can talk to
 * instruments. OpenInterface creates the resource manager and formatted I/O session and stores the
 * terminator, charset and EOM mode that the send and receive methods then rely on. CloseInterface
 * closes the session and releases both COM objects. ReceiveMsg(long) either reads byte by byte
 * until a terminating control character or reads one string up to end-of-message, while watching
 * the abort flag and pumping Windows messages. Every instance method except EnumVisaAddress
 * dereferences Session, so OpenInterface must succeed first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Ivi.Visa.Interop;

namespace Communication
{
    /// <summary>
    /// VISA Connect
    /// </summary>
    class VISA : Comm
    {
        /// <summary>
        /// Created on each successful OpenInterface and released and set to null in CloseInterface.
        /// </summary>
        private ResourceManager Resource;
        /// <summary>
        /// Its IO property holds the opened message session; GoToLocal has no try block, so it
        /// throws if this is null.
        /// </summary>
        private FormattedIO488 Session;

        /// <summary>
        /// Selects the receive path in ReceiveMsg(long): false scans single bytes for a terminator,
        /// true reads one string to end of message.
        /// </summary>
        private bool use_eom;

        /// <summary>
        /// 構築
        /// </summary>
        public VISA()
        {

        }

        /// <summary>
        /// 通信インターフェースを開く
        /// </summary>
        /// <param name="address">アドレス</param>
        /// <param name="notuse">未使用</param>
        /// <param name="term">ターミネータ</param>
        /// <param name="cset">文字コード</param>
        /// <param name="eom">EOM有効</param>
        /// <returns>成功(true)、失敗(false)</returns>
        public override bool OpenInterface(string address, string notuse, string term, string cset, bool eom)
        {
            bool result = false;

            try
            {
                Resource = new ResourceManager();
                Session = new FormattedIO488();

                // Opens with no lock and a 1000 ms open timeout; the IMessage cast means a
                // resource that is not message-based throws here and is reported through errMsg.
                Session.IO = (IMessage)Resource.Open(address, AccessMode.NO_LOCK, 1000, "");

                terminator = term;
                charset = cset;
                use_eom = eom;
                // rcv_back is reset here and later compared with 0 and 13 in ReceiveMsg's leading
                // line-feed check.
                rcv_back = 0;
                result = true;
            }
            catch (Exception e)
            {
                // On failure the method returns false with the exception text in errMsg.
                errMsg = e.Message;
            }

            return result;
        }

        /// <summary>
        /// 通信インターフェースを閉じる
        /// </summary>
        /// <returns>成功(true)、失敗(false)</returns>
        public override bool CloseInterface()
        {
            bool result = false;

            try
            {
                // The null check lets a close without an open, or a second close, return true.
                if (Session != null)
                {
                    Session.IO.Close();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(Session);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(Resource);
                    Session = null;
                    Resource = null;
                }
                result = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 電文送信（文字列）
        /// </summary>
        /// <param name="strMsg">送信電文</param>
        /// <returns>成功(true)、失敗(false)</returns>
        public override bool SendMsg(string strMsg)
        {
            bool result = false;

            try
            {
                errMsg = "";

                // ターミネータ付加 
                strMsg += terminator;

                byte[] buffer = Encoding.GetEncoding(charset).GetBytes(strMsg);
                // The terminator is appended before encoding, so it is encoded with the same
                // charset; "*IDN?" plus "\n" in ASCII gives 6 bytes.
                Session.IO.Write(ref buffer, buffer.Length);
                result = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }

            return result;
        }

        /// <summary>
        /// 電文送信（バイト配列）
        /// </summary>
        /// <param name="sendData">送信データ（バイト配列）</param>
        public override bool SendMsg(byte[] sendData)
        {
            bool result = false;

            try
            {
                errMsg = "";

                // Raw bytes go out unchanged; no terminator is added on this path.
                Session.IO.Write(ref sendData, sendData.Length);
                result = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }

            return result;
        }

        /// <summary>
        /// 電文受信
        /// </summary>
        public override bool ReceiveMsg(long timeout_ms)
        {
            bool result = false;

            // Keeps the last decoded character so the timeout handler in the catch block can test
            // it again.
            char rcv = '\0';
            Stopwatch sw = new Stopwatch();         //全体のタイムアウトタイマ計測用
            Stopwatch sw_UI = new Stopwatch();      //ボタンを押せるようにする間隔計測用
            byte[] b = new byte[1];
            string strDatIn;
            MemoryStream ms = new MemoryStream();

            // Clear receive message buffer
            msgBuf.Clear();

            errMsg = "";
            abort = false;

            sw.Start();
            sw_UI.Start();

            while (true)
            {
                try
                {
                    if (!use_eom)
                    {
                        //1バイトずつ受信し、終端コードが見つかったら終了
                        b = Session.IO.Read(1);
                        // The byte is decoded with the system default encoding only to classify
                        // it; the raw byte is what gets stored and later decoded with charset.
                        rcv = Encoding.Default.GetString(b).ToCharArray()[0];

                        //空読みを回避する
                        //受信バッファに受信データがあるのにReadSTBがFalseになり何も読み込まれない不具合が確認されたため
                        //ReadSTBを使わない方法へ変更した
                        //rcv = '\n'でかつ、改行コードの続きの'\n'ではない
                        //もしくは、
                        //rcv = '\n'でかつ、Stream初期化状態    改行コードのみが送られてきた場合はreceiveDataにString.Eqmpty扱いとして返す
                        if ((ms.Length == 0) && ((rcv_back == 13 && rcv == 10) || (rcv_back == 0 && rcv == 10)))
                        {
                            //空読み回避のため何もしない(終端コードとして抜けないように
                        }
                        else
                        {
                            //受信データを制御文字とそうでない場合で適切に処理する
                            if (Char.IsControl(rcv))
                            {
                                // Reached only when the skip above does not apply: while nothing
                                // is buffered, a line feed after rcv_back 0 or 13 is dropped
                                // rather than ending the read, and control characters for which
                                // IsTerminator is false are discarded.
                                if (IsTerminator(rcv))
                                {
                                    // The terminator itself is never written to ms, so it does not
                                    // appear in msgBuf.
                                    break;
                                }
                            }
                            else
                            {
                                // Only non-control bytes are collected.
                                ms.WriteByte(b[0]);
                            }
                        }
                    }
                    else
                    {
                        //EOMまで読み込む
                        strDatIn = Session.ReadString();
                        // Every CR and LF is stripped, including any inside the reply, not only
                        // the trailing ones.
                        msgBuf.Append(strDatIn.Replace("\r", "").Replace("\n", ""));

                        break;
                    }

                    // The overall limit is checked only after a read returns, so the total wait
                    // can exceed timeout_ms by up to one session I/O timeout.
                    if (sw.ElapsedMilliseconds > (long)timeout_ms)
                    {
                        SetErrorMessage("Timeout", "");
                        return result;
                    }
                }
                catch (Exception e)
                {
                    //Timeout Error
                    if (e.HResult == (int)-2147221483)
                    {
                        // On the HResult treated as a timeout, the read ends successfully if the
                        // last decoded character is a terminator; otherwise the loop retries until
                        // timeout_ms has passed.
                        if (IsTerminator(rcv))
                        {
                            break;
                        }
                        else
                        {
                            if (sw.ElapsedMilliseconds > (long)timeout_ms)
                            {
                                SetErrorMessage("Timeout", "");
                                return result;
                            }
                        }
                    }
                    else
                    {
                        // Any other exception ends the receive with false and the message
                        // recorded.
                        SetErrorMessage("Error", e.Message);
                        return result;
                    }
                }

                // abort is reset at the start, so it can only become true between iterations, such
                // as from a handler run by Application.DoEvents below.
                if (abort)
                {
                    SetErrorMessage("Abort", "");
                    return result;
                }

                // Messages are pumped at most about every 10 ms so the form can react, for example
                // to an abort button, during blocking reads.
                if (sw_UI.ElapsedMilliseconds >= 10)
                {
                    Application.DoEvents();
                    sw_UI.Restart();
                }
            }

            sw.Stop();
            sw_UI.Stop();

            // On the byte path, all collected bytes are decoded at once with charset, so
            // multi-byte characters come out whole.
            if (!use_eom)
            {
                // EOM不使用の場合はここで文字列に変換して、受信バッファに格納する
                msgBuf.Append(Encoding.GetEncoding(charset).GetString(ms.ToArray()));
            }
            else
            {
                // Shift_JISでエンコードされた文字列を記録している変数"msgBuf"の文字コードを比較できる形に変換させる
                // 新たな変数を定義し、一度Shift_JISにエンコードし直してから、自動検出された文字コードに戻すことで実現する
                b = Encoding.Default.GetBytes(msgBuf.ToString());
                // The EOM text is re-encoded with the system default encoding, and the resulting
                // bytes are decoded again with charset.
                msgBuf.Clear();
                msgBuf.Append(Encoding.GetEncoding(charset).GetString(b));
            }

            return result = true;
        }

        /// <summary>
        /// 電文受信(リードデータ指定方式)
        /// </summary>
        /// <param name="receiveData">受信データ(ByRef)</param>
        /// <param name="receiveLength">受信データ長（byte)</param>
        /// <param name="resultLength">実際の受信データ長（byte)</param>
        /// <param name="timeout">タイムアウト(ms)</param>
        /// <param name="checkAbort">Abortの確認フラグ</param>
        /// <returns>成功(True)、失敗(False)</returns>
        public override bool ReceiveMsg(ref byte[] receiveData, int receiveLength, ref int resultLength, long timeout, bool checkAbort = true)
        {
            int iTimeOut_Func;
            int iTimeOut_Apply;
            byte[] bRecieveResult;
            int iSizeRecieveResult;
            int i;


            // Counts down how many bytes are still wanted on each pass.
            int iReceiveLengthReserve = receiveLength;

            bool bResult = true;

            // Clear receive message buffer
            msgBuf.Clear();

            errMsg = "";
            abort = false;
            // The session timeout is saved here and restored at the end, after success, abort or
            // exception alike.
            iTimeOut_Func = Session.IO.Timeout;     //機能実行用のデフォルトタイムアウト取得
            iTimeOut_Apply = (int)timeout;          //今回のタイムアウト取得
            //機能実行用のタイムアウト設定
            Session.IO.Timeout = (int)iTimeOut_Apply;
            //エラーハンドリングにより停止時に機能実行用のタイムアウトに戻す
            try
            {
                resultLength = 0;
                //readの戻り値を受けて逐次配列に格納する
                //一度で読み込めるデータ数を超過しているとデータを取得しきれないため、超過分の取得ができるように改善した
                do
                {
                    // A read may return fewer bytes than requested: with receiveLength 100 and 60
                    // bytes returned, resultLength becomes 60 and the next read asks for 40.
                    bRecieveResult = Session.IO.Read(iReceiveLengthReserve);

                    iSizeRecieveResult = bRecieveResult.Length;

                    for (i = 0; i <= iSizeRecieveResult - 1; i++)
                    {
                        // receiveData must already hold at least receiveLength bytes, because data
                        // is copied in starting at resultLength.
                        receiveData[resultLength + i] = bRecieveResult[i];
                    }

                    resultLength = resultLength + iSizeRecieveResult;
                    iReceiveLengthReserve = iReceiveLengthReserve - iSizeRecieveResult;

                    // The loop ends normally only when the exact requested count has arrived;
                    // otherwise only abort or an exception stops it.
                    if (resultLength == receiveLength)
                    {
                        break;
                    }

                    // When checkAbort is false, the abort flag is ignored and only the count or an
                    // exception ends the loop.
                    if ((checkAbort))
                    {
                        if (abort)
                        {
                            SetErrorMessage("Abort", "");
                            bResult = false;
                            break;
                        }
                    }
                    Application.DoEvents();

                } while (true);
            }
            catch (Exception e)
            {
                //Timeout Error
                if (e.HResult == (int)-2147221483)
                {
                    // Bytes already copied stay in receiveData, and resultLength still counts
                    // them.
                    SetErrorMessage("Timeout", "");
                    bResult = false;
                }
                else
                {
                    SetErrorMessage("Error", e.Message);
                    bResult = false;
                }
            }
            Session.IO.Timeout = iTimeOut_Func;
            return bResult;
        }

        /// <summary>
        /// 受信バッファ内部データ廃棄
        /// </summary>
        public override void DiscardReceiveBuffer()
        {
            try
            {
                // Discard record data of receive message 
                errMsg = "";
                // The base class's recorded data is discarded first, then the device session is
                // cleared through IO.Clear.
                base.DiscardReceiveBuffer();
                Session.IO.Clear();
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
        }

        /// <summary>
        /// VISA絡みのアドレスの列挙
        /// </summary>
        /// <param name="addressList">アドレスリスト</param>
        /// <param name="pattern">取得条件(“?”は１文字任意展開の意味、“*”は0以上の文字列の任意展開の意味)</param>
        /// <returns>成功(true)、失敗(false)</returns>
        public bool EnumVisaAddress(ref List<string> addressList, string pattern = "?*")
        {
            ResourceManager discoverer = null;
            bool result = true;

            try
            {
                // The list is cleared first, so on failure it is left empty or partly filled.
                addressList.Clear();

                discoverer = new ResourceManager();
                foreach (string address in discoverer.FindRsrc(pattern))
                {
                    addressList.Add(address);
                }
                result = true;
            }
            catch (Exception e)
            {
                //何も見つからないのはエラーとしない
                //ERROR_RSRC_NOT_FOUND
                if (e.HResult != (int)-2146233088)
                {
                    // For the single HResult excluded above, result stays true and addressList
                    // stays empty.
                    errMsg = e.Message;
                    result = false;
                }

            }

            // The discoverer is released whether or not the search threw.
            if (discoverer != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(discoverer);
            }

            return result;
        }

        /// <summary>
        /// VISAがインストールされているかを確認する
        /// </summary>
        /// <returns>インストール有:true。インストール無：false。</returns>
        public static bool IsValid()
        {
            // Only checks that the file exists in the system directory; it is not loaded.
            string installPath = Path.Combine(Environment.SystemDirectory, "visaConfMgr.dll");

            return File.Exists(installPath);
        }

        /// <summary>
        /// VISAがインストールされているかを確認する
        /// （%windir%\System32\visaConfMgr.dllからバージョン情報を取得する）
        /// </summary>
        /// <param name="majorPart">バージョン番号</param>
        /// <param name="minorPart">リビジョン番号</param>
        /// <returns>正常に実行された場合はtrueを返し、それ以外はfalseを返す</returns>
        public static bool GetVersionNumber(ref int majorPart, ref int minorPart)
        {
            string installPath = Path.Combine(Environment.SystemDirectory, "visaConfMgr.dll");
            bool result = false;

            try
            {
                // A missing file throws here; the catch returns false and leaves majorPart and
                // minorPart unchanged.
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(installPath);
                majorPart = versionInfo.ProductMajorPart;
                minorPart = versionInfo.ProductMinorPart;
                result = true;
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// REN Control
        /// </summary>
        public override void GoToLocal()
        {
            // Only GPIB and USB sessions get a go-to-local REN command; other interface types do
            // nothing, and any exception reaches the caller.
            switch (Session.IO.HardwareInterfaceType)
            {
                case (int)HardwareInterfaceType.HardwareInterfaceTypeGPIB:
                    ((IGpib)Session.IO).ControlREN((RENControlConst)RENControlConst.GPIB_REN_GTL);
                    break;
                case (int)HardwareInterfaceType.HardwareInterfaceTypeUSB:
                    ((IUsb)Session.IO).ControlREN((RENControlConst)RENControlConst.GPIB_REN_GTL);
                    break;
            }
        }

    }
}
