/*
 * The ribbon's handlers and the parts of its load that the other files call: the per-slot handlers
 * joined in CreateControlArrayList, the shared buttons and boxes joined in InitializeComponent, the
 * paging of the interface groups, the COM port and VISA lists, and the Command methods behind
 * ExportFunctions. Every handler writes the setting its control stands for and saves at once.
 */
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows.Forms;

namespace SequenceMaker
{
    public partial class Ribbon
    {
        /// <summary>
        /// Labels of the interface types in INTERFACE_TYPE order; CreateControlArrayList replaces
        /// the first and the last with the localized "not used" and "virtual".
        /// </summary>
        public static string[] InterfaceString = { "Not used", "RS-232C/USB", "LAN", "GPIB (NI)", "GPIB (CONTEC)", "VISA", "Virtual" };

        /// <summary>
        /// Command tables of the virtual interfaces, one per slot.
        /// </summary>
        public static VirtualInterfaceConfig virtualInterfaceConfig = new VirtualInterfaceConfig(InterfaceCount, VirtualInterfaceCommandCount);
        /// <summary>
        /// LoadSettings calls LoadVirtualInterfaceConfig first, and that call sets this path, so
        /// the later saves from the handlers below have a file to write.
        /// </summary>
        private string virtualInterfaceConfigFilename;

        /// <summary>
        /// The command monitor window while it is open; ExcelControl feeds it.
        /// </summary>
        public static Form_CommandMonitor commandMonitorForm;

        /// <summary>
        /// This is null while interval start is off. UpdateIntervalTimer disposes it and builds a
        /// new one on every change, and as a Windows Forms timer its Tick runs on the UI thread.
        /// </summary>
        private Timer intervalTimer;

        /// <summary>
        /// Pushes every stored value into the ribbon in order. The virtual tables load first, which
        /// also sets their file path. The control and option boxes follow, then the interval state,
        /// which also rebuilds the timer, and finally each slot's interface controls.
        /// </summary>
        private void LoadSettings()
        {
            LoadVirtualInterfaceConfig();

            editBoxTimeout.Text = Properties.Settings.Default.ControlTimeout;
            editBoxWait.Text = Properties.Settings.Default.ControlWait;
            editBoxRepeatNum.Text = Properties.Settings.Default.ControlRepeatNum;

            checkBoxSendCheck.Checked = Properties.Settings.Default.OptionSendCheck;
            checkBoxOverWrite.Checked = Properties.Settings.Default.OptionOverWrite;
            checkBoxSeparateComma.Checked = Properties.Settings.Default.OptionSeparateComma;

            ShowIntervalSetting();

            for (int i = 0; i < InterfaceCount; i++)
            {
                InterfaceParameter interfaceSetting = new InterfaceParameter();
                // CommandGetInterfaceSetting takes a one-based slot number, while
                // ShowInterfaceSetting takes the zero-based index, hence i + 1 here and i on the
                // next line.
                CommandGetInterfaceSetting(ref interfaceSetting, i + 1);
                ShowInterfaceSetting(interfaceSetting, i);
            }
        }

        /// <summary>
        /// Shows the interface groups of one page (InterfaceCountPerPage slots) and hides the rest.
        /// </summary>
        private void UpdateGroupBoxVisible(int page)
        {
            // Integer division assigns slots to pages. For example, with 4 slots per page, slots 0
            // to 3 are page 0 and slots 4 to 7 are page 1.
            for (int i = 0; i < groupInterfaces.Count; i++)
            {
                ((RibbonGroup)groupInterfaces[i]).Visible = i / InterfaceCountPerPage == page;
            }
        }

        private void buttonPrevPage_Click(object sender, RibbonControlEventArgs e)
        {
            // Page 0 is the first page, so the decrement happens only while there is a page before
            // this one.
            if (ShowIF_Page > 0)
            {
                UpdateGroupBoxVisible(--ShowIF_Page);
            }
        }

        private void buttonNextPage_Click(object sender, RibbonControlEventArgs e)
        {
            // The last page index is InterfaceCount / InterfaceCountPerPage - 1. For example, 12
            // slots at 4 per page give a last page of 2, so Next does nothing on page 2.
            if (ShowIF_Page < InterfaceCount / InterfaceCountPerPage - 1)
            {
                UpdateGroupBoxVisible(++ShowIF_Page);
            }
        }

        #region COM ports and VISA addresses

        /// <summary>
        /// Fills every COM drop-down with the ports present; refresh asks the system again,
        /// otherwise the last list is used. Validator reads the count.
        /// </summary>
        private void UpdateRsComport(bool refresh)
        {
            // Without refresh the cached comportList is reused, as the reset button does, and the
            // system is not scanned again.
            if (refresh)
            {
                Communication.Comport comports = new Communication.Comport();
                comports.GetComportNames();
                comportList = comports.GetComportNamesAll();
            }
            // The count is written to the settings every time, but it is saved only by a caller
            // that calls Save, such as the port update button.
            Properties.Settings.Default.InterfaceRsComportCount = comportList.Count;

            foreach (RibbonDropDown dd in dropDownRsComports)
            {
                // Items are cleared first so that repeated updates do not list a port twice. The
                // caller reselects the saved port afterwards through
                // UpdateRsComportSelectedItemIndex.
                dd.Items.Clear();
                foreach (string name in comportList)
                {
                    dd.Items.Add(NewItem(name));
                }
            }
        }

        /// <summary>
        /// Selects each slot's saved COM port where the list holds it.
        /// </summary>
        private void UpdateRsComportSelectedItemIndex()
        {
            for (int i = 0; i < dropDownRsComports.Count; i++)
            {
                // A saved port missing from the new list, such as COM5 when only COM1 and COM3 are
                // listed, leaves that drop-down's selection and the saved value as they are.
                int index = comportList.IndexOf(Properties.Settings.Default.InterfaceRsComport[i]);
                if (index >= 0)
                {
                    ((RibbonDropDown)dropDownRsComports[i]).SelectedItemIndex = index;
                }
            }
        }

        private void UpdateVisaAddress()
        {
            // The list is filled by reference and then copied into every VISA combo box. The
            // boxes' Text is not set here, so an address already typed stays.
            new Communication.VISA().EnumVisaAddress(ref visaaddressList);
            foreach (RibbonComboBox cb in comboBoxVisaAddresses)
            {
                cb.Items.Clear();
                foreach (string address in visaaddressList)
                {
                    cb.Items.Add(NewItem(address));
                }
            }
        }

        #endregion

        #region Per-slot handlers

        /// <summary>
        /// Writes value into the sender's slot of setting and saves; returns the slot index.
        /// </summary>
        private int SaveSlotSetting(StringCollection setting, ArrayList controls, object sender, string value)
        {
            // The sender's position in its per-slot list is its zero-based slot, because every
            // list holds its controls in slot order.
            int index = controls.IndexOf(sender);
            setting[index] = value;
            // Save writes all user settings at once, not only the one just changed.
            Properties.Settings.Default.Save();
            return index;
        }

        private void groupInterface_DialogLauncherClick(object sender, RibbonControlEventArgs e)
        {
            Form_InterfaceOption form = new Form_InterfaceOption();
            // Integer division turns the group's position into the page its slot is on, and that
            // page number is passed as Tabno.
            form.Tabno = groupInterfaces.IndexOf(sender) / InterfaceCountPerPage;
            form.ComportList = comportList;
            form.VisaaddressList = visaaddressList;
            form.ShowDialog();
            form.Dispose();

            // The dialog saved what it changed; the ribbon shows it.
            LoadSettings();
        }

        private void dropDownInterface_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            // The stored value is the item index, which follows the INTERFACE_TYPE order of
            // InterfaceString. UpdateInterfaceVisible then shows the controls for the chosen type
            // in that slot.
            int index = SaveSlotSetting(Properties.Settings.Default.Interface, dropDownInterfaces, sender, ((RibbonDropDown)sender).SelectedItemIndex.ToString());
            UpdateInterfaceVisible(index);
        }

        private void dropDownRsComport_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            // The port's label is stored, not its index, so the saved port still matches after the
            // list changes order.
            SaveSlotSetting(Properties.Settings.Default.InterfaceRsComport, dropDownRsComports, sender, ((RibbonDropDown)sender).SelectedItem.Label);
        }

        private void buttonRsComportUpdate_Click(object sender, RibbonControlEventArgs e)
        {
            // The list is rescanned, each slot's saved port is reselected, and then the port count
            // that UpdateRsComport wrote is saved.
            UpdateRsComport(true);
            UpdateRsComportSelectedItemIndex();
            Properties.Settings.Default.Save();
        }

        private void comboBoxRsSpeed_TextChanged(object sender, RibbonControlEventArgs e)
        {
            // Every edit is stored as the typed text. It is parsed only when
            // CommandGetInterfaceSetting reads it back, where text that does not parse becomes 0.
            SaveSlotSetting(Properties.Settings.Default.InterfaceRsSpeed, comboBoxRsSpeeds, sender, ((RibbonComboBox)sender).Text);
        }

        private void editBoxLanIp_TextChanged(object sender, RibbonControlEventArgs e)
        {
            SaveSlotSetting(Properties.Settings.Default.InterfaceLanIp, editBoxLanIps, sender, ((RibbonEditBox)sender).Text);
        }

        private void editBoxLanPort_TextChanged(object sender, RibbonControlEventArgs e)
        {
            SaveSlotSetting(Properties.Settings.Default.InterfaceLanPort, editBoxLanPorts, sender, ((RibbonEditBox)sender).Text);
        }

        private void dropDownGpibNiBoardId_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            SaveSlotSetting(Properties.Settings.Default.InterfaceGpibNiBoardId, dropDownGpibNiBoardIds, sender, ((RibbonDropDown)sender).SelectedItemIndex.ToString());
        }

        private void dropDownGpibNiAddress_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            SaveSlotSetting(Properties.Settings.Default.InterfaceGpibNiAddress, dropDownGpibNiAddresss, sender, ((RibbonDropDown)sender).SelectedItemIndex.ToString());
        }

        private void dropDownGpibContecBoardIds_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            // Board ids are stored from 1.
            SaveSlotSetting(Properties.Settings.Default.InterfaceGpibContecBoardId, dropDownGpibContecBoardIds, sender, (((RibbonDropDown)sender).SelectedItemIndex + 1).ToString());
        }

        private void dropDownGpibContecAddress_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            SaveSlotSetting(Properties.Settings.Default.InterfaceGpibContecAddress, dropDownGpibContecAddresss, sender, ((RibbonDropDown)sender).SelectedItemIndex.ToString());
        }

        private void comboBoxVisaAddress_TextChanged(object sender, RibbonControlEventArgs e)
        {
            SaveSlotSetting(Properties.Settings.Default.InterfaceVisaAddress, comboBoxVisaAddresses, sender, ((RibbonComboBox)sender).Text);
        }

        private void buttonVisaAddressUpdate_Click(object sender, RibbonControlEventArgs e)
        {
            UpdateVisaAddress();
        }

        /// <summary>
        /// Edits the command table of the slot in the button's Tag (1 to 12).
        /// </summary>
        private void buttonVirtualCommand_Click(object sender, RibbonControlEventArgs e)
        {
            // The unboxing cast needs Tag to hold the one-based slot number as an int.
            int interfaceNo = (int)((RibbonButton)sender).Tag;
            // The form edits a deep copy, so pressing Cancel leaves the stored table untouched.
            Form_VirtualCommand form = new Form_VirtualCommand(interfaceNo, virtualInterfaceConfig.GetVirtualCommands(interfaceNo).DeepClone());
            if (form.ShowDialog() == DialogResult.OK)
            {
                // On OK the edited copy replaces the stored table, and the whole config is written
                // to its XML file at once.
                virtualInterfaceConfig.SetVirtualCommands(interfaceNo, form.VirtualCommands);
                SaveVirtualInterfaceConfig();
            }
            form.Dispose();
        }

        #endregion

        #region Control, option and interval

        private void buttonStart_Click(object sender, RibbonControlEventArgs e)
        {
            CommandStart();
        }

        private void buttonSingleStart_Click(object sender, RibbonControlEventArgs e)
        {
            // Start is called with true here, while CommandStart calls it with no argument.
            excelControl.Start(true);
        }

        private void buttonStop_Click(object sender, RibbonControlEventArgs e)
        {
            CommandStop();
        }

        private void editBoxTimeout_TextChanged(object sender, RibbonControlEventArgs e)
        {
            // The text is stored as typed, and CommandGetControlSetting parses it when it is read.
            Properties.Settings.Default.ControlTimeout = editBoxTimeout.Text;
            Properties.Settings.Default.Save();
        }

        private void editBoxWait_TextChanged(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.ControlWait = editBoxWait.Text;
            Properties.Settings.Default.Save();
        }

        private void editBoxRepeatNum_TextChanged(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.ControlRepeatNum = editBoxRepeatNum.Text;
            Properties.Settings.Default.Save();
        }

        private void checkBoxSendCheck_Click(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.OptionSendCheck = checkBoxSendCheck.Checked;
            Properties.Settings.Default.Save();
        }

        private void checkBoxOverWrite_Click(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.OptionOverWrite = checkBoxOverWrite.Checked;
            Properties.Settings.Default.Save();
        }

        private void checkBoxSeparateComma_Click(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.OptionSeparateComma = checkBoxSeparateComma.Checked;
            Properties.Settings.Default.Save();
        }

        private void checkBoxIntervalStart_Click(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.IntervalStart = checkBoxIntervalStart.Checked;
            Properties.Settings.Default.Save();
            // UpdateIntervalTimer reads the saved values back, so the setting must be written
            // before the timer is rebuilt.
            UpdateIntervalTimer();
        }

        private void editBoxIntervalTime_TextChanged(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.IntervalTime = editBoxIntervalTime.Text;
            Properties.Settings.Default.Save();
            // Each keystroke rebuilds the timer. A partial entry that does not parse gives a time
            // of 0, and then no timer runs.
            UpdateIntervalTimer();
        }

        /// <summary>
        /// While the interval start is ticked, the sequence starts every IntervalTime seconds;
        /// a tick that comes while a run is going is skipped.
        /// </summary>
        private void UpdateIntervalTimer()
        {
            // The old timer is disposed even when the new settings keep it on, so a changed period
            // takes effect at once and the count starts again from zero.
            if (intervalTimer != null)
            {
                intervalTimer.Dispose();
                intervalTimer = null;
            }
            IntervalParameter intervalSetting = new IntervalParameter();
            CommandGetIntervalSetting(ref intervalSetting);
            // A time of 0, a negative time or a time that does not parse leaves no timer running,
            // even with Start ticked.
            if (intervalSetting.Start && intervalSetting.Time > 0)
            {
                intervalTimer = new Timer();
                // Seconds become milliseconds with a floor of 1. For example, 2.5 gives 2500, and
                // 0.0004 gives 0.4, which Max raises to 1 before the cast.
                intervalTimer.Interval = (int)Math.Max(1, intervalSetting.Time * 1000);
                intervalTimer.Tick += (s, ev) =>
                {
                    // A tick that comes while a run is going is dropped, not queued, so runs do
                    // not overlap and the next start waits for a later tick.
                    if (!CommandGetStatus())
                    {
                        CommandStart();
                    }
                };
                intervalTimer.Start();
            }
        }

        #endregion

        #region Tool and help

        private void buttonCommandMonitor_Click(object sender, RibbonControlEventArgs e)
        {
            // Only one monitor window exists at a time. A new one is created when none has been
            // opened or the last one was closed and disposed.
            if (commandMonitorForm == null || commandMonitorForm.IsDisposed)
            {
                commandMonitorForm = new Form_CommandMonitor();
                commandMonitorForm.Show();
            }
            else
            {
                // A minimized monitor window is restored first and then brought to the front.
                if (IsIconic(commandMonitorForm.Handle))
                {
                    ShowWindowAsync(commandMonitorForm.Handle, SW_RESTORE);
                }
                SetForegroundWindow(commandMonitorForm.Handle);
            }
        }

        private void buttonDeviceManager_Click(object sender, RibbonControlEventArgs e)
        {
            // Process.Start passes the name to the shell, which opens the Device Manager console.
            // ncpa.cpl below opens Network Connections in the same way.
            Process.Start("devmgmt.msc");
        }

        private void buttonNetwork_Click(object sender, RibbonControlEventArgs e)
        {
            Process.Start("ncpa.cpl");
        }

        private void buttonReset_Click(object sender, RibbonControlEventArgs e)
        {
            // ExtendSettings runs between Reset and Save, so whatever it changes is saved together
            // with the default values.
            Properties.Settings.Default.Reset();
            ExtendSettings();
            Properties.Settings.Default.Save();
            // The virtual command tables are cleared and written back too, so they match the reset
            // settings.
            virtualInterfaceConfig.ClearVirtualCommands();
            SaveVirtualInterfaceConfig();
            // The cached port list is reused rather than rescanned before LoadSettings shows the
            // reset values in every control.
            UpdateRsComport(false);
            LoadSettings();
        }

        private void buttonManual_Click(object sender, RibbonControlEventArgs e)
        {
            // explorer.exe opens an address in the default browser.
            Process.Start("explorer.exe", Properties.Resources.UrlManual);
        }

        private void buttonBrilavelWeb_Click(object sender, RibbonControlEventArgs e)
        {
            Process.Start("explorer.exe", Properties.Resources.UrlWeb);
        }

        private void buttonVersion_Click(object sender, RibbonControlEventArgs e)
        {
            new Update().Execution();
        }

        #endregion

        #region Automation (ExportFunctions)

        public bool CommandGetStatus()
        {
            // This is true while a sequence run is going, and the interval timer reads it to skip
            // ticks.
            return excelControl.isstart;
        }

        public void CommandStart()
        {
            excelControl.Start();
        }

        /// <summary>
        /// Stops the run; a sheet holding #FINAL runs that block first.
        /// </summary>
        public void CommandStop()
        {
            excelControl.Stop(true);
        }

        public void CommandGetControlSetting(ref ControlParameter controlSetting)
        {
            // The stored texts are parsed here, at read time, because the ribbon handlers save
            // them exactly as typed.
            StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlTimeout, out double timeout);
            StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlWait, out double wait);
            StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlRepeatNum, out int repeatNum);
            controlSetting.Timeout = timeout;
            controlSetting.Wait = wait;
            controlSetting.RepeatNum = repeatNum;
        }

        public void CommandSetControlSetting(ControlParameter controlSetting)
        {
            // The values are saved before the boxes are set, so the boxes show the stored text in
            // the current culture's number format.
            Properties.Settings.Default.ControlTimeout = controlSetting.Timeout.ToString();
            Properties.Settings.Default.ControlWait = controlSetting.Wait.ToString();
            Properties.Settings.Default.ControlRepeatNum = controlSetting.RepeatNum.ToString();
            Properties.Settings.Default.Save();

            editBoxTimeout.Text = Properties.Settings.Default.ControlTimeout;
            editBoxWait.Text = Properties.Settings.Default.ControlWait;
            editBoxRepeatNum.Text = Properties.Settings.Default.ControlRepeatNum;
        }

        /// <summary>
        /// The mirror of CommandSetOptionSetting: fills optionSetting from the settings.
        /// </summary>
        public void CommandGetOptionSetting(ref OptionParameter optionSetting)
        {
            optionSetting.SendCheck = Properties.Settings.Default.OptionSendCheck;
            optionSetting.NotOverWriteMsg = Properties.Settings.Default.OptionNotOverWriteMsg;
            optionSetting.NotEndMsg = Properties.Settings.Default.OptionNotEndMsg;
            optionSetting.TimeLog = Properties.Settings.Default.OptionTimeLog;
            optionSetting.CommTimeLog = Properties.Settings.Default.OptionCommTimeLog;
            optionSetting.OverWrite = Properties.Settings.Default.OptionOverWrite;
            optionSetting.SeparateComma = Properties.Settings.Default.OptionSeparateComma;
            optionSetting.ExponentFormat = Properties.Settings.Default.OptionExponentFormat;
            optionSetting.LineAccessToken = Properties.Settings.Default.OptionLineAccessToken;
            optionSetting.ContecDigitalIoDeviceName = Properties.Settings.Default.OptionContecDigitalIoDeviceName;
            optionSetting.CameraEnable = Properties.Settings.Default.OptionCameraEnable;
            optionSetting.CameraDeviceName = Properties.Settings.Default.OptionCameraSelect;
            // The delimiters are copied into a new list, so the caller's edits do not reach the
            // settings until CommandSetOptionSetting copies them back.
            optionSetting.SeparateDelimiter = new List<string>();
            foreach (string delimiter in Properties.Settings.Default.OptionSeparateDelimiter)
            {
                optionSetting.SeparateDelimiter.Add(delimiter);
            }
        }

        #endregion
    }
}
