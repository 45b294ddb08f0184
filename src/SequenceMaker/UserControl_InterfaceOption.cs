/*
 * Moves one connection slot's settings between the user settings store and this panel's controls.
 * The caller first supplies the COM port and VISA address lists through the write-only properties,
 * which rebind the drop-downs. LoadSettings(ifid) copies slot ifid's stored strings into the
 * controls and enables only the group for the chosen link kind. SaveSettings(ifid) writes them
 * back as strings, and UpdateRsComportSelectedItemIndex picks the saved port once the port list is
 * bound. Each setting is a string collection indexed by slot that holds combo indexes, booleans or
 * free text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SequenceMaker.Properties;
using StringExtensions;

namespace SequenceMaker
{
    public partial class UserControl_InterfaceOption : UserControl
    {
        /// <summary>
        /// Picks whose virtual commands the button edits; LoadSettings and SaveSettings take their
        /// slot as a parameter and never read this value.
        /// </summary>
        public int InterfaceNo { get; set; }

        private List<string> comportList = new List<string>();
        /// <summary>
        /// Write-only: assigning a list replaces the combo's items at once, so set it before
        /// UpdateRsComportSelectedItemIndex searches them.
        /// </summary>
        public List<string> ComportList
        {
            set {
                comportList = value;
                BindRsComport();
            }
        }
        private List<string> visaaddressList = new List<string>();
        public List<string> VisaaddressList
        {
            set {
                visaaddressList = value;
                BindVisaAddress();
            }
        }

        public UserControl_InterfaceOption()
        {
            InitializeComponent();
        }

        private void UserControl_InterfaceOption_Load(object sender, EventArgs e)
        {
            this.SuspendLayout();
            // Overwrites items 0 and 6 with Resources strings; groupEnable ties index 6 to the
            // virtual group, while index 0 enables no group.
            this.comboBoxInterface.Items[0] = Resources.NotUse;
            this.comboBoxInterface.Items[6] = Resources.Virtual;
            this.ResumeLayout();
        }

        private void BindRsComport()
        {
            // Clearing DataSource first forces a rebind even when the same list instance is
            // assigned again, which would otherwise leave the shown items stale.
            comboBoxRsCOMPort.DataSource = null;
            comboBoxRsCOMPort.DataSource = comportList;
        }

        private void BindVisaAddress()
        {
            // Binding selects the first address; the slot keeps the one it had.
            string address = comboBoxVisaAddress.Text;
            comboBoxVisaAddress.DataSource = null;
            comboBoxVisaAddress.DataSource = visaaddressList;
            comboBoxVisaAddress.Text = address;
        }

        /// <summary>
        /// インターフェースIDのCOMポートを選択
        /// </summary>
        /// <param name="ifid"></param>
        public void UpdateRsComportSelectedItemIndex(int ifid)
        {
            string comport_setting = Settings.Default.InterfaceRsComport[ifid];
            // The saved port may be absent from the current list, for example after a device is
            // unplugged; the first port is then chosen, so the list must hold at least one entry.
            int index = comboBoxRsCOMPort.Items.IndexOf(comport_setting);
            if (index < 0)
            {
                index = 0;
            }
            comboBoxRsCOMPort.SelectedIndex = index;
        }

        /// <summary>
        /// インターフェースの設定を読み込む
        /// </summary>
        /// <param name="ifid"></param>
        public void LoadSettings( int ifid )
        {
            // The slot is shown 1-based: ifid 0 gives "#1".
            groupBoxInterface.Text = Resources.InterfaceLabel + " #" + (ifid + 1).ValueToString("G");

            // Stored values are combo indexes as text, so a non-numeric entry makes int.Parse
            // throw, and an index past the item count throws when assigned.
            comboBoxInterface.SelectedIndex = int.Parse(Settings.Default.Interface[ifid]);
            comboBoxInterfaceTerminator.SelectedIndex = int.Parse(Settings.Default.InterfaceTerminator[ifid]);
            comboBoxInterfaceCharset.SelectedIndex = int.Parse(Settings.Default.InterfaceCharset[ifid]);

            // Speed is an editable combo stored as text, so a rate typed outside the item list is
            // kept.
            comboBoxRsSpeed.Text = Settings.Default.InterfaceRsSpeed[ifid];
            comboBoxRsData.SelectedIndex = int.Parse(Settings.Default.InterfaceRsData[ifid]);
            comboBoxRsParity.SelectedIndex = int.Parse(Settings.Default.InterfaceRsParity[ifid]);
            comboBoxRsStopbits.SelectedIndex = int.Parse(Settings.Default.InterfaceRsStopBits[ifid]);
            checkBoxRsFlowXon.Checked = bool.Parse(Settings.Default.InterfaceRsFlowXon[ifid]);
            checkBoxRsFlowRts.Checked = bool.Parse(Settings.Default.InterfaceRsFlowRts[ifid]);
            checkBoxRsFlowDsr.Checked = bool.Parse(Settings.Default.InterfaceRsFlowDsr[ifid]);

            textBoxLanIp.Text = Settings.Default.InterfaceLanIp[ifid];
            textBoxLanPort.Text = Settings.Default.InterfaceLanPort[ifid];

            comboBoxGpibNiBoardId.SelectedIndex = int.Parse(Settings.Default.InterfaceGpibNiBoardId[ifid]);
            comboBoxGpibNiAddress.SelectedIndex = int.Parse(Settings.Default.InterfaceGpibNiAddress[ifid]);
            checkBoxGpibNiEoi.Checked = bool.Parse(Settings.Default.InterfaceGpibNiEoi[ifid]);
            checkBoxGpibNiDcl.Checked = bool.Parse(Settings.Default.InterfaceGpibNiDcl[ifid]);

            // This board id is stored 1-based while the combo is 0-based: a stored "1" selects
            // index 0, and SaveSettings adds the 1 back.
            comboBoxGpibContecBoardId.SelectedIndex = int.Parse(Settings.Default.InterfaceGpibContecBoardId[ifid])-1;
            comboBoxGpibContecAddress.SelectedIndex = int.Parse(Settings.Default.InterfaceGpibContecAddress[ifid]);
            checkBoxGpibContecEoi.Checked = bool.Parse(Settings.Default.InterfaceGpibContecEoi[ifid]);
            checkBoxGpibContecDcl.Checked = bool.Parse(Settings.Default.InterfaceGpibContecDcl[ifid]);

            // Clearing the selection first lets the saved address appear as free text even when
            // the current address list does not contain it.
            comboBoxVisaAddress.SelectedIndex = -1;
            comboBoxVisaAddress.Text = Settings.Default.InterfaceVisaAddress[ifid];
            checkBoxVisaEom.Checked = bool.Parse(Settings.Default.InterfaceVisaEom[ifid]);
            checkBoxVisaDcl.Checked = bool.Parse(Settings.Default.InterfaceVisaDcl[ifid]);

            checkBoxVirtualScpi.Checked = bool.Parse(Settings.Default.InterfaceVirtualScpi[ifid]);

            // Called explicitly because SelectedIndexChanged does not fire when the loaded index
            // equals the current one, which would leave the groups' enabled state out of date.
            groupEnable();
        }

        /// <summary>
        /// インターフェースの設定を保存
        /// </summary>
        /// <param name="ifid"></param>
        public void SaveSettings(int ifid)
        {
            // Only the in-memory Settings.Default collections change here; nothing in this method
            // calls Save.
            Settings.Default.Interface[ifid] = comboBoxInterface.SelectedIndex.ToString();
            Settings.Default.InterfaceTerminator[ifid] = comboBoxInterfaceTerminator.SelectedIndex.ToString();
            Settings.Default.InterfaceCharset[ifid] = comboBoxInterfaceCharset.SelectedIndex.ToString();

            // Stores the port name rather than its index, since the port list can differ between
            // sessions; UpdateRsComportSelectedItemIndex finds it again by this text.
            Settings.Default.InterfaceRsComport[ifid] = comboBoxRsCOMPort.SelectedItem.ToString();
            Settings.Default.InterfaceRsSpeed[ifid] = comboBoxRsSpeed.Text;
            Settings.Default.InterfaceRsData[ifid] = comboBoxRsData.SelectedIndex.ToString();
            Settings.Default.InterfaceRsParity[ifid] = comboBoxRsParity.SelectedIndex.ToString();
            Settings.Default.InterfaceRsStopBits[ifid] = comboBoxRsStopbits.SelectedIndex.ToString();
            Settings.Default.InterfaceRsFlowXon[ifid] = checkBoxRsFlowXon.Checked.ToString();
            Settings.Default.InterfaceRsFlowRts[ifid] = checkBoxRsFlowRts.Checked.ToString();
            Settings.Default.InterfaceRsFlowDsr[ifid] = checkBoxRsFlowDsr.Checked.ToString();

            Settings.Default.InterfaceLanIp[ifid] = textBoxLanIp.Text;
            Settings.Default.InterfaceLanPort[ifid] = textBoxLanPort.Text;

            Settings.Default.InterfaceGpibNiBoardId[ifid] = comboBoxGpibNiBoardId.SelectedIndex.ToString();
            Settings.Default.InterfaceGpibNiAddress[ifid] = comboBoxGpibNiAddress.SelectedIndex.ToString();
            Settings.Default.InterfaceGpibNiEoi[ifid] = checkBoxGpibNiEoi.Checked.ToString();
            Settings.Default.InterfaceGpibNiDcl[ifid] = checkBoxGpibNiDcl.Checked.ToString();

            // Converts back to the 1-based form that LoadSettings subtracts from: index 0 is saved
            // as "1".
            Settings.Default.InterfaceGpibContecBoardId[ifid] = (comboBoxGpibContecBoardId.SelectedIndex+1).ToString();
            Settings.Default.InterfaceGpibContecAddress[ifid] = comboBoxGpibContecAddress.SelectedIndex.ToString();
            Settings.Default.InterfaceGpibContecEoi[ifid] = checkBoxGpibContecEoi.Checked.ToString();
            Settings.Default.InterfaceGpibContecDcl[ifid] = checkBoxGpibContecDcl.Checked.ToString();

            Settings.Default.InterfaceVisaAddress[ifid] = comboBoxVisaAddress.Text;
            Settings.Default.InterfaceVisaEom[ifid] = checkBoxVisaEom.Checked.ToString();
            Settings.Default.InterfaceVisaDcl[ifid] = checkBoxVisaDcl.Checked.ToString();

            Settings.Default.InterfaceVirtualScpi[ifid] = checkBoxVirtualScpi.Checked.ToString();
        }

        /// <summary>
        /// 値に合わせてグループを有効/無効を切替
        /// </summary>
        private void groupEnable()
        {
            // Interface indexes 1 to 6 each enable exactly one group, in the order of these
            // comparisons, while 0 or no selection (-1) disables them all.
            groupBoxRsComport.Enabled = (comboBoxInterface.SelectedIndex == (int)INTERFACE_TYPE.RS_USB);
            groupBoxLan.Enabled = (comboBoxInterface.SelectedIndex == (int)INTERFACE_TYPE.LAN);
            groupBoxGpibNi.Enabled = (comboBoxInterface.SelectedIndex == (int)INTERFACE_TYPE.GPIB_NI);
            groupBoxGpibContec.Enabled = (comboBoxInterface.SelectedIndex == (int)INTERFACE_TYPE.GPIB_CONTEC);
            groupBoxVisa.Enabled = (comboBoxInterface.SelectedIndex == (int)INTERFACE_TYPE.VISA);
            groupBoxVirtual.Enabled = (comboBoxInterface.SelectedIndex == (int)INTERFACE_TYPE.VIRTUAL);
        }

        /// <summary>
        /// Runs both on user changes and on the programmatic assignment in LoadSettings.
        /// </summary>
        private void comboBoxInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            groupEnable();
        }

        /// <summary>
        /// 仮想インターフェースコマンドボタンを押したとき
        /// </summary>
        private void buttonVirtualCommand_Click(object sender, EventArgs e)
        {
            //仮想コマンドの取得
            List<VirtualCommand> vc = Ribbon.virtualInterfaceConfig.GetVirtualCommands(this.InterfaceNo);

            //仮想コマンドの編集
            using (Form_VirtualCommand frm = new Form_VirtualCommand(this.InterfaceNo, vc.DeepClone()))
            {
                // The dialog edits a deep copy, so a cancelled edit leaves the stored commands
                // untouched.
                frm.ShowDialog();
                // Only Cancel discards; any other result stores frm.VirtualCommands for this slot and
                // then saves the whole virtual interface configuration.
                if(frm.DialogResult == DialogResult.Cancel)
                {
                    //仮想コマンドの編集中止
                    return;
                }

                //仮想コマンドの変更箇所
                Ribbon.virtualInterfaceConfig.SetVirtualCommands(this.InterfaceNo, frm.VirtualCommands);

                //Excelの設定に保存
                Globals.Ribbons.Ribbon.SaveVirtualInterfaceConfig();
            }
        }
    }
}
