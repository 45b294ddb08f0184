/*
 * Reads an IEEE 488.2 definite-length block reply: a '#', then one digit giving how many length
 * digits follow, then those digits, then that many data bytes. For example, "#42048" is followed
 * by 2048 bytes. Each header field is read into the start of ReceiveData and parsed, and the
 * payload then overwrites it from offset 0. VISA reads the payload in 2048-byte chunks; other
 * transports read it in one call. Trailing terminators are then consumed or discarded according to
 * the transport's concrete type, and an abort seen at any step turns the result into false.
 */
using System;
using System.Text;
using System.Windows.Forms;
using StringExtensions;
namespace Binary {
	class Ieee4882Binary : BinaryBase {
		//--------------------------------------------------------------------------
		// Ieee4882Binary
		//
		// Module:      Binary
		// Date:        2019/07/15
		// Description: 処理クラス生成
		//--------------------------------------------------------------------------
		public Ieee4882Binary() {
		}
		//--------------------------------------------------------------------------
		// Receive
		//
		// Module:      Capture
		// Date:        2019/07/15
		// Description: コマンド送信関数
		//
		// Parameter:   communication 通信方式クラス
		//              command コマンド
		//              timeout タイムアウト（ms）
		//
		// Returns:     処理結果 true=正常終了
		//--------------------------------------------------------------------------
		public override bool Receive(Communication.Comm communication, string command, long timeout, int receiveLength = 0) {
			byte[] buf = new byte[1];
			int length = 0, lastChara = 0;
			bool abort = false;
			int readSize = 0;

			if (ReceiveData == null) {
				// Allocated once at 1 MiB and reused; later calls only grow it.
				ReceiveData = new byte[1048576];
			}
			ReceiveLength = 0;

			bool ret = communication.SendMsg(command);
			if (ret) {
				ret = communication.ReceiveMsg(ref ReceiveData, 1, ref ReceiveLength, timeout, false);
				// If the first byte is not '#', one more byte is read and that byte must be '#'. A
				// reply with more than one byte before '#' therefore fails.
				if (!ret || ReceiveLength != 1 || Encoding.Default.GetString(ReceiveData, 0, 1) != "#") {
					//先頭が#でなければもう1文字読む
					ret = communication.ReceiveMsg(ref ReceiveData, 1, ref ReceiveLength, timeout, false);
				}
				if (ret && ReceiveLength == 1 && Encoding.Default.GetString(ReceiveData, 0, 1) == "#") {
					//通信処理中止
					if (communication.Abort) {
						// The abort flag is only recorded here. Reading continues and the flag is
						// applied at the end.
						abort = true;
					}
					ret = communication.ReceiveMsg(ref ReceiveData, 1, ref ReceiveLength, timeout, false);
					if (ret && ReceiveLength == 1) {
						//通信処理中止
						if (communication.Abort) {
							abort = true;
						}
						int num_digit;
						ret = TryParse.StringToValue(Encoding.Default.GetString(ReceiveData, 0, 1), out num_digit, 1);
						if (ret) {
							// The header reads reuse ReceiveLength as their count, so on a later
							// failure it holds the count of the last read rather than a payload
							// length.
							ret = communication.ReceiveMsg(ref ReceiveData, num_digit, ref ReceiveLength, timeout, false);
							if (ret && ReceiveLength == num_digit) {
								//通信処理中止
								if (communication.Abort) {
									abort = true;
								}
								int data_length;
								ret = TryParse.StringToValue(Encoding.Default.GetString(ReceiveData, 0, num_digit), out data_length, 1);
								if (ret) {
									// Grows the buffer to the announced length so the chunk copies
									// and the single read fit.
									if (ReceiveData.Length < data_length) {
										Array.Resize(ref ReceiveData, data_length);
									}
									if (communication.GetType() == typeof(Communication.VISA)) {
										//VISAは分割読み込み（2048バイトづつ）
										byte[] receiveBuffer = new byte[VisaBlockSize];
										int currentPosition = 0;
										int blockEndPosition;
										int sizeForVisa;
										// Example for data_length 5000: the chunks at 0 and 2048
										// are full. At 4096, 4096 + 2048 > 5000, so 5000 % 2048 =
										// 904 bytes are read, ending at 5000 and leaving the loop.
										// For data_length 4096, two full chunks end exactly at the
										// length.
										for (int i = 0; ; i++) {
											currentPosition = i * VisaBlockSize;
											if (currentPosition + VisaBlockSize > data_length) {
												sizeForVisa = data_length % VisaBlockSize;
											} else {
												sizeForVisa = VisaBlockSize;
											}
											ret = communication.ReceiveMsg(ref receiveBuffer, sizeForVisa, ref readSize, timeout, false);
											// A short or failed chunk ends the loop with false.
											if (!ret || readSize != sizeForVisa) {
												ret = false;
												break;
											}
											Array.Copy(receiveBuffer, 0, ReceiveData, currentPosition, sizeForVisa);
											//通信処理中止
											if (communication.Abort) {
												abort = true;
											}
											blockEndPosition = currentPosition + sizeForVisa;
											if (blockEndPosition >= data_length) {
												ReceiveLength = data_length;
												ret = true;
												break;
											}
										}
									} else {
										//送信データ受信
										ret = communication.ReceiveMsg(ref ReceiveData, data_length, ref ReceiveLength, timeout, false);
										if (ret && ReceiveLength == data_length) {
											//通信処理中止
											if (communication.Abort) {
												abort = true;
											}
										}
									}
									if (ret && ReceiveLength == data_length) {
										//CR取得
										if (communication.GetType() != typeof(Communication.GPIB_NI) && communication.GetType() != typeof(Communication.GPIB_CONTEC_98PC) && communication.GetType() != typeof(Communication.GPIB_CONTEC_WDM)) {
											// After a complete payload, non-GPIB transports read
											// one more byte, the terminator. SetLastCharacter
											// receives it below; it stays 0 if not read.
											ret = communication.ReceiveMsg(ref buf, 1, ref length, timeout, false);
											if (ret && length == 1) {
												lastChara = buf[0];
											}
										}
									}
								}
							}
						}
					}
				}
			}

			//通信タイプ毎の処理
			if (communication.GetType() == typeof(Communication.GPIB_NI)) {
				//CRLF取得
				int buf_len = 0;
				// Runs whatever the earlier result, with timeout 1, and its result is ignored.
				communication.ReceiveMsg(ref buf, 2, ref buf_len, 1, false);
			}
			if (communication.GetType() == typeof(Communication.GPIB_CONTEC_98PC) || communication.GetType() == typeof(Communication.GPIB_CONTEC_WDM)) {
				//電光掲示板を考慮し改行を削除する
				communication.ReceiveMsg(1);
			}
			if (communication.GetType() == typeof(Communication.RS_232C_USB) || communication.GetType() == typeof(Communication.LAN)) {
				//古いデータを捨てる
				communication.DiscardReceiveBuffer();
			}
			//最終文字を設定
			if (communication.GetType() != typeof(Communication.GPIB_NI) && communication.GetType() != typeof(Communication.GPIB_CONTEC_98PC) && communication.GetType() != typeof(Communication.GPIB_CONTEC_WDM)) {
				communication.SetLastCharacter(lastChara);
			}
			//通信処理中止
			if (abort) {
				// Replaces a successful read with false and ErrMsg "Abort", though the data stays
				// in ReceiveData.
				communication.ErrMsg = "Abort";
				ret = false;
			}
			return ret;
		}
	}
}
