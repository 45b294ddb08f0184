/*
 * Carries a text or byte protocol over a TCP connection, as the network version of Comm.
 * OpenInterface creates the TcpClient that every other method uses, so it must succeed before
 * anything is sent, received or closed. Text is sent with the terminator appended and encoded in
 * the chosen charset. Replies are read either until a terminator character appears or until an
 * exact byte count arrives. Both receive loops poll the stream and call Application.DoEvents so
 * the UI keeps running while they wait, and they end on timeout or when the abort flag is set.
 * Failures return false and leave the reason in errMsg.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using System.Threading;

namespace Communication
{
    class LAN : Comm
    {
        /// <summary>
        /// Set only by OpenInterface; stays null until the first open, so any other call made
        /// before then fails through its catch.
        /// </summary>
        private TcpClient LanSocket;
        public LAN() : base() { }
        [DllImport("ws2_32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int WSAGetLastError();
        public override bool OpenInterface(string ipaddress, string port, string term, string cset)
        {
            bool ret = false;
            IPAddress ipAdd = new IPAddress(0);

            terminator = term;
            charset = cset;
            try
            {
                // An address that fails to parse returns false without creating a socket and
                // leaves errMsg unchanged; a non-numeric port throws inside Convert.ToInt32 and
                // lands in the catch.
                if (IPAddress.TryParse(ipaddress, out ipAdd))
                {
                    LanSocket = new TcpClient();
                    LanSocket.NoDelay = true;
                    // Waits at most 3000 ms for the connect; on timeout the socket is closed
                    // and false is returned with "Connection timeout".
                    if (LanSocket.ConnectAsync(ipAdd, Convert.ToInt32(port)).Wait(3000))
                    {
                        ret = true;
                    }
                    else
                    {
                        errMsg = "Connection timeout";
                        LanSocket.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // When Winsock reports a code, it is appended in decimal, e.g. code 5 gives
                // "message(5)"; a code of 0 leaves just the exception text.
                int errorCode = WSAGetLastError();
                errMsg = errorCode == 0 ? e.Message : string.Format("{0}({1:D})", e.Message, errorCode);
                // The null check covers an exception thrown before any TcpClient exists.
                LanSocket?.Close();
            }
            return ret;
        }
        public override bool CloseInterface()
        {
            bool ret = false;
            try
            {
                // With no prior open, this throws a NullReferenceException and the method returns
                // false.
                LanSocket.Close();
                ret = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            return ret;
        }

        public override bool SendMsg(string strMsg)
        {
            bool ret = false;
            byte[] buffer = new byte[1024];

            try
            {
                errMsg = "";
                // The terminator is added here, so callers pass the bare command.
                strMsg += terminator;
                // GetBytes replaces the 1024-byte array, so the write length is the encoded length
                // of the message. An unknown charset name throws and is reported through errMsg.
                buffer = Encoding.GetEncoding(charset).GetBytes(strMsg);
                LanSocket.GetStream().Write(buffer, 0, buffer.Length);
                ret = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }


            return ret;
        }

        public override bool SendMsg(byte[] sendData)
        {
            bool ret = false;

            try
            {
                errMsg = "";
                LanSocket.GetStream().Write(sendData, 0, sendData.Length);
                ret = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            return ret;
        }




        public override bool ReceiveMsg(long timeout_ms)
        {
            bool ret = false;
            // 64 KB per read; anything beyond that is picked up on later passes of the loop.
            byte[] buffer = new byte[8192 * 8];
            char buf;
            Stopwatch swto = new Stopwatch();
            Stopwatch swdoevent = new Stopwatch();
            int resultLength;
            try
            {
                msgBuf.Clear();
                errMsg = "";
                // One decoder for the whole reply keeps a multibyte character split across two
                // reads whole.
                Decoder decoder = Encoding.GetEncoding(charset).GetDecoder();

                // Cleared on entry, so only an abort requested while this call is waiting, such as
                // from a handler run by DoEvents, ends it.
                abort = false;
                swto.Start();
                swdoevent.Start();
                while (true)
                {
                    if (LanSocket.GetStream().DataAvailable)
                    {
                        resultLength = LanSocket.GetStream().Read(buffer, 0, buffer.Length);

                        // Sizes the char array for this chunk, then decodes into it with the same
                        // decoder.
                        char[] chars = new char[decoder.GetCharCount(buffer, 0, resultLength)];
                        decoder.GetChars(buffer, 0, resultLength, chars, 0);
                        BufferWriteString(new string(chars));
                    }
                    // One character is examined per pass whether or not new bytes arrived, so
                    // buffered text is scanned even when the socket is idle.
                    buf = BufferReadChar();

                    if (IsEndOfTerminator(buf))
                    {
                        break;
                    }
                    else 
                    {
                        // Timeout and abort are only checked after a character that is not the
                        // terminator.
                        if (swto.ElapsedMilliseconds > timeout_ms)
                        {
                            SetErrorMessage("Timeout", "");
                            return ret;
                        }
                        if (abort)
                        {
                            SetErrorMessage("Abort", "");
                            return ret;
                        }
                        // DoEvents is throttled to about once every 10 ms so the polling loop does
                        // not pump messages on every pass.
                        if (swdoevent.ElapsedMilliseconds >= 10)
                        {
                            Application.DoEvents();
                            swdoevent.Restart();
                        }
                    }
                }
                swdoevent.Stop();
                swto.Stop();
                ret = true;
            }
            catch (Exception e)
            {
                SetErrorMessage("Error", e.Message);
            }

            return ret;
        }

        public override bool ReceiveMsg(ref byte[] receiveData, int receiveLength, ref int resultLength, long timeout, bool checkAbort = true)
        {

            int tmplength = receiveLength;
            int tmpresult;
            bool ret = true;
            Stopwatch sw = new Stopwatch();

            msgBuf.Clear();
            errMsg = "";
            abort = false;
            sw.Start();

            try
            {
                resultLength = 0;
                while (true)
                {
                    if (LanSocket.GetStream().DataAvailable)
                    {
                        // Each read writes after the bytes already received and asks only for the
                        // remainder. For example, with receiveLength 100, a first read of 60
                        // leaves tmplength 40, and a second read of 40 reaches 100 and ends the
                        // loop.
                        tmpresult = LanSocket.GetStream().Read(receiveData, resultLength, tmplength);
                        resultLength += tmpresult;

                        tmplength -= tmpresult;
                        if (resultLength == receiveLength)
                        {
                            break;
                        }
                    }

                    // On timeout or abort, resultLength still holds the number of bytes received
                    // so far, and the method returns false.
                    if (sw.ElapsedMilliseconds > timeout)
                    {
                        SetErrorMessage("Timeout", "");
                        ret = false;
                        break;
                    }


                    // Passing checkAbort as false makes the read ignore the abort flag.
                    if (checkAbort && abort)
                    {
                        SetErrorMessage("Abort", "");
                        ret = false;
                        break;
                    }
                    // Unlike the text receive, DoEvents runs on every pass here, not every 10 ms.
                    Application.DoEvents();                    
                }

            }
            catch (System.IO.IOException ex)
            {

                SetErrorMessage("Error", ex.Message);
                ret = false;
            }
            catch (Exception ex)
            {
                SetErrorMessage("Error", ex.Message);
                ret = false;
            }
            return ret;
        }

        public override void DiscardReceiveBuffer()
        {
            byte[] buffer = new byte[1024 * 64];

            try
            {
                errMsg = "";
                base.DiscardReceiveBuffer();

                // Does at most one read of up to 64 KB. Bytes beyond that, or bytes arriving after
                // this check, stay in the stream.
                if (LanSocket.GetStream().DataAvailable)
                {
                    LanSocket.GetStream().Read(buffer, 0, buffer.Length);
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
        }


    }
}
