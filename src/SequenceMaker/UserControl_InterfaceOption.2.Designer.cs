namespace SequenceMaker
{
    partial class UserControl_InterfaceOption
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_InterfaceOption));
            this.groupBoxInterface = new System.Windows.Forms.GroupBox();
            this.groupBoxVirtual = new System.Windows.Forms.GroupBox();
            this.checkBoxVirtualScpi = new System.Windows.Forms.CheckBox();
            this.buttonVirtualCommand = new System.Windows.Forms.Button();
            this.labelCharset = new System.Windows.Forms.Label();
            this.comboBoxInterfaceCharset = new System.Windows.Forms.ComboBox();
            this.labelInterface = new System.Windows.Forms.Label();
            this.labelTerminator = new System.Windows.Forms.Label();
            this.comboBoxInterfaceTerminator = new System.Windows.Forms.ComboBox();
            this.comboBoxInterface = new System.Windows.Forms.ComboBox();
            this.groupBoxVisa = new System.Windows.Forms.GroupBox();
            this.checkBoxVisaEom = new System.Windows.Forms.CheckBox();
            this.comboBoxVisaAddress = new System.Windows.Forms.ComboBox();
            this.labelVisaAddress = new System.Windows.Forms.Label();
            this.groupBoxGpibContec = new System.Windows.Forms.GroupBox();
            this.checkBoxGpibContecDcl = new System.Windows.Forms.CheckBox();
            this.checkBoxGpibContecEoi = new System.Windows.Forms.CheckBox();
            this.comboBoxGpibContecAddress = new System.Windows.Forms.ComboBox();
            this.comboBoxGpibContecBoardId = new System.Windows.Forms.ComboBox();
            this.labelGpibContecAddress = new System.Windows.Forms.Label();
            this.labelGpibContecBoardId = new System.Windows.Forms.Label();
            this.groupBoxGpibNi = new System.Windows.Forms.GroupBox();
            this.checkBoxGpibNiDcl = new System.Windows.Forms.CheckBox();
            this.checkBoxGpibNiEoi = new System.Windows.Forms.CheckBox();
            this.comboBoxGpibNiAddress = new System.Windows.Forms.ComboBox();
            this.comboBoxGpibNiBoardId = new System.Windows.Forms.ComboBox();
            this.labelGpibNiAddress = new System.Windows.Forms.Label();
            this.labelGpibNiBoardId = new System.Windows.Forms.Label();
            this.groupBoxLan = new System.Windows.Forms.GroupBox();
            this.labelLanPort = new System.Windows.Forms.Label();
            this.labelLanIp = new System.Windows.Forms.Label();
            this.textBoxLanPort = new System.Windows.Forms.TextBox();
            this.textBoxLanIp = new System.Windows.Forms.TextBox();
            this.groupBoxRsComport = new System.Windows.Forms.GroupBox();
            this.checkBoxRsFlowDsr = new System.Windows.Forms.CheckBox();
            this.checkBoxRsFlowRts = new System.Windows.Forms.CheckBox();
            this.checkBoxRsFlowXon = new System.Windows.Forms.CheckBox();
            this.comboBoxRsCOMPort = new System.Windows.Forms.ComboBox();
            this.comboBoxRsStopbits = new System.Windows.Forms.ComboBox();
            this.comboBoxRsParity = new System.Windows.Forms.ComboBox();
            this.comboBoxRsData = new System.Windows.Forms.ComboBox();
            this.labelRsFlowControl = new System.Windows.Forms.Label();
            this.labelRsStopbits = new System.Windows.Forms.Label();
            this.labelRsParity = new System.Windows.Forms.Label();
            this.labelRsData = new System.Windows.Forms.Label();
            this.labelRsCOMPort = new System.Windows.Forms.Label();
            this.labelRsSpeed = new System.Windows.Forms.Label();
            this.comboBoxRsSpeed = new System.Windows.Forms.ComboBox();
            this.groupBoxInterface.SuspendLayout();
            this.groupBoxVirtual.SuspendLayout();
            this.groupBoxVisa.SuspendLayout();
            this.groupBoxGpibContec.SuspendLayout();
            this.groupBoxGpibNi.SuspendLayout();
            this.groupBoxLan.SuspendLayout();
            this.groupBoxRsComport.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxInterface
            // 
            this.groupBoxInterface.Controls.Add(this.groupBoxVirtual);
            this.groupBoxInterface.Controls.Add(this.labelCharset);
            this.groupBoxInterface.Controls.Add(this.comboBoxInterfaceCharset);
            this.groupBoxInterface.Controls.Add(this.labelInterface);
            this.groupBoxInterface.Controls.Add(this.labelTerminator);
            this.groupBoxInterface.Controls.Add(this.comboBoxInterfaceTerminator);
            this.groupBoxInterface.Controls.Add(this.comboBoxInterface);
            this.groupBoxInterface.Controls.Add(this.groupBoxVisa);
            this.groupBoxInterface.Controls.Add(this.groupBoxGpibContec);
            this.groupBoxInterface.Controls.Add(this.groupBoxGpibNi);
            this.groupBoxInterface.Controls.Add(this.groupBoxLan);
            this.groupBoxInterface.Controls.Add(this.groupBoxRsComport);
            resources.ApplyResources(this.groupBoxInterface, "groupBoxInterface");
            this.groupBoxInterface.Name = "groupBoxInterface";
            this.groupBoxInterface.TabStop = false;
            // 
            // groupBoxVirtual
            // 
            this.groupBoxVirtual.Controls.Add(this.checkBoxVirtualScpi);
            this.groupBoxVirtual.Controls.Add(this.buttonVirtualCommand);
            resources.ApplyResources(this.groupBoxVirtual, "groupBoxVirtual");
            this.groupBoxVirtual.Name = "groupBoxVirtual";
            this.groupBoxVirtual.TabStop = false;
            // 
            // checkBoxVirtualScpi
            // 
            resources.ApplyResources(this.checkBoxVirtualScpi, "checkBoxVirtualScpi");
            this.checkBoxVirtualScpi.Name = "checkBoxVirtualScpi";
            this.checkBoxVirtualScpi.UseVisualStyleBackColor = true;
            // 
            // buttonVirtualCommand
            // 
            resources.ApplyResources(this.buttonVirtualCommand, "buttonVirtualCommand");
            this.buttonVirtualCommand.Name = "buttonVirtualCommand";
            this.buttonVirtualCommand.UseVisualStyleBackColor = true;
            this.buttonVirtualCommand.Click += new System.EventHandler(this.buttonVirtualCommand_Click);
            // 
            // labelCharset
            // 
            resources.ApplyResources(this.labelCharset, "labelCharset");
            this.labelCharset.Name = "labelCharset";
            // 
            // comboBoxInterfaceCharset
            // 
            this.comboBoxInterfaceCharset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxInterfaceCharset.FormattingEnabled = true;
            this.comboBoxInterfaceCharset.Items.AddRange(new object[] {
            resources.GetString("comboBoxInterfaceCharset.Items"),
            resources.GetString("comboBoxInterfaceCharset.Items1"),
            resources.GetString("comboBoxInterfaceCharset.Items2")});
            resources.ApplyResources(this.comboBoxInterfaceCharset, "comboBoxInterfaceCharset");
            this.comboBoxInterfaceCharset.Name = "comboBoxInterfaceCharset";
            // 
            // labelInterface
            // 
            resources.ApplyResources(this.labelInterface, "labelInterface");
            this.labelInterface.Name = "labelInterface";
            // 
            // labelTerminator
            // 
            resources.ApplyResources(this.labelTerminator, "labelTerminator");
            this.labelTerminator.Name = "labelTerminator";
            // 
            // comboBoxInterfaceTerminator
            // 
            this.comboBoxInterfaceTerminator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxInterfaceTerminator.FormattingEnabled = true;
            this.comboBoxInterfaceTerminator.Items.AddRange(new object[] {
            resources.GetString("comboBoxInterfaceTerminator.Items"),
            resources.GetString("comboBoxInterfaceTerminator.Items1"),
            resources.GetString("comboBoxInterfaceTerminator.Items2"),
            resources.GetString("comboBoxInterfaceTerminator.Items3")});
            resources.ApplyResources(this.comboBoxInterfaceTerminator, "comboBoxInterfaceTerminator");
            this.comboBoxInterfaceTerminator.Name = "comboBoxInterfaceTerminator";
            // 
            // comboBoxInterface
            // 
            this.comboBoxInterface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxInterface.FormattingEnabled = true;
            this.comboBoxInterface.Items.AddRange(new object[] {
            resources.GetString("comboBoxInterface.Items"),
            resources.GetString("comboBoxInterface.Items1"),
            resources.GetString("comboBoxInterface.Items2"),
            resources.GetString("comboBoxInterface.Items3"),
            resources.GetString("comboBoxInterface.Items4"),
            resources.GetString("comboBoxInterface.Items5"),
            resources.GetString("comboBoxInterface.Items6")});
            resources.ApplyResources(this.comboBoxInterface, "comboBoxInterface");
            this.comboBoxInterface.Name = "comboBoxInterface";
            this.comboBoxInterface.SelectedIndexChanged += new System.EventHandler(this.comboBoxInterface_SelectedIndexChanged);
            // 
            // groupBoxVisa
            // 
            this.groupBoxVisa.Controls.Add(this.checkBoxVisaEom);
            this.groupBoxVisa.Controls.Add(this.comboBoxVisaAddress);
            this.groupBoxVisa.Controls.Add(this.labelVisaAddress);
            resources.ApplyResources(this.groupBoxVisa, "groupBoxVisa");
            this.groupBoxVisa.Name = "groupBoxVisa";
            this.groupBoxVisa.TabStop = false;
            // 
            // checkBoxVisaEom
            // 
            resources.ApplyResources(this.checkBoxVisaEom, "checkBoxVisaEom");
            this.checkBoxVisaEom.Name = "checkBoxVisaEom";
            this.checkBoxVisaEom.UseVisualStyleBackColor = true;
            // 
            // comboBoxVisaAddress
            // 
            this.comboBoxVisaAddress.DropDownWidth = 200;
            this.comboBoxVisaAddress.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxVisaAddress, "comboBoxVisaAddress");
            this.comboBoxVisaAddress.Name = "comboBoxVisaAddress";
            // 
            // labelVisaAddress
            // 
            resources.ApplyResources(this.labelVisaAddress, "labelVisaAddress");
            this.labelVisaAddress.Name = "labelVisaAddress";
            // 
            // groupBoxGpibContec
            // 
            this.groupBoxGpibContec.Controls.Add(this.checkBoxGpibContecDcl);
            this.groupBoxGpibContec.Controls.Add(this.checkBoxGpibContecEoi);
            this.groupBoxGpibContec.Controls.Add(this.comboBoxGpibContecAddress);
            this.groupBoxGpibContec.Controls.Add(this.comboBoxGpibContecBoardId);
            this.groupBoxGpibContec.Controls.Add(this.labelGpibContecAddress);
            this.groupBoxGpibContec.Controls.Add(this.labelGpibContecBoardId);
            resources.ApplyResources(this.groupBoxGpibContec, "groupBoxGpibContec");
            this.groupBoxGpibContec.Name = "groupBoxGpibContec";
            this.groupBoxGpibContec.TabStop = false;
            // 
            // checkBoxGpibContecDcl
            // 
            resources.ApplyResources(this.checkBoxGpibContecDcl, "checkBoxGpibContecDcl");
            this.checkBoxGpibContecDcl.Name = "checkBoxGpibContecDcl";
            this.checkBoxGpibContecDcl.UseVisualStyleBackColor = true;
            // 
            // checkBoxGpibContecEoi
            // 
            resources.ApplyResources(this.checkBoxGpibContecEoi, "checkBoxGpibContecEoi");
            this.checkBoxGpibContecEoi.Name = "checkBoxGpibContecEoi";
            this.checkBoxGpibContecEoi.UseVisualStyleBackColor = true;
            // 
            // comboBoxGpibContecAddress
            // 
            this.comboBoxGpibContecAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGpibContecAddress.FormattingEnabled = true;
            this.comboBoxGpibContecAddress.Items.AddRange(new object[] {
            resources.GetString("comboBoxGpibContecAddress.Items"),
            resources.GetString("comboBoxGpibContecAddress.Items1"),
            resources.GetString("comboBoxGpibContecAddress.Items2"),
            resources.GetString("comboBoxGpibContecAddress.Items3"),
            resources.GetString("comboBoxGpibContecAddress.Items4"),
            resources.GetString("comboBoxGpibContecAddress.Items5"),
            resources.GetString("comboBoxGpibContecAddress.Items6"),
            resources.GetString("comboBoxGpibContecAddress.Items7"),
            resources.GetString("comboBoxGpibContecAddress.Items8"),
            resources.GetString("comboBoxGpibContecAddress.Items9"),
            resources.GetString("comboBoxGpibContecAddress.Items10"),
            resources.GetString("comboBoxGpibContecAddress.Items11"),
            resources.GetString("comboBoxGpibContecAddress.Items12"),
            resources.GetString("comboBoxGpibContecAddress.Items13"),
            resources.GetString("comboBoxGpibContecAddress.Items14"),
            resources.GetString("comboBoxGpibContecAddress.Items15"),
            resources.GetString("comboBoxGpibContecAddress.Items16"),
            resources.GetString("comboBoxGpibContecAddress.Items17"),
            resources.GetString("comboBoxGpibContecAddress.Items18"),
            resources.GetString("comboBoxGpibContecAddress.Items19"),
            resources.GetString("comboBoxGpibContecAddress.Items20"),
            resources.GetString("comboBoxGpibContecAddress.Items21"),
            resources.GetString("comboBoxGpibContecAddress.Items22"),
            resources.GetString("comboBoxGpibContecAddress.Items23"),
            resources.GetString("comboBoxGpibContecAddress.Items24"),
            resources.GetString("comboBoxGpibContecAddress.Items25"),
            resources.GetString("comboBoxGpibContecAddress.Items26"),
            resources.GetString("comboBoxGpibContecAddress.Items27"),
            resources.GetString("comboBoxGpibContecAddress.Items28"),
            resources.GetString("comboBoxGpibContecAddress.Items29"),
            resources.GetString("comboBoxGpibContecAddress.Items30")});
            resources.ApplyResources(this.comboBoxGpibContecAddress, "comboBoxGpibContecAddress");
            this.comboBoxGpibContecAddress.Name = "comboBoxGpibContecAddress";
            // 
            // comboBoxGpibContecBoardId
            // 
            this.comboBoxGpibContecBoardId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGpibContecBoardId.FormattingEnabled = true;
            this.comboBoxGpibContecBoardId.Items.AddRange(new object[] {
            resources.GetString("comboBoxGpibContecBoardId.Items"),
            resources.GetString("comboBoxGpibContecBoardId.Items1"),
            resources.GetString("comboBoxGpibContecBoardId.Items2"),
            resources.GetString("comboBoxGpibContecBoardId.Items3")});
            resources.ApplyResources(this.comboBoxGpibContecBoardId, "comboBoxGpibContecBoardId");
            this.comboBoxGpibContecBoardId.Name = "comboBoxGpibContecBoardId";
            // 
            // labelGpibContecAddress
            // 
            resources.ApplyResources(this.labelGpibContecAddress, "labelGpibContecAddress");
            this.labelGpibContecAddress.Name = "labelGpibContecAddress";
            // 
            // labelGpibContecBoardId
            // 
            resources.ApplyResources(this.labelGpibContecBoardId, "labelGpibContecBoardId");
            this.labelGpibContecBoardId.Name = "labelGpibContecBoardId";
            // 
            // groupBoxGpibNi
            // 
            this.groupBoxGpibNi.Controls.Add(this.checkBoxGpibNiDcl);
            this.groupBoxGpibNi.Controls.Add(this.checkBoxGpibNiEoi);
            this.groupBoxGpibNi.Controls.Add(this.comboBoxGpibNiAddress);
            this.groupBoxGpibNi.Controls.Add(this.comboBoxGpibNiBoardId);
            this.groupBoxGpibNi.Controls.Add(this.labelGpibNiAddress);
            this.groupBoxGpibNi.Controls.Add(this.labelGpibNiBoardId);
            resources.ApplyResources(this.groupBoxGpibNi, "groupBoxGpibNi");
            this.groupBoxGpibNi.Name = "groupBoxGpibNi";
            this.groupBoxGpibNi.TabStop = false;
            // 
            // checkBoxGpibNiDcl
            // 
            resources.ApplyResources(this.checkBoxGpibNiDcl, "checkBoxGpibNiDcl");
            this.checkBoxGpibNiDcl.Name = "checkBoxGpibNiDcl";
            this.checkBoxGpibNiDcl.UseVisualStyleBackColor = true;
            // 
            // checkBoxGpibNiEoi
            // 
            resources.ApplyResources(this.checkBoxGpibNiEoi, "checkBoxGpibNiEoi");
            this.checkBoxGpibNiEoi.Name = "checkBoxGpibNiEoi";
            this.checkBoxGpibNiEoi.UseVisualStyleBackColor = true;
            // 
            // comboBoxGpibNiAddress
            // 
            this.comboBoxGpibNiAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGpibNiAddress.FormattingEnabled = true;
            this.comboBoxGpibNiAddress.Items.AddRange(new object[] {
            resources.GetString("comboBoxGpibNiAddress.Items"),
            resources.GetString("comboBoxGpibNiAddress.Items1"),
            resources.GetString("comboBoxGpibNiAddress.Items2"),
            resources.GetString("comboBoxGpibNiAddress.Items3"),
            resources.GetString("comboBoxGpibNiAddress.Items4"),
            resources.GetString("comboBoxGpibNiAddress.Items5"),
            resources.GetString("comboBoxGpibNiAddress.Items6"),
            resources.GetString("comboBoxGpibNiAddress.Items7"),
            resources.GetString("comboBoxGpibNiAddress.Items8"),
            resources.GetString("comboBoxGpibNiAddress.Items9"),
            resources.GetString("comboBoxGpibNiAddress.Items10"),
            resources.GetString("comboBoxGpibNiAddress.Items11"),
            resources.GetString("comboBoxGpibNiAddress.Items12"),
            resources.GetString("comboBoxGpibNiAddress.Items13"),
            resources.GetString("comboBoxGpibNiAddress.Items14"),
            resources.GetString("comboBoxGpibNiAddress.Items15"),
            resources.GetString("comboBoxGpibNiAddress.Items16"),
            resources.GetString("comboBoxGpibNiAddress.Items17"),
            resources.GetString("comboBoxGpibNiAddress.Items18"),
            resources.GetString("comboBoxGpibNiAddress.Items19"),
            resources.GetString("comboBoxGpibNiAddress.Items20"),
            resources.GetString("comboBoxGpibNiAddress.Items21"),
            resources.GetString("comboBoxGpibNiAddress.Items22"),
            resources.GetString("comboBoxGpibNiAddress.Items23"),
            resources.GetString("comboBoxGpibNiAddress.Items24"),
            resources.GetString("comboBoxGpibNiAddress.Items25"),
            resources.GetString("comboBoxGpibNiAddress.Items26"),
            resources.GetString("comboBoxGpibNiAddress.Items27"),
            resources.GetString("comboBoxGpibNiAddress.Items28"),
            resources.GetString("comboBoxGpibNiAddress.Items29"),
            resources.GetString("comboBoxGpibNiAddress.Items30")});
            resources.ApplyResources(this.comboBoxGpibNiAddress, "comboBoxGpibNiAddress");
            this.comboBoxGpibNiAddress.Name = "comboBoxGpibNiAddress";
            // 
            // comboBoxGpibNiBoardId
            // 
            this.comboBoxGpibNiBoardId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGpibNiBoardId.FormattingEnabled = true;
            this.comboBoxGpibNiBoardId.Items.AddRange(new object[] {
            resources.GetString("comboBoxGpibNiBoardId.Items"),
            resources.GetString("comboBoxGpibNiBoardId.Items1"),
            resources.GetString("comboBoxGpibNiBoardId.Items2"),
            resources.GetString("comboBoxGpibNiBoardId.Items3"),
            resources.GetString("comboBoxGpibNiBoardId.Items4"),
            resources.GetString("comboBoxGpibNiBoardId.Items5"),
            resources.GetString("comboBoxGpibNiBoardId.Items6"),
            resources.GetString("comboBoxGpibNiBoardId.Items7"),
            resources.GetString("comboBoxGpibNiBoardId.Items8"),
            resources.GetString("comboBoxGpibNiBoardId.Items9"),
            resources.GetString("comboBoxGpibNiBoardId.Items10"),
            resources.GetString("comboBoxGpibNiBoardId.Items11"),
            resources.GetString("comboBoxGpibNiBoardId.Items12"),
            resources.GetString("comboBoxGpibNiBoardId.Items13"),
            resources.GetString("comboBoxGpibNiBoardId.Items14"),
            resources.GetString("comboBoxGpibNiBoardId.Items15"),
            resources.GetString("comboBoxGpibNiBoardId.Items16"),
            resources.GetString("comboBoxGpibNiBoardId.Items17"),
            resources.GetString("comboBoxGpibNiBoardId.Items18"),
            resources.GetString("comboBoxGpibNiBoardId.Items19"),
            resources.GetString("comboBoxGpibNiBoardId.Items20"),
            resources.GetString("comboBoxGpibNiBoardId.Items21"),
            resources.GetString("comboBoxGpibNiBoardId.Items22"),
            resources.GetString("comboBoxGpibNiBoardId.Items23"),
            resources.GetString("comboBoxGpibNiBoardId.Items24"),
            resources.GetString("comboBoxGpibNiBoardId.Items25"),
            resources.GetString("comboBoxGpibNiBoardId.Items26"),
            resources.GetString("comboBoxGpibNiBoardId.Items27"),
            resources.GetString("comboBoxGpibNiBoardId.Items28"),
            resources.GetString("comboBoxGpibNiBoardId.Items29"),
            resources.GetString("comboBoxGpibNiBoardId.Items30"),
            resources.GetString("comboBoxGpibNiBoardId.Items31"),
            resources.GetString("comboBoxGpibNiBoardId.Items32"),
            resources.GetString("comboBoxGpibNiBoardId.Items33"),
            resources.GetString("comboBoxGpibNiBoardId.Items34"),
            resources.GetString("comboBoxGpibNiBoardId.Items35"),
            resources.GetString("comboBoxGpibNiBoardId.Items36"),
            resources.GetString("comboBoxGpibNiBoardId.Items37"),
            resources.GetString("comboBoxGpibNiBoardId.Items38"),
            resources.GetString("comboBoxGpibNiBoardId.Items39"),
            resources.GetString("comboBoxGpibNiBoardId.Items40"),
            resources.GetString("comboBoxGpibNiBoardId.Items41"),
            resources.GetString("comboBoxGpibNiBoardId.Items42"),
            resources.GetString("comboBoxGpibNiBoardId.Items43"),
            resources.GetString("comboBoxGpibNiBoardId.Items44"),
            resources.GetString("comboBoxGpibNiBoardId.Items45"),
            resources.GetString("comboBoxGpibNiBoardId.Items46"),
            resources.GetString("comboBoxGpibNiBoardId.Items47"),
            resources.GetString("comboBoxGpibNiBoardId.Items48"),
            resources.GetString("comboBoxGpibNiBoardId.Items49"),
            resources.GetString("comboBoxGpibNiBoardId.Items50"),
            resources.GetString("comboBoxGpibNiBoardId.Items51"),
            resources.GetString("comboBoxGpibNiBoardId.Items52"),
            resources.GetString("comboBoxGpibNiBoardId.Items53"),
            resources.GetString("comboBoxGpibNiBoardId.Items54"),
            resources.GetString("comboBoxGpibNiBoardId.Items55"),
            resources.GetString("comboBoxGpibNiBoardId.Items56"),
            resources.GetString("comboBoxGpibNiBoardId.Items57"),
            resources.GetString("comboBoxGpibNiBoardId.Items58"),
            resources.GetString("comboBoxGpibNiBoardId.Items59"),
            resources.GetString("comboBoxGpibNiBoardId.Items60"),
            resources.GetString("comboBoxGpibNiBoardId.Items61"),
            resources.GetString("comboBoxGpibNiBoardId.Items62"),
            resources.GetString("comboBoxGpibNiBoardId.Items63"),
            resources.GetString("comboBoxGpibNiBoardId.Items64"),
            resources.GetString("comboBoxGpibNiBoardId.Items65"),
            resources.GetString("comboBoxGpibNiBoardId.Items66"),
            resources.GetString("comboBoxGpibNiBoardId.Items67"),
            resources.GetString("comboBoxGpibNiBoardId.Items68"),
            resources.GetString("comboBoxGpibNiBoardId.Items69"),
            resources.GetString("comboBoxGpibNiBoardId.Items70"),
            resources.GetString("comboBoxGpibNiBoardId.Items71"),
            resources.GetString("comboBoxGpibNiBoardId.Items72"),
            resources.GetString("comboBoxGpibNiBoardId.Items73"),
            resources.GetString("comboBoxGpibNiBoardId.Items74"),
            resources.GetString("comboBoxGpibNiBoardId.Items75"),
            resources.GetString("comboBoxGpibNiBoardId.Items76"),
            resources.GetString("comboBoxGpibNiBoardId.Items77"),
            resources.GetString("comboBoxGpibNiBoardId.Items78"),
            resources.GetString("comboBoxGpibNiBoardId.Items79"),
            resources.GetString("comboBoxGpibNiBoardId.Items80"),
            resources.GetString("comboBoxGpibNiBoardId.Items81"),
            resources.GetString("comboBoxGpibNiBoardId.Items82"),
            resources.GetString("comboBoxGpibNiBoardId.Items83"),
            resources.GetString("comboBoxGpibNiBoardId.Items84"),
            resources.GetString("comboBoxGpibNiBoardId.Items85"),
            resources.GetString("comboBoxGpibNiBoardId.Items86"),
            resources.GetString("comboBoxGpibNiBoardId.Items87"),
            resources.GetString("comboBoxGpibNiBoardId.Items88"),
            resources.GetString("comboBoxGpibNiBoardId.Items89"),
            resources.GetString("comboBoxGpibNiBoardId.Items90"),
            resources.GetString("comboBoxGpibNiBoardId.Items91"),
            resources.GetString("comboBoxGpibNiBoardId.Items92"),
            resources.GetString("comboBoxGpibNiBoardId.Items93"),
            resources.GetString("comboBoxGpibNiBoardId.Items94"),
            resources.GetString("comboBoxGpibNiBoardId.Items95"),
            resources.GetString("comboBoxGpibNiBoardId.Items96"),
            resources.GetString("comboBoxGpibNiBoardId.Items97"),
            resources.GetString("comboBoxGpibNiBoardId.Items98"),
            resources.GetString("comboBoxGpibNiBoardId.Items99")});
            resources.ApplyResources(this.comboBoxGpibNiBoardId, "comboBoxGpibNiBoardId");
            this.comboBoxGpibNiBoardId.Name = "comboBoxGpibNiBoardId";
            // 
            // labelGpibNiAddress
            // 
            resources.ApplyResources(this.labelGpibNiAddress, "labelGpibNiAddress");
            this.labelGpibNiAddress.Name = "labelGpibNiAddress";
            // 
            // labelGpibNiBoardId
            // 
            resources.ApplyResources(this.labelGpibNiBoardId, "labelGpibNiBoardId");
            this.labelGpibNiBoardId.Name = "labelGpibNiBoardId";
            // 
            // groupBoxLan
            // 
            this.groupBoxLan.Controls.Add(this.labelLanPort);
            this.groupBoxLan.Controls.Add(this.labelLanIp);
            this.groupBoxLan.Controls.Add(this.textBoxLanPort);
            this.groupBoxLan.Controls.Add(this.textBoxLanIp);
            resources.ApplyResources(this.groupBoxLan, "groupBoxLan");
            this.groupBoxLan.Name = "groupBoxLan";
            this.groupBoxLan.TabStop = false;
            // 
            // labelLanPort
            // 
            resources.ApplyResources(this.labelLanPort, "labelLanPort");
            this.labelLanPort.Name = "labelLanPort";
            // 
            // labelLanIp
            // 
            resources.ApplyResources(this.labelLanIp, "labelLanIp");
            this.labelLanIp.Name = "labelLanIp";
            // 
            // textBoxLanPort
            // 
            resources.ApplyResources(this.textBoxLanPort, "textBoxLanPort");
            this.textBoxLanPort.Name = "textBoxLanPort";
            // 
            // textBoxLanIp
            // 
            resources.ApplyResources(this.textBoxLanIp, "textBoxLanIp");
            this.textBoxLanIp.Name = "textBoxLanIp";
            // 
            // groupBoxRsComport
            // 
            this.groupBoxRsComport.Controls.Add(this.checkBoxRsFlowDsr);
            this.groupBoxRsComport.Controls.Add(this.checkBoxRsFlowRts);
            this.groupBoxRsComport.Controls.Add(this.checkBoxRsFlowXon);
            this.groupBoxRsComport.Controls.Add(this.comboBoxRsCOMPort);
            this.groupBoxRsComport.Controls.Add(this.comboBoxRsStopbits);
            this.groupBoxRsComport.Controls.Add(this.comboBoxRsParity);
            this.groupBoxRsComport.Controls.Add(this.comboBoxRsData);
            this.groupBoxRsComport.Controls.Add(this.labelRsFlowControl);
            this.groupBoxRsComport.Controls.Add(this.labelRsStopbits);
            this.groupBoxRsComport.Controls.Add(this.labelRsParity);
            this.groupBoxRsComport.Controls.Add(this.labelRsData);
            this.groupBoxRsComport.Controls.Add(this.labelRsCOMPort);
            this.groupBoxRsComport.Controls.Add(this.labelRsSpeed);
            this.groupBoxRsComport.Controls.Add(this.comboBoxRsSpeed);
            resources.ApplyResources(this.groupBoxRsComport, "groupBoxRsComport");
            this.groupBoxRsComport.Name = "groupBoxRsComport";
            this.groupBoxRsComport.TabStop = false;
            // 
            // checkBoxRsFlowDsr
            // 
            resources.ApplyResources(this.checkBoxRsFlowDsr, "checkBoxRsFlowDsr");
            this.checkBoxRsFlowDsr.Name = "checkBoxRsFlowDsr";
            this.checkBoxRsFlowDsr.UseVisualStyleBackColor = true;
            // 
            // checkBoxRsFlowRts
            // 
            resources.ApplyResources(this.checkBoxRsFlowRts, "checkBoxRsFlowRts");
            this.checkBoxRsFlowRts.Name = "checkBoxRsFlowRts";
            this.checkBoxRsFlowRts.UseVisualStyleBackColor = true;
            // 
            // checkBoxRsFlowXon
            // 
            resources.ApplyResources(this.checkBoxRsFlowXon, "checkBoxRsFlowXon");
            this.checkBoxRsFlowXon.Name = "checkBoxRsFlowXon";
            this.checkBoxRsFlowXon.UseVisualStyleBackColor = true;
            // 
            // comboBoxRsCOMPort
            // 
            this.comboBoxRsCOMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRsCOMPort.DropDownWidth = 300;
            this.comboBoxRsCOMPort.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRsCOMPort, "comboBoxRsCOMPort");
            this.comboBoxRsCOMPort.Name = "comboBoxRsCOMPort";
            // 
            // comboBoxRsStopbits
            // 
            this.comboBoxRsStopbits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRsStopbits.FormattingEnabled = true;
            this.comboBoxRsStopbits.Items.AddRange(new object[] {
            resources.GetString("comboBoxRsStopbits.Items"),
            resources.GetString("comboBoxRsStopbits.Items1")});
            resources.ApplyResources(this.comboBoxRsStopbits, "comboBoxRsStopbits");
            this.comboBoxRsStopbits.Name = "comboBoxRsStopbits";
            // 
            // comboBoxRsParity
            // 
            this.comboBoxRsParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRsParity.FormattingEnabled = true;
            this.comboBoxRsParity.Items.AddRange(new object[] {
            resources.GetString("comboBoxRsParity.Items"),
            resources.GetString("comboBoxRsParity.Items1"),
            resources.GetString("comboBoxRsParity.Items2")});
            resources.ApplyResources(this.comboBoxRsParity, "comboBoxRsParity");
            this.comboBoxRsParity.Name = "comboBoxRsParity";
            // 
            // comboBoxRsData
            // 
            this.comboBoxRsData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRsData.FormattingEnabled = true;
            this.comboBoxRsData.Items.AddRange(new object[] {
            resources.GetString("comboBoxRsData.Items"),
            resources.GetString("comboBoxRsData.Items1")});
            resources.ApplyResources(this.comboBoxRsData, "comboBoxRsData");
            this.comboBoxRsData.Name = "comboBoxRsData";
            // 
            // labelRsFlowControl
            // 
            resources.ApplyResources(this.labelRsFlowControl, "labelRsFlowControl");
            this.labelRsFlowControl.Name = "labelRsFlowControl";
            // 
            // labelRsStopbits
            // 
            resources.ApplyResources(this.labelRsStopbits, "labelRsStopbits");
            this.labelRsStopbits.Name = "labelRsStopbits";
            // 
            // labelRsParity
            // 
            resources.ApplyResources(this.labelRsParity, "labelRsParity");
            this.labelRsParity.Name = "labelRsParity";
            // 
            // labelRsData
            // 
            resources.ApplyResources(this.labelRsData, "labelRsData");
            this.labelRsData.Name = "labelRsData";
            // 
            // labelRsCOMPort
            // 
            resources.ApplyResources(this.labelRsCOMPort, "labelRsCOMPort");
            this.labelRsCOMPort.Name = "labelRsCOMPort";
            // 
            // labelRsSpeed
            // 
            resources.ApplyResources(this.labelRsSpeed, "labelRsSpeed");
            this.labelRsSpeed.Name = "labelRsSpeed";
            // 
            // comboBoxRsSpeed
            // 
            this.comboBoxRsSpeed.FormattingEnabled = true;
            this.comboBoxRsSpeed.Items.AddRange(new object[] {
            resources.GetString("comboBoxRsSpeed.Items"),
            resources.GetString("comboBoxRsSpeed.Items1"),
            resources.GetString("comboBoxRsSpeed.Items2"),
            resources.GetString("comboBoxRsSpeed.Items3"),
            resources.GetString("comboBoxRsSpeed.Items4"),
            resources.GetString("comboBoxRsSpeed.Items5"),
            resources.GetString("comboBoxRsSpeed.Items6")});
            resources.ApplyResources(this.comboBoxRsSpeed, "comboBoxRsSpeed");
            this.comboBoxRsSpeed.Name = "comboBoxRsSpeed";
            // 
            // UserControl_InterfaceOption
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxInterface);
            this.Name = "UserControl_InterfaceOption";
            this.Load += new System.EventHandler(this.UserControl_InterfaceOption_Load);
            this.groupBoxInterface.ResumeLayout(false);
            this.groupBoxInterface.PerformLayout();
            this.groupBoxVirtual.ResumeLayout(false);
            this.groupBoxVirtual.PerformLayout();
            this.groupBoxVisa.ResumeLayout(false);
            this.groupBoxVisa.PerformLayout();
            this.groupBoxGpibContec.ResumeLayout(false);
            this.groupBoxGpibContec.PerformLayout();
            this.groupBoxGpibNi.ResumeLayout(false);
            this.groupBoxGpibNi.PerformLayout();
            this.groupBoxLan.ResumeLayout(false);
            this.groupBoxLan.PerformLayout();
            this.groupBoxRsComport.ResumeLayout(false);
            this.groupBoxRsComport.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox groupBoxInterface;
        private System.Windows.Forms.ComboBox comboBoxInterface;
        private System.Windows.Forms.GroupBox groupBoxVisa;
        private System.Windows.Forms.GroupBox groupBoxGpibContec;
        private System.Windows.Forms.GroupBox groupBoxGpibNi;
        private System.Windows.Forms.GroupBox groupBoxLan;
        private System.Windows.Forms.GroupBox groupBoxRsComport;
        private System.Windows.Forms.ComboBox comboBoxRsSpeed;
        private System.Windows.Forms.Label labelRsSpeed;
        private System.Windows.Forms.Label labelRsCOMPort;
        private System.Windows.Forms.Label labelRsFlowControl;
        private System.Windows.Forms.Label labelRsStopbits;
        private System.Windows.Forms.Label labelRsParity;
        private System.Windows.Forms.Label labelRsData;
        private System.Windows.Forms.TextBox textBoxLanPort;
        private System.Windows.Forms.TextBox textBoxLanIp;
        private System.Windows.Forms.ComboBox comboBoxRsCOMPort;
        private System.Windows.Forms.ComboBox comboBoxRsStopbits;
        private System.Windows.Forms.ComboBox comboBoxRsParity;
        private System.Windows.Forms.ComboBox comboBoxRsData;
        private System.Windows.Forms.Label labelLanPort;
        private System.Windows.Forms.Label labelLanIp;
        private System.Windows.Forms.ComboBox comboBoxGpibNiBoardId;
        private System.Windows.Forms.Label labelGpibNiAddress;
        private System.Windows.Forms.Label labelGpibNiBoardId;
        private System.Windows.Forms.ComboBox comboBoxGpibContecAddress;
        private System.Windows.Forms.ComboBox comboBoxGpibContecBoardId;
        private System.Windows.Forms.Label labelGpibContecAddress;
        private System.Windows.Forms.Label labelGpibContecBoardId;
        private System.Windows.Forms.ComboBox comboBoxGpibNiAddress;
        private System.Windows.Forms.ComboBox comboBoxVisaAddress;
        private System.Windows.Forms.Label labelVisaAddress;
        private System.Windows.Forms.Label labelTerminator;
        private System.Windows.Forms.ComboBox comboBoxInterfaceTerminator;
        private System.Windows.Forms.Label labelInterface;
        private System.Windows.Forms.CheckBox checkBoxRsFlowDsr;
        private System.Windows.Forms.CheckBox checkBoxRsFlowRts;
        private System.Windows.Forms.CheckBox checkBoxRsFlowXon;
        private System.Windows.Forms.CheckBox checkBoxGpibContecEoi;
        private System.Windows.Forms.CheckBox checkBoxGpibNiEoi;
        private System.Windows.Forms.CheckBox checkBoxGpibContecDcl;
        private System.Windows.Forms.CheckBox checkBoxGpibNiDcl;
        private System.Windows.Forms.Label labelCharset;
        private System.Windows.Forms.ComboBox comboBoxInterfaceCharset;
        private System.Windows.Forms.CheckBox checkBoxVisaEom;
        private System.Windows.Forms.GroupBox groupBoxVirtual;
        private System.Windows.Forms.Button buttonVirtualCommand;
        private System.Windows.Forms.CheckBox checkBoxVirtualScpi;
    }
}
