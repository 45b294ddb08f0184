/*
 * Wraps a VISA formatted I/O session to a real instrument. OpenInterface must run first, because
 * it creates the session and stores the terminator, charset, END handling and device-clear setting
 * that the send, receive and clear methods read. Text sends append the terminator and encode with
 * the charset. Text receives either scan byte by byte for a terminator or read one string ended by
 * END, while checking the timeout, the abort flag and the message loop. Binary receives repeat
 * reads under a temporary session timeout until the requested count arrives, and static helpers
 * check the VISA install and list resources.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Communication
{
	partial class VISA : Comm
	{
		/// <summary>
		/// COM objects owned by this instance, released and set to null by CloseInterface or by a
		/// failed open.
		/// </summary>
		private Ivi.Visa.Interop.ResourceManager Resource;
		private Ivi.Visa.Interop.FormattedIO488 Session;
		/// <summary>
		/// When true, ReceiveMsg reads one whole string ended by END instead of scanning for
		/// terminator characters.
		/// </summary>
		private bool use_eom;
		/// <summary>
		/// When true, DiscardReceiveBuffer also sends a device clear.
		/// </summary>
		private bool init_dcl;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VISA()
		{

		}

		/// <summary>
		///  Formatted I/Oセッション開始
		///  </summary>
		///  <param name="address">オープンするインタフェースのアドレス文字列</param>
		///  <param name="term">終端文字列</param>
		///  <param name="cset">文字コード</param>
		///  <param name="eom">ENDをReceiveの終端とみなす</param>
		///  <param name="dcl">"DCL"を送信するかどうか</param>
		///  <returns>オープンに成功したらtrue、失敗したらfalseを返す。</returns>
		public override bool OpenInterface(string address, string notuse, string term, string cset, bool eom, bool dcl)
		{
			bool ret = false;

			try
			{
				// セッションを開く
				Resource = new Ivi.Visa.Interop.ResourceManager();
				Session = new Ivi.Visa.Interop.FormattedIO488();
				// Opens with no lock and a 1000 ms open timeout; the notuse parameter is ignored.
				Session.IO = (Ivi.Visa.Interop.IMessage)Resource.Open(address, Ivi.Visa.Interop.AccessMode.NO_LOCK, 1000, "");

				terminator = term;
				charset = cset;
				use_eom = eom;
				init_dcl = dcl;
				// ReceiveMsg compares rcv_back when deciding whether to skip a leading line feed.
				rcv_back = 0;

				ret = true;
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
				// Cleans up a partly opened session so the fields return to null.
				if (Session != null)
				{
					if (Marshal.IsComObject(Session)) Marshal.ReleaseComObject(Session);
					if (Marshal.IsComObject(Resource)) Marshal.ReleaseComObject(Resource);
					Session = null;
					Resource = null;
				}
			}
			return ret;
		}

		/// <summary>
		///  Formatted I/Oセッション終了
		///  </summary>
		///  <returns>正常にクローズできたらtrue、失敗したらfalseを返す</returns>
		public override bool CloseInterface()
		{
			bool bRet = false;
			try
			{
				if (Session != null)
				{
					// The I/O session, when one was opened, is closed before its COM wrappers are
					// released.
					Session.IO?.Close();
					if (Marshal.IsComObject(Session)) Marshal.ReleaseComObject(Session);
					if (Marshal.IsComObject(Resource)) Marshal.ReleaseComObject(Resource);
					Session = null;
					Resource = null;
				}
				bRet = true;
			}
			catch (Exception e)
			{
				errMsg = e.Message;
			}
			return bRet;
		}

		/// <summary>
		///  InstrにstrMsgを送信し、Instrにターミネータを送る
		///  </summary>
		///  <param name="strMsg">送信するデータ</param>
		///  <returns>送るに成功したらtrue、失敗したらfalseを返す。</returns>
		public override bool SendMsg(string strMsg)
		{
			bool bRet = false;

			try
			{
				errMsg = "";

				// The terminator is added before encoding so it goes out in the same charset;
				// "*IDN?" with "\n" becomes 6 ASCII bytes.
				strMsg += terminator;
				// 送信メッセージのエンコード
				Byte[] strBuf = Encoding.GetEncoding(charset).GetBytes(strMsg);

				// メッセージ送信
				Session.IO.Write(ref strBuf, strBuf.Length);
				bRet = true;
			}
			catch (Exception e)
			{
				errMsg = e.Message;
			}
			return bRet;
		}

		/// <summary>
		///  InstrにBYTE配列を送信する
		///  </summary>
		///  <param name="sendData">送信するデータ</param>
		///  <returns>送るに成功したらtrue、失敗したらfalseを返す。</returns>
		public override bool SendMsg(Byte[] sendData)
		{
			bool bRet = false;

			try
			{
				errMsg = "";

				// Binary data is written unchanged, with no terminator.
				Session.IO.Write(ref sendData, sendData.Length);
				bRet = true;
			}
			catch (Exception e)
			{
				errMsg = e.Message;
			}

			return bRet;
		}

		/// <summary>
		///  文字列データの受信処理
		///  </summary>
		///  <param name="timeout_ms">受信待ち時間(msec)</param>
		///  <returns>タイムアウト時にはfalseを返す。</returns>
		public override bool ReceiveMsg(long timeout_ms)
		{
			// Collects bytes until a terminator, END, timeout, abort or read error occurs, and
			// returns true only when a message completes.
			bool bRet = false;
			char rcv = '\0';
			var timeout = new Stopwatch();
			var doEvents = new Stopwatch();
			Byte[] strBuf = new Byte[1];
			MemoryStream ms = new MemoryStream();

			msgBuf.Clear();
			errMsg = "";
			abort = false;

			// タイマスタート
			timeout.Start();
			doEvents.Start();
			while (true)
			{
				try
				{
					if (!use_eom)
					{
						// Each byte is decoded with the default encoding only to classify it. The
						// raw byte is what gets stored, and the whole message is decoded with
						// charset at the end.
						strBuf = Session.IO.Read(1);
						rcv = Encoding.Default.GetString(strBuf).ToCharArray()[0];

						// 0x0a 後に 0x0d, 0x0a の処理対応
						if (ms.Length != 0 || (!(rcv_back == '\r' && rcv == '\n') && !(rcv_back == 0 && rcv == '\n')))
						{
							// 制御文字ならばターミネータかチェックする
							if (Char.IsControl(rcv))
							{
								// ターミネータならば
								if (IsTerminator(rcv))
								{
									break;
								}
							}
							else
							{
								ms.WriteByte(strBuf[0]);
							}
						}
					}
					else
					{
						// In END mode, one ReadString gives the whole reply, and every CR and LF
						// in it is removed.
						string temp = Session.ReadString();
						msgBuf.Append(temp.Replace("\r", "").Replace("\n", ""));
						break;
					}

					// The timeout is checked only after a read returns, so a blocked read waits
					// for the session's own timeout.
					if (timeout.ElapsedMilliseconds > timeout_ms)
					{
						SetErrorMessage("Timeout", "");
						return bRet;
					}
				}
				catch (Exception e)
				{
					// If read fails (END not received when terminator is detected), VI_ERROR_TMO (-1073807339) is TRUE
					if (e.HResult == unchecked((int)0x80040015))
					{
						// 制御文字ならばターミネータかチェックする
						if (IsTerminator(rcv))
						{
							break;
						}
						// タイムアウトチェック
						else if (timeout.ElapsedMilliseconds > timeout_ms)
						{
							SetErrorMessage("Timeout", "");
							return bRet;
						}
					}
					else
					{
						SetErrorMessage("Error", e.Message);
						return bRet;
					}
				}

				if (abort)
				{
					SetErrorMessage("Abort", "");
					return bRet;
				}

				// Runs the window message loop at most every 10 ms between reads, so the form
				// keeps responding during a long wait.
				if (doEvents.ElapsedMilliseconds >= 10)
				{
					Application.DoEvents();
					doEvents.Restart();
				}
			}

			timeout.Stop();
			doEvents.Stop();

			if (!use_eom)
			{
				msgBuf.Append(Encoding.GetEncoding(charset).GetString(ms.ToArray()));
			}
			else
			{
				// The END-mode text is turned back into bytes with the default encoding and
				// decoded again with charset.
				strBuf = Encoding.Default.GetBytes(msgBuf.ToString());
				msgBuf.Clear();
				msgBuf.Append(Encoding.GetEncoding(charset).GetString(strBuf));
			}
			bRet = true;

			return bRet;
		}

		/// <summary>
		/// バイナリデータの受信処理
		/// </summary>
		/// <param name="receiveData">受信したデータ</param>
		/// <param name="receiveLength">受信するデータの長さ</param>
		/// <param name="resultLength">受信したデータの長さ</param>
		/// <param name="timeout">受信待ち時間(msec)</param>
		/// <returns>タイムアウト時にはfalseを返す。</returns>
		public override bool ReceiveMsg(ref byte[] receiveData, int receiveLength, ref int resultLength, long timeout, bool checkAbort = true)
		{
			int org;
			int work = receiveLength;
			bool ret = true;

			msgBuf.Clear();
			errMsg = "";
			abort = false;
			
			// The caller's timeout replaces the session timeout for this receive only and is
			// restored afterwards, error paths included.
			org = Session.IO.Timeout;
			Session.IO.Timeout = (int)timeout;
			try
			{
				resultLength = 0;
				while (true)
				{
					// Asks only for the bytes still missing; with receiveLength 100 and a first
					// read of 60, the next read asks for 40.
					var read = Session.IO.Read(work);

					var len = read.Length;
					// receiveData must hold at least receiveLength bytes.
					for (int i = 0; i <= len - 1; i++)
					{
						receiveData[resultLength + i] = read[i];
					}
					resultLength += len;
					work -= len;

					if (resultLength == receiveLength)
					{
						break;
					}
					else
					{
						if (checkAbort && abort)
						{
							SetErrorMessage("Abort", "");
							ret = false;
							break;
						}
						Application.DoEvents();
					}
				}
			}
			catch (Exception e)
			{
				if (e.HResult == unchecked((int)0x80040015))
				{
					SetErrorMessage("Timeout", "");
				}
				else
				{
					SetErrorMessage("Error", e.Message);
				}
				ret = false;
			}

			// timeout 値を元に戻す
			Session.IO.Timeout = org;

			return ret;
		}

		/// <summary>
		///  バッファをクリアする
		///  </summary>
		public override void DiscardReceiveBuffer()
		{
			try
			{
				errMsg = "";
				// The base buffer is cleared before the optional device clear.
				base.DiscardReceiveBuffer();

				// "DCL" 送信
				if (init_dcl)
				{
					Session.IO.Clear();
				}
			}
			catch (Exception e)
			{
				errMsg = e.Message;
			}
		}

		/// <summary>
		///  接続先候補を取得する
		///  </summary>
		public bool EnumVisaAddress(ref List<string> addressList, string pattern = "?*")
		{
			Ivi.Visa.Interop.ResourceManager resource = null;
			var ret = true;

			try
			{
				addressList.Clear();
				resource = new Ivi.Visa.Interop.ResourceManager();

				foreach (string val in resource.FindRsrc(pattern))
				{
					addressList.Add(val);
				}
				ret = true;
			}
			catch (Exception e)
			{
				// An exception with this HResult keeps the result true, leaving addressList with
				// whatever was added before it.
				if (e.HResult != unchecked((int)0x80131500))
				{

					errMsg = e.Message;
					ret = false;
				}
			}

			if (resource != null)
			{
				if (Marshal.IsComObject(resource)) Marshal.ReleaseComObject(resource);
			}

			return ret;
		}

		/// <summary>
		/// VISAが利用できるか確認する
		/// </summary>
		public static bool IsValid()
		{
			// The only check is whether this file exists in the system directory.
			return File.Exists(Path.Combine(Environment.SystemDirectory, "visaConfMgr.dll"));
		}

		/// <summary>
		/// VISAのバージョン番号を取得する
		/// </summary>
		public static bool GetVersionNumber(ref int majorPart, ref int minorPart)
		{
			string path = Path.Combine(Environment.SystemDirectory, "visaConfMgr.dll");
			var ret = false;

			try
			{
				// Any failure returns false and leaves the reference arguments unchanged.
				FileVersionInfo ver = FileVersionInfo.GetVersionInfo(path);
				majorPart = ver.ProductMajorPart;
				minorPart = ver.ProductMinorPart;

				ret = true;
			}
			catch (Exception)
			{
				// DO NOT NOTHING
			}
			return ret;
		}

		/// <summary>
		///  REM→LOCAL
		///  </summary>
		public override void GoToLocal()
		{
			// Interface types other than these two do nothing.
			if (Session.IO.HardwareInterfaceType == 1 /* VI_INTF_GPIB */)
			{
				((Ivi.Visa.Interop.IGpib)Session.IO).ControlREN(Ivi.Visa.Interop.RENControlConst.GPIB_REN_GTL);
			}
			else if (Session.IO.HardwareInterfaceType == 7 /* VI_INTF_USB */)
			{
				((Ivi.Visa.Interop.IUsb)Session.IO).ControlREN(Ivi.Visa.Interop.RENControlConst.GPIB_REN_GTL);
			}
		}
	}   //VISA
}
