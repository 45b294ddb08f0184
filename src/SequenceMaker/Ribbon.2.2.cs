using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Windows.Forms;
using System.Linq;
using System.Text;
using System.Configuration;
using System.Xml.Serialization;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop;
using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;
using SequenceMaker;

#region ribbon interface

namespace SequenceMaker
{
    public partial class Ribbon
    {
        #region setting and getting functions

        /// 仮想IF設定を取得する
        public void CommandGetVirtualCommand(
            ref VirtualCommand virtualCommand,
            int interfaceNo, int commandNo)
        {
            // Command numbers are 1-based. Anything outside 1..VirtualInterfaceCommandCount reads
            // command slot 0.
            int i = ((1 <= commandNo) && (commandNo <= VirtualInterfaceCommandCount)) ? commandNo - 1 : 0;

            // interfaceNo is passed through unclamped, so its range is whatever GetVirtualCommands
            // accepts.
            List<VirtualCommand> vCommandSetting = virtualInterfaceConfig.GetVirtualCommands(interfaceNo);
            virtualCommand.Command = vCommandSetting[i].Command;
            virtualCommand.Response = vCommandSetting[i].Response;
        }

        /// 仮想IF設定を設定する
        public void CommandSetVirtualCommand(
            VirtualCommand virtualCommand,
            int interfaceNo, int commandNo)
        {
            // An out-of-range command number overwrites slot 0.
            int i = ((1 <= commandNo) && (commandNo <= VirtualInterfaceCommandCount)) ? commandNo - 1 : 0;

            List<VirtualCommand> vCommandSetting = virtualInterfaceConfig.GetVirtualCommands(interfaceNo);
            // The list entries are written in place, so the change is live before
            // SaveVirtualInterfaceConfig persists the whole table.
            vCommandSetting[i].Command = virtualCommand.Command;
            vCommandSetting[i].Response = virtualCommand.Response;

            // 仮想IFの設定を保存する
            SaveVirtualInterfaceConfig();
        }

        /// デバイスIF情報を取得する
        public void CommandGetInterfaceSetting(
            ref InterfaceParameter interfaceSetting,
            int interfaceNo)
        {
            // Out-of-range interface numbers read the first interface's settings instead of
            // throwing.
            int i = ((1 <= interfaceNo) && (interfaceNo <= InterfaceCount)) ? interfaceNo - 1 : 0;

            // Each TryParse leaves its out value at 0 or false when the stored string is missing
            // or malformed, so a blank setting reads back as zero or false rather than raising an
            // error.
            Int32.TryParse(Properties.Settings.Default.Interface[i], out int interfaceType);
            interfaceSetting.InterfaceType = interfaceType;

            Int32.TryParse(Properties.Settings.Default.InterfaceTerminator[i], out int terminator);
            interfaceSetting.Terminator = terminator;

            Int32.TryParse(Properties.Settings.Default.InterfaceCharset[i], out int charset);
            interfaceSetting.Charset = charset;

            interfaceSetting.RsComPort = Properties.Settings.Default.InterfaceRsComport[i];

            Int32.TryParse(Properties.Settings.Default.InterfaceRsSpeed[i], out int rsSpeed);
            interfaceSetting.RsSpeed = rsSpeed;

            Int32.TryParse(Properties.Settings.Default.InterfaceRsData[i], out int rsData);
            interfaceSetting.RsData = rsData;

            Int32.TryParse(Properties.Settings.Default.InterfaceRsParity[i], out int rsParity);
            interfaceSetting.RsParity = rsParity;

            Int32.TryParse(Properties.Settings.Default.InterfaceRsStopBits[i], out int rsStopBits);
            interfaceSetting.RsStopBits = rsStopBits;

            Boolean.TryParse(Properties.Settings.Default.InterfaceRsFlowXon[i], out bool rsFlowXon);
            interfaceSetting.RsFlowXon = rsFlowXon;

            Boolean.TryParse(Properties.Settings.Default.InterfaceRsFlowRts[i], out bool rsFlowRts);
            interfaceSetting.RsFlowRts = rsFlowRts;

            Boolean.TryParse(Properties.Settings.Default.InterfaceRsFlowDsr[i], out bool rsFlowDsr);
            interfaceSetting.RsFlowDsr = rsFlowDsr;

            interfaceSetting.LanIp = Properties.Settings.Default.InterfaceLanIp[i];

            Int32.TryParse(Properties.Settings.Default.InterfaceLanPort[i], out int lanPort);
            interfaceSetting.LanPort = lanPort;

            Int32.TryParse(Properties.Settings.Default.InterfaceGpibNiBoardId[i], out int gpibNiBoardId);
            interfaceSetting.GpibNiBoardId = gpibNiBoardId;

            Int32.TryParse(Properties.Settings.Default.InterfaceGpibNiAddress[i], out int gpibNiAddress);
            interfaceSetting.GpibNiAddress = gpibNiAddress;

            Boolean.TryParse(Properties.Settings.Default.InterfaceGpibNiDcl[i], out bool gpibNiDcl);
            interfaceSetting.GpibNiDcl = gpibNiDcl;

            Boolean.TryParse(Properties.Settings.Default.InterfaceGpibNiEoi[i], out bool gpibNiEoi);
            interfaceSetting.GpibNiEoi = gpibNiEoi;

            Int32.TryParse(Properties.Settings.Default.InterfaceGpibContecBoardId[i], out int gpibContecBoardId);
            interfaceSetting.GpibContecBoardId = gpibContecBoardId;

            Int32.TryParse(Properties.Settings.Default.InterfaceGpibContecAddress[i], out int gpibContecAddress);
            interfaceSetting.GpibContecAddress = gpibContecAddress;

            Boolean.TryParse(Properties.Settings.Default.InterfaceGpibContecDcl[i], out bool gpibContecDcl);
            interfaceSetting.GpibContecDcl = gpibContecDcl;

            Boolean.TryParse(Properties.Settings.Default.InterfaceGpibContecEoi[i], out bool gpibContecEoi);
            interfaceSetting.GpibContecEoi = gpibContecEoi;

            interfaceSetting.VisaAddress = Properties.Settings.Default.InterfaceVisaAddress[i];

            Boolean.TryParse(Properties.Settings.Default.InterfaceVisaEom[i], out bool visaEom);
            interfaceSetting.VisaEom = visaEom;

            Boolean.TryParse(Properties.Settings.Default.InterfaceVirtualScpi[i], out bool virtualScpi);
            interfaceSetting.VirtualScpi = virtualScpi;

            // The commands are deep-cloned so that edits to the returned InterfaceParameter do not
            // change the in-memory virtual interface table until CommandSetInterfaceSetting is
            // called.
            interfaceSetting.VirtualCommand = virtualInterfaceConfig.GetVirtualCommands(interfaceNo).DeepClone();
        }

        /// デバイスIF情報を設定する
        public void CommandSetInterfaceSetting(
            InterfaceParameter interfaceSetting,
            int interfaceNo)
        {
            // Interface numbers are 1-based. Any out-of-range number, including 0 or a negative,
            // falls back to index 0, so a bad number overwrites the first interface rather than
            // throwing. For example, with InterfaceCount 4, interfaceNo 3 gives i = 2 and
            // interfaceNo 9 gives i = 0.
            int i = ((1 <= interfaceNo) && (interfaceNo <= InterfaceCount)) ? interfaceNo - 1 : 0;

            Properties.Settings.Default.Interface[i] = interfaceSetting.InterfaceType.ToString();
            Properties.Settings.Default.InterfaceTerminator[i] = interfaceSetting.Terminator.ToString();
            Properties.Settings.Default.InterfaceCharset[i] = interfaceSetting.Charset.ToString();
            Properties.Settings.Default.InterfaceRsComport[i] = interfaceSetting.RsComPort;
            Properties.Settings.Default.InterfaceRsSpeed[i] = interfaceSetting.RsSpeed.ToString();
            Properties.Settings.Default.InterfaceRsData[i] = interfaceSetting.RsData.ToString();
            Properties.Settings.Default.InterfaceRsParity[i] = interfaceSetting.RsParity.ToString();
            Properties.Settings.Default.InterfaceRsStopBits[i] = interfaceSetting.RsStopBits.ToString();
            Properties.Settings.Default.InterfaceRsFlowXon[i] = interfaceSetting.RsFlowXon.ToString();
            Properties.Settings.Default.InterfaceRsFlowRts[i] = interfaceSetting.RsFlowRts.ToString();
            Properties.Settings.Default.InterfaceRsFlowDsr[i] = interfaceSetting.RsFlowDsr.ToString();
            Properties.Settings.Default.InterfaceLanIp[i] = interfaceSetting.LanIp;
            Properties.Settings.Default.InterfaceLanPort[i] = interfaceSetting.LanPort.ToString();
            Properties.Settings.Default.InterfaceGpibNiBoardId[i] = interfaceSetting.GpibNiBoardId.ToString();
            Properties.Settings.Default.InterfaceGpibNiAddress[i] = interfaceSetting.GpibNiAddress.ToString();
            Properties.Settings.Default.InterfaceGpibNiDcl[i] = interfaceSetting.GpibNiDcl.ToString();
            Properties.Settings.Default.InterfaceGpibNiEoi[i] = interfaceSetting.GpibNiEoi.ToString();
            Properties.Settings.Default.InterfaceGpibContecBoardId[i] = interfaceSetting.GpibContecBoardId.ToString();
            Properties.Settings.Default.InterfaceGpibContecAddress[i] = interfaceSetting.GpibContecAddress.ToString();
            Properties.Settings.Default.InterfaceGpibContecDcl[i] = interfaceSetting.GpibContecDcl.ToString();
            Properties.Settings.Default.InterfaceGpibContecEoi[i] = interfaceSetting.GpibContecEoi.ToString();
            Properties.Settings.Default.InterfaceVisaAddress[i] = interfaceSetting.VisaAddress;
            Properties.Settings.Default.InterfaceVisaEom[i] = interfaceSetting.VisaEom.ToString();
            Properties.Settings.Default.InterfaceVirtualScpi[i] = interfaceSetting.VirtualScpi.ToString();
            // The per-interface settings are saved before the virtual command file is written. A
            // failure writing that file does not undo this save.
            Properties.Settings.Default.Save();

            // A deep clone is stored so that the caller's list stays separate from the saved
            // configuration. Note that interfaceNo is passed here unclamped, while the settings
            // arrays above use the clamped index i.
            virtualInterfaceConfig.SetVirtualCommands(interfaceNo, interfaceSetting.VirtualCommand.DeepClone());
            SaveVirtualInterfaceConfig();

            // デバイスIF情報をリボンに設定する
            ((RibbonDropDown)dropDownInterfaces[i]).SelectedItemIndex = interfaceSetting.InterfaceType;
            ((RibbonComboBox)comboBoxRsSpeeds[i]).Text = interfaceSetting.RsSpeed.ToString();
            ((RibbonEditBox)editBoxLanIps[i]).Text = interfaceSetting.LanIp;
            ((RibbonEditBox)editBoxLanPorts[i]).Text = interfaceSetting.LanPort.ToString();
            ((RibbonDropDown)dropDownGpibNiBoardIds[i]).SelectedItemIndex = interfaceSetting.GpibNiBoardId;
            ((RibbonDropDown)dropDownGpibNiAddresss[i]).SelectedItemIndex = interfaceSetting.GpibNiAddress;
            ((RibbonDropDown)dropDownGpibContecBoardIds[i]).SelectedItemIndex = interfaceSetting.GpibContecBoardId - 1;
            ((RibbonDropDown)dropDownGpibContecAddresss[i]).SelectedItemIndex = interfaceSetting.GpibContecAddress;
            ((RibbonComboBox)comboBoxVisaAddresses[i]).Text = interfaceSetting.VisaAddress;

            // 指定したCOMﾎﾟｰﾄを選択する
            if (((RibbonDropDown)dropDownRsComports[i]).Items.Count > 0)
            {
                // k is declared outside the loop because its final value is read afterwards: it
                // equals Items.Count only when no item label matched the stored COM port.
                int k;
                for (k = 0; k < ((RibbonDropDown)dropDownRsComports[i]).Items.Count; k++)
                {
                    if (((RibbonDropDown)dropDownRsComports[i]).Items[k].Label == 
                        Properties.Settings.Default.InterfaceRsComport[i])
                    {
                        ((RibbonDropDown)dropDownRsComports[i]).SelectedItemIndex = k;
                        break;
                    }
                }
                // 指定したCOMﾎﾟｰﾄがなかった場合、選択中のCOMﾎﾟｰﾄを保存する
                if(k == ((RibbonDropDown)dropDownRsComports[i]).Items.Count)
                {
                    // When the stored COM port is not among the listed ports, the port currently
                    // selected in the drop-down is written back and saved, so the settings follow
                    // what the ribbon shows.
                    Properties.Settings.Default.InterfaceRsComport[i] = 
                        ((RibbonDropDown)dropDownRsComports[i]).SelectedItem.ToString();
                    Properties.Settings.Default.Save();
                }
            }
            // Called last, after all ribbon values are set, so visibility reflects the final
            // interface type.
            UpdateInterfaceVisible(i);
        }

        /// デフォルトのシーケンスメーカ設定ファイルを読み込む
        public bool LoadDefaultSetting(string bookFolder)
        {
            // A missing default setting file is not an error: the method returns false without any
            // message.
            string pathFilename = Tools.CombinePaths(bookFolder, DefaultSettingFile);
            bool ret = false;
            if (File.Exists(pathFilename))
            {
                ExportFunctions exportFunctions = new ExportFunctions();
                // The parameter is boxed as object because ReadSequenceMakerSetting takes it by
                // ref and may replace it.
                object sequenceMakerParameter = new SequenceMakerParameter(
                    InterfaceCount, VirtualInterfaceCommandCount, 6);
                // シーケンスメーカ設定ファイルを読み込む
                if (exportFunctions.ReadSequenceMakerSetting(
                    ref sequenceMakerParameter, pathFilename) == (int)RETURN_RESULT.OK)
                {
                    // Settings are applied only after a successful read, so a failed read leaves
                    // the current settings untouched.
                    exportFunctions.SetSequenceMakerSetting(sequenceMakerParameter);
                    ret = true;
                }
                else
                {
                    MessageBox.Show(
                        string.Format("{0}({1})",
                        Properties.Resources.MsgErrReadSettingFile,
                        pathFilename),
                        Properties.Resources.AppName);
                }
            }
            return ret;
        }

        /// 仮想IF設定ファイルを読み込む
        public bool LoadVirtualInterfaceConfig()
        {
            bool ret = false;
            var myDocPath = new DirectoryInfo(
                ConfigurationManager.OpenExeConfiguration(
                    ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);
            var appFolder = myDocPath.Parent.FullName;
            // The virtual interface file sits in the same folder as the per-user roaming/local
            // user.config. This assignment also sets the path that SaveVirtualInterfaceConfig
            // writes to, so this method must run before any save.
            virtualInterfaceConfigFilename = Tools.CombinePaths(appFolder, "VirtualInterface.config");
            try
            {
                if (File.Exists(virtualInterfaceConfigFilename))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(VirtualInterfaceConfig));
                    using (StreamReader stream = new StreamReader(virtualInterfaceConfigFilename, new UTF8Encoding(false)))
                    {
                        virtualInterfaceConfig = (VirtualInterfaceConfig)serializer.Deserialize(stream);
                    }
                    // 仮想IF設定を調整する
                    virtualInterfaceConfig.AdjustVirtualInterfaceConfig(InterfaceCount, VirtualInterfaceCommandCount);

                    // 仮想IFコマンド数を合わせる
                    virtualInterfaceConfig.AdjustVirtualCommands(VirtualInterfaceCommandCount);
                }
                // A missing file counts as success and keeps the existing virtualInterfaceConfig
                // instance.
                ret = true;
            }
            catch (Exception)
            {
                // Any failure, whether I/O or bad XML, is reported and returns false. On a
                // deserialization error the previous configuration stays in memory.
                MessageBox.Show(
                        string.Format("{0}({1})",
                        Properties.Resources.MsgErrReadSettingFile,
                        virtualInterfaceConfigFilename),
                        Properties.Resources.AppName);
            }
            return ret;
        }

        /// 仮想IF設定ファイルを保存する
        public bool SaveVirtualInterfaceConfig()
        {
            bool ret = false;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(VirtualInterfaceConfig));
                // The file is overwritten in full, as UTF-8 without a byte-order mark to match how
                // it is read back.
                using (StreamWriter streamWriter = new StreamWriter(virtualInterfaceConfigFilename, false, new UTF8Encoding(false)))
                {
                    serializer.Serialize(streamWriter, virtualInterfaceConfig);
                }
                ret = true;
            }
            catch (Exception)
            {
                // Write errors are shown to the user rather than thrown. Callers such as
                // CommandSetVirtualCommand ignore the returned false.
                MessageBox.Show(
                        string.Format("{0}({1})",
                        Properties.Resources.MsgErrWriteSettingFile,
                        virtualInterfaceConfigFilename),
                        Properties.Resources.AppName);
            }
            return ret;
        }

        #endregion

        #region private member

        /// デバイスIFグループを定義
        ArrayList groupInterfaces = new ArrayList();

        /// デバイスIFリボンを定義
        ArrayList dropDownInterfaces = new ArrayList();

        /// RS-232CポートリボンBox Labelを定義
        ArrayList boxRsPorts = new ArrayList();

        /// RS-232CポートリボンDropDownを定義
        ArrayList dropDownRsComports = new ArrayList();

        /// RS-232CポートリボンButton Updateを定義
        ArrayList buttonRsComportUpdates = new ArrayList();

        /// RS-232C通信速度リボンComboBoxを定義
        ArrayList comboBoxRsSpeeds = new ArrayList();

        /// LANのIPアドレスリボンEditBoxを定義
        ArrayList editBoxLanIps = new ArrayList();

        /// LANのポート番号リボンEditBoxを定義
        ArrayList editBoxLanPorts = new ArrayList();

        /// GPIB-NI Board ID Boxを定義
        ArrayList dropDownGpibNiBoardIds = new ArrayList();

        /// GPIB-NI アドレスリボンDropDownを定義
        ArrayList dropDownGpibNiAddresss = new ArrayList();

        /// GPIB-CONTEC Board ID Boxを定義
        ArrayList dropDownGpibContecBoardIds = new ArrayList();

        /// GPIB-CONTEC アドレスDropdownを定義
        ArrayList dropDownGpibContecAddresss = new ArrayList();

        /// VISAアドレスリボンBox Labelを定義
        ArrayList boxVisaAddresses = new ArrayList();

        /// VISAアドレスリボンComboBoxを定義
        ArrayList comboBoxVisaAddresses = new ArrayList();

        /// VISAアドレスリボンButton Updateを定義
        ArrayList buttonVisaAddressUpdates = new ArrayList();

        /// 仮想IFリボン　CommandとResponseButtonを定義
        ArrayList buttonVirtualCommands = new ArrayList();

        /// Comポートのリストを定義
        List<string> comportList = new List<string>();

        /// VISAアドレスのリストを定義
        List<string> visaaddressList = new List<string>();

        /// ExcelControlを定義
        public ExcelControl excelControl = new ExcelControl();
        #endregion

        #region boot up function
        /// 初期化する
        public Ribbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        #endregion

        #region Clean up function

        /// 解除する
        protected override void Dispose(bool disposing)
        {
            // components is created by the designer code and may be null. It is disposed only on
            // an explicit Dispose, never from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}

#endregion
