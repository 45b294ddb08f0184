/*
 * Edits the stored settings of one numbered connection slot. LoadSettings reads that slot's string
 * entries from Settings.Default into the controls, parsing them as combo indexes, booleans or
 * plain text, and SaveSettings writes them back at the same slot index. The selected link type
 * drives groupEnable, which leaves only the matching parameter group enabled. The port and VISA
 * address lists are rebound whenever their setters are assigned. Simulated replies are edited on a
 * deep copy, which replaces the stored set only when the dialog is not cancelled.
 */
using SequenceMaker.Properties;
using StringExtensions;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SequenceMaker
{
    public partial class UserControl_InterfaceOption : UserControl
    {
        public UserControl_InterfaceOption()
        {
            InitializeComponent();
        }

        /// <summary>インターフェース番号(0-9)</summary>
        public int InterfaceNo { get; set; }
        /// <summary>
        /// Write-only. Assigning it rebinds the combo at once but does not restore the saved port;
        /// UpdateRsComportSelectedItemIndex does that afterwards.
        /// </summary>
        private List<string> comportList = new List<string>();
        public List<string> ComportList { set { comportList = value; BindRsComport(); } }
        private List<string> visaaddressList = new List<string>();
        /// <summary>
        /// Write-only and rebound at once. The address combo stays editable, so LoadSettings can
        /// show a saved address that is missing from this list.
        /// </summary>
        public List<string> VisaaddressList { set { visaaddressList = value; BindVisaAddress(); } }

        private void UserControl_InterfaceOption_Load(object sender, EventArgs e)
        {
            SuspendLayout();

            // Only the display text of items 0 and 6 is replaced. The positions stay fixed, so the
            // indexes stored in settings still select the same link type.
            comboBoxInterface.Items[0] = Resources.NotUse;
            comboBoxInterface.Items[6] = Resources.Virtual;
        }
        private void BindRsComport()
        {
            // Clearing first makes the combo rebind even when the same list instance is assigned
            // again.
            comboBoxRsCOMPort.DataSource = null;
            comboBoxRsCOMPort.DataSource = comportList;
        }
        private void BindVisaAddress()
        {
            comboBoxVisaAddress.DataSource = null;
            comboBoxVisaAddress.DataSource = visaaddressList;
        }
        public void UpdateRsComportSelectedItemIndex(int ifid)
        {
            var savedPort = Settings.Default.InterfaceRsComport[ifid];
            // A saved port missing from the current list falls back to the first entry. For
            // example, saved "COM5" with the list [COM1, COM3] selects COM1.
            var index = comboBoxRsCOMPort.Items.IndexOf(savedPort);
            if (index < 0) index = 0;
            comboBoxRsCOMPort.SelectedIndex = index;
        }
        /// <summary>
        /// 設定ファイルを読込み、各設定項目に設定します
        /// </summary>
        /// <param name="ifid">interface number(0-9)</param>
        public void LoadSettings(int ifid)
        {
            // The title shows the slot number one-based, so ifid 0 reads "#1".
            this.groupBoxInterface.Text = Resources.InterfaceLabel + " #" + (ifid + 1).ValueToString("G");
            // Most combo settings are stored as index strings, for example "2" selects the third
            // item. SelectedIndexChanged fires here only if the index actually changes.
            this.comboBoxInterface.SelectedIndex = int.Parse(Settings.Default.Interface[ifid]);
            this.comboBoxInterfaceTerminator.SelectedIndex = int.Parse(Settings.Default.InterfaceTerminator[ifid]);
            this.comboBoxInterfaceCharset.SelectedIndex = int.Parse(Settings.Default.InterfaceCharset[ifid]);

            // Speed is stored as text because this combo is editable, so a rate that is not in the
            // list still survives a save and load.
            this.comboBoxRsSpeed.Text = Settings.Default.InterfaceRsSpeed[ifid];
            this.comboBoxRsData.SelectedIndex = int.Parse(Settings.Default.InterfaceRsData[ifid]);
            this.comboBoxRsParity.SelectedIndex = int.Parse(Settings.Default.InterfaceRsParity[ifid]);
            this.comboBoxRsStopbits.SelectedIndex = int.Parse(Settings.Default.InterfaceRsStopBits[ifid]);
            this.checkBoxRsFlowXon.Checked = bool.Parse(Settings.Default.InterfaceRsFlowXon[ifid]);
            this.checkBoxRsFlowRts.Checked = bool.Parse(Settings.Default.InterfaceRsFlowRts[ifid]);
            this.checkBoxRsFlowDsr.Checked = bool.Parse(Settings.Default.InterfaceRsFlowDsr[ifid]);

            this.textBoxLanIp.Text = Settings.Default.InterfaceLanIp[ifid];
            this.textBoxLanPort.Text = Settings.Default.InterfaceLanPort[ifid];

            this.comboBoxGpibNiBoardId.SelectedIndex = int.Parse(Settings.Default.InterfaceGpibNiBoardId[ifid]);
            this.comboBoxGpibNiAddress.SelectedIndex = int.Parse(Settings.Default.InterfaceGpibNiAddress[ifid]);
            this.checkBoxGpibNiEoi.Checked = bool.Parse(Settings.Default.InterfaceGpibNiEoi[ifid]);
            this.checkBoxGpibNiDcl.Checked = bool.Parse(Settings.Default.InterfaceGpibNiDcl[ifid]);

            // The board ID is stored one-based while the combo is zero-based: a stored "1" selects
            // index 0, and SaveSettings adds 1 back.
            this.comboBoxGpibContecBoardId.SelectedIndex = int.Parse(Settings.Default.InterfaceGpibContecBoardId[ifid]) - 1;
            this.comboBoxGpibContecAddress.SelectedIndex = int.Parse(Settings.Default.InterfaceGpibContecAddress[ifid]);
            this.checkBoxGpibContecEoi.Checked = bool.Parse(Settings.Default.InterfaceGpibContecEoi[ifid]);
            this.checkBoxGpibContecDcl.Checked = bool.Parse(Settings.Default.InterfaceGpibContecDcl[ifid]);

            // The selection is cleared before Text is set, so the saved address shows as typed
            // text whether or not it is among the bound addresses.
            this.comboBoxVisaAddress.SelectedIndex = -1;
            this.comboBoxVisaAddress.Text = Settings.Default.InterfaceVisaAddress[ifid];
            this.checkBoxVisaEom.Checked = bool.Parse(Settings.Default.InterfaceVisaEom[ifid]);
            this.checkBoxVirtualScpi.Checked = bool.Parse(Settings.Default.InterfaceVirtualScpi[ifid]);
            // Called explicitly because the interface combo raises no change event when
            // LoadSettings leaves its index unchanged.
            groupEnable();
        }
        /// <summary>
        /// 各設定項目の値を、設定ファイルへ書き込みます
        /// </summary>
        /// <param name="ifid">interface number(0-9)</param>
        public void SaveSettings(int ifid)
        {
            // Every group is saved whatever link type is selected, so switching back to another
            // type finds its earlier parameters.
            Settings.Default.Interface[ifid] = this.comboBoxInterface.SelectedIndex.ToString();
            Settings.Default.InterfaceTerminator[ifid] = this.comboBoxInterfaceTerminator.SelectedIndex.ToString();
            Settings.Default.InterfaceCharset[ifid] = this.comboBoxInterfaceCharset.SelectedIndex.ToString();

            // The port is saved by its item text, not its index, so it still matches after the
            // port list changes order. It is read back by UpdateRsComportSelectedItemIndex, not by
            // LoadSettings.
            Settings.Default.InterfaceRsComport[ifid] = this.comboBoxRsCOMPort.SelectedItem.ToString();
            Settings.Default.InterfaceRsSpeed[ifid] = this.comboBoxRsSpeed.Text;
            Settings.Default.InterfaceRsData[ifid] = this.comboBoxRsData.SelectedIndex.ToString();
            Settings.Default.InterfaceRsParity[ifid] = this.comboBoxRsParity.SelectedIndex.ToString();
            Settings.Default.InterfaceRsStopBits[ifid] = this.comboBoxRsStopbits.SelectedIndex.ToString();
            Settings.Default.InterfaceRsFlowXon[ifid] = this.checkBoxRsFlowXon.Checked.ToString();
            Settings.Default.InterfaceRsFlowRts[ifid] = this.checkBoxRsFlowRts.Checked.ToString();
            Settings.Default.InterfaceRsFlowDsr[ifid] = this.checkBoxRsFlowDsr.Checked.ToString();

            Settings.Default.InterfaceLanIp[ifid] = this.textBoxLanIp.Text;
            Settings.Default.InterfaceLanPort[ifid] = this.textBoxLanPort.Text;

            Settings.Default.InterfaceGpibNiBoardId[ifid] = this.comboBoxGpibNiBoardId.SelectedIndex.ToString();
            Settings.Default.InterfaceGpibNiAddress[ifid] = this.comboBoxGpibNiAddress.SelectedIndex.ToString();
            Settings.Default.InterfaceGpibNiEoi[ifid] = this.checkBoxGpibNiEoi.Checked.ToString();
            Settings.Default.InterfaceGpibNiDcl[ifid] = this.checkBoxGpibNiDcl.Checked.ToString();

            Settings.Default.InterfaceGpibContecBoardId[ifid] = (this.comboBoxGpibContecBoardId.SelectedIndex + 1).ToString();
            Settings.Default.InterfaceGpibContecAddress[ifid] = this.comboBoxGpibContecAddress.SelectedIndex.ToString();
            Settings.Default.InterfaceGpibContecEoi[ifid] = this.checkBoxGpibContecEoi.Checked.ToString();
            Settings.Default.InterfaceGpibContecDcl[ifid] = this.checkBoxGpibContecDcl.Checked.ToString();

            // Text is saved instead of the selection, so a hand-typed address is kept.
            Settings.Default.InterfaceVisaAddress[ifid] = this.comboBoxVisaAddress.Text;
            Settings.Default.InterfaceVisaEom[ifid] = this.checkBoxVisaEom.Checked.ToString();
            Settings.Default.InterfaceVirtualScpi[ifid] = this.checkBoxVirtualScpi.Checked.ToString();
        }
        /// <summary>
        /// インターフェース選択のコンボボックスの値に応じて、対応したGroupBoxを有効にします
        /// </summary>
        private void groupEnable()
        {
            // At most one group is enabled. Index 0 or no selection (-1) disables them all.
            this.groupBoxRsComport.Enabled = this.comboBoxInterface.SelectedIndex == 1;  //field 1:RsComport
            this.groupBoxLan.Enabled = this.comboBoxInterface.SelectedIndex == 2;        //field 2:LAN
            this.groupBoxGpibNi.Enabled = this.comboBoxInterface.SelectedIndex == 3;     //field 3:GPIB-NI
            this.groupBoxGpibContec.Enabled = this.comboBoxInterface.SelectedIndex == 4; //field 4:GPIB-Contec
            this.groupBoxVisa.Enabled = this.comboBoxInterface.SelectedIndex == 5;       //field 5:VISA
            this.groupBoxVirtual.Enabled = this.comboBoxInterface.SelectedIndex == 6;     //field 6:Virtual
        }

        private void comboBoxInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            groupEnable();
        }

        private void buttonVirtualCommand_Click(object sender, EventArgs e)
        {
            // The slot key is InterfaceNo, which the owner must set. LoadSettings and SaveSettings
            // do not set it.
            var virtualCommands = Ribbon.virtualInterfaceConfig.GetVirtualCommands(this.InterfaceNo);
            //ディープコピーを作り、それに対してFormを起動して設定してもらう。
            var virtualCommands_ = virtualCommands.DeepClone();

            var form = new Form_VirtualCommand(this.InterfaceNo, virtualCommands_);
            form.ShowDialog();

            // Cancelling discards the edited copy and leaves the stored commands untouched.
            if (form.DialogResult == DialogResult.Cancel) return;

            // Any result other than Cancel replaces the slot's commands and saves them through the
            // ribbon at once, separately from SaveSettings.
            Ribbon.virtualInterfaceConfig.SetVirtualCommands(this.InterfaceNo, form.VirtualCommands);
            Globals.Ribbons.Ribbon.SaveVirtualInterfaceConfig();
        }
    }
}
