namespace SequenceMaker
{
    partial class Form_InterfaceOption
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_InterfaceOption));
            this.buttonRsComportUpdate = new System.Windows.Forms.Button();
            this.buttonVisaAddressUpdate = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.labelModel = new System.Windows.Forms.Label();
            this.groupBoxCameraOptions = new System.Windows.Forms.GroupBox();
            this.labelCameraDescription = new System.Windows.Forms.Label();
            this.checkBoxCameraEnable = new System.Windows.Forms.CheckBox();
            this.pictureBoxCameraPreview = new System.Windows.Forms.PictureBox();
            this.comboBoxCameraSelect = new System.Windows.Forms.ComboBox();
            this.groupBoxDigitalIoOptions = new System.Windows.Forms.GroupBox();
            this.buttonContecDeviceName = new System.Windows.Forms.Button();
            this.comboBoxContecDeviceName = new System.Windows.Forms.ComboBox();
            this.labelContecDeviceNameDescription = new System.Windows.Forms.Label();
            this.labelContecDeviceName = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.groupBoxSaveAndLoadSettings = new System.Windows.Forms.GroupBox();
            this.labelDefaultSettingFileDescription = new System.Windows.Forms.Label();
            this.buttonLoadSetting = new System.Windows.Forms.Button();
            this.buttonSaveSetting = new System.Windows.Forms.Button();
            this.groupBoxOutputOptions = new System.Windows.Forms.GroupBox();
            this.textBoxSeparateDelimiter6 = new System.Windows.Forms.TextBox();
            this.textBoxSeparateDelimiter5 = new System.Windows.Forms.TextBox();
            this.textBoxSeparateDelimiter4 = new System.Windows.Forms.TextBox();
            this.textBoxSeparateDelimiter3 = new System.Windows.Forms.TextBox();
            this.textBoxSeparateDelimiter2 = new System.Windows.Forms.TextBox();
            this.textBoxSeparateDelimiter1 = new System.Windows.Forms.TextBox();
            this.textBoxExponentFormat = new System.Windows.Forms.TextBox();
            this.labelExponentFormat = new System.Windows.Forms.Label();
            this.checkBoxOverWrite = new System.Windows.Forms.CheckBox();
            this.checkBoxTimeLog = new System.Windows.Forms.CheckBox();
            this.checkBoxSeparateComma = new System.Windows.Forms.CheckBox();
            this.checkBoxCommTimeLog = new System.Windows.Forms.CheckBox();
            this.groupBoxSequenceOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxSendCheck = new System.Windows.Forms.CheckBox();
            this.checkBoxNotOverwriteMsg = new System.Windows.Forms.CheckBox();
            this.checkBoxNotEndMsg = new System.Windows.Forms.CheckBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabControlInterface = new System.Windows.Forms.TabControl();
            this.userControl_InterfaceOption2 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption1 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption3 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption4 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption5 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption6 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption7 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption8 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption9 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption10 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption11 = new SequenceMaker.UserControl_InterfaceOption();
            this.userControl_InterfaceOption12 = new SequenceMaker.UserControl_InterfaceOption();
            this.tabPage5.SuspendLayout();
            this.groupBoxCameraOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCameraPreview)).BeginInit();
            this.groupBoxDigitalIoOptions.SuspendLayout();
            this.groupBoxSaveAndLoadSettings.SuspendLayout();
            this.groupBoxOutputOptions.SuspendLayout();
            this.groupBoxSequenceOptions.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabControlInterface.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonRsComportUpdate
            // 
            resources.ApplyResources(this.buttonRsComportUpdate, "buttonRsComportUpdate");
            this.buttonRsComportUpdate.Name = "buttonRsComportUpdate";
            this.buttonRsComportUpdate.UseVisualStyleBackColor = true;
            this.buttonRsComportUpdate.Click += new System.EventHandler(this.buttonRsComportUpdate_Click);
            // 
            // buttonVisaAddressUpdate
            // 
            resources.ApplyResources(this.buttonVisaAddressUpdate, "buttonVisaAddressUpdate");
            this.buttonVisaAddressUpdate.Name = "buttonVisaAddressUpdate";
            this.buttonVisaAddressUpdate.UseVisualStyleBackColor = true;
            this.buttonVisaAddressUpdate.Click += new System.EventHandler(this.buttonVisaAddressUpdate_Click);
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.labelModel);
            this.tabPage5.Controls.Add(this.groupBoxCameraOptions);
            this.tabPage5.Controls.Add(this.groupBoxDigitalIoOptions);
            this.tabPage5.Controls.Add(this.labelCopyright);
            this.tabPage5.Controls.Add(this.labelVersion);
            this.tabPage5.Controls.Add(this.groupBoxSaveAndLoadSettings);
            this.tabPage5.Controls.Add(this.groupBoxOutputOptions);
            this.tabPage5.Controls.Add(this.groupBoxSequenceOptions);
            resources.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // labelModel
            // 
            resources.ApplyResources(this.labelModel, "labelModel");
            this.labelModel.Name = "labelModel";
            // 
            // groupBoxCameraOptions
            // 
            this.groupBoxCameraOptions.Controls.Add(this.labelCameraDescription);
            this.groupBoxCameraOptions.Controls.Add(this.checkBoxCameraEnable);
            this.groupBoxCameraOptions.Controls.Add(this.pictureBoxCameraPreview);
            this.groupBoxCameraOptions.Controls.Add(this.comboBoxCameraSelect);
            resources.ApplyResources(this.groupBoxCameraOptions, "groupBoxCameraOptions");
            this.groupBoxCameraOptions.Name = "groupBoxCameraOptions";
            this.groupBoxCameraOptions.TabStop = false;
            // 
            // labelCameraDescription
            // 
            resources.ApplyResources(this.labelCameraDescription, "labelCameraDescription");
            this.labelCameraDescription.Name = "labelCameraDescription";
            // 
            // checkBoxCameraEnable
            // 
            resources.ApplyResources(this.checkBoxCameraEnable, "checkBoxCameraEnable");
            this.checkBoxCameraEnable.Name = "checkBoxCameraEnable";
            this.checkBoxCameraEnable.UseVisualStyleBackColor = true;
            this.checkBoxCameraEnable.CheckedChanged += new System.EventHandler(this.checkBoxCameraEnable_CheckedChanged);
            // 
            // pictureBoxCameraPreview
            // 
            this.pictureBoxCameraPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBoxCameraPreview, "pictureBoxCameraPreview");
            this.pictureBoxCameraPreview.Name = "pictureBoxCameraPreview";
            this.pictureBoxCameraPreview.TabStop = false;
            // 
            // comboBoxCameraSelect
            // 
            this.comboBoxCameraSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCameraSelect.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCameraSelect, "comboBoxCameraSelect");
            this.comboBoxCameraSelect.Name = "comboBoxCameraSelect";
            this.comboBoxCameraSelect.DropDown += new System.EventHandler(this.comboBoxCameraSelect_DropDown);
            this.comboBoxCameraSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxCameraSelect_SelectedIndexChanged);
            // 
            // groupBoxDigitalIoOptions
            // 
            this.groupBoxDigitalIoOptions.Controls.Add(this.buttonContecDeviceName);
            this.groupBoxDigitalIoOptions.Controls.Add(this.comboBoxContecDeviceName);
            this.groupBoxDigitalIoOptions.Controls.Add(this.labelContecDeviceNameDescription);
            this.groupBoxDigitalIoOptions.Controls.Add(this.labelContecDeviceName);
            resources.ApplyResources(this.groupBoxDigitalIoOptions, "groupBoxDigitalIoOptions");
            this.groupBoxDigitalIoOptions.Name = "groupBoxDigitalIoOptions";
            this.groupBoxDigitalIoOptions.TabStop = false;
            // 
            // buttonContecDeviceName
            // 
            resources.ApplyResources(this.buttonContecDeviceName, "buttonContecDeviceName");
            this.buttonContecDeviceName.Name = "buttonContecDeviceName";
            this.buttonContecDeviceName.UseVisualStyleBackColor = true;
            this.buttonContecDeviceName.Click += new System.EventHandler(this.buttonContecDeviceName_Click);
            // 
            // comboBoxContecDeviceName
            // 
            this.comboBoxContecDeviceName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContecDeviceName.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxContecDeviceName, "comboBoxContecDeviceName");
            this.comboBoxContecDeviceName.Name = "comboBoxContecDeviceName";
            // 
            // labelContecDeviceNameDescription
            // 
            resources.ApplyResources(this.labelContecDeviceNameDescription, "labelContecDeviceNameDescription");
            this.labelContecDeviceNameDescription.Name = "labelContecDeviceNameDescription";
            // 
            // labelContecDeviceName
            // 
            resources.ApplyResources(this.labelContecDeviceName, "labelContecDeviceName");
            this.labelContecDeviceName.Name = "labelContecDeviceName";
            // 
            // labelCopyright
            // 
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.labelCopyright.Name = "labelCopyright";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // groupBoxSaveAndLoadSettings
            // 
            this.groupBoxSaveAndLoadSettings.Controls.Add(this.labelDefaultSettingFileDescription);
            this.groupBoxSaveAndLoadSettings.Controls.Add(this.buttonLoadSetting);
            this.groupBoxSaveAndLoadSettings.Controls.Add(this.buttonSaveSetting);
            resources.ApplyResources(this.groupBoxSaveAndLoadSettings, "groupBoxSaveAndLoadSettings");
            this.groupBoxSaveAndLoadSettings.Name = "groupBoxSaveAndLoadSettings";
            this.groupBoxSaveAndLoadSettings.TabStop = false;
            // 
            // labelDefaultSettingFileDescription
            // 
            resources.ApplyResources(this.labelDefaultSettingFileDescription, "labelDefaultSettingFileDescription");
            this.labelDefaultSettingFileDescription.Name = "labelDefaultSettingFileDescription";
            // 
            // buttonLoadSetting
            // 
            resources.ApplyResources(this.buttonLoadSetting, "buttonLoadSetting");
            this.buttonLoadSetting.Name = "buttonLoadSetting";
            this.buttonLoadSetting.UseVisualStyleBackColor = true;
            this.buttonLoadSetting.Click += new System.EventHandler(this.buttonLoadSetting_Click);
            // 
            // buttonSaveSetting
            // 
            resources.ApplyResources(this.buttonSaveSetting, "buttonSaveSetting");
            this.buttonSaveSetting.Name = "buttonSaveSetting";
            this.buttonSaveSetting.UseVisualStyleBackColor = true;
            this.buttonSaveSetting.Click += new System.EventHandler(this.buttonSaveSetting_Click);
            // 
            // groupBoxOutputOptions
            // 
            this.groupBoxOutputOptions.Controls.Add(this.textBoxSeparateDelimiter6);
            this.groupBoxOutputOptions.Controls.Add(this.textBoxSeparateDelimiter5);
            this.groupBoxOutputOptions.Controls.Add(this.textBoxSeparateDelimiter4);
            this.groupBoxOutputOptions.Controls.Add(this.textBoxSeparateDelimiter3);
            this.groupBoxOutputOptions.Controls.Add(this.textBoxSeparateDelimiter2);
            this.groupBoxOutputOptions.Controls.Add(this.textBoxSeparateDelimiter1);
            this.groupBoxOutputOptions.Controls.Add(this.textBoxExponentFormat);
            this.groupBoxOutputOptions.Controls.Add(this.labelExponentFormat);
            this.groupBoxOutputOptions.Controls.Add(this.checkBoxOverWrite);
            this.groupBoxOutputOptions.Controls.Add(this.checkBoxTimeLog);
            this.groupBoxOutputOptions.Controls.Add(this.checkBoxSeparateComma);
            this.groupBoxOutputOptions.Controls.Add(this.checkBoxCommTimeLog);
            resources.ApplyResources(this.groupBoxOutputOptions, "groupBoxOutputOptions");
            this.groupBoxOutputOptions.Name = "groupBoxOutputOptions";
            this.groupBoxOutputOptions.TabStop = false;
            this.groupBoxOutputOptions.UseCompatibleTextRendering = true;
            // 
            // textBoxSeparateDelimiter6
            // 
            resources.ApplyResources(this.textBoxSeparateDelimiter6, "textBoxSeparateDelimiter6");
            this.textBoxSeparateDelimiter6.Name = "textBoxSeparateDelimiter6";
            // 
            // textBoxSeparateDelimiter5
            // 
            resources.ApplyResources(this.textBoxSeparateDelimiter5, "textBoxSeparateDelimiter5");
            this.textBoxSeparateDelimiter5.Name = "textBoxSeparateDelimiter5";
            // 
            // textBoxSeparateDelimiter4
            // 
            resources.ApplyResources(this.textBoxSeparateDelimiter4, "textBoxSeparateDelimiter4");
            this.textBoxSeparateDelimiter4.Name = "textBoxSeparateDelimiter4";
            // 
            // textBoxSeparateDelimiter3
            // 
            resources.ApplyResources(this.textBoxSeparateDelimiter3, "textBoxSeparateDelimiter3");
            this.textBoxSeparateDelimiter3.Name = "textBoxSeparateDelimiter3";
            // 
            // textBoxSeparateDelimiter2
            // 
            resources.ApplyResources(this.textBoxSeparateDelimiter2, "textBoxSeparateDelimiter2");
            this.textBoxSeparateDelimiter2.Name = "textBoxSeparateDelimiter2";
            // 
            // textBoxSeparateDelimiter1
            // 
            resources.ApplyResources(this.textBoxSeparateDelimiter1, "textBoxSeparateDelimiter1");
            this.textBoxSeparateDelimiter1.Name = "textBoxSeparateDelimiter1";
            // 
            // textBoxExponentFormat
            // 
            resources.ApplyResources(this.textBoxExponentFormat, "textBoxExponentFormat");
            this.textBoxExponentFormat.Name = "textBoxExponentFormat";
            // 
            // labelExponentFormat
            // 
            resources.ApplyResources(this.labelExponentFormat, "labelExponentFormat");
            this.labelExponentFormat.Name = "labelExponentFormat";
            // 
            // checkBoxOverWrite
            // 
            resources.ApplyResources(this.checkBoxOverWrite, "checkBoxOverWrite");
            this.checkBoxOverWrite.Name = "checkBoxOverWrite";
            this.checkBoxOverWrite.UseVisualStyleBackColor = true;
            // 
            // checkBoxTimeLog
            // 
            resources.ApplyResources(this.checkBoxTimeLog, "checkBoxTimeLog");
            this.checkBoxTimeLog.Name = "checkBoxTimeLog";
            this.checkBoxTimeLog.UseVisualStyleBackColor = true;
            // 
            // checkBoxSeparateComma
            // 
            resources.ApplyResources(this.checkBoxSeparateComma, "checkBoxSeparateComma");
            this.checkBoxSeparateComma.Name = "checkBoxSeparateComma";
            this.checkBoxSeparateComma.UseVisualStyleBackColor = true;
            // 
            // checkBoxCommTimeLog
            // 
            resources.ApplyResources(this.checkBoxCommTimeLog, "checkBoxCommTimeLog");
            this.checkBoxCommTimeLog.Name = "checkBoxCommTimeLog";
            this.checkBoxCommTimeLog.UseVisualStyleBackColor = true;
            // 
            // groupBoxSequenceOptions
            // 
            this.groupBoxSequenceOptions.Controls.Add(this.checkBoxSendCheck);
            this.groupBoxSequenceOptions.Controls.Add(this.checkBoxNotOverwriteMsg);
            this.groupBoxSequenceOptions.Controls.Add(this.checkBoxNotEndMsg);
            resources.ApplyResources(this.groupBoxSequenceOptions, "groupBoxSequenceOptions");
            this.groupBoxSequenceOptions.Name = "groupBoxSequenceOptions";
            this.groupBoxSequenceOptions.TabStop = false;
            // 
            // checkBoxSendCheck
            // 
            resources.ApplyResources(this.checkBoxSendCheck, "checkBoxSendCheck");
            this.checkBoxSendCheck.Name = "checkBoxSendCheck";
            this.checkBoxSendCheck.UseVisualStyleBackColor = true;
            // 
            // checkBoxNotOverwriteMsg
            // 
            resources.ApplyResources(this.checkBoxNotOverwriteMsg, "checkBoxNotOverwriteMsg");
            this.checkBoxNotOverwriteMsg.Name = "checkBoxNotOverwriteMsg";
            this.checkBoxNotOverwriteMsg.UseVisualStyleBackColor = true;
            // 
            // checkBoxNotEndMsg
            // 
            resources.ApplyResources(this.checkBoxNotEndMsg, "checkBoxNotEndMsg");
            this.checkBoxNotEndMsg.Name = "checkBoxNotEndMsg";
            this.checkBoxNotEndMsg.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.userControl_InterfaceOption10);
            this.tabPage4.Controls.Add(this.userControl_InterfaceOption11);
            this.tabPage4.Controls.Add(this.userControl_InterfaceOption12);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.userControl_InterfaceOption7);
            this.tabPage3.Controls.Add(this.userControl_InterfaceOption8);
            this.tabPage3.Controls.Add(this.userControl_InterfaceOption9);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.userControl_InterfaceOption4);
            this.tabPage2.Controls.Add(this.userControl_InterfaceOption5);
            this.tabPage2.Controls.Add(this.userControl_InterfaceOption6);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.userControl_InterfaceOption2);
            this.tabPage1.Controls.Add(this.userControl_InterfaceOption1);
            this.tabPage1.Controls.Add(this.userControl_InterfaceOption3);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabControlInterface
            // 
            this.tabControlInterface.Controls.Add(this.tabPage1);
            this.tabControlInterface.Controls.Add(this.tabPage2);
            this.tabControlInterface.Controls.Add(this.tabPage3);
            this.tabControlInterface.Controls.Add(this.tabPage4);
            this.tabControlInterface.Controls.Add(this.tabPage5);
            resources.ApplyResources(this.tabControlInterface, "tabControlInterface");
            this.tabControlInterface.Name = "tabControlInterface";
            this.tabControlInterface.SelectedIndex = 0;
            this.tabControlInterface.SelectedIndexChanged += new System.EventHandler(this.tabControlInterface_SelectedIndexChanged);
            // 
            // userControl_InterfaceOption2
            // 
            this.userControl_InterfaceOption2.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption2, "userControl_InterfaceOption2");
            this.userControl_InterfaceOption2.Name = "userControl_InterfaceOption2";
            // 
            // userControl_InterfaceOption1
            // 
            this.userControl_InterfaceOption1.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption1, "userControl_InterfaceOption1");
            this.userControl_InterfaceOption1.Name = "userControl_InterfaceOption1";
            // 
            // userControl_InterfaceOption3
            // 
            this.userControl_InterfaceOption3.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption3, "userControl_InterfaceOption3");
            this.userControl_InterfaceOption3.Name = "userControl_InterfaceOption3";
            // 
            // userControl_InterfaceOption4
            // 
            this.userControl_InterfaceOption4.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption4, "userControl_InterfaceOption4");
            this.userControl_InterfaceOption4.Name = "userControl_InterfaceOption4";
            // 
            // userControl_InterfaceOption5
            // 
            this.userControl_InterfaceOption5.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption5, "userControl_InterfaceOption5");
            this.userControl_InterfaceOption5.Name = "userControl_InterfaceOption5";
            // 
            // userControl_InterfaceOption6
            // 
            this.userControl_InterfaceOption6.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption6, "userControl_InterfaceOption6");
            this.userControl_InterfaceOption6.Name = "userControl_InterfaceOption6";
            // 
            // userControl_InterfaceOption7
            // 
            this.userControl_InterfaceOption7.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption7, "userControl_InterfaceOption7");
            this.userControl_InterfaceOption7.Name = "userControl_InterfaceOption7";
            // 
            // userControl_InterfaceOption8
            // 
            this.userControl_InterfaceOption8.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption8, "userControl_InterfaceOption8");
            this.userControl_InterfaceOption8.Name = "userControl_InterfaceOption8";
            // 
            // userControl_InterfaceOption9
            // 
            this.userControl_InterfaceOption9.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption9, "userControl_InterfaceOption9");
            this.userControl_InterfaceOption9.Name = "userControl_InterfaceOption9";
            // 
            // userControl_InterfaceOption10
            // 
            this.userControl_InterfaceOption10.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption10, "userControl_InterfaceOption10");
            this.userControl_InterfaceOption10.Name = "userControl_InterfaceOption10";
            // 
            // userControl_InterfaceOption11
            // 
            this.userControl_InterfaceOption11.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption11, "userControl_InterfaceOption11");
            this.userControl_InterfaceOption11.Name = "userControl_InterfaceOption11";
            // 
            // userControl_InterfaceOption12
            // 
            this.userControl_InterfaceOption12.InterfaceNo = 0;
            resources.ApplyResources(this.userControl_InterfaceOption12, "userControl_InterfaceOption12");
            this.userControl_InterfaceOption12.Name = "userControl_InterfaceOption12";
            // 
            // Form_InterfaceOption
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControlInterface);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonVisaAddressUpdate);
            this.Controls.Add(this.buttonRsComportUpdate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_InterfaceOption";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_InterfaceOption_FormClosed);
            this.Load += new System.EventHandler(this.Form_InterfaceOption_Load);
            this.tabPage5.ResumeLayout(false);
            this.groupBoxCameraOptions.ResumeLayout(false);
            this.groupBoxCameraOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCameraPreview)).EndInit();
            this.groupBoxDigitalIoOptions.ResumeLayout(false);
            this.groupBoxDigitalIoOptions.PerformLayout();
            this.groupBoxSaveAndLoadSettings.ResumeLayout(false);
            this.groupBoxOutputOptions.ResumeLayout(false);
            this.groupBoxOutputOptions.PerformLayout();
            this.groupBoxSequenceOptions.ResumeLayout(false);
            this.groupBoxSequenceOptions.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabControlInterface.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button buttonRsComportUpdate;
        private System.Windows.Forms.Button buttonVisaAddressUpdate;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.GroupBox groupBoxCameraOptions;
        internal System.Windows.Forms.ComboBox comboBoxCameraSelect;
        internal System.Windows.Forms.PictureBox pictureBoxCameraPreview;
        private System.Windows.Forms.GroupBox groupBoxDigitalIoOptions;
        private System.Windows.Forms.Button buttonContecDeviceName;
        private System.Windows.Forms.ComboBox comboBoxContecDeviceName;
        private System.Windows.Forms.Label labelContecDeviceNameDescription;
        private System.Windows.Forms.Label labelContecDeviceName;
        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.GroupBox groupBoxSaveAndLoadSettings;
        private System.Windows.Forms.Label labelDefaultSettingFileDescription;
        private System.Windows.Forms.Button buttonLoadSetting;
        private System.Windows.Forms.Button buttonSaveSetting;
        private System.Windows.Forms.GroupBox groupBoxOutputOptions;
        private System.Windows.Forms.TextBox textBoxSeparateDelimiter6;
        private System.Windows.Forms.TextBox textBoxSeparateDelimiter5;
        private System.Windows.Forms.TextBox textBoxSeparateDelimiter4;
        private System.Windows.Forms.TextBox textBoxSeparateDelimiter3;
        private System.Windows.Forms.TextBox textBoxSeparateDelimiter2;
        private System.Windows.Forms.TextBox textBoxSeparateDelimiter1;
        private System.Windows.Forms.TextBox textBoxExponentFormat;
        private System.Windows.Forms.Label labelExponentFormat;
        private System.Windows.Forms.CheckBox checkBoxOverWrite;
        private System.Windows.Forms.CheckBox checkBoxTimeLog;
        private System.Windows.Forms.CheckBox checkBoxSeparateComma;
        private System.Windows.Forms.CheckBox checkBoxCommTimeLog;
        private System.Windows.Forms.GroupBox groupBoxSequenceOptions;
        private System.Windows.Forms.CheckBox checkBoxSendCheck;
        private System.Windows.Forms.CheckBox checkBoxNotOverwriteMsg;
        private System.Windows.Forms.CheckBox checkBoxNotEndMsg;
        private System.Windows.Forms.TabPage tabPage4;
        private UserControl_InterfaceOption userControl_InterfaceOption10;
        private UserControl_InterfaceOption userControl_InterfaceOption11;
        private UserControl_InterfaceOption userControl_InterfaceOption12;
        private System.Windows.Forms.TabPage tabPage3;
        private UserControl_InterfaceOption userControl_InterfaceOption7;
        private UserControl_InterfaceOption userControl_InterfaceOption8;
        private UserControl_InterfaceOption userControl_InterfaceOption9;
        private System.Windows.Forms.TabPage tabPage2;
        private UserControl_InterfaceOption userControl_InterfaceOption4;
        private UserControl_InterfaceOption userControl_InterfaceOption5;
        private UserControl_InterfaceOption userControl_InterfaceOption6;
        private System.Windows.Forms.TabPage tabPage1;
        private UserControl_InterfaceOption userControl_InterfaceOption2;
        private UserControl_InterfaceOption userControl_InterfaceOption1;
        private UserControl_InterfaceOption userControl_InterfaceOption3;
        private System.Windows.Forms.TabControl tabControlInterface;
        internal System.Windows.Forms.CheckBox checkBoxCameraEnable;
        private System.Windows.Forms.Label labelCameraDescription;
        private System.Windows.Forms.Label labelModel;
    }
}
