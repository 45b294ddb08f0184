/*
 * Sets up the add-in's ribbon tab when Office loads it, using the user's saved per-interface
 * settings. The load handler runs a fixed chain of steps. First it pads every per-interface
 * settings collection to twelve entries. It then sets the thread's UI culture from Office, builds
 * the control lists, applies resources, restores the saved values, sets which groups are visible,
 * and finally raises the timer resolution. The per-interface values live in the string collections
 * of Properties.Settings.Default, one entry per interface slot in slot order. ShowIF_Page records
 * which page of interface groups is on screen.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;

namespace SequenceMaker
{
    public partial class Ribbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Number of separator delimiters in a settings file's option list.
        /// </summary>
        public const int SeparateDelimiterCount = 6;

        /// <summary>
        /// Number of interface slots. The padding in ExtendSettings fills every per-interface
        /// setting collection to this length, and the numbered control sets below run from 1 to
        /// this value.
        /// </summary>
        public const int InterfaceCount = 12;
        public const int VirtualInterfaceCommandCount = 100;
        /// <summary>
        /// Interface groups are shown this many at a time, so twelve interfaces split into 12 / 3 =
        /// 4 pages.
        /// </summary>
        public const int InterfaceCountPerPage = 3;
        public const string DefaultSettingFile = "SequenceMakerDefault.xml";
        /// <summary>
        /// Page of interface groups currently shown. It starts at 0, so the load handler passes 0
        /// to UpdateGroupBoxVisible and the first page appears on load.
        /// </summary>
        private int ShowIF_Page = 0;

        /// <summary>
        /// Designer container for components that need disposing with the ribbon.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal Microsoft.Office.Tools.Ribbon.RibbonTab SequenceMaker;
        /// <summary>
        /// Each interface slot has its own group and controls with the same numeric suffix. Suffix
        /// N is slot N, from 1 to InterfaceCount. The group holds the interface-type dropdown plus
        /// serial, LAN, two GPIB variants and a VISA address box for that slot.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupControl;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface1;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport1;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed1;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp1;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort1;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress1;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport1;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId1;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress1;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface2;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface2;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport2;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport2;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed2;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp2;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort2;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId2;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress2;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId2;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress2;
        /// <summary>
        /// Controls shared by all interfaces: paging between interface groups, timeout, wait,
        /// repeat count, option checkboxes, tool and help groups, and the version label.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterfaceChange;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxTimeout;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxWait;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxRepeatNum;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupOption;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox checkBoxSendCheck;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox checkBoxOverWrite;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox checkBoxSeparateComma;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupTool;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupHelp;
        internal Microsoft.Office.Tools.Ribbon.RibbonLabel labelVersion;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface3;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface3;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport3;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport3;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed3;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp3;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort3;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId3;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress3;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId3;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress3;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface4;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface4;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport4;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport4;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed4;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp4;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort4;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId4;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress4;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId4;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress4;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface5;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface5;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport5;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport5;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed5;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp5;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort5;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId5;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress5;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId5;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress5;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface6;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface6;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport6;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport6;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed6;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp6;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort6;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId6;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress6;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId6;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress6;
        /// <summary>
        /// The VISA address boxes for slots 1 to 6 were declared after the other controls of those
        /// slots. For slots 7 to 12 they appear inside each slot's own block.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress1;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress1;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress2;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress2;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress3;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress3;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress4;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress4;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress5;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress5;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress6;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress6;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox box1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface7;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface7;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport7;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport7;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed7;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp7;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort7;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId7;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress7;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId7;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress7;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress7;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress7;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface8;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface8;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport8;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport8;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed8;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp8;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort8;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId8;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress8;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId8;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress8;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress8;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress8;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface9;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface9;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport9;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport9;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed9;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp9;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort9;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId9;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress9;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId9;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress9;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress9;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress9;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface10;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface10;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport10;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport10;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed10;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp10;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort10;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId10;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress10;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId10;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress10;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress10;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress10;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface11;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface11;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport11;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport11;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed11;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp11;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort11;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId11;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress11;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId11;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress11;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress11;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress11;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterface12;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownInterface12;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxRsComport12;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownRsComport12;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxRsSpeed12;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanIp12;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxLanPort12;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiBoardId12;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibNiAddress12;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecBoardId12;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownGpibContecAddress12;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox boxVisaAddress12;
        internal Microsoft.Office.Tools.Ribbon.RibbonComboBox comboBoxVisaAddress12;
        /// <summary>
        /// Controls for the interval feature: a checkbox to start it and an edit box for its time.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInterval;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox checkBoxIntervalStart;
        internal Microsoft.Office.Tools.Ribbon.RibbonEditBox editBoxIntervalTime;

        /// <summary>
        /// Win32 window functions imported from user32. They give a window focus, change how it is
        /// shown, and report whether it is minimised.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Multimedia timer functions from winmm. Each timeBeginPeriod call stays in force for the
        /// process until a timeEndPeriod with the same period value.
        /// </summary>
        [DllImport("winmm.dll")]
        private static extern uint timeBeginPeriod(uint uPeriod);
        [DllImport("winmm.dll")]
        private static extern uint timeEndPeriod(uint uPeriod);
        /// <summary>
        /// The Win32 show command that restores a minimised window to its previous size and
        /// position; it is the value passed as nCmdShow.
        /// </summary>
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Runs once when Office loads the ribbon. The order of the calls below matters, because
        /// later steps rely on state the earlier ones set up.
        /// </summary>
        private void Ribbon_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e)
        {
            // Runs before LoadSettings and anything else that reads per-interface settings. By
            // then each collection holds at least InterfaceCount entries, so every slot index from
            // 0 to 11 has a value.
            this.ExtendSettings();
            // The UI culture is set before UpdateControlResource. Anything it resolves through
            // CurrentUICulture then follows Office's UI language rather than the Windows default.
            this.InitializeUICulture();
            this.InitialiseVersion();
            // Control lists are built before resources and settings are applied, since those steps
            // may work through the lists rather than through each numbered field.
            this.CreateControlArrayList();
            this.UpdateControlResource();
            this.LoadSettings();
            // Visibility is set only after the saved settings are restored, so each group's shown
            // controls match the interface type just loaded.
            this.UpdateInterfaceVisibleAll();
            // Shows the page held in ShowIF_Page, which is 0 at load.
            this.UpdateGroupBoxVisible(this.ShowIF_Page);
            // Requests a 1 ms system timer resolution so sleeps and timers in the process can fire
            // close to the millisecond. Nothing in this handler calls the matching
            // timeEndPeriod(1).
            timeBeginPeriod(1);

        }

        /// <summary>
        /// Brings every per-interface string collection in user settings up to InterfaceCount
        /// entries by appending a default for each missing slot. Existing entries keep their
        /// positions, so slot i keeps what was saved for it. Collections that are already long
        /// enough, or longer, are left untouched and not trimmed. Each collection must exist,
        /// because its Count is read directly.
        /// </summary>
        private void ExtendSettings()
        {
            // Loop pattern shared by every block below. i starts at the shortfall and counts down,
            // so exactly that many defaults are appended. Example: with 9 saved entries, i runs 3,
            // 2, 1 and three entries are added, giving 12. With 12 or more, i starts at 0 or below
            // and the body never runs.
            for (int i = InterfaceCount - Properties.Settings.Default.Interface.Count; i > 0; i--)
            {
                // New slots get interface type "0".
                Properties.Settings.Default.Interface.Add("0");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsSpeed.Count; i > 0; i--)
            {
                // Default serial speed for a new slot is 9600.
                Properties.Settings.Default.InterfaceRsSpeed.Add("9600");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceLanIp.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceLanIp.Add("192.168.1.1");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceLanPort.Count; i > 0; i--)
            {
                // Default LAN port text for new slots; it is stored as a string like every other
                // value here.
                Properties.Settings.Default.InterfaceLanPort.Add("6866");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibNiBoardId.Count; i > 0; i--)
            {
                // NI GPIB defaults: board id 0 and device address 1. The Contec pair below
                // defaults both board id and address to 1 instead.
                Properties.Settings.Default.InterfaceGpibNiBoardId.Add("0");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibNiAddress.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceGpibNiAddress.Add("1");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibContecBoardId.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceGpibContecBoardId.Add("1");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibContecAddress.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceGpibContecAddress.Add("1");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceVisaAddress.Count; i > 0; i--)
            {
                // New slots get an empty VISA address; no resource is filled in.
                Properties.Settings.Default.InterfaceVisaAddress.Add("");
            }

            // Serial line options for new slots: empty port text, data, parity and stop-bit codes,
            // and the terminator code. XON flow control is off while RTS and DSR flow control are
            // on.
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsComport.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceRsComport.Add("");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsData.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceRsData.Add("1");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsParity.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceRsParity.Add("0");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsStopBits.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceRsStopBits.Add("0");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceTerminator.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceTerminator.Add("1");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsFlowXon.Count; i > 0; i--)
            {
                // Boolean options are kept as the text "True" or "False", the same strings
                // bool.ToString produces, so parsing them back yields the flag.
                Properties.Settings.Default.InterfaceRsFlowXon.Add("False");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsFlowRts.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceRsFlowRts.Add("True");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceRsFlowDsr.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceRsFlowDsr.Add("True");
            }

            // GPIB and VISA line-control defaults. EOI and DCL are on for both GPIB variants, and
            // VISA DCL is on. VISA EOM is off, and the character set code is "0".
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibContecEoi.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceGpibContecEoi.Add("True");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibNiEoi.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceGpibNiEoi.Add("True");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibNiDcl.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceGpibNiDcl.Add("True");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceGpibContecDcl.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceGpibContecDcl.Add("True");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceCharset.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceCharset.Add("0");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceVisaDcl.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceVisaDcl.Add("True");
            }
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceVisaEom.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceVisaEom.Add("False");
            }

            // Virtual interfaces default to the SCPI option being on.
            for (int i = InterfaceCount - Properties.Settings.Default.InterfaceVirtualScpi.Count; i > 0; i--)
            {
                Properties.Settings.Default.InterfaceVirtualScpi.Add("True");
            }
        }

        /// <summary>
        /// Sets the current thread's UI culture from Office's UI language. LanguageSettings returns
        /// a numeric language id, which the CultureInfo constructor turns into a culture. Only
        /// CurrentUICulture changes; CurrentCulture, which governs number and date formatting,
        /// stays as it was. If the id is unknown to .NET, the constructor throws and the rest of
        /// Ribbon_Load does not run.
        /// </summary>
        private void InitializeUICulture()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Globals.ThisAddIn.Application.LanguageSettings[Office.MsoAppLanguageID.msoLanguageIDUI]);
        }
        /// <summary>
        /// Writes "Version" followed by the string from Tools.GetVersionStr into the ribbon label.
        /// The word "Version" is a fixed format string, not a resource, so it stays the same
        /// whatever the UI culture.
        /// </summary>
        private void InitialiseVersion()
        {
            this.labelVersion.Label = string.Format("Version {0}", Tools.GetVersionStr());
        }
    }
}
