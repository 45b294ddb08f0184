using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GitHub.secile.Video;
using Microsoft.Office.Interop.Excel;
using SequenceMaker;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace Camera {
	class CameraControl {
		/// <summary>
		/// One preview camera is shared across all calls, and each new preview releases the
		/// previous one before it replaces it.
		/// </summary>
		private static UsbCamera camera = null; // カメラデバイス情報
		private static SequenceMaker.Form_InterfaceOption previewForm = null; // the form that holds the preview's handlers

		//--------------------------------------------------------------------------
		// CameraInit
		//
		// Module:      オプション - Camera設定
		// Date:        30 Aug, 2024
		// Description: カメラ情報を初期値化。
		//
		// Returns:     void
		// Parameter:   SequenceMaker.Form_InterfaceOption form_option
		//--------------------------------------------------------------------------
		public static void CameraInit(SequenceMaker.Form_InterfaceOption form_option) {
			// Selection runs first so the saved camera name is settled before the preview looks up
			// its device index.
			CameraSelect(form_option);
			CameraPreview(form_option);
		}

		//--------------------------------------------------------------------------
		// CameraPreview
		//
		// Module:      オプション - Camera設定
		// Date:        14 Sep, 2024
		// Description: カメラ情報をプレビュー表示
		//
		// Returns:     void
		// Parameter:   SequenceMaker.Form_InterfaceOption form_option
		//--------------------------------------------------------------------------
		private static void CameraPreview(SequenceMaker.Form_InterfaceOption form_option) {
			// When the camera is disabled, any running preview is released and nothing else is set
			// up.
			if (!SequenceMaker.Properties.Settings.Default.OptionCameraEnable) {
				// カメラの有効/無効の設定が無効の場合
				// → 旧プレビューを削除
				if (camera != null) {
					camera.Release();
				}

				return;
			}

			try {
				if (UsbCamera.FindDevices().Length == 0) {
					//カメラデバイスがない場合
					return;
				}

				// カメラ情報を取得
				int index = GetSelectedCameraIndex();
				UsbCamera.VideoFormat[] formats = UsbCamera.GetVideoFormat(index);
				foreach (UsbCamera.VideoFormat format in formats) {
					Console.WriteLine(format);
				}
				// The first reported format is always used, and an empty format list throws into
				// the silent catch below.
				UsbCamera.VideoFormat format1 = formats[0];

				if (camera != null) {
					camera.Release();
				}

				// The FormClosing and Resize handlers are added once for each form. They read the
				// static field, so they always act on the latest camera.
				bool newForm = previewForm != form_option;
				previewForm = form_option;
				camera = new UsbCamera(index, format1);
				//カメラフォームクローズ
				if (newForm) {
					form_option.FormClosing += new FormClosingEventHandler(
						(s, ev) => {
							//カメラ解除処理
							camera.Release();
						}
					 );
				}
				// カメラのPreview を設定する
				camera.SetPreviewControl(form_option.pictureBoxCameraPreview.Handle, form_option.pictureBoxCameraPreview.ClientSize);

				//カメラ伸縮 イベント登録
				if (newForm) {
					form_option.pictureBoxCameraPreview.Resize += new EventHandler(
						(s, ev) => {
							camera.SetPreviewSize(form_option.pictureBoxCameraPreview.ClientSize);
						}
					 );
				}
				// プレビュー開始する
				camera.Start();
			} catch (Exception) {
				//処理なし
			}
		}

		//--------------------------------------------------------------------------
		// CameraSelect
		//
		// Module:      オプション - Camera設定
		// Date:        13 Sep, 2024
		// Description: カメラ情報を取得
		//
		// Returns:     void
		// Parameter:   SequenceMaker.Form_InterfaceOption form_option
		//--------------------------------------------------------------------------
		public static void CameraSelect(SequenceMaker.Form_InterfaceOption form_option) {
			try {
				// カメラ情報を取得
				string[] devices = UsbCamera.FindDevices();
				if (devices.Length == 0) {
					//カメラデバイスがない
					form_option.comboBoxCameraSelect.SelectedIndexChanged -= new System.EventHandler(form_option.comboBoxCameraSelect_SelectedIndexChanged);
					form_option.comboBoxCameraSelect.DataSource = null;
					form_option.comboBoxCameraSelect.Items.Clear();
					form_option.comboBoxCameraSelect.Items.Add(SequenceMaker.Properties.Resources.MsgCameraNotFound);
					form_option.comboBoxCameraSelect.SelectedIndex = 0;
					form_option.comboBoxCameraSelect.SelectedIndexChanged += new System.EventHandler(form_option.comboBoxCameraSelect_SelectedIndexChanged);
				} else {
					//カメラデバイスある
					form_option.comboBoxCameraSelect.Enabled = true;
					form_option.comboBoxCameraSelect.SelectedIndexChanged -= new System.EventHandler(form_option.comboBoxCameraSelect_SelectedIndexChanged);
					form_option.comboBoxCameraSelect.DataSource = devices;
					form_option.comboBoxCameraSelect.SelectedIndexChanged += new System.EventHandler(form_option.comboBoxCameraSelect_SelectedIndexChanged);
					// プロパティに保存された値を表示
					for (int i = 0; i < form_option.comboBoxCameraSelect.Items.Count; i++) {
						if (form_option.comboBoxCameraSelect.Items[i].ToString() == SequenceMaker.Properties.Settings.Default.OptionCameraSelect) {
							form_option.comboBoxCameraSelect.SelectedIndex = i;
							break;
						}
						// This is reached only when no entry matches the saved name. The item
						// selected after binding is then stored as the new saved camera.
						if (i == (form_option.comboBoxCameraSelect.Items.Count - 1)) {
							// 該当するデバイスが存在しない場合は、新たに見つかったデバイスを登録
							SequenceMaker.Properties.Settings.Default.OptionCameraSelect = form_option.comboBoxCameraSelect.SelectedItem.ToString();
							SequenceMaker.Properties.Settings.Default.Save();
						}
					}
				}
			} catch (Exception) {
				//処理なし
			}
		}

		//--------------------------------------------------------------------------
		// ChangeCameraSelect
		//
		// Module:      オプション - Camera設定
		// Date:        13 Sep, 2024
		// Description: ユーザーがカメラリストから選択すると呼び出す
		//
		// Returns:     void
		// Parameter:   SequenceMaker.Form_InterfaceOption form_option
		//--------------------------------------------------------------------------
		public static void ChangeCameraSelect(SequenceMaker.Form_InterfaceOption form_option) {
			// With no cameras, the list holds only the "not found" message, so its text can be
			// saved as the selected camera name.
			if (form_option.comboBoxCameraSelect.Items.Count > 0) {
				SequenceMaker.Properties.Settings.Default.OptionCameraSelect = form_option.comboBoxCameraSelect.SelectedItem.ToString();
				SequenceMaker.Properties.Settings.Default.Save();
				//プレビューを更新
				CameraPreview(form_option);
			}
		}

		//--------------------------------------------------------------------------
		// ChangeCameraEnable
		//
		// Module:      オプション - Camera設定
		// Date:        13 Sep, 2024
		// Description: ユーザーがカメラの「有効/無効」を変更すると呼び出す
		//
		// Returns:     void
		// Parameter:   SequenceMaker.Form_InterfaceOption form_option
		//--------------------------------------------------------------------------
		public static void ChangeCameraEnable(SequenceMaker.Form_InterfaceOption form_option) {
			SequenceMaker.Properties.Settings.Default.OptionCameraEnable = form_option.checkBoxCameraEnable.Checked;
			SequenceMaker.Properties.Settings.Default.Save();
			//プレビューを更新
			CameraPreview(form_option);
		}

		//--------------------------------------------------------------------------
		// GetSelectedCameraIndex
		//
		// Module:      オプション - Camera設定
		// Date:        13 Sep, 2024
		// Description: 指定のカメラのインデックスを検索
		//
		// Returns:     scceess （index）:failed （-1）
		// Parameter:   なし
		//--------------------------------------------------------------------------
		private static int GetSelectedCameraIndex() {
			try {
				// カメラ情報を取得
				string[] devices = UsbCamera.FindDevices();
				if (devices.Length == 0) {
					return -1;
				}
				//カメラリストを検索
				for (int index = 0; index < devices.Length; index++) {
					if (devices[index] == SequenceMaker.Properties.Settings.Default.OptionCameraSelect) {
						return index;
					}
				}
				return 0;

			} catch (Exception) {
				return -1;
			}
		}

		//--------------------------------------------------------------------------
		// Paste
		//
		// Module:      カメラシーケンス コマンド
		// Date:        14 Sep, 2024
		// Description: カメラからシート上を貼り付け
		//
		// Returns:     結果　true:success false:failed
		// Parameter:   left 配置左位置
		// Parameter:   top 配置top位置
		// Parameter:   size_pt サイズ　0=>arbitrary non zeroが設定されてる時、pt単位でサイズ変更する
		//--------------------------------------------------------------------------
		public bool Paste(float left, float top, string size_pt) {
			string fileFullName;
			bool ret = false;
			//一時ファイル名生成
			fileFullName = Path.GetTempFileName();

			try {
				//bitmap作成 => 一時ファイル
				ret = ExecCapture(fileFullName);
				//シートに貼付け処理
				if (ret) {
					Worksheet worksheet = SequenceMaker.Globals.ThisAddIn.Application.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;
					float width = 0;
					float height = 0;
					//図形の挿入
					Shape shape = worksheet.Shapes.AddPicture(fileFullName, Microsoft.Office.Core.MsoTriState.msoCTrue, Microsoft.Office.Core.MsoTriState.msoCTrue, left, top, width, height);
					//拡大率変更
					shape.ScaleHeight(1, Microsoft.Office.Core.MsoTriState.msoCTrue,
							Type.Missing);
					shape.ScaleWidth(1, Microsoft.Office.Core.MsoTriState.msoCTrue,
							Type.Missing);

					// The aspect ratio is locked before the width is set, so one assignment resizes
					// both dimensions.
					shape.LockAspectRatio = Microsoft.Office.Core.MsoTriState.msoTrue;
					int ret_size = 0;
					int.TryParse(size_pt, out ret_size);
					if (ret_size > 0) {
						shape.Width = ret_size;
					}
					ret = true;
				}
			} finally {
				//一時ファイル削除
				Delete(fileFullName);
			}
			return ret;
		}

		//--------------------------------------------------------------------------
		// CameraSave
		//
		// Module:      オプション - Camera設定
		// Date:        14 Sep, 2024
		// Description: ビットップを保存
		//
		// Returns:     結果　フルフィイル名
		// Parameter:   fileName ファイル名（bmpを返せば、フォーマット確定されます。
		//--------------------------------------------------------------------------
		public string CameraSave(string fileName="") {
			string fileFullName;
			try {
				Application app = SequenceMaker.Globals.ThisAddIn.Application;
				Workbook workBook = app.ActiveWorkbook;
				Worksheet workSheet = app.ActiveSheet as Worksheet;

				//作成するBMPファイル名
				string fileNameTemp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Sequence Maker");

				if (!Directory.Exists(fileNameTemp)) {
					Directory.CreateDirectory(fileNameTemp);
				}
				//ファイル名がNULLであれば、ファイル名を自動生成する
				if (fileName == "" || !SequenceMaker.Tools.IsValidFileName(fileName)) {
					fileName = Path.GetFileNameWithoutExtension(workBook.Name) + "_" + workSheet.Name + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss-fff") + ".BMP";
				}
				if (!fileName.EndsWith(".BMP", StringComparison.OrdinalIgnoreCase)) {
					fileName += ".BMP";
				}
				fileFullName = Path.Combine(fileNameTemp, fileName);

				//bitmap作成 => ファイル
				if (!ExecCapture(fileFullName)) {
					fileFullName = "Error";
				}
			} catch (Exception) {
				fileFullName = "Error";
			}
			return fileFullName;
		}

		//--------------------------------------------------------------------------
		// ExecCapture
		//
		// Module:      オプション - Camera設定
		// Date:        14 Sep, 2024
		// Description: カメラからビットップを作成して、ファイルに保存
		//
		// Returns:     結果　真=成功
		// Parameter:   filePath 作成するビットップ名（フルフィイル名）
		//--------------------------------------------------------------------------
		private bool ExecCapture(string filePath) {
			bool ret = false;
			if (!SequenceMaker.Properties.Settings.Default.OptionCameraEnable) {
				//カメラの有効/無効の設定が無効の場合
				return ret;
			}
			Bitmap bitmap = null;
			UsbCamera usbCamera = null;
			try {
				//カメラ情報を取得
				if (UsbCamera.FindDevices().Length == 0) {
					return ret;
				}

				int index = GetSelectedCameraIndex();
				UsbCamera.VideoFormat[] formats = UsbCamera.GetVideoFormat(index);
				foreach (UsbCamera.VideoFormat format in formats) {
					Console.WriteLine(format);
				}
				UsbCamera.VideoFormat format1 = formats[0];

				//カメラ情報を設定
				usbCamera = new UsbCamera(index, format1);
				//カメラを開催
				usbCamera.Start();

				// Wait to camera startup
				while (!usbCamera.IsReady) {
					System.Threading.Thread.Sleep(10);
				}

				// Capture skip (to adjust the exploser-setting)
				for (int i = 0; i < 10; i++) {
					usbCamera.GetBitmap().Dispose();
					System.Threading.Thread.Sleep(10);
				}

				bitmap = usbCamera.GetBitmap();

				// The file holds BMP data, as its .BMP name says.
				bitmap.Save(filePath, System.Drawing.Imaging.ImageFormat.Bmp);

				ret = true;
			} catch (Exception e1) {
				MessageBox.Show(e1.Message, SequenceMaker.Properties.Resources.AppName, MessageBoxButtons.OK);
			} finally {
				if (bitmap != null) {
					bitmap.Dispose();
				}
				if (usbCamera != null) {
					usbCamera.Release();
				}
			}
			return ret;
		}

		//--------------------------------------------------------------------------
		// Delete
		//
		// Module:      オプション - Camera設定
		// Date:        14 Sep, 2024
		// Description: ファイルを削除する
		//
		// Returns:     結果　true：成功
		// Parameter:   fileName　ファイル名
		//--------------------------------------------------------------------------
		public bool Delete(string fileName) {
			bool ret = false;
			try {
				// ファイルを削除
				System.IO.File.Delete(fileName);
				ret = true;
			} catch (Exception ex) {
				MessageBox.Show(ex.Message, SequenceMaker.Properties.Resources.AppName, MessageBoxButtons.OK);
			}
			return ret;
		}
	}
}
