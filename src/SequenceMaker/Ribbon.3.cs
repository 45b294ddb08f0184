using Microsoft.Office.Tools.Ribbon;
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Configuration;
using System.Xml.Serialization;


namespace SequenceMaker
{
    /// <summary>
    /// Ribbonなど
    /// </summary>
    public partial class Ribbon : RibbonBase
    {
        /// <summary>
        /// These window calls bring an existing window to the front. SW_RESTORE is the show command
        /// that restores a minimized window before it is focused.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        private const int SW_RESTORE = 9;

        /// <summary>
        /// timeBeginPeriod raises system timer resolution for the whole process and must be
        /// balanced by a timeEndPeriod call with the same period value.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
        private static extern uint timeBeginPeriod(uint uPeriod);
        [DllImport("winmm.dll", EntryPoint = "timeEndPeriod")]
        private static extern uint timeEndPeriod(uint uPeriod);

        /// <summary>
        /// These counts size the per-interface settings and the paging of interface groups.
        /// InterfaceCount is the length every settings list is padded to in ExtendSettings.
        /// </summary>
        public const int SeparateDelimiterCount = 6;
        public const int InterfaceCount = 12;
        public const int VirtualInterfaceCommandCount = 100; // コマンド数
        /// <summary>
        /// With twelve interfaces and three per page there are four pages, numbered 0 to 3.
        /// </summary>
        public const int InterfaceCountPerPage = 3; // ページごとの機器数
        public const string DefaultSettingFile = "SequenceMakerDefault.xml"; // 設定ファイルが存在しないときのデフォルトファイル
        /// <summary>
        /// The zero-based page index passed to UpdateGroupBoxVisible at load. It starts at 0 unless
        /// set elsewhere, so the first three interfaces are shown first.
        /// </summary>
        private int ShowIF_Page;                                             // 現在表示しているページ番号(0～)

        /// <summary>
        /// Designer-generated controls. Groups, boxes and fields are numbered 1 to 12 to match
        /// interface slots, and CreateControlArrayList gathers them into arrays indexed by slot.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal RibbonTab SequenceMaker;
        internal RibbonGroup groupInterface1;
        internal RibbonGroup groupControl;
        internal RibbonDropDown dropDownInterface1;
        internal RibbonDropDown dropDownRsComport1;
        internal RibbonComboBox comboBoxRsSpeed1;
        internal RibbonEditBox editBoxLanIp1;
        internal RibbonEditBox editBoxLanPort1;
        internal RibbonDropDown dropDownGpibContecAddress1;
        internal RibbonBox boxRsComport1;
        internal RibbonDropDown dropDownGpibNiBoardId1;
        internal RibbonDropDown dropDownGpibNiAddress1;
        internal RibbonDropDown dropDownGpibContecBoardId1;
        internal RibbonGroup groupInterface2;
        internal RibbonDropDown dropDownInterface2;
        internal RibbonBox boxRsComport2;
        internal RibbonDropDown dropDownRsComport2;
        internal RibbonComboBox comboBoxRsSpeed2;
        internal RibbonEditBox editBoxLanIp2;
        internal RibbonEditBox editBoxLanPort2;
        internal RibbonDropDown dropDownGpibNiBoardId2;
        internal RibbonDropDown dropDownGpibNiAddress2;
        internal RibbonDropDown dropDownGpibContecBoardId2;
        internal RibbonDropDown dropDownGpibContecAddress2;
        internal RibbonGroup groupInterfaceChange;
        internal RibbonEditBox editBoxTimeout;
        internal RibbonEditBox editBoxWait;
        internal RibbonEditBox editBoxRepeatNum;
        internal RibbonGroup groupOption;
        internal RibbonCheckBox checkBoxSendCheck;
        internal RibbonCheckBox checkBoxOverWrite;
        internal RibbonCheckBox checkBoxSeparateComma;
        internal RibbonGroup groupTool;
        internal RibbonGroup groupHelp;
        internal RibbonLabel labelVersion;
        internal RibbonSeparator separator1;
        internal RibbonGroup groupInterface3;
        internal RibbonDropDown dropDownInterface3;
        internal RibbonBox boxRsComport3;
        internal RibbonDropDown dropDownRsComport3;
        internal RibbonComboBox comboBoxRsSpeed3;
        internal RibbonEditBox editBoxLanIp3;
        internal RibbonEditBox editBoxLanPort3;
        internal RibbonDropDown dropDownGpibNiBoardId3;
        internal RibbonDropDown dropDownGpibNiAddress3;
        internal RibbonDropDown dropDownGpibContecBoardId3;
        internal RibbonDropDown dropDownGpibContecAddress3;
        internal RibbonGroup groupInterface4;
        internal RibbonDropDown dropDownInterface4;
        internal RibbonBox boxRsComport4;
        internal RibbonDropDown dropDownRsComport4;
        internal RibbonComboBox comboBoxRsSpeed4;
        internal RibbonEditBox editBoxLanIp4;
        internal RibbonEditBox editBoxLanPort4;
        internal RibbonDropDown dropDownGpibNiBoardId4;
        internal RibbonDropDown dropDownGpibNiAddress4;
        internal RibbonDropDown dropDownGpibContecBoardId4;
        internal RibbonDropDown dropDownGpibContecAddress4;
        internal RibbonGroup groupInterface5;
        internal RibbonDropDown dropDownInterface5;
        internal RibbonBox boxRsComport5;
        internal RibbonDropDown dropDownRsComport5;
        internal RibbonComboBox comboBoxRsSpeed5;
        internal RibbonEditBox editBoxLanIp5;
        internal RibbonEditBox editBoxLanPort5;
        internal RibbonDropDown dropDownGpibNiBoardId5;
        internal RibbonDropDown dropDownGpibNiAddress5;
        internal RibbonDropDown dropDownGpibContecBoardId5;
        internal RibbonDropDown dropDownGpibContecAddress5;
        internal RibbonGroup groupInterface6;
        internal RibbonDropDown dropDownInterface6;
        internal RibbonBox boxRsComport6;
        internal RibbonDropDown dropDownRsComport6;
        internal RibbonComboBox comboBoxRsSpeed6;
        internal RibbonEditBox editBoxLanIp6;
        internal RibbonEditBox editBoxLanPort6;
        internal RibbonDropDown dropDownGpibNiBoardId6;
        internal RibbonDropDown dropDownGpibNiAddress6;
        internal RibbonDropDown dropDownGpibContecBoardId6;
        internal RibbonDropDown dropDownGpibContecAddress6;
        internal RibbonBox boxVisaAddress1;
        internal RibbonComboBox comboBoxVisaAddress1;
        internal RibbonBox boxVisaAddress2;
        internal RibbonComboBox comboBoxVisaAddress2;
        internal RibbonBox boxVisaAddress3;
        internal RibbonComboBox comboBoxVisaAddress3;
        internal RibbonBox boxVisaAddress4;
        internal RibbonComboBox comboBoxVisaAddress4;
        internal RibbonBox boxVisaAddress5;
        internal RibbonComboBox comboBoxVisaAddress5;
        internal RibbonBox boxVisaAddress6;
        internal RibbonComboBox comboBoxVisaAddress6;
        internal RibbonBox box1;
        internal RibbonGroup groupInterface7;
        internal RibbonDropDown dropDownInterface7;
        internal RibbonBox boxRsComport7;
        internal RibbonDropDown dropDownRsComport7;
        internal RibbonComboBox comboBoxRsSpeed7;
        internal RibbonEditBox editBoxLanIp7;
        internal RibbonEditBox editBoxLanPort7;
        internal RibbonDropDown dropDownGpibNiBoardId7;
        internal RibbonDropDown dropDownGpibNiAddress7;
        internal RibbonDropDown dropDownGpibContecBoardId7;
        internal RibbonDropDown dropDownGpibContecAddress7;
        internal RibbonBox boxVisaAddress7;
        internal RibbonComboBox comboBoxVisaAddress7;
        internal RibbonGroup groupInterface8;
        internal RibbonDropDown dropDownInterface8;
        internal RibbonBox boxRsComport8;
        internal RibbonDropDown dropDownRsComport8;
        internal RibbonComboBox comboBoxRsSpeed8;
        internal RibbonEditBox editBoxLanIp8;
        internal RibbonEditBox editBoxLanPort8;
        internal RibbonDropDown dropDownGpibNiBoardId8;
        internal RibbonDropDown dropDownGpibNiAddress8;
        internal RibbonDropDown dropDownGpibContecBoardId8;
        internal RibbonDropDown dropDownGpibContecAddress8;
        internal RibbonBox boxVisaAddress8;
        internal RibbonComboBox comboBoxVisaAddress8;
        internal RibbonGroup groupInterface9;
        internal RibbonDropDown dropDownInterface9;
        internal RibbonBox boxRsComport9;
        internal RibbonDropDown dropDownRsComport9;
        internal RibbonComboBox comboBoxRsSpeed9;
        internal RibbonEditBox editBoxLanIp9;
        internal RibbonEditBox editBoxLanPort9;
        internal RibbonDropDown dropDownGpibNiBoardId9;
        internal RibbonDropDown dropDownGpibNiAddress9;
        internal RibbonDropDown dropDownGpibContecBoardId9;
        internal RibbonDropDown dropDownGpibContecAddress9;
        internal RibbonBox boxVisaAddress9;
        internal RibbonComboBox comboBoxVisaAddress9;
        internal RibbonGroup groupInterface10;
        internal RibbonDropDown dropDownInterface10;
        internal RibbonBox boxRsComport10;
        internal RibbonDropDown dropDownRsComport10;
        internal RibbonComboBox comboBoxRsSpeed10;
        internal RibbonEditBox editBoxLanIp10;
        internal RibbonEditBox editBoxLanPort10;
        internal RibbonDropDown dropDownGpibNiBoardId10;
        internal RibbonDropDown dropDownGpibNiAddress10;
        internal RibbonDropDown dropDownGpibContecBoardId10;
        internal RibbonDropDown dropDownGpibContecAddress10;
        internal RibbonBox boxVisaAddress10;
        internal RibbonComboBox comboBoxVisaAddress10;
        internal RibbonGroup groupInterface11;
        internal RibbonDropDown dropDownInterface11;
        internal RibbonBox boxRsComport11;
        internal RibbonDropDown dropDownRsComport11;
        internal RibbonComboBox comboBoxRsSpeed11;
        internal RibbonEditBox editBoxLanIp11;
        internal RibbonEditBox editBoxLanPort11;
        internal RibbonDropDown dropDownGpibNiBoardId11;
        internal RibbonDropDown dropDownGpibNiAddress11;
        internal RibbonDropDown dropDownGpibContecBoardId11;
        internal RibbonDropDown dropDownGpibContecAddress11;
        internal RibbonBox boxVisaAddress11;
        internal RibbonComboBox comboBoxVisaAddress11;
        internal RibbonGroup groupInterface12;
        internal RibbonDropDown dropDownInterface12;
        internal RibbonBox boxRsComport12;
        internal RibbonDropDown dropDownRsComport12;
        internal RibbonComboBox comboBoxRsSpeed12;
        internal RibbonEditBox editBoxLanIp12;
        internal RibbonEditBox editBoxLanPort12;
        internal RibbonDropDown dropDownGpibNiBoardId12;
        internal RibbonDropDown dropDownGpibNiAddress12;
        internal RibbonDropDown dropDownGpibContecBoardId12;
        internal RibbonDropDown dropDownGpibContecAddress12;
        internal RibbonBox boxVisaAddress12;
        internal RibbonComboBox comboBoxVisaAddress12;

        /// <summary>
        /// ロード時
        /// </summary>
        private void Ribbon_Load(object sender, RibbonUIEventArgs e)
        {
            // 設定の長さ補充
            ExtendSettings();

            // UIカルチャ設定
            InitializeUICulture();

            // version表示
            InitialiseVersion();

            // Control配列作成
            CreateControlArrayList();

            // Controlリソース設定
            UpdateControlResource();

            // 設定読み込み                
            LoadSettings();

            // Interface-Group 表示全更新
            UpdateInterfaceVisibleAll();

            // Interface-Group 表示
            UpdateGroupBoxVisible(ShowIF_Page);

            // タイマ分解能を1msにする
            // (sleep関数やWaitの精度向上のため)
            timeBeginPeriod(1);
        }

        /// <summary>
        /// 設定拡張
        /// </summary>
        private void ExtendSettings()
        {
            // Each per-interface setting list must hold exactly InterfaceCount entries so that
            // code indexing by interface number 0 to 11 never runs past the end. Settings saved
            // while fewer interfaces existed come back shorter, so each list is padded here with a
            // default for the missing slots. Existing entries are never changed or removed, and a
            // list already at or above twelve entries is left alone because the loop count is zero
            // or negative.
            for (int i = InterfaceCount - Properties.Settings.Default.Interface.Count; i > 0; i--)
                Properties.Settings.Default.Interface.Add("0");

            // Worked example: a saved list with 6 entries gets 12 - 6 = 6 copies of "9600"
            // appended, so interfaces 7 to 12 start at that speed while 1 to 6 keep their stored
            // values.
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsSpeed.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceRsSpeed.Add("9600");

            // Every missing slot gets the same IP address string, so several newly added network
            // interfaces start with identical targets until the user edits them.
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceLanIp.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceLanIp.Add("192.168.1.1");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceLanPort.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceLanPort.Add("6866");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibNiBoardId.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceGpibNiBoardId.Add("0");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibNiAddress.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceGpibNiAddress.Add("1");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibContecBoardId.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceGpibContecBoardId.Add("1");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibContecAddress.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceGpibContecAddress.Add("1");

            // The VISA address is padded with an empty string, so readers of this list must accept
            // an empty address for interfaces never configured.
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceVisaAddress.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceVisaAddress.Add("");

            // The COM port default is also empty rather than a port name, because which ports
            // exist depends on the machine.
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsComport.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceRsComport.Add("");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsData.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceRsData.Add("1");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsParity.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceRsParity.Add("0");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsStopBits.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceRsStopBits.Add("0");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceTerminator.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceTerminator.Add("1");

            // Flags are stored as the text "True" or "False", not as bool, so readers must parse
            // them and the spelling must stay parseable by bool.Parse.
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsFlowXon.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceRsFlowXon.Add("False");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsFlowRts.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceRsFlowRts.Add("True");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsFlowDsr.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceRsFlowDsr.Add("True");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibContecEoi.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceGpibContecEoi.Add("True");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibNiEoi.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceGpibNiEoi.Add("True");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibNiDcl.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceGpibNiDcl.Add("True");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibContecDcl.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceGpibContecDcl.Add("True");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceCharset.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceCharset.Add("0");

            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceVisaEom.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceVisaEom.Add("False");

            // These lists are padded in the same pass before the ribbon reads any setting.
            // LoadSettings runs later in Ribbon_Load and relies on every list already being full
            // length.
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceVirtualScpi.Count; i > 0; i--)
                Properties.Settings.Default.InterfaceVirtualScpi.Add("True");
        }

        /// <summary>
        /// 言語初期化
        /// </summary>
        private void InitializeUICulture()
        {
            // The UI culture follows the language ID Office reports for its own interface, so
            // resources chosen by UpdateControlResource match Office instead of the Windows
            // locale. This must run before control resources are applied in Ribbon_Load, or the
            // labels would load in the previous culture. An ID unknown to CultureInfo throws here
            // and stops the rest of the load.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Globals.ThisAddIn.Application.LanguageSettings[Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI]);
        }

        /// <summary>
        /// version初期化
        /// </summary>
        private void InitialiseVersion()
        {
            // The label shows whatever Tools.GetVersionStr returns after the fixed "Version "
            // prefix.
            labelVersion.Label = string.Format("Version {0}", Tools.GetVersionStr());
        }
    }
}
