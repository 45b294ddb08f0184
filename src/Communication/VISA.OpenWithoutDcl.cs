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
    partial class VISA : Comm
    {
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
                // On failure the method returns false with the exception text in errMsg, and a
                // partly opened session is released.
                errMsg = e.Message;
                CloseInterface();
            }

            return result;
        }
    }
}
