using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SequenceMaker;

namespace Communication
{
    /// <summary>
    /// OK応答デバイスクラス
    /// </summary>
    internal class Virtual : Comm
    {
        private const string ResponseInput = "${INPUT}";
        /// <summary>
        /// True only when the last send produced a response to deliver; ReceiveMsg reads it once
        /// and then clears it.
        /// </summary>
        private bool IsRegistration = false;

        /// <summary>
        /// One Scpi instance per device, so status registers persist between sends until *CLS, *RST
        /// or a reopen.
        /// </summary>
        private Scpi Scpi { get; set; } = new Scpi();

        public List<VirtualCommand> VirtualCommands { get; set; } = new List<VirtualCommand>();

        public bool SupportScpi { get; set; } = true;

        // コマンドとレスポンスを格納する
        private string Command = "";
        private string Response = "";
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Virtual()
        {
        }

        /// <summary>
        /// インタフェースOPEN
        /// </summary>
        /// <returns></returns>
        public override bool OpenInterface(List<VirtualCommand> virtualCommands, bool scpi)
        {
            bool result = true;

            VirtualCommands = virtualCommands;
            SupportScpi = scpi;
            IsRegistration = false;
            Command = "";
            Response = "";
            
            // ユーザ設定のコマンドリストがSCPIプロトコルの場合
            if (SupportScpi == true)
            {
                Scpi.MakeScpiCommands(virtualCommands);
                Scpi.ClearReceiveBuffer();
                Scpi.ResetStatus();
            }

            return result;
        }

        /// <summary>
        /// インタフェースCLOSE
        /// </summary>
        /// <returns></returns>
        public override bool CloseInterface()
        {
            return true;
        }

        /// <summary>
        /// データ送信(文字列)
        /// </summary>
        /// <param name="strMsg">送信文字列</param>
        /// <returns></returns>
        public override bool SendMsg(string strMsg)
        {
            return SearchCommand(strMsg, SupportScpi);
        }

        /// <summary>
        /// データ送信(バイト配列)
        /// </summary>
        /// <param name="sendData">送信バイトデータ</param>
        /// <returns></returns>
        public override bool SendMsg(byte[] sendData)
        {
            // Binary sends are matched as uppercase hex without separators; bytes 0x01 0xAB look
            // up the command "01AB" by exact, case-sensitive match.
            string hexString = BitConverter.ToString(sendData).Replace("-", string.Empty);

            return SearchCommand(hexString, false);
        }

        private bool SearchCommand(string strMsg, bool supportScpi)
        {
            bool result = true;

            IsRegistration = false;
            Command = strMsg;
            Response = "";

            if (supportScpi == true)
            {
                // CR/LF is appended so the last command in the message is complete and is
                // extracted by GetReceiveCommand.
                Scpi.StoreReceiveBuffer(strMsg + "\r\n");

                string command = "";
                while (true)
                {
                    if (Scpi.GetReceiveCommand(ref command) == false)
                        break;

                    // Multiple lines in one send give responses joined with the terminator, while
                    // parts within a line are already joined with ';'.
                    if (Scpi.SearchCommand(command) == true)
                    {
                        // レスポンスが存在しない場合は送信データとして作成しない
                        if (Scpi.Response != "")
                        {
                            if (Response != "")
                            {
                                Response += terminator;
                            }

                            Response += Scpi.Response;
                            IsRegistration = true;
                        }
                    }
                    else if (Scpi.IsAbort == true)
                    {
                        errMsg = "Abort";
                        result = false;
                        break;
                    }
                }
                // Cleared after an abort so leftover lines are never run on a later send.
                Scpi.ClearReceiveBuffer();
            }
            // SCPI以外のプロトコルの場合
            else
            {
                // 完全一致で検索する
                int index = VirtualCommands.FindIndex(x => x.Command == strMsg);

                // 検索された
                if (index >= 0)
                {
                    // ユーザ設定での値が"${INPUT}"の場合、入力ボックスを表示する
                    if (VirtualCommands[index].Response.Trim().Equals(ResponseInput, StringComparison.OrdinalIgnoreCase))
                    {
                        Form_Input form = new Form_Input(strMsg.Trim(), "", 0);
                        form.ShowDialog();

                        // キャンセルの場合は終了
                        if (form.DialogResult == DialogResult.Cancel)
                        {
                            errMsg = "Abort";
                            result = false;
                        }
                        else
                        {
                            Response = form.Value;
                        }
                    }
                    else
                    {
                        Response = VirtualCommands[index].Response;
                    }

                    // Set even after a dialog Cancel, so the next ReceiveMsg delivers an empty
                    // response.
                    IsRegistration = true;
                }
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
            bool result = true;

            msgBuf.Clear();
            errMsg = "";

            // A receive with nothing pending returns true with an empty buffer; there is no
            // timeout here.
            if (IsRegistration == true)
            {
                msgBuf.Append(Response);
            }

            IsRegistration = false;
            Command = "";
            Response = "";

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
            bool result = true;

            msgBuf.Clear();
            errMsg = "";
            abort = false;

            // バイナリ受信時はファイル選択する
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = SequenceMaker.Properties.Resources.CaptionFilterAllFile,
                Title = SequenceMaker.Properties.Resources.Receive,
                RestoreDirectory = true
            };

            // Binary receive always asks the user for a file, and Cancel reports Abort with
            // resultLength 0.
            if (dialog.ShowDialog() == DialogResult.Cancel)
            {
                resultLength = 0;
                SetErrorMessage("Abort", "");
                return false;
            }

            // ファイル読込
            try
            {
                // A single Read call fills at most receiveLength bytes; a shorter file gives its
                // length in resultLength.
                using (FileStream fs = new FileStream(dialog.FileName, FileMode.Open))
                using (BinaryReader br = new BinaryReader(fs))
                {
                    resultLength = br.Read(receiveData, 0, receiveLength);
                }
                result = true;
            }
            catch (Exception e)
            {
                SetErrorMessage("Error", e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// データ送受信
        /// </summary>
        /// <param name="strMsg">送信データ</param>
        /// <param name="timeout_ms">タイムアウト時間[msec]</param>
        /// <param name="opt">送受区分</param>
        /// <returns></returns>
        public override bool SendQueryMsg(string strMsg, long timeout_ms, SEND_OPTION opt)
        {
            bool IsReceive()
            {
                bool receive = false;

                // 'DEFAULT(?を含む)' or 'SEND+RECEIVE' or 'RECEIVEのみ'の場合は受信する
                if (SupportScpi == true)
                {
                    // In SCPI mode DEFAULT reads a reply only when the text contains '?'. Outside
                    // SCPI mode DEFAULT always reads a reply.
                    receive = (opt == SEND_OPTION.DEFAULT && strMsg.Contains("?") ||
                               opt == SEND_OPTION.RECEIVE_ONLY ||
                               opt == SEND_OPTION.SEND_AND_RECEIVE);
                }
                else
                {
                    // 'DEFAULT' or 'SEND+RECEIVE' or 'RECEIVEのみ'の場合は受信待ちする
                    receive = (opt == SEND_OPTION.DEFAULT ||
                               opt == SEND_OPTION.RECEIVE_ONLY ||
                               opt == SEND_OPTION.SEND_AND_RECEIVE);
                }

                return receive;
            }

            bool result = false;

            // 送信
            if (opt == SEND_OPTION.DEFAULT || opt == SEND_OPTION.SEND_ONLY || opt == SEND_OPTION.SEND_AND_RECEIVE)
            {
                result = SendMsg(strMsg);
            }
            else
            {
                // RECEIVE_ONLY skips sending and delivers whatever the previous send left pending.
                result = true;
            }

            // 受信が必要な場合は受信する
            if (result && IsReceive())
            {
                result = ReceiveMsg(timeout_ms);
            }

            return result;
        }

        /// <summary>
        /// 受信バッファをクリアする
        /// </summary>
        public override void DiscardReceiveBuffer()
        {
            IsRegistration = false;
            Command = "";
            Response = "";
        }
    }
}
