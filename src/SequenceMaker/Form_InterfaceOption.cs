/*
 * Edits and persists the options for twelve instrument interfaces plus sequence, output, digital
 * I/O and camera settings, using Properties.Settings.Default as the shared store. On Load,
 * SetControlSetting fills the device lists and copies stored settings into the controls. On close,
 * GetControlSetting copies them back and saves, so every way of closing the form keeps the edits.
 * Saving to a file first runs GetControlSetting, then ExportFunctions reads from the settings.
 * Loading a file runs the reverse and refreshes the controls. Device lists are enumerated once
 * into fields and each user control gets its own copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Camera;
using Communication;
using Io;

namespace SequenceMaker
{
    public partial class Form_InterfaceOption : Form
    {
        /// <summary>
        /// Values match the order of the pages added to tabControlInterface, so a SelectedIndex
        /// compares directly: 0 to 3 are the interface pages and 4 is the general options page.
        /// </summary>
        public enum OPTION_TAB : int
        {
            IF_1_3,
            IF_4_6,
            IF_7_9,
            IF_10_12,
            OPTION,
        };

        /// <summary>
        /// Index io (0 to 11) holds the control for interface io+1, and every loop passes io to
        /// that control's settings methods, so the order of the Add calls fixes which stored slot
        /// each control edits.
        /// </summary>
        ArrayList interfaceOptions = new ArrayList();
        private List<string> comportList = new List<string>();

        /// <summary>
        /// A caller can assign this before the form loads; SetControlSetting calls
        /// UpdateRsComport(false), which hands this list to the controls without enumerating ports
        /// again.
        /// </summary>
        public List<string> ComportList
        {
            get { return comportList; }
            set { comportList = value; }
        }

        private List<string> visaaddressList = new List<string>();

        /// <summary>
        /// Like ComportList, this is used as-is on Load because SetControlSetting calls
        /// UpdateVisaAddress(false).
        /// </summary>
        public List<string> VisaaddressList
        {
            get { return visaaddressList; }
            set { visaaddressList = value; }
        }

        int tabno = -1;

        /// <summary>
        /// -1 leaves the designer's first tab selected; any other value set before Load is applied
        /// at the end of SetControlSetting, and the tab handler keeps it current.
        /// </summary>
        public int Tabno
        {
            get { return tabno; }
            set { tabno = value; }
        }

        private const string LineNotifyUrl = "https://notify-bot.line.me";
        private const string LineNotifyClosingUrl =
            "https://notify-bot.line.me/closing-announce";

        // Contec
        private List<string> contecDeviceNameList = new List<string>();

        public Form_InterfaceOption()
        {
            InitializeComponent();
      interfaceOptions.Add(userControl_InterfaceOption1);
      interfaceOptions.Add(userControl_InterfaceOption2);
      interfaceOptions.Add(userControl_InterfaceOption3);
      interfaceOptions.Add(userControl_InterfaceOption4);
      interfaceOptions.Add(userControl_InterfaceOption5);
      interfaceOptions.Add(userControl_InterfaceOption6);
      interfaceOptions.Add(userControl_InterfaceOption7);
      interfaceOptions.Add(userControl_InterfaceOption8);
      interfaceOptions.Add(userControl_InterfaceOption9);
      interfaceOptions.Add(userControl_InterfaceOption10);
      interfaceOptions.Add(userControl_InterfaceOption11);
      interfaceOptions.Add(userControl_InterfaceOption12);

            // The designer sets InterfaceNo to 0 on all twelve controls, so the numbers 1 to 12
            // are assigned here in list order.
            int i = 1;
            foreach (UserControl_InterfaceOption uc in interfaceOptions)
            {
                uc.InterfaceNo = i++;
            }

      tabControlInterface.TabPages[0].Text = Properties.Resources.InterfaceLabel + " #1～#3";
      tabControlInterface.TabPages[1].Text = Properties.Resources.InterfaceLabel + " #4～#6";
      tabControlInterface.TabPages[2].Text = Properties.Resources.InterfaceLabel + " #7～#9";
      tabControlInterface.TabPages[3].Text = Properties.Resources.InterfaceLabel + " #10～#12";

            // 画面が表示領域より大きい時はフォームを修正する
            if (this.Size.Width > Screen.GetWorkingArea(this).Width)
            {
                // Width and height are checked separately, so a form too large in both directions
                // is clamped to the working area in both and gets scroll bars.
                this.AutoScroll = true;
                this.Width = Screen.GetWorkingArea(this).Width;
                this.AutoScrollMinSize = new Size(this.ClientSize.Width, this.ClientSize.Height);
            }
            if (this.Size.Height > Screen.GetWorkingArea(this).Height)
            {
                this.AutoScroll = true;
                this.Height = Screen.GetWorkingArea(this).Height;
                this.AutoScrollMinSize = new Size(this.ClientSize.Width, this.ClientSize.Height);
            }

            // バージョン情報
      this.labelVersion.Text = "Version " + Tools.GetDetailVersionStr();
      this.labelCopyright.Text = Tools.GetCopyrightStr();
    }

    private void Form_InterfaceOption_Load(object sender, EventArgs e)
        {
            // SetControlSetting may change SelectedIndex to tabno, but when that equals the
            // current index no event fires, so the handler is called directly to set the update
            // buttons' enabled state.
            SetControlSetting();
            tabControlInterface_SelectedIndexChanged(sender, e);

      // Runs after SetControlSetting, so the camera enable box already holds its stored value.
      CameraControl.CameraInit(this);
    }

        private void Form_InterfaceOption_FormClosed(object sender, FormClosedEventArgs e)
        {
            // There is no cancel path: whatever is in the controls at close is written to settings
            // and saved.
            GetControlSetting();
        }

        private void buttonRsComportUpdate_Click(object sender, EventArgs e)
        {
            // After the port list changes, each control is asked to realign its selection for its
            // zero-based slot.
            UpdateRsComport(true);
            UpdateRsComportSelectedItemIndex();
        }

        private void UpdateRsComport(bool refresh = true)
        {
            // With refresh false, the list held in comportList is reused, whether it came from an
            // earlier enumeration or from the ComportList setter.
            if (refresh)
            {
                //============================================================
                // RSカードを列挙する
                //============================================================

                // Comポートを列挙する
                Comport comports = new Comport();
                comports.GetComportNames();
                comportList = comports.GetComportNamesAll();
            }

            // Comport
            if (comportList.Count == 0)
            {
                // Adds a single placeholder so the combo boxes are never empty; the placeholder
                // stays in comportList, so a later call without refresh sees a count of 1 and adds
                // nothing more.
                comportList.Add(Properties.Resources.MsgNotDetected);
            }

            // Each control gets its own copy of the list, so changes inside one control do not
            // reach the others or this field.
            for (int i = 0; i < Ribbon.InterfaceCount; i++)
            {
                ((UserControl_InterfaceOption)interfaceOptions[i]).ComportList
                    = new List<string>(comportList);
            }
        }

        private void UpdateRsComportSelectedItemIndex()
        {
            for (int io = 0; io < Ribbon.InterfaceCount; io++)
            {
                ((UserControl_InterfaceOption)interfaceOptions[io])
                    .UpdateRsComportSelectedItemIndex(io);
            }
        }

        private void buttonVisaAddressUpdate_Click(object sender, EventArgs e)
        {
            UpdateVisaAddress(true);
        }

        private void UpdateVisaAddress(bool refresh = true)
        {
            // If VISA is not usable, the lists are neither enumerated nor pushed, and the controls
            // keep whatever they already hold.
            if (!VISA.IsValid()) return;

            if (refresh)
            {
                //============================================================
                // VISAアドレスを列挙する
                //============================================================
                VISA cVisa = new VISA();
                // The pattern "?*" is the VISA search expression that matches every resource, and
                // the list is filled through the ref argument.
                cVisa.EnumVisaAddress(ref visaaddressList, "?*");
            }

            // Unlike the COM port list, an empty VISA list gets no placeholder, so the controls
            // can receive an empty list.
            for (int i = 0; i < Ribbon.InterfaceCount; i++)
            {
                ((UserControl_InterfaceOption)interfaceOptions[i]).VisaaddressList = new List<string>(visaaddressList);
            }
        }

        private void linkLabelLineTokenDescription_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //リンク先にジャンプ
            System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
            //リンクの色が変わる
            e.Link.Visited = true;
        }

        private void linkLabelLineNofyClosing_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //リンク先にジャンプ
            System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
            //リンクの色が変わる
            e.Link.Visited = true;
        }

        private void buttonContecDeviceName_Click(object sender, EventArgs e)
        {
            // The current choice is stored first because UpdateContecDeviceName rebinds the combo
            // and restores its text from this setting; without this step a refresh would bring
            // back the old stored name.
            Properties.Settings.Default.OptionContecDigitalIoDeviceName
                = comboBoxContecDeviceName.Text;

            UpdateContecDeviceName(true);
        }

        private void UpdateContecDeviceName(bool refresh = true)
        {
            if (!DIO_CONTEC.IsValid()) return;

            if (refresh)
            {
                // Enumeration replaces the field with the returned list; without refresh the
                // earlier list is bound again.
                contecDeviceNameList = DIO_CONTEC.EnumDeviceName();
            }

            // Contec
            comboBoxContecDeviceName.DataSource = null;
            // Clearing DataSource first forces a rebind even when the same list instance is
            // assigned again.
            comboBoxContecDeviceName.DataSource = contecDeviceNameList;
            // Clears the automatic first-item selection made by binding, so only the stored name
            // decides the selection.
            comboBoxContecDeviceName.SelectedIndex = -1;
            // With the DropDownList style this selects the item whose text matches the stored
            // name, and no free text is kept.
            comboBoxContecDeviceName.Text
                = Properties.Settings.Default.OptionContecDigitalIoDeviceName;
        }

        private void UpdateContecDeviceNameSelectedItemIndex()
        {
            for (int io = 0; io < Ribbon.InterfaceCount; io++)
            {
                ((UserControl_InterfaceOption)interfaceOptions[io])
                    .UpdateRsComportSelectedItemIndex(io);
            }
        }

        private void buttonSaveSetting_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog sfDialog = new System.Windows.Forms.SaveFileDialog();
            sfDialog.Filter = Properties.Resources.CaptionFilterSettingFile;
            sfDialog.Title = Properties.Resources.CaptionSaveSetting;
            sfDialog.FileName = Ribbon.DefaultSettingFile;
            sfDialog.RestoreDirectory = true;

            // ダイアログを表示する
            if (sfDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return;

            Cursor transitionalCursor = this.Cursor;

            // Moves the current control values into settings first, because
            // GetSequenceMakerSetting builds the file content from the settings, not from the
            // controls.
            GetControlSetting();

            // 設定ファイルを出力する
            ExportFunctions cExport = new ExportFunctions();
            object cParam = new SequenceMakerParameter(Ribbon.InterfaceCount, Ribbon.VirtualInterfaceCommandCount, Ribbon.SeparateDelimiterCount);
            cExport.GetSequenceMakerSetting(ref cParam);

            // A non-zero return means the write failed; the message shows the error text followed
            // by the file name in parentheses.
            if (cExport.WriteSequenceMakerSetting(cParam, sfDialog.FileName) != 0)
            {
                MessageBox.Show(
                    String.Format("{0}({1})",
              Properties.Resources.MsgErrWriteSettingFile,
                    sfDialog.FileName),
              Properties.Resources.AppName);
            }

            this.Cursor = transitionalCursor;
        }

        private void buttonLoadSetting_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofDialog = new System.Windows.Forms.OpenFileDialog();
            ofDialog.Filter = Properties.Resources.CaptionFilterSettingFile;
            ofDialog.Title = Properties.Resources.CaptionLoadSetting;
            ofDialog.RestoreDirectory = true;

            // ダイアログを表示する
            if (ofDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return;

            Cursor transitionalCursor = this.Cursor;

            // 設定ファイルを読み込む
            ExportFunctions cExport = new ExportFunctions();
            object cParam = new SequenceMakerParameter(Ribbon.InterfaceCount, Ribbon.VirtualInterfaceCommandCount, Ribbon.SeparateDelimiterCount);
            // Zero means the file was read; only then are the values put into settings and shown
            // in the controls. The new values are not saved at this point but when the form
            // closes.
            if (cExport.ReadSequenceMakerSetting(ref cParam, ofDialog.FileName) == 0)
            {
                cExport.SetSequenceMakerSetting(cParam);
                SetControlSetting();

        // Runs again so the camera part follows the camera enable value that was just loaded.
        CameraControl.CameraInit(this);
      }
            else
            {
                MessageBox.Show(
            String.Format("{0}({1})",
              Properties.Resources.MsgErrReadSettingFile,
              ofDialog.FileName),
              Properties.Resources.AppName);
            }

            this.Cursor = transitionalCursor;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

    private void tabControlInterface_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Recorded so that SetControlSetting can restore the same page after a file is loaded.
      tabno = tabControlInterface.SelectedIndex;
      // Both update buttons are enabled only on the four interface pages and disabled on the
      // options page (index 4).
      buttonRsComportUpdate.Enabled
        = (tabno == (int)OPTION_TAB.IF_1_3
        || tabno == (int)OPTION_TAB.IF_4_6
        || tabno == (int)OPTION_TAB.IF_7_9
        || tabno == (int)OPTION_TAB.IF_10_12);
      buttonVisaAddressUpdate.Enabled
        = (tabno == (int)OPTION_TAB.IF_1_3
        || tabno == (int)OPTION_TAB.IF_4_6
        || tabno == (int)OPTION_TAB.IF_7_9
        || tabno == (int)OPTION_TAB.IF_10_12);
    }

    private void GetControlSetting()
        {
            // Each control writes its own slot io; the six delimiter boxes below map to indices 0
            // to 5, so the stored delimiter collection must have at least six entries.
            for (int io = 0; io < Ribbon.InterfaceCount; io++)
            {
                ((UserControl_InterfaceOption)interfaceOptions[io]).SaveSettings(io);
            }
            Properties.Settings.Default.OptionSendCheck = this.checkBoxSendCheck.Checked;
            Properties.Settings.Default.OptionNotOverWriteMsg = this.checkBoxNotOverwriteMsg.Checked;
            Properties.Settings.Default.OptionNotEndMsg = this.checkBoxNotEndMsg.Checked;
            Properties.Settings.Default.OptionTimeLog = this.checkBoxTimeLog.Checked;
            Properties.Settings.Default.OptionCommTimeLog = this.checkBoxCommTimeLog.Checked;

            Properties.Settings.Default.OptionSeparateComma = this.checkBoxSeparateComma.Checked;
            Properties.Settings.Default.OptionSeparateDelimiter[0] = this.textBoxSeparateDelimiter1.Text;
            Properties.Settings.Default.OptionSeparateDelimiter[1] = this.textBoxSeparateDelimiter2.Text;
            Properties.Settings.Default.OptionSeparateDelimiter[2] = this.textBoxSeparateDelimiter3.Text;
            Properties.Settings.Default.OptionSeparateDelimiter[3] = this.textBoxSeparateDelimiter4.Text;
            Properties.Settings.Default.OptionSeparateDelimiter[4] = this.textBoxSeparateDelimiter5.Text;
            Properties.Settings.Default.OptionSeparateDelimiter[5] = this.textBoxSeparateDelimiter6.Text;
            Properties.Settings.Default.OptionOverWrite = this.checkBoxOverWrite.Checked;
            Properties.Settings.Default.OptionExponentFormat = this.textBoxExponentFormat.Text;

      // カメラ
      Properties.Settings.Default.OptionCameraEnable = this.checkBoxCameraEnable.Checked;

      // デジタルI/O
      Properties.Settings.Default.OptionContecDigitalIoDeviceName
                = this.comboBoxContecDeviceName.Text;

            // Writes the user settings to disk; before this the changes exist only in memory.
            Properties.Settings.Default.Save();
        }

        private void SetControlSetting()
        {
            // The lists are pushed into the controls before LoadSettings, so the stored selections
            // have items to match against.
            UpdateRsComport(false);
            UpdateRsComportSelectedItemIndex();
            UpdateVisaAddress(false);
            // Uses the default refresh of true, so the digital I/O devices are enumerated on every
            // load, unlike COM ports and VISA addresses.
            UpdateContecDeviceName();

            for (int io = 0; io < Ribbon.InterfaceCount; io++)
            {
                ((UserControl_InterfaceOption)interfaceOptions[io]).LoadSettings(io);
            }
            this.checkBoxSendCheck.Checked = Properties.Settings.Default.OptionSendCheck;
            this.checkBoxNotOverwriteMsg.Checked = Properties.Settings.Default.OptionNotOverWriteMsg;
            this.checkBoxNotEndMsg.Checked = Properties.Settings.Default.OptionNotEndMsg;
            this.checkBoxTimeLog.Checked = Properties.Settings.Default.OptionTimeLog;
            this.checkBoxCommTimeLog.Checked = Properties.Settings.Default.OptionCommTimeLog;

            this.checkBoxSeparateComma.Checked = Properties.Settings.Default.OptionSeparateComma;
            this.textBoxSeparateDelimiter1.Text = Properties.Settings.Default.OptionSeparateDelimiter[0];
            this.textBoxSeparateDelimiter2.Text = Properties.Settings.Default.OptionSeparateDelimiter[1];
            this.textBoxSeparateDelimiter3.Text = Properties.Settings.Default.OptionSeparateDelimiter[2];
            this.textBoxSeparateDelimiter4.Text = Properties.Settings.Default.OptionSeparateDelimiter[3];
            this.textBoxSeparateDelimiter5.Text = Properties.Settings.Default.OptionSeparateDelimiter[4];
            this.textBoxSeparateDelimiter6.Text = Properties.Settings.Default.OptionSeparateDelimiter[5];
            this.checkBoxOverWrite.Checked = Properties.Settings.Default.OptionOverWrite;
            this.textBoxExponentFormat.Text = Properties.Settings.Default.OptionExponentFormat;

      // カメラ
      this.checkBoxCameraEnable.Checked = Properties.Settings.Default.OptionCameraEnable;

      // Runs last, after all values are in place; changing the page fires the tab handler, which
      // updates the button states.
      if (tabno != -1)
      {
        this.tabControlInterface.SelectedIndex = tabno;
      }
    }

    internal void comboBoxCameraSelect_SelectedIndexChanged(object sender, EventArgs e)
    {
      // CameraControl receives the form and works on the internal camera controls directly.
      CameraControl.ChangeCameraSelect(this);
    }

    private void comboBoxCameraSelect_DropDown(object sender, EventArgs e)
    {
      // Called each time the list opens, so the camera choices are rebuilt just before the user
      // sees them.
      CameraControl.CameraSelect(this);
    }

    private void checkBoxCameraEnable_CheckedChanged(object sender, EventArgs e)
    {
      // Fires on user clicks and also when SetControlSetting assigns the stored value.
      CameraControl.ChangeCameraEnable(this);
    }
  }
}
