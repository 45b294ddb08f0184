/*
 * Sends a query to an instrument over a Communication.Comm link and reads back an IEEE 488.2
 * definite-length binary block into a reusable byte buffer. The reply can then be written to a
 * file, pasted into the active Excel sheet as a picture, or rendered as hex text. MatchCapture and
 * MatchSave decide from the command text whether a command yields such a block or should be saved.
 * Receive must succeed first, because every output method reads only the first ReceiveLength bytes
 * of the shared buffer that Receive fills.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using Microsoft.Office.Interop.Excel;

namespace SequenceMaker
{
    class Ieee4882Binary
    {
        /// <summary>
        /// Patterns for commands whose reply is a binary block; the constructor fills this list and
        /// it is checked before CaptureUser.
        /// </summary>
        private List<Regex> CaptureBuiltin = new List<Regex>();

        /// <summary>
        /// User prefixes: a command matches when its start equals an entry, ignoring case.
        /// </summary>
        public List<string> CaptureUser { get; set; } = new List<string>();

        /// <summary>
        /// The constructor adds no patterns here, so save matching rests on SaveUser unless entries
        /// are added elsewhere.
        /// </summary>
        private List<Regex> SaveBuiltin = new List<Regex>();

        public List<string> SaveUser { get; set; } = new List<string>();

        protected int TerminatorLength
        {
            get; set;
        }

        /// <summary>
        /// Null until the first Receive, then at least 1 MiB; it is reused across calls and only
        /// grows, so its length is not the reply size.
        /// </summary>
        private byte[] ReceiveData;
        /// <summary>
        /// Number of valid bytes at the start of ReceiveData; every consumer must use this rather
        /// than the buffer length.
        /// </summary>
        private int ReceiveLength;

        /// <summary>
        /// Exposes the whole buffer, including stale bytes past GetReceiveLength.
        /// </summary>
        public IReadOnlyList<byte> GetReceiveData
        {
            get { return ReceiveData; }
        }

        public int GetReceiveLength
        {
            get { return ReceiveLength; }
        }

        /// <summary>
        /// VISA受信時の1ブロック長
        /// </summary>
        private const int VisaBlockSize = 2048;

        public Ieee4882Binary()
        {
            // :DATA? ,:SDUM:DATA?
            CaptureBuiltin.Add(new Regex(@"^(|:)HCOP(|y):DATA\?", RegexOptions.IgnoreCase | RegexOptions.Singleline));
            // Each pattern allows an optional leading colon and HCOP or HCOPy in any case, so
            // ":hcopy:sdump:data?" and "HCOP:DATA?" both match.
            CaptureBuiltin.Add(new Regex(@"^(|:)HCOP(|y):SDUM(|p):DATA\?", RegexOptions.IgnoreCase | RegexOptions.Singleline));

            TerminatorLength = 1;

            ReceiveData = null;
            ReceiveLength = 0;
        }

        public bool MatchCapture(string command)
        {
            foreach (var rgx in CaptureBuiltin)
            {
                if (rgx.Match(command).Success)
                {
                    return true;
                }
            }
            // cmp_len caps the substring at the command length; for the entry "MEAS:WAV" and the
            // command "meas:wav? 1", the first eight characters match. A command shorter than the
            // entry is compared whole and fails, and an empty entry matches every command.
            foreach (var item in CaptureUser)
            {
                int cmp_len = item.Length < command.Length ? item.Length : command.Length;

                if (0 == String.Compare(command.Substring(0, cmp_len), item, true))
                {
                    return true;
                }
            }
            return false;
        }

        public bool MatchSave(string command)
        {
            // 保存コマンド判定
            foreach (var rgx1 in SaveBuiltin)
            {
                if (rgx1.Match(command).Success)
                {
                    return true;
                }
            }
            // Same prefix rule as MatchCapture.
            foreach (var item in SaveUser)
            {
                int cmp_len = item.Length < command.Length ? item.Length : command.Length;

                if (0 == String.Compare(command.Substring(0, cmp_len), item, true))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Send command and receive binary block
        /// </summary>
        /// <param name="communication"></param>
        /// <param name="command"></param>
        /// <param name="timeout"></param>
        /// <returns>Result of process</returns>
        public bool Receive(Communication.Comm communication, string command, long timeout)
        {
            // One-byte scratch buffer for the terminator and for the trailing reads after END.
            byte[] tmp_data = new byte[1];
            int tmp_len = 0;
            // Stays 0 when no terminator is read, and that 0 is what gets passed to
            // SetLastCharacter.
            int last_char = 0;
            bool isAbort = false;

            // Receiveバッファ確保
            if (ReceiveData == null)
            {
                ReceiveData = new byte[1024 * 1024];
            }

            ReceiveLength = 0;

            bool ret = communication.SendMsg(command);

            if (ret)
            {
                ret = communication.ReceiveMsg(ref ReceiveData, 1, ref ReceiveLength, timeout); // Read header '#'

                // A reply is read as '#', one digit n, n ASCII digits of length, then the data.
                // The '#' is tried a second time, so one stray byte before the header is skipped.
                if (ret == false || ReceiveLength != 1 || Encoding.Default.GetString(ReceiveData, 0, 1) != "#")
                {
                    ret = communication.ReceiveMsg(ref ReceiveData, 1, ref ReceiveLength, timeout); // Read header '#'
                    if (ret == false || ReceiveLength != 1 || Encoding.Default.GetString(ReceiveData, 0, 1) != "#")
                    {
                        goto END;
                    }
                }

                // Abort does not stop the read; it is only recorded, so the block is drained and
                // the call then returns false.
                if (communication.Abort == true)
                {
                    isAbort = true;
                }

                ret = communication.ReceiveMsg(ref ReceiveData, 1, ref ReceiveLength, timeout); // Read count of digits
                if (ret && ReceiveLength == 1)
                {
                    if (communication.Abort == true)
                    {
                        isAbort = true;
                    }

                    int count;

                    // For "#41024", count becomes 4 here and the next read takes "1024".
                    ret = StringExtensions.TryParse.StringToValue(Encoding.Default.GetString(ReceiveData, 0, 1), out count);

                    if (ret)
                    {
                        ret = communication.ReceiveMsg(ref ReceiveData, count, ref ReceiveLength, timeout); // Read data length

                        if (ret && ReceiveLength == count)
                        {
                            if (communication.Abort == true)
                            {
                                isAbort = true;
                            }

                            // Parse code
                            int code;
                            // A negative length is rejected; code is the payload byte count.
                            ret = StringExtensions.TryParse.StringToValue(Encoding.Default.GetString(ReceiveData, 0, count), out code) && code >= 0;

                            if (ret)
                            {
                                if (ReceiveData.Length < code)
                                {
                                    // Grows the buffer when the block is larger than the current
                                    // buffer; it never shrinks.
                                    Array.Resize(ref ReceiveData, code);
                                }

                                if (communication.GetType() == typeof(Communication.VISA))
                                {
                                    byte[] tmp_receive_data = new byte[VisaBlockSize];

                                    // VISA reads go in 2048-byte chunks through a temporary
                                    // buffer. For code 5000, the reads are 2048, 2048, then 5000 %
                                    // 2048 = 904, and the loop stops when now_read +
                                    // now_block_byte reaches code.
                                    for (int i = 0; ; ++i)
                                    {
                                        int now_read = i * VisaBlockSize;
                                        int now_block_byte;
                                        int now_receive_byte = 0;

                                        // 残りが1ブロック長よりも多いか
                                        if (now_read + VisaBlockSize > code)
                                        {
                                            now_block_byte = code % VisaBlockSize;
                                        }
                                        else
                                        {
                                            now_block_byte = VisaBlockSize;
                                        }

                                        ret = communication.ReceiveMsg(ref tmp_receive_data, now_block_byte, ref now_receive_byte, timeout);
                                        // A short chunk counts as failure, leaving ReceiveLength
                                        // at the header's digit count rather than the payload
                                        // size.
                                        if (ret == false || now_receive_byte != now_block_byte)
                                        {
                                            ret = false;
                                            break;
                                        }

                                        // 読み出し済みのデータをreceive_dataにコピー
                                        Array.Copy(tmp_receive_data, 0, ReceiveData, now_read, now_block_byte);

                                        if (communication.Abort == true)
                                        {
                                            isAbort = true;
                                        }

                                        // 全受信し終わったら終了
                                        if (now_read + now_block_byte >= code)
                                        {
                                            ReceiveLength = code;
                                            ret = true;
                                            break;
                                        }
                                    }

                                    if (ret == false)
                                    {
                                        goto END;
                                    }
                                }
                                else
                                {
                                    // Non-VISA links read the whole payload in one call, directly
                                    // into ReceiveData.
                                    ret = communication.ReceiveMsg(ref ReceiveData, code, ref ReceiveLength, timeout);
                                    if (ret == false || ReceiveLength != code)
                                    {
                                        goto END;
                                    }

                                    if (communication.Abort == true)
                                    {
                                        isAbort = true;
                                    }
                                }


                                // terminatorの確認
                                if (communication.GetType() != typeof(Communication.GPIB_NI)
                                    && communication.GetType() != typeof(Communication.GPIB_CONTEC_98PC)
                                    && communication.GetType() != typeof(Communication.GPIB_CONTEC_WDM)
                                    )
                                {
                                    // GPIB links are excluded here; for every other link the byte
                                    // after the payload is taken as the terminator and remembered
                                    // in last_char.
                                    ret = communication.ReceiveMsg(ref tmp_data, 1, ref tmp_len, timeout); // terminator
                                    if (ret && tmp_len == 1)
                                    {
                                        last_char = tmp_data[0];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached on success and on every failure after sending, so the link-specific cleanup
            // below always runs.
            END:
            // 裏作業
            if (communication.GetType() == typeof(Communication.GPIB_NI))
            {
                // Reads up to two bytes with a timeout of 1 to consume the GPIB end sequence.
                communication.ReceiveMsg(ref tmp_data, 2, ref tmp_len, 1); // Ready read end charactor
            }

            if (communication.GetType() == typeof(Communication.GPIB_CONTEC_98PC)
                || communication.GetType() == typeof(Communication.GPIB_CONTEC_WDM)
                )
            {
                communication.ReceiveMsg(1); // Ready read end charactor
            }

            if (communication.GetType() == typeof(Communication.RS_232C_USB)
                || communication.GetType() == typeof(Communication.LAN)
                )
            {
                // 次コマンドから見たら後ろゴミを捨てる
                communication.DiscardReceiveBuffer();
            }


            // lastchar取得
            if (communication.GetType() != typeof(Communication.GPIB_NI)
                && communication.GetType() != typeof(Communication.GPIB_CONTEC_98PC)
                && communication.GetType() != typeof(Communication.GPIB_CONTEC_WDM)
                )
            {
                // Reports the terminator byte, or 0 when none was read, to the link.
                communication.SetLastCharacter(last_char);
            }

            if (isAbort == true)
            {
                communication.ErrMsg = "Abort";
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Writes the block to a temporary file with Save and inserts that file as a picture at
        /// left/top on the active sheet. The file is deleted whether the insert works or not.
        /// </summary>
        public bool Paste(float left, float top)
        {
            string imgPath = null;
            bool ret = false;

            try
            {
                imgPath = Path.GetTempFileName();
                ret = Save(imgPath);

                if (ret == false)
                {
                    goto END;
                }

                var ws = Globals.ThisAddIn.Application.ActiveSheet as Worksheet;
                float width = (float)0;
                float height = (float)0;

                // The picture is inserted with zero width and height, then scaled by 1 relative to
                // its original size, so it appears at its natural dimensions.
                Shape shape =
                ws.Shapes.AddPicture(imgPath,
                Microsoft.Office.Core.MsoTriState.msoCTrue,
                Microsoft.Office.Core.MsoTriState.msoCTrue,
                left, top, width, height);
                shape.ScaleHeight(1f, Microsoft.Office.Core.MsoTriState.msoCTrue, Type.Missing);
                shape.ScaleWidth(1f, Microsoft.Office.Core.MsoTriState.msoCTrue, Type.Missing);

                ret = true;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and turned into a false return; they are not
                // rethrown.
                MessageBox.Show(ex.Message, Properties.Resources.AppName);
            }
        // imgPath is null only if GetTempFileName itself threw, in which case there is nothing to
        // delete.
        END:
            if (imgPath != null)
            {
                Delete(imgPath);
            }
            return ret;
        }

        /// <summary>
        /// Writes the received bytes with FileMode.Create, replacing any existing file. On failure
        /// it shows the message and returns false.
        /// </summary>
        public bool Save(string fileName)
        {
            bool ret = false;
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(ReceiveData, 0, ReceiveLength);
                    }
                }

                ret = true;
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.AppName);
            }

            return ret;
        }

        /// <summary>
        /// Renders the bytes as uppercase hex pairs, for example 1F-00-A3, with a separator of " "
        /// giving "1F 00 A3". Receive must have run first, because the buffer is null until then.
        /// </summary>
        public string ToString(string separator = "-")
        {
            string strData = BitConverter.ToString(ReceiveData, 0, ReceiveLength);

            if (separator != "-")
            {
                strData = strData.Replace("-", separator);
            }

            return strData;
        }

        public List<string> ToStringList()
        {
            // With ReceiveLength 0 the hex string is empty, and Split yields a list holding one
            // empty string.
            string[] strArray = BitConverter.ToString(ReceiveData, 0, ReceiveLength).Split('-');
            List<string> strList = new List<string>();
            strList.AddRange(strArray);
            return strList;
        }

        /// <summary>
        /// Failures are reported in a message box and return false, so Paste's cleanup never
        /// throws.
        /// </summary>
        public bool Delete(string fileName)
        {
            bool ret = false;
            try
            {
                File.Delete(fileName);
                ret = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.AppName);
            }
            return ret;
        }

    }
}
