/*
 * Two Comm implementations drive a USB GPIB adapter through two driver wrappers: GPIB_CONTEC_98PC
 * calls SubFunc with a numeric driver number, and GPIB_CONTEC_WDM calls Cgpib with a device name
 * and a per-instance equipment handle. In both, several instances can share one interface through
 * static open counters. Only the first open initializes the driver, and the last close releases
 * it. OpenInterface must succeed before sends, receives or GoToLocal, since those use the
 * addresses, delimiter and handles it stores. Binary transfers switch to delimiter 0 with EOI and
 * reapply the configured delimiter when the transfer ends; text receives poll against a stopwatch,
 * honour the abort flag and pump the UI loop.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Communication
{
	/// <summary>
	/// CONTEC GPIB-USB-HS用クラス
	/// </summary>
	class GPIB_CONTEC_98PC : Communication.Comm
	{
		/// <summary>
		/// Zero-based index into OpenCount, one less than the number passed to OpenInterface, so
		/// only passed values 1 to 4 fit the four slots.
		/// </summary>
		private uint DriverNo;          // GPIBドライバ番号（初期化用）
		/// <summary>
		/// Read from the board only by the instance that performs the first open of a driver
		/// number; it is the listener address in binary receives.
		/// </summary>
		public uint MyAddress;			// コントローラのGPIBアドレス
		/// <summary>
		/// Target of every write, talker in binary receives and the address for SDC and GoToLocal.
		/// </summary>
		private uint DeviceAddress;		// デバイスのGPIBアドレス
		/// <summary>
		/// Driver delimiter code derived from the terminator: 1 for LF, 2 for CR, 3 for CR+LF, 0
		/// for none; reapplied after each binary transfer.
		/// </summary>
		private uint delim;
		private bool use_eoi;
		/// <summary>
		/// When true, DiscardReceiveBuffer also sends SDC to the device.
		/// </summary>
		private bool init_dcl;
		/// <summary>
		/// ドライバごとの開いている個数
		/// </summary>
		public static int[] OpenCount = new int[4];
		/// <summary>
		/// Each instance has its own wrapper, while OpenCount makes the driver initialization
		/// happen once per driver number.
		/// </summary>
		GPIB98PC.CSubFuncCs.CSubFunc SubFunc = new GPIB98PC.CSubFuncCs.CSubFunc();

		/// <summary>
		/// インターフェースオープン
		/// </summary>
		/// <param name="driverNo">GPIB USB HSのドライバ番号</param>
		/// <param name="primaryAddress">デバイスのアドレス</param>
		/// <param name="term">送信文字列の終端文字 Comm.TERM_STR[]のインデックス</param>
		/// <param name="cset">送信文字エンコードの文字コード表 CharsetName</param>
		/// <param name="eoi">送信の終端</param>
		/// <param name="dcl">通信開始毎に初期化を行うか(SDC)</param>
		/// <returns></returns>
		public override bool OpenInterface(string driverNo, string primaryAddress, string term, string cset, bool eoi, bool dcl)
		{
			// CONTEC ドライバが99から昇順の0開始になっている
			DriverNo = uint.Parse(driverNo) - 1;
			terminator = term;
			charset = cset;
			use_eoi = eoi;
			init_dcl = dcl;

			// The terminator is compared with Comm.TERM_STR entries; a string that matches none of
			// the three gives code 0.
			if (term == Comm.TERM_STR[(int)Comm.TERM.LF])	//LF
			{
				delim = 1;
			}
			else if (term == Comm.TERM_STR[(int)Comm.TERM.CR])	//CR
			{
				delim = 2;
			}
			else if (term == Comm.TERM_STR[(int)Comm.TERM.CRLF])	//CR+LF
			{
				delim = 3;
			}
			else //NON
			{
				delim = 0;
			}

			// Only the first open of this driver number initializes it and checks the board; any
			// failure returns before OpenCount is incremented, so the next open repeats the full
			// initialization.
			if (OpenCount[DriverNo] == 0)
			{
				string ret_str;
				uint sts;
				uint init_sts;

				// GpibInit gets the driver number string as passed, the delimiter code and EOI as
				// 0 or 1; a nonzero status means failure with the driver's text in ret_str.
				init_sts = (uint)SubFunc.GpibInit(out ret_str, driverNo, delim, Convert.ToUInt32(eoi));
				if (init_sts != 0)
				{
					errMsg = ret_str;
					return false;
				}



				// コントローラ？
				init_sts = SubFunc.GetBoardsts(10, out sts);
				if (init_sts != 0)
				{
					SubFunc.CheckRet("GpBoardsts", init_sts, out ret_str);
					errMsg = ret_str;
					return false;
				}
				// A nonzero result of this board query rejects the open with the not-MASTER
				// message.
				if (sts != 0)
				{
					errMsg = "This device is not MASTER. Please check your settings.";
					return false;
				}

				// Myアドレス取得
				init_sts = SubFunc.GetBoardsts(8, out MyAddress);
				if (init_sts != 0)
				{
					SubFunc.CheckRet("GpBoardsts", init_sts, out ret_str);
					errMsg = ret_str;
					return false;
				}
			}
			else
			{
				// Later opens only point this instance's wrapper at the driver number; MyAddress
				// is not read on this path.
				SubFunc.DriverNo = driverNo;
			}

			// Counted only after success, so each successful OpenInterface needs exactly one
			// CloseInterface.
			OpenCount[DriverNo]++;
			DeviceAddress = Convert.ToUInt32(primaryAddress);


			return true;
		}

		/// <summary>
		/// インターフェースクローズ
		/// </summary>
		/// <returns></returns>
		public override bool CloseInterface()
		{
			// The driver is exited only while this is the last open instance; the count is
			// decremented either way.
			if (OpenCount[DriverNo] == 1)
			{
				SubFunc.GpibExit();	// 開いているのが自分のみならGPIBをクローズ
			}

			OpenCount[DriverNo]--;

			return true;
		}

		/// <summary>
		/// 指定した文字列を送信
		/// </summary>
		/// <param name="strMsg"></param>
		/// <returns></returns>
		public override bool SendMsg(string strMsg)
		{
			errMsg = "";
			// The encoded string is sent as is; this method appends no terminator.
			byte[] sendData = Encoding.GetEncoding(charset).GetBytes(strMsg);

			// データ送信
			if (SubFunc.GpibPrintBinary(DeviceAddress, sendData) != 0)
			{
				errMsg = "Error";
				return false;
			}

			return true;
		}

		/// <summary>
		/// 指定した配列を送信
		/// </summary>
		/// <param name="sendData"></param>
		/// <returns></returns>
		public override bool SendMsg(byte[] sendData)
		{
			bool sts_ret = true;

			// Delim(0, 1) sets delimiter 0 with EOI before the raw send; a low status byte of 3 or
			// more returns false before anything is sent.
			errMsg = "";

			// デリミタ状態の確認
			if ((SubFunc.Delim(0, 1) & 0xff) >= 3)
			{
				errMsg = "Error";
				return false;
			}

			// データ送信
			if (SubFunc.GpibPrintBinary(DeviceAddress, sendData) != 0)
			{
				errMsg = "Error";
				sts_ret = false;
			}

			// The configured delimiter and EOI setting are reapplied whether or not the send
			// failed, so later text sends use them again.
			SubFunc.Delim(delim, Convert.ToUInt32(use_eoi));

			return sts_ret;
		}

		/// <summary>
		/// メッセージの受信
		/// 受信バッファに取り込まれる。
		/// </summary>
		/// <param name="timeout_ms">受信のタイムアウト(ms)</param>
		/// <returns></returns>
		public override bool ReceiveMsg(long timeout_ms)
		{
			// Stays false on every early return; success is reached only by leaving the loop.
			bool sts = false;
			int ret;
			// ストップウォッチ宣言
			Stopwatch swtimeout = new Stopwatch();
			Stopwatch swmessage = new Stopwatch();
			MemoryStream ReadBuf = new MemoryStream();

			msgBuf.Clear();
			errMsg = "";
			abort = false;

			swtimeout.Start();
			swmessage.Start();

			// 指定されたアドレスから受信
			while (true)
			{
				// 受信された文字を取得する
				ret = SubFunc.GpibInputBrilavel(DeviceAddress, ReadBuf);
				// Result 1 is a driver error, 2 means no complete message yet and keeps polling,
				// and any other value means ReadBuf holds the message.
				if (ret == 1)
				{
					SetErrorMessage("Error", "");
					return sts;
				}
				else if (ret != 2)
				{
					// 受信終端くるまで受信継続
					string tmpStr = Encoding.GetEncoding(charset).GetString(ReadBuf.ToArray());
					// 受信終了後LF/CRは削除
					msgBuf.Append(tmpStr.Replace("\r", "").Replace("\n", ""));
					// The appended text has every CR and LF removed, even inside it:
					// "1.0\r\n2.0\n" is stored as "1.02.0".
					break;
				}

				// MsTimeoutを超えたらタイムアウトエラー扱い
				if (swtimeout.ElapsedMilliseconds > timeout_ms)
				{
					// The limit covers the whole call and is checked after each poll, so a call
					// can run past timeout_ms by the length of one poll.
					SetErrorMessage("Timeout", "");
					return sts;
				}

				// 処理中断が有効になっていたら、受信を中断する
				if (abort)
				{
					// abort is cleared at entry, so only a request made during this call, for
					// example from a handler run by DoEvents, stops it.
					SetErrorMessage("Abort", "");
					return sts;
				}

				// イベント待機
				if (swmessage.ElapsedMilliseconds >= 10)
				{
					// 受信待ちの間も画面処理を止めないよう、DoEvents()を呼び出します。
					Application.DoEvents();
					// Restarting the stopwatch keeps DoEvents calls at least 10 ms apart instead
					// of pumping on every poll.
					swmessage.Restart();
				}
			}
			swtimeout.Stop();
			swmessage.Stop();
			sts = true;
			return true;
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
			// Staging buffer sized to the whole request, though each driver call fills at most
			// 65536 bytes of it.
			byte[] bytBuff = new byte[receiveLength];
			// Condition block for ListenBinary; only the first three entries are set.
			UInt32[] pdwCondition = new UInt32[16];
			UInt32 ulSize = (uint)receiveLength;
			UInt32 length;                      //実際のreadサイズ
			uint sts;
			bool ret_sts = true;

			msgBuf.Clear();
			errMsg = "";
			abort = false;

			// A low status byte of 3 or more on switching to delimiter 0 with EOI skips the
			// receive and returns false with resultLength unchanged.
			if ((SubFunc.Delim(0, 1) & 0xff) >= 3)
			{
				ret_sts = false;
			}
			else
			{
				/* 受信開始条件の指定設定 */
				pdwCondition[0] = 2;                                //トーカ、リスナ指定
				pdwCondition[1] = DeviceAddress;                    //トーカーアドレス
				pdwCondition[2] = MyAddress;                        //リスナーアドレス
				// This timeout applies to each ListenBinary call, not to the whole transfer; it is
				// set to 1000 at the end.
				sts = SubFunc.Timeout((uint)timeout);

				resultLength = 0;
				while (true)
				{
					// Requests are capped at 65536 bytes: for receiveLength 150000 the calls ask
					// for 65536, 65536, then 18928, if each returns the full amount.
					if (ulSize >= 65536)
					{
						length = 65536;
					}
					else
					{
						length = ulSize;
					}
					// 受信状態に遷移させる
					sts = SubFunc.ListenBinary(pdwCondition, ref length, bytBuff);
					// 0xfe in the low byte is a timeout; status exactly 0x80 and any low byte
					// below 3 count as a received chunk.
					if ((sts & 0xff) == 0xfe)
					{
						SetErrorMessage("Timeout", "");
						ret_sts = false;
						break;
					}
					else if ((sts != 0x80) &&  // Bufferstarvation == 0x80
							  ((sts & 0xff) >= 3))
					{
						SetErrorMessage("Error", "");
						ret_sts = false;
						break;
					}
					else
					{
						// 受信成功
					}
					// length now holds the bytes the driver returned, so the copy and both
					// counters advance by that amount; receiveData must hold at least
					// receiveLength bytes.
					System.Array.Copy(bytBuff, 0L, receiveData, resultLength, length);

					resultLength += (int)length;
					ulSize -= length;
					// Only an exact total of receiveLength ends with success; a short chunk keeps
					// the loop listening for the rest.
					if (resultLength == receiveLength)
					{
						break;
					}

					pdwCondition[0] = 0;        // トーカー、リスナー情報が不要な待ち受けモードに指定する。

					// 中断チェックが有効になっていたら、受信を中断する
					if (checkAbort && abort)
					{
						SetErrorMessage("Abort", "");
						ret_sts = false;
						break;
					}
					Application.DoEvents();
				}
			}

			// The configured delimiter and a timeout of 1000 are reapplied on every exit path,
			// including the early delimiter failure.
			sts = SubFunc.Delim(delim, Convert.ToUInt32(use_eoi));
			sts = SubFunc.Timeout(1000);
			return ret_sts;
		}

		/// <summary>
		/// 受信バッファ内容を破棄する。
		/// </summary>
		public override void DiscardReceiveBuffer()
		{
			base.DiscardReceiveBuffer();
			// SDC goes to the device address after the local buffer is cleared, only when dcl was
			// set at open.
			if (init_dcl)
			{
				SubFunc.SetSdc(DeviceAddress);
			}
		}

		/// <summary>
		/// ドライバが有効か調査する
		/// </summary>
		/// <returns>true：ドライバ有効</returns>
		public static bool IsValid()
		{
			// Driver availability is judged only by the DLL being present in the system directory.
			return File.Exists(Path.Combine(Environment.SystemDirectory, "APIGPIB1.dll"));
		}

		/// <summary>
		/// ドライバのバージョンを取得する
		/// </summary>
		/// <param name="majorPart">メジャーバージョン</param>
		/// <param name="minorPart">マイナーバージョン</param>
		/// <returns>true：取得成功</returns>
		public static bool GetVersionNumber(ref int majorPart, ref int minorPart)
		{
			string DllPath = Path.Combine(Environment.SystemDirectory, "APIGPIB1.dll");
			bool Ret = false;

			try
			{
				// Any exception, such as a missing file, leaves majorPart and minorPart unchanged
				// and returns false.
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
		/// Local
		/// </summary>
		public override void GoToLocal()
		{
			SubFunc.GoToLocal(DeviceAddress);
		}
	}

	/// <summary>
	/// CONTEC GPIB-USB-HS用WDM通信クラス
	/// </summary>
	class GPIB_CONTEC_WDM : Communication.Comm
	{
		/// <summary>
		/// Device ID
		/// </summary>
		short device_id = 0;

		/// <summary>
		/// Equipment ID
		/// </summary>
		short equipment_id = 0;

		/// <summary>
		/// Device Primary Address
		/// </summary>
		short primary_address;

		/// <summary>
		/// Same delimiter codes as GPIB_CONTEC_98PC: 1 LF, 2 CR, 3 CR+LF, 0 none.
		/// </summary>
		short delim = 0x00;

		/// <summary>
		/// EOI 送信の終端
		/// </summary>
		private bool use_eoi;

		/// <summary>
		/// SDC 変更があるのか確認できないため、通信開始毎に実施か?
		/// </summary>
		private bool init_dcl;

		GPIBWDM.CgpibCs.Cgpib gpib = new GPIBWDM.CgpibCs.Cgpib();

		/// <summary>
		/// デバイス情報を保持するクラス
		/// </summary>
		private class DeviceInfo
		{
			/// <summary>
			/// Device ID
			/// </summary>
			public short DeviceId { get; set; }

			/// <summary>
			/// オープン回数
			/// </summary>
			public short OpenCount { get; set; }

			/// <summary>
			/// デフォルトコンストラクタ
			/// </summary>
			public DeviceInfo()
			{
				DeviceId = 0;
				OpenCount = 0;
			}
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="deviceId">デバイスID</param>
			/// <param name="openCount">オープン回数</param>
			public DeviceInfo(short deviceId, short openCount)
			{
				DeviceId = deviceId;
				OpenCount = openCount;
			}
		}

		/// <summary>
		/// 機器ハンドル
		/// DeviceInfos is shared by every instance, so the open counts cover all opens of a device
		/// name and only the last close exits the device.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, DeviceInfo> DeviceInfos
			= new System.Collections.Generic.Dictionary<string, DeviceInfo>();


		/// <summary>
		/// Key into DeviceInfos; CloseInterface uses it too, so it must be the name this instance
		/// opened.
		/// </summary>
		string device_name = "";

		/// <summary>
		/// インターフェースオープン
		/// </summary>
		/// <param name="deviceName">装置名</param>
		/// <param name="primaryAddress">デバイスのアドレス</param>
		/// <param name="term">送信文字列の終端文字 Comm.TERM_STR[]のインデックス</param>
		/// <param name="cset">送信文字エンコードの文字コード表 CharsetName</param>
		/// <param name="eoi">送信の終端</param>
		/// <param name="dcl">通信開始毎に初期化を行うか(SDC)</param>
		/// <returns></returns>
		public override bool OpenInterface(string deviceName, string primaryAddress, string term, string cset, bool eoi, bool dcl)
		{
			device_name = deviceName;
			primary_address = Convert.ToInt16(primaryAddress);
			terminator = term;
			charset = cset;
			use_eoi = eoi;
			init_dcl = dcl;

			if (term == Comm.TERM_STR[(int)Comm.TERM.LF])	//LF
			{
				delim = 1;
			}
			else if (term == Comm.TERM_STR[(int)Comm.TERM.CR])	//CR
			{
				delim = 2;
			}
			else if (term == Comm.TERM_STR[(int)Comm.TERM.CRLF])	//CR+LF
			{
				delim = 3;
			}
			else //NON
			{
				delim = 0;
			}
			// オープン処理

			// 初めてなら指定した装置名でオープンする
			if (!DeviceInfos.ContainsKey(device_name))
			{
				// An entry is created the first time a name is seen and never removed; its
				// DeviceId and OpenCount drive the first-open logic below.
				DeviceInfos[device_name] = new DeviceInfo();
			}
			// GPIBオープン処理
			bool isOpen;
			int ret;
			int mode;
			// Open(true) initializes the device and checks the master status before the
			// per-instance setup; Open(false) reuses device_id and only creates this instance's
			// equipment handle with delimiter, timeout and escape settings.
			bool Open(bool init)
			{
				// isOpen tells the caller whether Init succeeded, so a later failure in the same
				// call can still exit the device.
				isOpen = false;

				if (init)
				{
					isOpen = false;
					ret = gpib.Init(device_name, out device_id);
					if (ret != 0)
					{
						gpib.GetErrorString(ret, out errMsg);
						return false;
					}
					isOpen = true;
					ret = gpib.GetStatus(device_id, 10, out mode);
					if (ret != 0)
					{
						gpib.GetErrorString(ret, out errMsg);
						return false;
					}
					if (mode != 0)
					{
						errMsg = "This device is not MASTER. Please check your settings.";
						return false;
					}
				}


				// Each instance gets its own equipment_id bound to primary_address, so several
				// instruments can share one device handle.
				ret = gpib.SetEquipment(device_id, out equipment_id, primary_address, 0, delim);
				if (ret != 0)
				{
					gpib.GetErrorString(ret, out errMsg);
					return false;
				}

				ret = gpib.SetDelim(equipment_id, delim, Convert.ToInt16(use_eoi), 0);	// 終端文字、EOIモード 
				if (ret != 0)
				{
					gpib.GetErrorString(ret, out errMsg);
					return false;
				}

				// This 1000 also bounds each RecData call in the text receive below.
				int timeout = 1000;
				ret = gpib.SetTimeOut(equipment_id, timeout);
				if (ret != 0)
				{
					gpib.GetErrorString(ret, out errMsg);
					return false;
				}

				ret = gpib.SetEscape(equipment_id, 0, 0, 0);
				if (ret != 0)
				{
					gpib.GetErrorString(ret, out errMsg);
					return false;
				}

				return true;
			}

			// 実際にGPIBオープン処理を実施
			if (DeviceInfos[device_name].OpenCount == 0)
			{
				if (!Open(true))
				{
					// Init succeeded but a later step failed: the device is exited so the next
					// first open starts again, and the count stays 0.
					if (isOpen)
					{
						gpib.Exit(device_id);
					}
					return false;
				}
				// オープンしたデバイスを保存
				DeviceInfos[device_name].DeviceId = device_id;
			}
			else
			{
				// 初回ではないので保存したGPIBデバイス情報を読み出す
				device_id = DeviceInfos[device_name].DeviceId;
				// インスタンス固有のGPIBデバイス情報を得るためにオープン処理を実施
				if (!Open(false))
				{
					// A failed per-instance setup leaves OpenCount unchanged; device_id still
					// holds the shared handle.
					return false;
				}
			}

			// Counted only after success, so CloseInterface must be called once per successful
			// OpenInterface.
			DeviceInfos[device_name].OpenCount++;
			return true;
		}

		/// <summary>
		/// インターフェースクローズ
		/// </summary>
		/// <returns></returns>
		public override bool CloseInterface()
		{
			// The count drops first; reaching zero exits the shared device and clears the saved id
			// even when Exit reports an error.
			DeviceInfos[device_name].OpenCount--;
			// オープンしているのが1つだけならGPIBをクローズして、保存されている情報を初期化する
			if (DeviceInfos[device_name].OpenCount == 0)
			{
				int ret = gpib.Exit(device_id);
				// 接続済みの機器ハンドルを初期化する。
				device_id = 0;
				equipment_id = 0;
				DeviceInfos[device_name].DeviceId = 0;      // Close時、保存値も0にする
				if (ret != 0)
				{
					gpib.GetErrorString(ret, out errMsg);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 指定した文字列を送信
		/// </summary>
		/// <param name="strMsg"></param>
		/// <returns></returns>
		public override bool SendMsg(string strMsg)
		{
			errMsg = "";
			int sendsize;
			int ret;

			byte[] sendData = Encoding.GetEncoding(charset).GetBytes(strMsg);

			sendsize = sendData.Length;

			// データ送信
			ret = gpib.SendData(equipment_id, ref sendsize, sendData);
			if (ret != 0)
			{
				gpib.GetErrorString(ret, out errMsg);
				return false;
			}

			return true;
		}

		/// <summary>
		/// 指定した配列を送信
		/// </summary>
		/// <param name="sendData"></param>
		/// <returns></returns>
		public override bool SendMsg(byte[] sendData)
		{
			int sendsize;
			int ret;
			bool sts_ret = true;
			errMsg = "";

			// Delimiter 0 is set together with EOI for the raw send; a failure here returns before
			// any data is sent.
			ret = gpib.SetDelim(equipment_id, 0, 1, 0);	// EOIモードオン
			if (ret != 0)
			{
				gpib.GetErrorString(ret, out errMsg);
				return false;
			}

			sendsize = sendData.Length;

			// データ送信
			ret = gpib.SendData(equipment_id, ref sendsize, sendData);
			if (ret != 0)
			{
				gpib.GetErrorString(ret, out errMsg);
				sts_ret = false;
			}

			gpib.SetDelim(equipment_id, delim, Convert.ToInt16(use_eoi), 0);	// EOIモードをもとに戻す
			return sts_ret;
		}

		/// <summary>
		/// メッセージの受信
		/// 受信バッファに取り込まれる。
		/// </summary>
		/// <param name="timeout_ms">受信のタイムアウト(ms)</param>
		/// <returns></returns>
		public override bool ReceiveMsg(long timeout_ms)
		{
			bool retsts = false;
			// ストップウォッチ宣言
			Stopwatch swtimeout = new Stopwatch();
			Stopwatch swmessage = new Stopwatch();
			// 8 MiB (8 × 1024 × 1024) scratch buffer reused by every RecData call.
			byte[] bytBuf = new byte[8388608];
			int ret;
			MemoryStream ReadBuf = new MemoryStream();

			// GPIB受信データ収集処理
			int Input()
			{
				while (true)
				{
					// sz is reset to the full buffer size before each call and comes back holding
					// the count received.
					int sz = bytBuf.Length;
					int sts = gpib.RecData(equipment_id, ref sz, bytBuf);
					if (sts == 0)
					{
						// 受信成功
						ReadBuf.Write(bytBuf, 0, sz);
						break;
					}
					else if (sts == 20993)	// バッファフル
					{
						ReadBuf.Write(bytBuf, 0, sz);
					}
					else if (sts == 20994)	// タイムアウト
					{
						// タイムアウトの場合、GetErrorStringでエラーが取得できないため、
						// 0/1の戻り値とは別に2を返すこととする
						return 2;
					}
					else
					{
						gpib.GetErrorString(sts, out errMsg);
						return 1;
					}

					// 受信待ちの間も画面処理を止めないよう、DoEvents()を呼び出します。
					Application.DoEvents();
				}
				return 0;
			}

			msgBuf.Clear();
			errMsg = "";
			abort = false;

			swtimeout.Start();
			swmessage.Start();

			while (true)
			{
				// 受信された文字を取得する
				ret = Input();
				// Result 2 keeps the outer loop waiting, so the stopwatch against timeout_ms, not
				// the driver timeout, decides when the call gives up; ReadBuf keeps what earlier
				// calls collected.
				if (ret == 1)
				{
					SetErrorMessage("Error", "");
					break;
				}
				else if (ret != 2)
				{
					// 受信終端くるまで受信継続
					string tmpStr = Encoding.GetEncoding(charset).GetString(ReadBuf.ToArray());
					// 受信終了後LF/CRは削除
					msgBuf.Append(tmpStr.Replace("\r", "").Replace("\n", ""));
					retsts = true;
					break;
				}

				// MsTimeoutを超えたらタイムアウトエラー扱い
				if (swtimeout.ElapsedMilliseconds > timeout_ms)
				{
					SetErrorMessage("Timeout", "");
					break;
				}

				// 処理中断が有効になっていたら、受信を中断する
				if (abort)
				{
					SetErrorMessage("Abort", "");
					break;
				}

				// イベント待機
				if (swmessage.ElapsedMilliseconds >= 10)
				{
					// 受信待ちの間も画面処理を止めないよう、DoEvents()を呼び出します。
					Application.DoEvents();
					swmessage.Restart();
				}
			}
			swtimeout.Stop();
			swmessage.Stop();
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
			int oritimeout;                         // 一時的にタイムアウトを保存しておく

			byte[] bytBuff = new byte[receiveLength];
			int ulSize = receiveLength;             //全受信size
			int length;                             //実際のreadサイズ
			int sts;
			bool retsts = true;

			msgBuf.Clear();
			errMsg = "";
			abort = false;

			// The current timeout is saved so it can be put back after the loop; a failure to read
			// or set it returns before any data is requested.
			sts = gpib.GetTimeOut(equipment_id, out oritimeout);
			if (sts != 0)
			{
				gpib.GetErrorString(sts, out errMsg);
				return false;
			}
			// タイムアウトを設定
			sts = gpib.SetTimeOut(equipment_id, (int)timeout);
			if (sts != 0)
			{
				// error
				gpib.GetErrorString(sts, out errMsg);
				return false;
			}

			sts = gpib.SetDelim(equipment_id, 0, 1, 0);	// EOIモードオン
			if (sts != 0)
			{
				gpib.GetErrorString(sts, out errMsg);
				return false;
			}

			resultLength = 0;
			while (true)
			{
				// Same 65536-byte cap per call as in GPIB_CONTEC_98PC.
				if (ulSize >= 65536)
				{
					length = 65536;
				}
				else
				{
					length = ulSize;
				}
				// 受信状態に遷移させる
				sts = gpib.RecData(equipment_id, ref length, bytBuff);
				if (sts == 20994)	// タイムアウト
				{
					SetErrorMessage("Timeout", "");
					retsts = false;
					break;
				}
				else if (sts != 20993 && sts != 0)	// バッファフル以外のエラー
				{
					SetErrorMessage("Error", "");
					retsts = false;
					break;
				}
				else
				{
					// 受信成功
				}

				// receiveData must be a non-null array of at least receiveLength bytes.
				System.Array.Copy(bytBuff, 0, receiveData, resultLength, length);

				resultLength += length;
				ulSize -= length;
				if (resultLength == receiveLength)
				{
					break;
				}

				// 中断チェックが有効になっていたら、受信を中断する
				if (checkAbort && abort)
				{
					SetErrorMessage("Abort", "");
					retsts = false;
					break;
				}
				// 受信待ちの間も画面処理を止めないよう、DoEvents()を呼び出します。
				Application.DoEvents();
			}

			gpib.SetDelim(equipment_id, delim, Convert.ToInt16(use_eoi), 0);	// EOIモードをもとに戻す
			gpib.SetTimeOut(equipment_id, oritimeout);							// タイムアウトをもとに戻す

			return retsts;
		}

		/// <summary>
		/// 受信バッファ内容を破棄する。
		/// </summary>
		public override void DiscardReceiveBuffer()
		{
			base.DiscardReceiveBuffer();
			if (init_dcl)
			{
				// Device clear goes to this instance's equipment handle only when dcl was set at
				// open.
				gpib.SendDeviceClear(equipment_id);
			}
		}

		/// <summary>
		/// ドライバが有効か調査する
		/// </summary>
		/// <returns>true：ドライバ有効</returns>
		public static bool IsValid()
		{
			// Availability is judged only by the DLL being present in the system directory.
			return File.Exists(Path.Combine(Environment.SystemDirectory, "CGPIB.dll"));
		}

		/// <summary>
		/// ドライバのバージョンを取得する
		/// </summary>
		/// <param name="majorPart">メジャーバージョン</param>
		/// <param name="minorPart">マイナーバージョン</param>
		/// <returns>true：取得成功</returns>
		public static bool GetVersionNumber(ref int majorPart, ref int minorPart)
		{
			string DllPath = Path.Combine(Environment.SystemDirectory, "CGPIB.dll");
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
		/// Local
		/// </summary>
		public override void GoToLocal()
		{
			gpib.ChangeLocal(equipment_id);
		}
	}
}
