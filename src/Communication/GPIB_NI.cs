/*
 * GPIB_NI implements Comm on the GPIB_NI_4882 wrapper, holding one device descriptor from ibdev
 * per instance. After most library calls the ERR bit (0x8000) of Ibsta decides success, and Ibcnt
 * gives the number of bytes a read returned. Text sends append the terminator before encoding, and
 * text receives read one byte at a time until LF or EOI. Binary receives swap the descriptor
 * timeout for one converted from milliseconds, read until the requested length arrives, then
 * restore the old timeout. OpenInterface must succeed first, since every other call uses the
 * stored descriptor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Communication
{
	/// <summary>
	/// NIケーブル接続時用クラス
	/// </summary>
	class GPIB_NI : Comm
	{
		/// <summary>
		/// GPIBデバイスのディスクリプタ
		/// </summary>
		private int GpibDevice;

		/// <summary>
		/// Kept for GoToLocal, which addresses the board and an address list rather than the
		/// descriptor.
		/// </summary>
		private int board_id;
		private byte primary_address;

		/// <summary>
		/// EOI 送信の終端
		/// </summary>
		private bool use_eoi;

		/// <summary>
		/// SDC 変更があるのか確認できないため、通信開始毎に実施か?
		/// </summary>
		private bool init_dcl;

		/// <summary>
		/// インターフェースオープン
		/// </summary>
		/// <param name="BoardID">ボード用 基本的に0 ※ボード識別用のため怪しいボードは接続していないか気をつける</param>
		/// <param name="PrimaryAddress">デバイスのアドレス</param>
		/// <param name="term">送信文字列の終端文字 Comm.TERM_STR[]のインデックス</param>
		/// <param name="cset">送信文字エンコードの文字コード表 CharsetName</param>
		/// <param name="eoi">送信の終端</param>
		/// <param name="dcl">通信開始毎に初期化を行うか(SDC)</param>
		/// <returns></returns>
		public override bool OpenInterface(string BoardID, string PrimaryAddress, string term, string cset, bool eoi, bool dcl)
		{
			bool retsts = false;
			// ibdev gets board, primary address, secondary address 0, timeout code 11, EOI on
			// writes from eoi and no EOS; a non-numeric board or address throws, and the catch
			// keeps the message in errMsg.
			try
			{
				// タイムアウト1秒(T1s)、EOS無し
				GpibDevice = GPIB_NI_4882.ibdev(Convert.ToInt32(BoardID), Convert.ToByte(PrimaryAddress), 0, 11, Convert.ToInt32(eoi), 0);
				board_id = Convert.ToInt32(BoardID);
				primary_address = Convert.ToByte(PrimaryAddress);

				// エンコードはbyte配列にしかできないようなので、ここで終端をエンコードしないため、送信時に__String+__terminatorとしてあげる
				terminator = term;

				charset = cset;
				use_eoi = eoi;
				init_dcl = dcl;

				// A negative descriptor means ibdev failed; false is returned without setting
				// errMsg.
				if (GpibDevice < 0)
				{
					return retsts;
				}

				// ERRビット(0x8000)の確認
				if ((( GPIB_NI_4882.Ibsta() & 0x8000) ) != 0)
				{
					return retsts;
				}
				retsts = true;
			}
			catch (Exception ex)
			{
				errMsg=ex.Message;
			}
			return retsts;
		}

		/// <summary>
		/// インターフェースクローズ
		/// </summary>
		/// <returns></returns>
		public override bool CloseInterface()
		{
			bool retsts = false;

			// ibonl with 0 takes the descriptor offline; the ERR bit afterwards decides the
			// result.
			try
			{
				// GPIBのクローズ処理
				GPIB_NI_4882.ibonl(GpibDevice, 0);
				// 閉じている場合超えられる
				if (((GPIB_NI_4882.Ibsta() & 0x8000)) != 0)
				{
					return retsts;
				}
				retsts = true;
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			return retsts;
		}

		/// <summary>
		/// 指定した文字列を送信
		/// </summary>
		/// <param name="strMsg"></param>
		/// <returns></returns>
		public override bool SendMsg(string strMsg)
		{
			bool retsts = false;
			try
			{
				errMsg = "";
				// エンコードはbyte配列にしかできないようなので、ここで終端をエンコードしないため、送信時に__String+__terminatorとして送ってあげる
				strMsg += terminator;
				// With a terminator of "\n", for example, "*IDN?" is sent as the charset bytes of
				// "*IDN?\n".
				byte[] sendData = Encoding.GetEncoding(charset).GetBytes(strMsg);
				// GPIBへの送信処理
				GPIB_NI_4882.ibwrt(GpibDevice, sendData, sendData.Length);
				// ERRビット(0x8000)の確認
				if (((GPIB_NI_4882.Ibsta() & 0x8000) ) != 0)
				{
					SetErrorMessage("Error","");
					return retsts;
				}
				retsts = true;
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			return retsts;
		}

		/// <summary>
		/// 指定した配列を送信
		/// </summary>
		/// <param name="sendData"></param>
		/// <returns></returns>
		public override bool SendMsg(byte[] sendData)
		{
			bool retsts = false;
			try
			{
				// Raw bytes go out without the terminator.
				errMsg = "";
				// GPIBへの送信処理
				GPIB_NI_4882.ibwrt(GpibDevice, sendData, sendData.Length);
				// ERRビット(0x8000)の確認
				if (((GPIB_NI_4882.Ibsta() & 0x8000) ) != 0)
				{
					SetErrorMessage("Error", "");
					return retsts;
				}
				retsts = true;
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			return retsts;
		}

		/// <summary>
		/// メッセージの受信
		/// 受信バッファに取り込まれる。
		/// </summary>
		/// <param name="timeout_ms">受信のタイムアウト(ms)</param>
		/// <returns>true：受信成功</returns>
		public override bool ReceiveMsg(long timeout_ms)
		{
			bool retsts = false;
			char Chr = '\0';
			// ストップウォッチ宣言
			Stopwatch swtimeout = new Stopwatch();
			Stopwatch swmessage = new Stopwatch();
			// Each ibrd fetches a single byte, so the loop can stop exactly at LF.
			byte[] buff = new byte[1];
			MemoryStream ReadBuf = new MemoryStream();

			msgBuf.Clear();
			errMsg = "";
			abort = false;

			swtimeout.Start();
			swmessage.Start();
			while (true)
			{
				// 受信された文字を取得する
				GPIB_NI_4882.ibrd(GpibDevice, buff, 1);
				if (GPIB_NI_4882.Ibcnt() > 0)
				{
					// Each byte is decoded alone with Encoding.Default only to classify it; the
					// kept bytes are decoded later with charset. Control characters other than LF,
					// such as CR, are dropped.
					Chr = Encoding.Default.GetString(buff).ToCharArray()[0];
					if (Char.IsControl(Chr))
					{
						// 制御文字がLF(\n)ならば終端
						if (Chr == '\x0A')
						{
							break;
						}
					}
					else
					{
						ReadBuf.WriteByte(buff[0]);
					}
				}
				// EOI検出すれば終了
				if ((this.use_eoi) && (( GPIB_NI_4882.Ibsta() & 0x2000) != 0))
				{
					// With EOI in use, the read that carries EOI ends the message even without an
					// LF.
					break;
				}

				// MsTimeoutを超えたらタイムアウトエラー扱い
				if (swtimeout.ElapsedMilliseconds > timeout_ms)
				{
					SetErrorMessage("Timeout", "");
					return retsts;
				}

				// ERRビット(0x8000)の確認
				if ((( GPIB_NI_4882.Ibsta() & 0x8000) ) != 0)
				{
					// With ERR set the call fails unless bit 0x0100 is also set; in that case an
					// LF just read ends the message, otherwise only the stopwatch limit ends the
					// wait.
					if ((( GPIB_NI_4882.Ibsta() & 0x0100) ) == 0)
					{
						SetErrorMessage("Error", "");
						return retsts;
					}
					if (Chr == '\x0A')
					{
						break;
					}
					else
					{
						if (swtimeout.ElapsedMilliseconds > timeout_ms)
						{
							SetErrorMessage("Timeout", "");
							return retsts;
						}
					}
				}

				if (abort)
				{
					SetErrorMessage("Abort", "");
					return retsts;
				}

				// イベント処理を実行
				if (swmessage.ElapsedMilliseconds >= 10)
				{
					// 受信待ちの間も画面処理を止めないよう、DoEvents()を呼び出します。
					Application.DoEvents();
					swmessage.Restart();
				}
			}
			swtimeout.Stop();
			swmessage.Stop();
			// Only non-control bytes reach msgBuf, so a reply of "12.5\r\n" is stored as "12.5".
			msgBuf.Append(Encoding.GetEncoding(charset).GetString(ReadBuf.ToArray()));
			retsts = true;
			return retsts;
		}

		/// <summary>
		/// バイナリの受信
		/// 受信バッファに取り込まれる。
		/// </summary>
		/// <param name="receiveData">受信データ格納BufferのArray Length一杯まで受信されるので、
		/// 受信前にServiceRequestByGpibEvent()などで指定するサイズを取得し、それ以上の長さのBufferをあらかじめ用意しておく。
		/// または、receiveDataにNULLを指定すると受信を行わない。</param>
		/// <param name="receiveLength">受信データ格納Bufferに格納を行うデータサイズを指定。
		/// ServiceRequestByGpibEvent()などで指定するデータサイズと同じ長さまたは短くならなければいけない。
		/// 短い場合でも受信は行われるが、足りないデータはinBufferSizeByInterface()などで確認すること。</param>
		/// <param name="resultLength">実際にreceiveDataに取り込まれた長さ</param>
		/// <param name="timeout">受信のタイムアウト(ms)</param>
		/// <param name="checkAbort">処理中断(abort)チェック 初期値はon</param>
		/// <returns></returns>
		public override bool ReceiveMsg(ref byte[] receiveData, int receiveLength, ref int resultLength, long timeout, bool checkAbort = true)
		{
            int oritimeout, timeout_enum;								// 一時的にタイムアウトを保存しておく

			byte[] bytBuff = new byte[receiveLength];							//readbuffer
			// Bytes still wanted; resultLength plus length stays equal to receiveLength throughout
			// the loop.
			int length = receiveLength;											//int型で扱いやすいからuintにはしなかったところ

			bool retsts = true;

			msgBuf.Clear();
			errMsg = "";
			abort = false;

			// receiveData null: nothing is received.
			if (receiveData == null)
			{
				resultLength = 0;
				return true;
			}

			// Option 3 of ibask and ibconfig is the descriptor timeout; it is saved here and set
			// back after the loop.
			int stat;
			// タイムアウトを一時保存 (3：タイムアウト設定項目)
			stat = GPIB_NI_4882.ibask(GpibDevice, 3, out oritimeout);
			if (((stat) & 0x8000) != 0)
			{
				SetErrorMessage("Error", "");
				return false;
			}
			// タイムアウトを設定
			timeout_enum = TimeoutTimeToEnumerator(timeout);
			// The milliseconds are rounded down to a library timeout step, for example 5000 ms
			// becomes code 12 (3 s).
			stat=GPIB_NI_4882.ibconfig(GpibDevice, 3, timeout_enum);
			if (((stat) & 0x8000) != 0)
			{
				SetErrorMessage("Error", "");
				return false;
			}
			try
			{
            resultLength = 0;
            while (true)
            {
                // Each ibrd fills the start of bytBuff up to the remaining length; Ibcnt then
                // tells how many bytes to copy.
                GPIB_NI_4882.ibrd(GpibDevice, bytBuff, length);
                // タイムアウトチェック
                if ((((GPIB_NI_4882.Ibsta()) & 0x4000) != 0))
				{
					// The timeout bit is tested before ERR, so a timed-out read is reported as
					// Timeout rather than Error.
					SetErrorMessage("Timeout", "");
					retsts = false;
					break;
				}
				// Error
				if (((GPIB_NI_4882.Ibsta()) & 0x8000) != 0)
				{
					SetErrorMessage("Error", "");
					retsts = false;
					break;
				}
				int tmp_len = GPIB_NI_4882.Ibcnt();
				System.Array.Copy(bytBuff, 0, receiveData, resultLength, tmp_len);
				resultLength += tmp_len;
				length -= tmp_len;

				if (resultLength == receiveLength)
				{
					break;
				}
				// EOI検出すれば抜ける
				if ((this.use_eoi  ) && ((GPIB_NI_4882.Ibsta()) & 0x2000) != 0)
				{
					// EOI before the full length is an error, since a read that completes the
					// length has already left the loop above.
					if (length == 0)
					{
						break; //受信オーバー
					}
					else
					{
						SetErrorMessage("Error", "");
						retsts = false;
						break;
					}
				}

				// 処理中断が有効になっていたら、受信を中断する
				if (checkAbort && abort)
				{
					SetErrorMessage("Abort", "");
					retsts = false;
					break;
				}
				// 受信待ちの間も画面処理を止めないよう、DoEvents()を呼び出します。
				Application.DoEvents();
			}
			}
			catch (Exception)
			{
				// Exceptions, for example from Array.Copy, end the transfer as an error; the
				// timeout is still restored below.
				SetErrorMessage("Error", "");
				retsts = false;
			}
			// タイムアウトを戻す
			stat=GPIB_NI_4882.ibconfig(GpibDevice, 3, oritimeout);
			if (((stat) & 0x8000) != 0)
			{
				SetErrorMessage("Error", "");
				retsts = false;
			}
			return retsts;
		}

		/// <summary>
		/// 受信バッファ内容を破棄する。
		/// </summary>
		public override void DiscardReceiveBuffer()
		{
			try
			{
				errMsg = "";
				base.DiscardReceiveBuffer();
				// Device clear is sent only when dcl was set at open; exceptions are kept in
				// errMsg.
				if (init_dcl)
				{
					GPIB_NI_4882.ibclr(GpibDevice);
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			
		}

		/// <summary>
		/// ドライバが有効か調査する
		/// </summary>
		/// <returns>true：ドライバ有効</returns>
		public static bool IsValid()
		{
			return File.Exists(Path.Combine(Environment.SystemDirectory, "ni4882.dll"));
		}

		/// <summary>
		/// ドライバのバージョンを取得する
		/// </summary>
		/// <param name="majorPart">メジャーバージョン</param>
		/// <param name="minorPart">マイナーバージョン</param>
		/// <returns>true：取得成功</returns>
		public static bool GetVersionNumber(ref int majorPart, ref int minorPart)
		{
			string DllPath = Path.Combine(Environment.SystemDirectory, "ni4882.dll");
			bool Ret = false;

			try
			{
				FileVersionInfo VersionInfo = FileVersionInfo.GetVersionInfo(DllPath);
				majorPart = VersionInfo.ProductMajorPart;
				minorPart = VersionInfo.ProductMinorPart;
				Ret = true;
			}
			catch (Exception)
			{
			}

			return Ret;
		}

		/// <summary>
		/// タイムアウト時間をタイムアウト時間の列挙子に変換する。
		/// </summary>
		/// <param name="timeout">受信のタイムアウト(ms)</param>
		/// <returns>タイムアウト列挙子</returns>
		private int TimeoutTimeToEnumerator(long timeout)
		{
			int ret;

			// Steps are tested from the largest down and pick the largest not above the request:
			// 2500 gives 11 (1 s), 45000 gives 14 (30 s); zero or negative values also give 5 (1
			// ms).
			if (timeout >= 1000000)
			{
				ret = 17;	// 1000s
			}
			else if (timeout >= 300000)
			{
				ret = 16;	// 300s
			}
			else if (timeout >= 100000)
			{
				ret = 15;	// 100s
			}
			else if (timeout >= 30000)
			{
				ret = 14;	// 30s
			}
			else if (timeout >= 10000)
			{
				ret = 13;	// 10s
			}
			else if (timeout >= 3000)
			{
				ret = 12;	// 3s
			}
			else if (timeout >= 1000)
			{
				ret = 11;	// 1s
			}
			else if (timeout >= 300)
			{
				ret = 10;	// 300ms
			}
			else if (timeout >= 100)
			{
				ret = 9;	// 100ms
			}
			else if (timeout >= 30)
			{
				ret = 8;	// 30ms
			}
			else if (timeout >= 10)
			{
				ret = 7;	// 10ms
			}
			else if (timeout >= 3)
			{
				ret = 6;	// 3ms
			}
			else if (timeout >= 1)
			{
				ret = 5;	// 1ms
			}
			else
			{
				ret = 5;	// 1ms
			}
			return ret;
		}

		/// <summary>
		/// Local
		/// </summary>
		public override void GoToLocal()
		{
			// -1 ends the address list passed to EnableLocal, so only primary_address is returned
			// to local.
			short[] primarys = { primary_address, -1 };
			GPIB_NI_4882.EnableLocal(board_id, primarys);
		}

	}
}
