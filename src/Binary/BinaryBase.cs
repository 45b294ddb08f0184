/*
 * Holds a byte payload received from an instrument and decides which commands need it, then hands
 * the bytes out as a file, an Excel picture or hex text. A subclass's Receive override fills
 * ReceiveData and sets ReceiveLength, and the other methods read only the first ReceiveLength
 * bytes, so Receive must run before Save, Paste, ToString or ToStringList. MatchCapture and
 * MatchSave check a command against built-in regexes first, then against user-supplied prefixes.
 * Paste writes the bytes to a temporary file through Save and removes that file through Delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using SequenceMaker;
using Application = Microsoft.Office.Interop.Excel.Application;
namespace Binary {
	class BinaryBase {
		/// <summary>
		/// Receive buffer shared with subclasses, which allocate and grow it. It may be longer than
		/// the valid data, which ends at ReceiveLength.
		/// </summary>
		protected byte[] ReceiveData;
		/// <summary>
		/// Exposes the whole buffer, so entries past GetReceiveLength can hold bytes from an
		/// earlier, longer receive.
		/// </summary>
		public IReadOnlyList<byte> GetReceiveData { get{ return ReceiveData; } }
		protected int ReceiveLength;
		public int GetReceiveLength { get { return ReceiveLength; } }
		/// <summary>
		/// Chunk size used by the VISA read loops in the subclasses.
		/// </summary>
		protected const int VisaBlockSize = 2048;
		public List<string> CaptureUser { get; set; } = new List<string>();
		protected List<Regex> CaptureBuiltin = new List<Regex>();
		public List<string> SaveUser { get; set; } = new List<string>();
		protected List<Regex> SaveBuiltin = new List<Regex>();

		protected BinaryBase() {
			// Matches, at the start of the command and in any letter case, an optional leading
			// colon, then HCOP or HCOPY, then :DATA?.
			CaptureBuiltin.Add(new Regex(@"^(|:)HCOP(|y):DATA\?", RegexOptions.IgnoreCase | RegexOptions.Singleline));
			// Same form with :SDUM or :SDUMP between HCOP and :DATA?.
			CaptureBuiltin.Add(new Regex(@"^(|:)HCOP(|y):SDUM(|p):DATA\?", RegexOptions.IgnoreCase | RegexOptions.Singleline));

			ReceiveData = null;
			ReceiveLength = 0;
		}

		//--------------------------------------------------------------------------
		// MatchCapture
		//
		// Module:      Communication
		// Date:        2019/07/15
		// Description: バイナリで取得するコマンドかの判定
		//
		// Parameter:   command コマンド
		//
		// Returns:     true=該当する
		//--------------------------------------------------------------------------
		public bool MatchCapture(string command) {
			foreach (var re in CaptureBuiltin) {
				if (re.Match(command).Success) {
					return true;
				}
			}
			foreach (var str in CaptureUser) {
				// Compares only the shorter length, so a match needs the whole user entry to be a
				// prefix of the command. Entry "MEAS" against "meas:volt?" compares "meas" with
				// "MEAS" and matches, while command "ME" against entry "MEAS" compares "ME" with
				// "MEAS" and fails.
				int compare_length = str.Length < command.Length ? str.Length : command.Length;
				if (String.Compare(command.Substring(0, compare_length), str, true) == 0) {
					return true;
				}
			}
			return false;
		}
		//--------------------------------------------------------------------------
		// MatchSave
		//
		// Module:      Communication
		// Date:        2019/09/30
		// Description: 専用保存が必要なコマンドかの判定
		//
		// Parameter:   command コマンド
		//
		// Returns:     true=該当する
		//--------------------------------------------------------------------------
		public bool MatchSave(string command) {
			// Same order and prefix rule as MatchCapture, applied to the save lists.
			foreach (var re in SaveBuiltin) {
				if (re.Match(command).Success) {
					return true;
				}
			}
			foreach (var str in SaveUser) {
				int compare_length = str.Length < command.Length ? str.Length : command.Length;
				if (String.Compare(command.Substring(0, compare_length), str, true) == 0) {
					return true;
				}
			}
			return false;
		}
		//--------------------------------------------------------------------------
		// Receive
		//
		// Module:      Capture
		// Date:        2019/07/15
		// Description: コマンド送信関数（基本クラスのため未定義）
		//
		// Parameter:   communication 通信方式クラス
		//              command コマンド
		//              timeout タイムアウト（ms）
		//
		// Returns:     処理結果 true=正常終了
		//--------------------------------------------------------------------------
		public virtual bool Receive(Communication.Comm communication, string command, long timeout, int receiveLength = 0) {
			// The base does no I/O and reports success without touching ReceiveData.
			return true;
		}
		//--------------------------------------------------------------------------
		// Paste
		//
		// Module:      Capture
		// Date:        2019/07/15
		// Description: 直前のキャプチャーをシートに貼り付ける
		//
		// Parameter:   left 貼り付け位置
		//              top 貼り付け位置
		//
		// Returns:     処理結果 true=正常終了
		//--------------------------------------------------------------------------
		public bool Paste(float left, float top) {
			string fileFullName = null;
			bool ret = false;
			try {
				// GetTempFileName creates an empty file. Save overwrites it, and the finally block
				// deletes it whether or not the paste succeeds.
				fileFullName = Path.GetTempFileName();
				ret = Save(fileFullName);
				if (ret) {
					Worksheet worksheet = SequenceMaker.Globals.ThisAddIn.Application.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;
					float width = 0;
					float height = 0;
					// The picture is added at zero size and then scaled to 1 relative to its
					// original size. This leaves it at the image's own size, placed at left and
					// top.
					Shape shape = worksheet.Shapes.AddPicture(fileFullName, Microsoft.Office.Core.MsoTriState.msoCTrue, Microsoft.Office.Core.MsoTriState.msoCTrue, left, top, width, height);
					shape.ScaleHeight(1, Microsoft.Office.Core.MsoTriState.msoCTrue,
							Type.Missing);
					shape.ScaleWidth(1, Microsoft.Office.Core.MsoTriState.msoCTrue,
							Type.Missing);
					ret = true;
				}
			} catch (Exception e1) {
				// Errors are shown in a message box instead of being thrown.
				MessageBox.Show(e1.Message, SequenceMaker.Properties.Resources.AppName, MessageBoxButtons.OK);
			} finally {
				if (fileFullName != null) {
					Delete(fileFullName);
				}
			}
			return ret;
		}
		//--------------------------------------------------------------------------
		// Save
		//
		// Module:      Capture
		// Date:        2019/07/15
		// Description: キャプチャーしたデータを保存する
		//
		// Parameter:   fileName ファイル名
		//
		// Returns:     処理結果 true=正常終了
		//--------------------------------------------------------------------------
		public bool Save(string fileName) {
			bool ret = false;
			try {
				// FileMode.Create truncates an existing file, and only the valid prefix of the
				// buffer is written.
				using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
					using (BinaryWriter writer = new BinaryWriter(stream)) {
						writer.Write(ReceiveData, 0, ReceiveLength);
					}
				}
				ret = true;
			} catch (Exception ex) {
				MessageBox.Show(ex.Message, SequenceMaker.Properties.Resources.AppName, MessageBoxButtons.OK);
			}
			return ret;
		}
		//--------------------------------------------------------------------------
		// ToString
		//
		// Module:      Capture
		// Date:        2019/07/15
		// Description: capture.getで利用するStringデータを取得
		//
		// Returns:     取得データ
		//--------------------------------------------------------------------------
		public string ToString(string separator = "-") {
			// BitConverter writes each byte as two upper-case hex digits joined by hyphens. Bytes
			// 0x0A and 0xFF give "0A-FF", and separator ":" turns that into "0A:FF".
			string data = BitConverter.ToString(ReceiveData, 0, ReceiveLength);
			if (separator != "-") {
				data = data.Replace("-", separator);
			}
			return data;
		}
		//--------------------------------------------------------------------------
		// ToStringList
		//
		// Module:      Capture
		// Date:        2019/11/21
		// Description: capture.getリスト型で利用するStringデータを取得
		//
		// Returns:     取得データのリスト
		//--------------------------------------------------------------------------
		public List<string> ToStringList() {
			// Gives one list entry per received byte, such as "0A" and "FF". With ReceiveLength 0
			// the split yields a single empty entry.
			string[] strArray = BitConverter.ToString(ReceiveData, 0, ReceiveLength).Split('-');
			List<string> list = new List<string>();
			list.AddRange(strArray);
			return list;
		}
		//--------------------------------------------------------------------------
		// Delete
		//
		// Module:      Capture
		// Date:        2019/07/15
		// Description: ファイルを削除する
		//
		// Parameter:   fileName ファイル名
		//
		// Returns:     処理結果 true=正常終了
		//--------------------------------------------------------------------------
		public bool Delete(string fileName) {
			bool ret = false;
			try {
				// ファイルを削除
				System.IO.File.Delete(fileName);
				ret = true;
			} catch (Exception ex) {
				// Failures appear only in a message box; the caller sees false.
				MessageBox.Show(ex.Message, SequenceMaker.Properties.Resources.AppName, MessageBoxButtons.OK);
			}
			return ret;
		}
	}
}
