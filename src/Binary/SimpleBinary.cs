/*
 * Sends a command and reads exactly receiveLength raw bytes with no header, so the caller must
 * supply the reply size. VISA reads go in 2048-byte chunks; other transports use one read.
 */
using System;
using System.Windows.Forms;
namespace Binary {
	class SimpleBinary : BinaryBase {
		//--------------------------------------------------------------------------
		// SimpleBinary
		//
		// Module:      Binary
		// Date:        2019/07/15
		// Description: 処理クラス生成
		//--------------------------------------------------------------------------
		public SimpleBinary() {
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
			bool abort = false;
			int readSize = 0;

			if (ReceiveData == null) {
				ReceiveData = new byte[1048576];
			}
			ReceiveLength = 0;

			bool ret = communication.SendMsg(command);
			if (ret) {
				// The buffer only grows, so a large receiveLength also enlarges it for later
				// calls.
				if (ReceiveData.Length < receiveLength) {
					Array.Resize(ref ReceiveData, receiveLength);
				}
				if (communication.GetType() == typeof(Communication.VISA)) {
					//VISAは分割読み込み（2048バイトづつ）
					byte[] receiveBuffer = new byte[VisaBlockSize];
					int currentPosition = 0;
					int blockEndPosition;
					int sizeForVisa;
					for (int i = 0; ; i++) {
						currentPosition = i * VisaBlockSize;
						// Same chunk arithmetic as the block reader: receiveLength 3000 reads 2048
						// bytes, then 3000 % 2048 = 952 bytes.
						if (currentPosition + VisaBlockSize > receiveLength) {
							sizeForVisa = receiveLength % VisaBlockSize;
						} else {
							sizeForVisa = VisaBlockSize;
						}
						ret = communication.ReceiveMsg(ref receiveBuffer, sizeForVisa, ref readSize, timeout, false);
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
						if (blockEndPosition >= receiveLength) {
							// ReceiveLength is set only when the last chunk arrives, so a failed
							// VISA read leaves it at 0.
							ReceiveLength = receiveLength;
							ret = true;
							break;
						}
					}
				} else {
					//送信データ受信
					ret = communication.ReceiveMsg(ref ReceiveData, receiveLength, ref ReceiveLength, timeout, false);
					if (ret && ReceiveLength == receiveLength) {
						//通信処理中止
						if (communication.Abort) {
							abort = true;
						}
					}
				}
			}

			//通信処理中止
			if (abort) {
				// An abort seen during the read replaces success with false and sets ErrMsg to
				// "Abort".
				communication.ErrMsg = "Abort";
				ret = false;
			}
			return ret;
		}
	}
}
