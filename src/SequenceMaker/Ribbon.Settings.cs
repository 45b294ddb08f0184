/*
 * Connects the ribbon's per-channel controls to the persisted user settings. The Command* methods
 * read or write option, interval, interface and simulated-device settings for a one-based channel
 * number, and any out-of-range number falls back to the first channel. Interface and option writes
 * are saved to the settings store at once and then copied into the matching ribbon controls. The
 * simulated-device command tables live in virtualInterfaceConfig, which LoadVirtualInterfaceConfig
 * reads from an XML file next to the user settings file and SaveVirtualInterfaceConfig writes
 * back. The load must run before any save, because the load sets the file path that the save uses.
 * LoadDefaultSetting applies a settings file found in a workbook's folder.
 */
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace SequenceMaker
{
    public partial class Ribbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// These lists hold ribbon controls for each channel and are indexed by the zero-based
        /// channel number. CommandSetInterfaceSetting casts their entries back to RibbonDropDown,
        /// RibbonComboBox or RibbonEditBox, so each list must contain the control type its cast
        /// expects, in channel order.
        /// </summary>
        ArrayList groupInterfaces = new ArrayList();
        ArrayList dropDownInterfaces = new ArrayList();

        /// <summary>
        /// These hold the serial-port controls for each channel. CommandSetInterfaceSetting uses
        /// the COM port drop-downs and the speed combo boxes at the channel's zero-based index.
        /// </summary>
        ArrayList boxRsPorts = new ArrayList();
        ArrayList dropDownRsComports = new ArrayList();
        ArrayList buttonRsComportUpdates = new ArrayList();
        ArrayList comboBoxRsSpeeds = new ArrayList();

        /// <summary>
        /// These hold the network address and port edit boxes for each channel.
        /// CommandSetInterfaceSetting writes the stored IP text and the port number into them.
        /// </summary>
        ArrayList editBoxLanIps = new ArrayList();
        ArrayList editBoxLanPorts = new ArrayList();

        /// <summary>
        /// These hold the board and address drop-downs for each channel. Their selected index is
        /// set directly from the stored number, except that the board ID of the second set is
        /// shifted down by one.
        /// </summary>
        ArrayList dropDownGpibNiBoardIds = new ArrayList();
        ArrayList dropDownGpibNiAddresss = new ArrayList();
        ArrayList dropDownGpibContecBoardIds = new ArrayList();
        ArrayList dropDownGpibContecAddresss = new ArrayList();

        /// <summary>
        /// These hold the instrument-address controls for each channel. The combo box receives the
        /// stored address text as given, so it does not have to be one of its items.
        /// </summary>
        ArrayList boxVisaAddresses = new ArrayList();
        ArrayList comboBoxVisaAddresses = new ArrayList();
        ArrayList buttonVisaAddressUpdates = new ArrayList();

        ArrayList buttonVirtualCommands = new ArrayList();

        List<string> comportList = new List<string>();
        List<string> visaaddressList = new List<string>();


        public ExcelControl excelControl = new ExcelControl();


        /// <summary>
        /// The base class receives the ribbon factory from Globals, and InitializeComponent must
        /// run before any control field is used.
        /// </summary>
        public Ribbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            // この呼び出しは、Windows フォーム コンポーネント デザイナで必要です。
            InitializeComponent();
        }

        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Copies every option from optionSetting into the user settings, saves them, and then
        /// refreshes the three option checkboxes on the ribbon from the saved values.
        /// </summary>
        public void CommandSetOptionSetting(OptionParameter optionSetting)
        {
            Properties.Settings.Default.OptionSendCheck = optionSetting.SendCheck;

            Properties.Settings.Default.OptionNotOverWriteMsg = optionSetting.NotOverWriteMsg;
            Properties.Settings.Default.OptionNotEndMsg = optionSetting.NotEndMsg;
            Properties.Settings.Default.OptionTimeLog = optionSetting.TimeLog;
            Properties.Settings.Default.OptionCommTimeLog = optionSetting.CommTimeLog;

            Properties.Settings.Default.OptionOverWrite = optionSetting.OverWrite;
            
            Properties.Settings.Default.OptionSeparateComma = optionSetting.SeparateComma;
            Properties.Settings.Default.OptionExponentFormat = optionSetting.ExponentFormat;

            Properties.Settings.Default.OptionLineAccessToken = optionSetting.LineAccessToken;
            Properties.Settings.Default.OptionContecDigitalIoDeviceName = optionSetting.ContecDigitalIoDeviceName;
            
            Properties.Settings.Default.OptionCameraEnable = optionSetting.CameraEnable;
            Properties.Settings.Default.OptionCameraSelect = optionSetting.CameraDeviceName;

            // The loop runs over the stored delimiter collection, so
            // optionSetting.SeparateDelimiter needs at least that many entries, or indexing throws
            // before Save is reached.
            for (int i = 0; i < Properties.Settings.Default.OptionSeparateDelimiter.Count; i++)
            {
                Properties.Settings.Default.OptionSeparateDelimiter[i] = optionSetting.SeparateDelimiter[i];
            }

            // Save persists everything above in one step, so a throw in the loop means none of
            // these option changes are written to disk.
            Properties.Settings.Default.Save();

            // Only these three options have ribbon checkboxes, and they are set from the settings
            // rather than from optionSetting, so the UI shows what was stored.
            checkBoxSendCheck.Checked = Properties.Settings.Default.OptionSendCheck;
            checkBoxOverWrite.Checked = Properties.Settings.Default.OptionOverWrite;
            checkBoxSeparateComma.Checked = Properties.Settings.Default.OptionSeparateComma;
        }


        /// <summary>
        /// Fills the caller's IntervalParameter from the settings. A stored time that does not
        /// parse as a Double under the current culture leaves Time at 0.
        /// </summary>
        public void CommandGetIntervalSetting(ref IntervalParameter intervalSetting)
        {
            intervalSetting.Start = Properties.Settings.Default.IntervalStart;
            Double.TryParse(Properties.Settings.Default.IntervalTime, out Double time);
            intervalSetting.Time = time;
        }

        public void CommandSetIntervalSetting(IntervalParameter intervalSetting)
        {
            Properties.Settings.Default.IntervalStart = intervalSetting.Start;
            // The "0.###" format keeps at most three decimals, so 1.23456 is stored as "1.235" and
            // 2.0 as "2". Reading it back with Double.TryParse returns the rounded value.
            Properties.Settings.Default.IntervalTime = intervalSetting.Time.ToString("0.###");

            // The checkbox and edit box are set from the values just stored, so they show the
            // rounded text.
            ShowIntervalSetting();
        }

        /// <summary>
        /// Shows the stored interval setting in its ribbon controls and starts or stops the timer.
        /// </summary>
        private void ShowIntervalSetting()
        {
            checkBoxIntervalStart.Checked = Properties.Settings.Default.IntervalStart;
            editBoxIntervalTime.Text = Properties.Settings.Default.IntervalTime;
            UpdateIntervalTimer();
        }


        /// <summary>
        /// Copies one command/response pair from the channel's simulated-device table into the
        /// caller's object. commandNo is one-based, and any number outside 1 to
        /// VirtualInterfaceCommandCount reads the first entry instead.
        /// </summary>
        public void CommandGetVirtualCommand(ref VirtualCommand virtualCommand, int interfaceNo, int commandNo)
        {
            // For example, commandNo 3 gives index 2, while 0 or VirtualInterfaceCommandCount + 1
            // gives index 0.
            int virtualCommandNo = commandNo >= 1 && commandNo <= VirtualInterfaceCommandCount ? commandNo - 1 : 0;
            // interfaceNo is passed as given, unclamped, to GetVirtualCommands. Only commandNo is
            // range-checked here.
            List<VirtualCommand> virtualCommands = virtualInterfaceConfig.GetVirtualCommands(interfaceNo);

            virtualCommand.Command = virtualCommands[virtualCommandNo].Command;
            virtualCommand.Response = virtualCommands[virtualCommandNo].Response;
        }

        /// <summary>
        /// Overwrites one entry of the channel's simulated-device table in place and writes the
        /// whole table to the XML file straight away. It uses the same one-based commandNo mapping
        /// as the getter, so an out-of-range commandNo overwrites the first entry.
        /// </summary>
        public void CommandSetVirtualCommand(VirtualCommand virtualCommand, int interfaceNo, int commandNo)
        {
            int virtualCommandNo = commandNo >= 1 && commandNo <= VirtualInterfaceCommandCount ? commandNo - 1 : 0;
            List<VirtualCommand> virtualCommands = virtualInterfaceConfig.GetVirtualCommands(interfaceNo);

            virtualCommands[virtualCommandNo].Command = virtualCommand.Command;
            virtualCommands[virtualCommandNo].Response = virtualCommand.Response;

            SaveVirtualInterfaceConfig();
        }


        /// <summary>
        /// Builds a complete InterfaceParameter for one channel from the string arrays in the
        /// settings. Each array holds one entry per channel, read at the zero-based index.
        /// </summary>
        public void CommandGetInterfaceSetting(ref InterfaceParameter interfaceSetting, int interfaceNo)
        {
            // interfaceNo is one-based. For example, 2 gives index 1, and 0 or any number above
            // InterfaceCount gives index 0, so the first channel's settings are read.
            int interfaceNumber = interfaceNo >= 1 && interfaceNo <= InterfaceCount ? interfaceNo - 1 : 0;

            // Each numeric field is stored as a string. A value that fails to parse, such as "abc"
            // or an empty entry, becomes 0, and a boolean that fails to parse becomes false,
            // without any error.
            int.TryParse(Properties.Settings.Default.Interface[interfaceNumber], out int interfaceType);
            interfaceSetting.InterfaceType = interfaceType;

            int.TryParse(Properties.Settings.Default.InterfaceTerminator[interfaceNumber], out int terminator);
            interfaceSetting.Terminator = terminator;

            int.TryParse(Properties.Settings.Default.InterfaceCharset[interfaceNumber], out int charset);
            interfaceSetting.Charset = charset;

            interfaceSetting.RsComPort = Properties.Settings.Default.InterfaceRsComport[interfaceNumber];

            int.TryParse(Properties.Settings.Default.InterfaceRsSpeed[interfaceNumber], out int rsSpeed);
            interfaceSetting.RsSpeed = rsSpeed;

            int.TryParse(Properties.Settings.Default.InterfaceRsData[interfaceNumber], out int rsData);
            interfaceSetting.RsData = rsData;

            int.TryParse(Properties.Settings.Default.InterfaceRsParity[interfaceNumber], out int rsParity);
            interfaceSetting.RsParity = rsParity;

            int.TryParse(Properties.Settings.Default.InterfaceRsStopBits[interfaceNumber], out int rsStopBits);
            interfaceSetting.RsStopBits = rsStopBits;

            bool.TryParse(Properties.Settings.Default.InterfaceRsFlowXon[interfaceNumber], out bool rsFlowXon);
            interfaceSetting.RsFlowXon = rsFlowXon;

            bool.TryParse(Properties.Settings.Default.InterfaceRsFlowRts[interfaceNumber], out bool rsFlowRts);
            interfaceSetting.RsFlowRts = rsFlowRts;

            bool.TryParse(Properties.Settings.Default.InterfaceRsFlowDsr[interfaceNumber], out bool rsFlowDsr);
            interfaceSetting.RsFlowDsr = rsFlowDsr;

            interfaceSetting.LanIp = Properties.Settings.Default.InterfaceLanIp[interfaceNumber];

            int.TryParse(Properties.Settings.Default.InterfaceLanPort[interfaceNumber], out int lanPort);
            interfaceSetting.LanPort = lanPort;

            int.TryParse(Properties.Settings.Default.InterfaceGpibNiBoardId[interfaceNumber], out int gpibNiBoardId);
            interfaceSetting.GpibNiBoardId = gpibNiBoardId;
            int.TryParse(Properties.Settings.Default.InterfaceGpibNiAddress[interfaceNumber], out int gpibNiAddress);
            interfaceSetting.GpibNiAddress = gpibNiAddress;

            bool.TryParse(Properties.Settings.Default.InterfaceGpibNiDcl[interfaceNumber], out bool gpibNiDcl);
            interfaceSetting.GpibNiDcl = gpibNiDcl;
            bool.TryParse(Properties.Settings.Default.InterfaceGpibNiEoi[interfaceNumber], out bool gpibNiEoi);
            interfaceSetting.GpibNiEoi = gpibNiEoi;

            int.TryParse(Properties.Settings.Default.InterfaceGpibContecBoardId[interfaceNumber], out int gpibContecBoardId);
            interfaceSetting.GpibContecBoardId = gpibContecBoardId;
            int.TryParse(Properties.Settings.Default.InterfaceGpibContecAddress[interfaceNumber], out int gpibContecAddress);
            interfaceSetting.GpibContecAddress = gpibContecAddress;

            bool.TryParse(Properties.Settings.Default.InterfaceGpibContecDcl[interfaceNumber], out bool gpibContecDcl);
            interfaceSetting.GpibContecDcl = gpibContecDcl;
            bool.TryParse(Properties.Settings.Default.InterfaceGpibContecEoi[interfaceNumber], out bool gpibContecEoi);
            interfaceSetting.GpibContecEoi = gpibContecEoi;

            interfaceSetting.VisaAddress = Properties.Settings.Default.InterfaceVisaAddress[interfaceNumber];

            bool.TryParse(Properties.Settings.Default.InterfaceVisaDcl[interfaceNumber], out bool visaDcl);
            interfaceSetting.VisaDcl = visaDcl;
            bool.TryParse(Properties.Settings.Default.InterfaceVisaEom[interfaceNumber], out bool visaEom);
            interfaceSetting.VisaEom = visaEom;

            bool.TryParse(Properties.Settings.Default.InterfaceVirtualScpi[interfaceNumber], out bool virtualScpi);
            interfaceSetting.VirtualScpi = virtualScpi;

            // The caller receives the result of DeepClone rather than the list held in
            // virtualInterfaceConfig, so edits the caller makes are not written back until
            // CommandSetInterfaceSetting runs.
            interfaceSetting.VirtualCommand = virtualInterfaceConfig.GetVirtualCommands(interfaceNo).DeepClone();
        }

        /// <summary>
        /// Writes every field of one channel to the settings as strings and saves them. It then
        /// stores and saves that channel's simulated-device table, updates the channel's ribbon
        /// controls, and finally refreshes which controls are visible.
        /// </summary>
        public void CommandSetInterfaceSetting(InterfaceParameter interfaceSetting, int interfaceNo)
        {
            int interfaceNumber = interfaceNo >= 1 && interfaceNo <= InterfaceCount ? interfaceNo - 1 : 0;

            // Numbers and booleans are stored with ToString, which matches the int.TryParse and
            // bool.TryParse calls in CommandGetInterfaceSetting.
            Properties.Settings.Default.Interface[interfaceNumber] = interfaceSetting.InterfaceType.ToString();
            Properties.Settings.Default.InterfaceTerminator[interfaceNumber] = interfaceSetting.Terminator.ToString();
            Properties.Settings.Default.InterfaceCharset[interfaceNumber] = interfaceSetting.Charset.ToString();

            Properties.Settings.Default.InterfaceRsComport[interfaceNumber] = interfaceSetting.RsComPort;
            Properties.Settings.Default.InterfaceRsSpeed[interfaceNumber] = interfaceSetting.RsSpeed.ToString();
            Properties.Settings.Default.InterfaceRsData[interfaceNumber] = interfaceSetting.RsData.ToString();
            Properties.Settings.Default.InterfaceRsParity[interfaceNumber] = interfaceSetting.RsParity.ToString();
            Properties.Settings.Default.InterfaceRsStopBits[interfaceNumber] = interfaceSetting.RsStopBits.ToString();
            Properties.Settings.Default.InterfaceRsFlowXon[interfaceNumber] = interfaceSetting.RsFlowXon.ToString();
            Properties.Settings.Default.InterfaceRsFlowRts[interfaceNumber] = interfaceSetting.RsFlowRts.ToString();
            Properties.Settings.Default.InterfaceRsFlowDsr[interfaceNumber] = interfaceSetting.RsFlowDsr.ToString();

            Properties.Settings.Default.InterfaceLanIp[interfaceNumber] = interfaceSetting.LanIp;
            Properties.Settings.Default.InterfaceLanPort[interfaceNumber] = interfaceSetting.LanPort.ToString();

            Properties.Settings.Default.InterfaceGpibNiBoardId[interfaceNumber] = interfaceSetting.GpibNiBoardId.ToString();
            Properties.Settings.Default.InterfaceGpibNiAddress[interfaceNumber] = interfaceSetting.GpibNiAddress.ToString();
            Properties.Settings.Default.InterfaceGpibNiDcl[interfaceNumber] = interfaceSetting.GpibNiDcl.ToString();
            Properties.Settings.Default.InterfaceGpibNiEoi[interfaceNumber] = interfaceSetting.GpibNiEoi.ToString();

            Properties.Settings.Default.InterfaceGpibContecBoardId[interfaceNumber] = interfaceSetting.GpibContecBoardId.ToString();
            Properties.Settings.Default.InterfaceGpibContecAddress[interfaceNumber] = interfaceSetting.GpibContecAddress.ToString();
            Properties.Settings.Default.InterfaceGpibContecDcl[interfaceNumber] = interfaceSetting.GpibContecDcl.ToString();
            Properties.Settings.Default.InterfaceGpibContecEoi[interfaceNumber] = interfaceSetting.GpibContecEoi.ToString();

            Properties.Settings.Default.InterfaceVisaAddress[interfaceNumber] = interfaceSetting.VisaAddress;
            Properties.Settings.Default.InterfaceVisaDcl[interfaceNumber] = interfaceSetting.VisaDcl.ToString();
            Properties.Settings.Default.InterfaceVisaEom[interfaceNumber] = interfaceSetting.VisaEom.ToString();

            Properties.Settings.Default.InterfaceVirtualScpi[interfaceNumber] = interfaceSetting.VirtualScpi.ToString();

            Properties.Settings.Default.Save();


            // The DeepClone result is stored, not the caller's list itself, so later changes to
            // interfaceSetting do not reach the saved table. As in the getter, interfaceNo is
            // passed unclamped.
            virtualInterfaceConfig.SetVirtualCommands(interfaceNo, interfaceSetting.VirtualCommand.DeepClone());

            SaveVirtualInterfaceConfig();

            ShowInterfaceSetting(interfaceSetting, interfaceNumber);
        }

        /// <summary>
        /// Shows one slot's settings (zero-based interfaceNumber) in its ribbon controls.
        /// </summary>
        private void ShowInterfaceSetting(InterfaceParameter interfaceSetting, int interfaceNumber)
        {
            ((RibbonDropDown)dropDownInterfaces[interfaceNumber]).SelectedItemIndex = interfaceSetting.InterfaceType;
            // The speed and port boxes show the stored text, which the parameter's setters may have dropped.
            ((RibbonComboBox)comboBoxRsSpeeds[interfaceNumber]).Text = Properties.Settings.Default.InterfaceRsSpeed[interfaceNumber];

            ((RibbonEditBox)editBoxLanIps[interfaceNumber]).Text = interfaceSetting.LanIp;
            ((RibbonEditBox)editBoxLanPorts[interfaceNumber]).Text = Properties.Settings.Default.InterfaceLanPort[interfaceNumber];

            ((RibbonDropDown)dropDownGpibNiBoardIds[interfaceNumber]).SelectedItemIndex = interfaceSetting.GpibNiBoardId;
            ((RibbonDropDown)dropDownGpibNiAddresss[interfaceNumber]).SelectedItemIndex = interfaceSetting.GpibNiAddress;
            ((RibbonDropDown)dropDownGpibContecBoardIds[interfaceNumber]).SelectedItemIndex = interfaceSetting.GpibContecBoardId - 1;
            ((RibbonDropDown)dropDownGpibContecAddresss[interfaceNumber]).SelectedItemIndex = interfaceSetting.GpibContecAddress;

            ((RibbonComboBox)comboBoxVisaAddresses[interfaceNumber]).Text = interfaceSetting.VisaAddress;

            // This looks up the drop-down item whose label equals the stored COM port and selects
            // it.
            if (((RibbonDropDown)dropDownRsComports[interfaceNumber]).Items.Count > 0)
            {
                int i;
                // When the loop ends without a match, i equals Items.Count, which is the test that
                // follows.
                for (i = 0; i < ((RibbonDropDown)dropDownRsComports[interfaceNumber]).Items.Count; i++)
                {
                    if (((RibbonDropDown)dropDownRsComports[interfaceNumber]).Items[i].Label == Properties.Settings.Default.InterfaceRsComport[interfaceNumber])
                    {
                        ((RibbonDropDown)dropDownRsComports[interfaceNumber]).SelectedItemIndex = i;
                        // Leaving the loop at a match keeps i below Items.Count, so the fallback
                        // below is skipped.
                        break;
                    }
                }
                // If the stored port is not among the items, for example a stored COM5 when only
                // COM1 and COM3 are listed, the stored port is replaced with a value taken from
                // the drop-down's current selection.
                if (i == ((RibbonDropDown)dropDownRsComports[interfaceNumber]).Items.Count)
                {
                    Properties.Settings.Default.InterfaceRsComport[interfaceNumber] = ((RibbonDropDown)dropDownRsComports[interfaceNumber]).SelectedItem.ToString();
                    // This second Save is needed because the settings were already saved above,
                    // before the port was replaced.
                    Properties.Settings.Default.Save();
                }
            }

            // This runs last, with the zero-based index, after both the settings and the controls
            // hold the new values.
            UpdateInterfaceVisible(interfaceNumber);
        }


        /// <summary>
        /// Looks for DefaultSettingFile in the given workbook folder and applies it when present.
        /// It returns true only when the file exists and is read and applied. A missing file
        /// returns false with no message, and a read error returns false after showing a message
        /// box.
        /// </summary>
        public bool LoadDefaultSetting(string bookFolder)
        {
            string defaultSettingFilename = Tools.CombinePaths(bookFolder, DefaultSettingFile);
            bool result = false;

            if (File.Exists(defaultSettingFilename))
            {
                ExportFunctions exportFunctions = new ExportFunctions();
                // The object is created with the current interface and command counts and is
                // passed by reference as object, so ReadSequenceMakerSetting fills this instance.
                object setting = new SequenceMakerParameter(InterfaceCount, VirtualInterfaceCommandCount, SeparateDelimiterCount);

                // A return value of 0 means the read succeeded. Only then is the result cast back
                // and applied.
                if (exportFunctions.ReadSequenceMakerSetting(ref setting, defaultSettingFilename) == 0)
                {
                    exportFunctions.SetSequenceMakerSetting((SequenceMakerParameter)setting);

                    result = true;
                }
                else
                {
                    MessageBox.Show(string.Format("{0}({1})", Properties.Resources.MsgErrReadSettingFile, defaultSettingFilename), Properties.Resources.AppName);
                }
            }

            return result;
        }


        /// <summary>
        /// Sets the path of the simulated-device XML file and loads it when it exists. If the file
        /// is absent, the existing virtualInterfaceConfig is kept and true is still returned. Any
        /// exception while reading shows a message and returns false.
        /// </summary>
        public bool LoadVirtualInterfaceConfig()
        {
            bool result = false;

            // OpenExeConfiguration with PerUserRoamingAndLocal returns the path of the per-user
            // config file. Wrapping that file path in DirectoryInfo and taking Parent gives the
            // folder that contains it.
            DirectoryInfo userConfigFolder = new DirectoryInfo(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);
            string userConfigFolderPath = userConfigFolder.Parent.FullName;
            // The filename is set before the try block and whether or not the file exists, so
            // SaveVirtualInterfaceConfig has a path after any call to this method.
            virtualInterfaceConfigFilename = Tools.CombinePaths(userConfigFolderPath, "VirtualInterface.config");

            try
            {
                if (System.IO.File.Exists(virtualInterfaceConfigFilename))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(VirtualInterfaceConfig));

                    // The reader is given UTF-8 without BOM as its encoding, but by default
                    // StreamReader still detects a byte order mark if the file has one.
                    using (var sr = new StreamReader(virtualInterfaceConfigFilename, new UTF8Encoding(false)))
                    {
                        virtualInterfaceConfig = (VirtualInterfaceConfig)xmlSerializer.Deserialize(sr);
                    }

                    // After deserializing, both adjust methods receive the current InterfaceCount
                    // and VirtualInterfaceCommandCount, so a file written with other counts is
                    // fitted to these values before the command methods index into it.
                    virtualInterfaceConfig.AdjustVirtualInterfaceConfig(InterfaceCount, VirtualInterfaceCommandCount);
                    virtualInterfaceConfig.AdjustVirtualCommands(VirtualInterfaceCommandCount);
                }

                result = true;
            }
            catch (Exception)
            {
                MessageBox.Show(string.Format("{0}({1})", Properties.Resources.MsgErrReadSettingFile, virtualInterfaceConfigFilename), Properties.Resources.AppName);
            }

            return result;
        }

        /// <summary>
        /// Serializes the whole virtualInterfaceConfig to virtualInterfaceConfigFilename and
        /// returns true when this succeeds. Any exception, including one from a path that
        /// LoadVirtualInterfaceConfig has not yet set, shows a message and returns false.
        /// </summary>
        public bool SaveVirtualInterfaceConfig()
        {
            bool result = false;

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(VirtualInterfaceConfig));
                // The settings folder may not exist yet when nothing has been saved there.
                Directory.CreateDirectory(Path.GetDirectoryName(virtualInterfaceConfigFilename));

                // The false argument overwrites the file instead of appending, and the file is
                // written as UTF-8 without a byte order mark.
                using (var sw = new StreamWriter(virtualInterfaceConfigFilename, false, new UTF8Encoding(false)))
                {
                    xmlSerializer.Serialize(sw, virtualInterfaceConfig);
                }

                result = true;
            }
            catch (Exception)
            {
                MessageBox.Show(string.Format("{0}({1})", Properties.Resources.MsgErrWriteSettingFile, virtualInterfaceConfigFilename), Properties.Resources.AppName);
            }

            return result;
        }
    }
}
