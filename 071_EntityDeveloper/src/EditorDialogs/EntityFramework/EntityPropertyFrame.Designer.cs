namespace EntityDeveloper.EditorDialogs.EntityFramework
{
    partial class EntityPropertyFrame
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.Label getterLabel;
            System.Windows.Forms.Label setterLabel;
            this.cbGetter = new System.Windows.Forms.ComboBox();
            this.cbSetter = new System.Windows.Forms.ComboBox();
            this.defaultValueTextBox = new System.Windows.Forms.TextBox();
            this.defaultValueLabel = new System.Windows.Forms.Label();
            this.btnFacetsGroup = new System.Windows.Forms.Button();
            this.chkConcurrencyMode = new System.Windows.Forms.CheckBox();
            this.pnFacets = new System.Windows.Forms.Panel();
            this.lbFacets = new System.Windows.Forms.Label();
            this.pnFacetsLine = new System.Windows.Forms.Panel();
            this.pnFacetsControls = new System.Windows.Forms.Panel();
            this.nudMaxLength = new System.Windows.Forms.NumericUpDown();
            this.nudScale = new System.Windows.Forms.NumericUpDown();
            this.nudPrecision = new System.Windows.Forms.NumericUpDown();
            this.lbScale = new System.Windows.Forms.Label();
            this.chkFixedLength = new System.Windows.Forms.CheckBox();
            this.chkUnicode = new System.Windows.Forms.CheckBox();
            this.lbPrecision = new System.Windows.Forms.Label();
            this.lbMaxLength = new System.Windows.Forms.Label();
            this.pnGeneral = new System.Windows.Forms.Panel();
            this.tbColumnOriginal = new System.Windows.Forms.TextBox();
            this.lbColumn = new System.Windows.Forms.Label();
            this.cbStoreGeneratedPattern = new System.Windows.Forms.ComboBox();
            this.lbStoreGeneratedPattern = new System.Windows.Forms.Label();
            this.pnCodeGen = new System.Windows.Forms.Panel();
            this.lbCodeGen = new System.Windows.Forms.Label();
            this.btnCodeGen = new System.Windows.Forms.Button();
            this.pnCodeGenControls = new System.Windows.Forms.Panel();
            this.pnCodeGenLine = new System.Windows.Forms.Panel();
            this.pnValidation = new System.Windows.Forms.Panel();
            this.lbValidation = new System.Windows.Forms.Label();
            this.btnValidation = new System.Windows.Forms.Button();
            this.pnValidationControls = new System.Windows.Forms.Panel();
            this.nudValidateMaxLengthOriginal = new System.Windows.Forms.NumericUpDown();
            this.nudValidateMinLengthOriginal = new System.Windows.Forms.NumericUpDown();
            this.cbValidateFormat = new System.Windows.Forms.ComboBox();
            this.lbValidateFormat = new System.Windows.Forms.Label();
            this.chkValidateRequired = new System.Windows.Forms.CheckBox();
            this.lbValidateMaxValue = new System.Windows.Forms.Label();
            this.lbValidateMinValue = new System.Windows.Forms.Label();
            this.tbValidateMaxValue = new System.Windows.Forms.TextBox();
            this.tbValidateMinValue = new System.Windows.Forms.TextBox();
            this.lbValidateMaxLength = new System.Windows.Forms.Label();
            this.lbValidateMinLength = new System.Windows.Forms.Label();
            this.lbValidateValue = new System.Windows.Forms.Label();
            this.lbValidateLength = new System.Windows.Forms.Label();
            this.tbValidateExpression = new System.Windows.Forms.TextBox();
            this.lbValidateExpression = new System.Windows.Forms.Label();
            this.pnValidationLine = new System.Windows.Forms.Panel();
            getterLabel = new System.Windows.Forms.Label();
            setterLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.srcProperty)).BeginInit();
            this.pnFacets.SuspendLayout();
            this.pnFacetsControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPrecision)).BeginInit();
            this.pnGeneral.SuspendLayout();
            this.pnCodeGen.SuspendLayout();
            this.pnCodeGenControls.SuspendLayout();
            this.pnValidation.SuspendLayout();
            this.pnValidationControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudValidateMaxLengthOriginal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudValidateMinLengthOriginal)).BeginInit();
            this.SuspendLayout();
            // 
            // srcProperty
            // 
            this.srcProperty.DataSource = typeof(EntityDeveloper.EntityFramework.EntityProperty);
            // 
            // cbType
            // 
            this.cbType.Location = new System.Drawing.Point(120, 40);
            this.cbType.Size = new System.Drawing.Size(218, 21);
            // 
            // cbInheritanceModifier
            // 
            this.cbInheritanceModifier.Location = new System.Drawing.Point(120, 34);
            this.cbInheritanceModifier.Size = new System.Drawing.Size(218, 21);
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(120, 12);
            this.tbName.Size = new System.Drawing.Size(218, 21);
            // 
            // checkNullable
            // 
            this.checkNullable.AutoSize = true;
            this.checkNullable.Location = new System.Drawing.Point(120, 68);
            this.checkNullable.Size = new System.Drawing.Size(63, 17);
            this.checkNullable.TabIndex = 4;
            // 
            // checkPrimaryKey
            // 
            this.checkPrimaryKey.AutoSize = true;
            this.checkPrimaryKey.Location = new System.Drawing.Point(120, 92);
            this.checkPrimaryKey.Size = new System.Drawing.Size(75, 17);
            this.checkPrimaryKey.TabIndex = 5;
            // 
            // lbName
            // 
            this.lbName.Location = new System.Drawing.Point(8, 15);
            // 
            // lbType
            // 
            this.lbType.Location = new System.Drawing.Point(8, 43);
            // 
            // lbInheritanceModifier
            // 
            this.lbInheritanceModifier.Location = new System.Drawing.Point(8, 37);
            this.lbInheritanceModifier.Text = "In&heritance Modifier:";
            // 
            // getterLabel
            // 
            getterLabel.AutoSize = true;
            getterLabel.Location = new System.Drawing.Point(8, 65);
            getterLabel.Name = "getterLabel";
            getterLabel.Size = new System.Drawing.Size(42, 13);
            getterLabel.TabIndex = 6;
            getterLabel.Text = "&Getter:";
            // 
            // setterLabel
            // 
            setterLabel.AutoSize = true;
            setterLabel.Location = new System.Drawing.Point(8, 93);
            setterLabel.Name = "setterLabel";
            setterLabel.Size = new System.Drawing.Size(41, 13);
            setterLabel.TabIndex = 8;
            setterLabel.Text = "&Setter:";
            // 
            // cbGetter
            // 
            this.cbGetter.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "Getter", true));
            this.cbGetter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGetter.FormattingEnabled = true;
            this.cbGetter.Location = new System.Drawing.Point(120, 62);
            this.cbGetter.Name = "cbGetter";
            this.cbGetter.Size = new System.Drawing.Size(218, 21);
            this.cbGetter.TabIndex = 7;
            // 
            // cbSetter
            // 
            this.cbSetter.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "Setter", true));
            this.cbSetter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSetter.FormattingEnabled = true;
            this.cbSetter.Location = new System.Drawing.Point(120, 90);
            this.cbSetter.Name = "cbSetter";
            this.cbSetter.Size = new System.Drawing.Size(218, 21);
            this.cbSetter.TabIndex = 9;
            // 
            // defaultValueTextBox
            // 
            this.defaultValueTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "DefaultValue", true));
            this.defaultValueTextBox.Location = new System.Drawing.Point(120, 6);
            this.defaultValueTextBox.Name = "defaultValueTextBox";
            this.defaultValueTextBox.Size = new System.Drawing.Size(218, 21);
            this.defaultValueTextBox.TabIndex = 3;
            // 
            // defaultValueLabel
            // 
            this.defaultValueLabel.AutoSize = true;
            this.defaultValueLabel.Location = new System.Drawing.Point(8, 9);
            this.defaultValueLabel.Name = "defaultValueLabel";
            this.defaultValueLabel.Size = new System.Drawing.Size(75, 13);
            this.defaultValueLabel.TabIndex = 2;
            this.defaultValueLabel.Text = "Default &Value:";
            // 
            // btnFacetsGroup
            // 
            this.btnFacetsGroup.UseCompatibleTextRendering = true;
            this.btnFacetsGroup.Location = new System.Drawing.Point(9, 2);
            this.btnFacetsGroup.Name = "btnFacetsGroup";
            this.btnFacetsGroup.Size = new System.Drawing.Size(16, 16);
            this.btnFacetsGroup.TabIndex = 1;
            this.btnFacetsGroup.Text = "-";
            this.btnFacetsGroup.UseVisualStyleBackColor = true;
            this.btnFacetsGroup.Click += new System.EventHandler(this.btnFacetsGroup_Click);
            // 
            // chkConcurrencyMode
            // 
            this.chkConcurrencyMode.AutoSize = true;
            this.chkConcurrencyMode.Location = new System.Drawing.Point(120, 116);
            this.chkConcurrencyMode.Name = "chkConcurrencyMode";
            this.chkConcurrencyMode.Size = new System.Drawing.Size(117, 17);
            this.chkConcurrencyMode.TabIndex = 6;
            this.chkConcurrencyMode.Text = "&Concurrency check";
            this.chkConcurrencyMode.UseVisualStyleBackColor = true;
            // 
            // pnFacets
            // 
            this.pnFacets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnFacets.Controls.Add(this.lbFacets);
            this.pnFacets.Controls.Add(this.btnFacetsGroup);
            this.pnFacets.Controls.Add(this.pnFacetsLine);
            this.pnFacets.Controls.Add(this.pnFacetsControls);
            this.pnFacets.Location = new System.Drawing.Point(0, 191);
            this.pnFacets.Name = "pnFacets";
            this.pnFacets.Size = new System.Drawing.Size(350, 150);
            this.pnFacets.TabIndex = 2;
            // 
            // lbFacets
            // 
            this.lbFacets.AutoSize = true;
            this.lbFacets.Location = new System.Drawing.Point(29, 3);
            this.lbFacets.Name = "lbFacets";
            this.lbFacets.Size = new System.Drawing.Size(39, 13);
            this.lbFacets.TabIndex = 1;
            this.lbFacets.Text = "F&acets";
            // 
            // pnFacetsLine
            // 
            this.pnFacetsLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnFacetsLine.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnFacetsLine.Location = new System.Drawing.Point(71, 10);
            this.pnFacetsLine.Name = "pnFacetsLine";
            this.pnFacetsLine.Size = new System.Drawing.Size(272, 1);
            this.pnFacetsLine.TabIndex = 45;
            this.pnFacetsLine.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintLinePanel);
            // 
            // pnFacetsControls
            // 
            this.pnFacetsControls.Controls.Add(this.nudMaxLength);
            this.pnFacetsControls.Controls.Add(this.nudScale);
            this.pnFacetsControls.Controls.Add(this.nudPrecision);
            this.pnFacetsControls.Controls.Add(this.lbScale);
            this.pnFacetsControls.Controls.Add(this.chkFixedLength);
            this.pnFacetsControls.Controls.Add(this.chkUnicode);
            this.pnFacetsControls.Controls.Add(this.lbPrecision);
            this.pnFacetsControls.Controls.Add(this.lbMaxLength);
            this.pnFacetsControls.Location = new System.Drawing.Point(0, 17);
            this.pnFacetsControls.Name = "pnFacetsControls";
            this.pnFacetsControls.Size = new System.Drawing.Size(346, 133);
            this.pnFacetsControls.TabIndex = 46;
            // 
            // nudMaxLength
            // 
            this.nudMaxLength.Location = new System.Drawing.Point(119, 7);
            this.nudMaxLength.Maximum = new decimal(new int[] {
            int.MaxValue,
            0,
            0,
            0});
            this.nudMaxLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            int.MinValue});
            this.nudMaxLength.Name = "nudMaxLength";
            this.nudMaxLength.Size = new System.Drawing.Size(218, 21);
            this.nudMaxLength.TabIndex = 3;
            this.nudMaxLength.TextChanged += new System.EventHandler(this.nudMaxLength_ValueChanged);
            // 
            // nudScale
            // 
            this.nudScale.Location = new System.Drawing.Point(120, 109);
            this.nudScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            int.MinValue});
            this.nudScale.Name = "nudScale";
            this.nudScale.Size = new System.Drawing.Size(218, 21);
            this.nudScale.TabIndex = 9;
            this.nudScale.TextChanged += new System.EventHandler(this.nudScale_ValueChanged);
            // 
            // nudPrecision
            // 
            this.nudPrecision.Location = new System.Drawing.Point(120, 83);
            this.nudPrecision.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            int.MinValue});
            this.nudPrecision.Name = "nudPrecision";
            this.nudPrecision.Size = new System.Drawing.Size(218, 21);
            this.nudPrecision.TabIndex = 7;
            this.nudPrecision.TextChanged += new System.EventHandler(this.nudPrecision_ValueChanged);
            // 
            // lbScale
            // 
            this.lbScale.AutoSize = true;
            this.lbScale.Location = new System.Drawing.Point(8, 113);
            this.lbScale.Name = "lbScale";
            this.lbScale.Size = new System.Drawing.Size(36, 13);
            this.lbScale.TabIndex = 8;
            this.lbScale.Text = "Scale&:";
            // 
            // chkFixedLength
            // 
            this.chkFixedLength.AutoSize = true;
            this.chkFixedLength.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.srcProperty, "FixedLength", true));
            this.chkFixedLength.Location = new System.Drawing.Point(120, 58);
            this.chkFixedLength.Name = "chkFixedLength";
            this.chkFixedLength.Size = new System.Drawing.Size(88, 17);
            this.chkFixedLength.TabIndex = 5;
            this.chkFixedLength.Text = "&Fixed Length";
            this.chkFixedLength.UseVisualStyleBackColor = true;
            // 
            // chkUnicode
            // 
            this.chkUnicode.AutoSize = true;
            this.chkUnicode.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.srcProperty, "Unicode", true));
            this.chkUnicode.Location = new System.Drawing.Point(120, 34);
            this.chkUnicode.Name = "chkUnicode";
            this.chkUnicode.Size = new System.Drawing.Size(64, 17);
            this.chkUnicode.TabIndex = 4;
            this.chkUnicode.Text = "Unicod&e";
            this.chkUnicode.UseVisualStyleBackColor = true;
            // 
            // lbPrecision
            // 
            this.lbPrecision.AutoSize = true;
            this.lbPrecision.Location = new System.Drawing.Point(8, 85);
            this.lbPrecision.Name = "lbPrecision";
            this.lbPrecision.Size = new System.Drawing.Size(53, 13);
            this.lbPrecision.TabIndex = 6;
            this.lbPrecision.Text = "&Precision:";
            // 
            // lbMaxLength
            // 
            this.lbMaxLength.AutoSize = true;
            this.lbMaxLength.Location = new System.Drawing.Point(8, 9);
            this.lbMaxLength.Name = "lbMaxLength";
            this.lbMaxLength.Size = new System.Drawing.Size(67, 13);
            this.lbMaxLength.TabIndex = 2;
            this.lbMaxLength.Text = "&Max Length:";
            // 
            // pnGeneral
            // 
            this.pnGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnGeneral.Controls.Add(this.tbColumnOriginal);
            this.pnGeneral.Controls.Add(this.lbColumn);
            this.pnGeneral.Controls.Add(this.cbStoreGeneratedPattern);
            this.pnGeneral.Controls.Add(this.lbStoreGeneratedPattern);
            this.pnGeneral.Controls.Add(this.checkNullable);
            this.pnGeneral.Controls.Add(this.lbName);
            this.pnGeneral.Controls.Add(this.checkPrimaryKey);
            this.pnGeneral.Controls.Add(this.lbType);
            this.pnGeneral.Controls.Add(this.cbType);
            this.pnGeneral.Controls.Add(this.chkConcurrencyMode);
            this.pnGeneral.Controls.Add(this.tbName);
            this.pnGeneral.Location = new System.Drawing.Point(0, 0);
            this.pnGeneral.Name = "pnGeneral";
            this.pnGeneral.Size = new System.Drawing.Size(350, 190);
            this.pnGeneral.TabIndex = 1;
            this.pnGeneral.Controls.SetChildIndex(this.tbName, 0);
            this.pnGeneral.Controls.SetChildIndex(this.chkConcurrencyMode, 0);
            this.pnGeneral.Controls.SetChildIndex(this.cbType, 0);
            this.pnGeneral.Controls.SetChildIndex(this.lbType, 0);
            this.pnGeneral.Controls.SetChildIndex(this.checkPrimaryKey, 0);
            this.pnGeneral.Controls.SetChildIndex(this.lbName, 0);
            this.pnGeneral.Controls.SetChildIndex(this.checkNullable, 0);
            this.pnGeneral.Controls.SetChildIndex(this.lbStoreGeneratedPattern, 0);
            this.pnGeneral.Controls.SetChildIndex(this.cbStoreGeneratedPattern, 0);
            this.pnGeneral.Controls.SetChildIndex(this.lbColumn, 0);
            this.pnGeneral.Controls.SetChildIndex(this.tbColumnOriginal, 0);
            // 
            // tbColumnOriginal
            // 
            this.tbColumnOriginal.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "MaxLength", true));
            this.tbColumnOriginal.Location = new System.Drawing.Point(120, 168);
            this.tbColumnOriginal.Name = "tbColumnOriginal";
            this.tbColumnOriginal.Size = new System.Drawing.Size(218, 21);
            this.tbColumnOriginal.TabIndex = 10;
            // 
            // lbColumn
            // 
            this.lbColumn.AutoSize = true;
            this.lbColumn.Location = new System.Drawing.Point(8, 170);
            this.lbColumn.Name = "lbColumn";
            this.lbColumn.Size = new System.Drawing.Size(49, 13);
            this.lbColumn.TabIndex = 9;
            this.lbColumn.Text = "St&orage Column:";
            // 
            // cbStoreGeneratedPattern
            // 
            this.cbStoreGeneratedPattern.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "StoreGeneratedPattern", true));
            this.cbStoreGeneratedPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStoreGeneratedPattern.FormattingEnabled = true;
            this.cbStoreGeneratedPattern.Location = new System.Drawing.Point(120, 140);
            this.cbStoreGeneratedPattern.Name = "cbStoreGeneratedPattern";
            this.cbStoreGeneratedPattern.Size = new System.Drawing.Size(218, 21);
            this.cbStoreGeneratedPattern.TabIndex = 8;
            // 
            // lbStoreGeneratedPattern
            // 
            this.lbStoreGeneratedPattern.AutoSize = true;
            this.lbStoreGeneratedPattern.Location = new System.Drawing.Point(8, 142);
            this.lbStoreGeneratedPattern.Name = "lbStoreGeneratedPattern";
            this.lbStoreGeneratedPattern.Size = new System.Drawing.Size(91, 13);
            this.lbStoreGeneratedPattern.TabIndex = 7;
            this.lbStoreGeneratedPattern.Text = "Sto&re Generated:";
            // 
            // pnCodeGen
            // 
            this.pnCodeGen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnCodeGen.Controls.Add(this.lbCodeGen);
            this.pnCodeGen.Controls.Add(this.btnCodeGen);
            this.pnCodeGen.Controls.Add(this.pnCodeGenControls);
            this.pnCodeGen.Controls.Add(this.pnCodeGenLine);
            this.pnCodeGen.Location = new System.Drawing.Point(0, 341);
            this.pnCodeGen.Name = "pnCodeGen";
            this.pnCodeGen.Size = new System.Drawing.Size(350, 130);
            this.pnCodeGen.TabIndex = 3;
            // 
            // lbCodeGen
            // 
            this.lbCodeGen.AutoSize = true;
            this.lbCodeGen.Location = new System.Drawing.Point(29, 3);
            this.lbCodeGen.Name = "lbCodeGen";
            this.lbCodeGen.Size = new System.Drawing.Size(88, 13);
            this.lbCodeGen.TabIndex = 1;
            this.lbCodeGen.Text = "Code Generat&ion";
            // 
            // btnCodeGen
            // 
            this.btnCodeGen.UseCompatibleTextRendering = true;
            this.btnCodeGen.Location = new System.Drawing.Point(9, 2);
            this.btnCodeGen.Name = "btnCodeGen";
            this.btnCodeGen.Size = new System.Drawing.Size(16, 16);
            this.btnCodeGen.TabIndex = 1;
            this.btnCodeGen.Text = "-";
            this.btnCodeGen.UseVisualStyleBackColor = true;
            this.btnCodeGen.Click += new System.EventHandler(this.btnCodeGen_Click);
            // 
            // pnCodeGenControls
            // 
            this.pnCodeGenControls.Controls.Add(this.cbSetter);
            this.pnCodeGenControls.Controls.Add(this.cbGetter);
            this.pnCodeGenControls.Controls.Add(this.cbInheritanceModifier);
            this.pnCodeGenControls.Controls.Add(this.lbInheritanceModifier);
            this.pnCodeGenControls.Controls.Add(this.defaultValueTextBox);
            this.pnCodeGenControls.Controls.Add(setterLabel);
            this.pnCodeGenControls.Controls.Add(getterLabel);
            this.pnCodeGenControls.Controls.Add(this.defaultValueLabel);
            this.pnCodeGenControls.Location = new System.Drawing.Point(0, 17);
            this.pnCodeGenControls.Name = "pnCodeGenControls";
            this.pnCodeGenControls.Size = new System.Drawing.Size(346, 113);
            this.pnCodeGenControls.TabIndex = 49;
            this.pnCodeGenControls.Controls.SetChildIndex(this.defaultValueLabel, 0);
            this.pnCodeGenControls.Controls.SetChildIndex(getterLabel, 0);
            this.pnCodeGenControls.Controls.SetChildIndex(setterLabel, 0);
            this.pnCodeGenControls.Controls.SetChildIndex(this.defaultValueTextBox, 0);
            this.pnCodeGenControls.Controls.SetChildIndex(this.lbInheritanceModifier, 0);
            this.pnCodeGenControls.Controls.SetChildIndex(this.cbInheritanceModifier, 0);
            this.pnCodeGenControls.Controls.SetChildIndex(this.cbGetter, 0);
            this.pnCodeGenControls.Controls.SetChildIndex(this.cbSetter, 0);
            // 
            // pnCodeGenLine
            // 
            this.pnCodeGenLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnCodeGenLine.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnCodeGenLine.Location = new System.Drawing.Point(123, 10);
            this.pnCodeGenLine.Name = "pnCodeGenLine";
            this.pnCodeGenLine.Size = new System.Drawing.Size(220, 1);
            this.pnCodeGenLine.TabIndex = 48;
            this.pnCodeGenLine.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintLinePanel);
            // 
            // pnValidation
            // 
            this.pnValidation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnValidation.Controls.Add(this.lbValidation);
            this.pnValidation.Controls.Add(this.btnValidation);
            this.pnValidation.Controls.Add(this.pnValidationControls);
            this.pnValidation.Controls.Add(this.pnValidationLine);
            this.pnValidation.Location = new System.Drawing.Point(0, 471);
            this.pnValidation.Name = "pnValidation";
            this.pnValidation.Size = new System.Drawing.Size(350, 154);
            this.pnValidation.TabIndex = 4;
            // 
            // lbValidation
            // 
            this.lbValidation.AutoSize = true;
            this.lbValidation.Location = new System.Drawing.Point(29, 3);
            this.lbValidation.Name = "lbValidation";
            this.lbValidation.Size = new System.Drawing.Size(109, 13);
            this.lbValidation.TabIndex = 1;
            this.lbValidation.Text = "Val&idation";
            // 
            // btnValidation
            // 
            this.btnValidation.UseCompatibleTextRendering = true;
            this.btnValidation.Location = new System.Drawing.Point(9, 2);
            this.btnValidation.Name = "btnValidation";
            this.btnValidation.Size = new System.Drawing.Size(16, 16);
            this.btnValidation.TabIndex = 1;
            this.btnValidation.Text = "-";
            this.btnValidation.UseVisualStyleBackColor = true;
            this.btnValidation.Click += new System.EventHandler(this.btnValidation_Click);
            // 
            // pnValidationControls
            // 
            this.pnValidationControls.Controls.Add(this.nudValidateMaxLengthOriginal);
            this.pnValidationControls.Controls.Add(this.nudValidateMinLengthOriginal);
            this.pnValidationControls.Controls.Add(this.cbValidateFormat);
            this.pnValidationControls.Controls.Add(this.lbValidateFormat);
            this.pnValidationControls.Controls.Add(this.chkValidateRequired);
            this.pnValidationControls.Controls.Add(this.lbValidateMaxValue);
            this.pnValidationControls.Controls.Add(this.lbValidateMinValue);
            this.pnValidationControls.Controls.Add(this.tbValidateMaxValue);
            this.pnValidationControls.Controls.Add(this.tbValidateMinValue);
            this.pnValidationControls.Controls.Add(this.lbValidateMaxLength);
            this.pnValidationControls.Controls.Add(this.lbValidateMinLength);
            this.pnValidationControls.Controls.Add(this.lbValidateValue);
            this.pnValidationControls.Controls.Add(this.lbValidateLength);
            this.pnValidationControls.Controls.Add(this.tbValidateExpression);
            this.pnValidationControls.Controls.Add(this.lbValidateExpression);
            this.pnValidationControls.Location = new System.Drawing.Point(0, 17);
            this.pnValidationControls.Name = "pnValidationControls";
            this.pnValidationControls.Size = new System.Drawing.Size(346, 137);
            this.pnValidationControls.TabIndex = 49;
            // 
            // nudValidateMaxLengthOriginal
            // 
            this.nudValidateMaxLengthOriginal.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.srcProperty, "ValidateMaxLength", true));
            this.nudValidateMaxLengthOriginal.Location = new System.Drawing.Point(242, 63);
            this.nudValidateMaxLengthOriginal.Maximum = new decimal(new int[] {
            int.MaxValue,
            0,
            0,
            0});
            this.nudValidateMaxLengthOriginal.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            int.MinValue});
            this.nudValidateMaxLengthOriginal.Name = "nudValidateMaxLength";
            this.nudValidateMaxLengthOriginal.Size = new System.Drawing.Size(95, 21);
            this.nudValidateMaxLengthOriginal.TabIndex = 10;
            // 
            // nudValidateMinLengthOriginal
            // 
            this.nudValidateMinLengthOriginal.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.srcProperty, "ValidateMinLength", true));
            this.nudValidateMinLengthOriginal.Location = new System.Drawing.Point(120, 63);
            this.nudValidateMinLengthOriginal.Maximum = new decimal(new int[] {
            int.MaxValue,
            0,
            0,
            0});
            this.nudValidateMinLengthOriginal.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            int.MinValue});
            this.nudValidateMinLengthOriginal.Name = "nudValidateMinLength";
            this.nudValidateMinLengthOriginal.Size = new System.Drawing.Size(90, 21);
            this.nudValidateMinLengthOriginal.TabIndex = 8;
            // 
            // cbValidateFormat
            // 
            this.cbValidateFormat.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this.srcProperty, "ValidateFormat", true));
            this.cbValidateFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbValidateFormat.FormattingEnabled = true;
            this.cbValidateFormat.Location = new System.Drawing.Point(120, 34);
            this.cbValidateFormat.Name = "cbValidateFormat";
            this.cbValidateFormat.Size = new System.Drawing.Size(218, 21);
            this.cbValidateFormat.TabIndex = 5;
            // 
            // lbValidateFormat
            // 
            this.lbValidateFormat.AutoSize = true;
            this.lbValidateFormat.Location = new System.Drawing.Point(8, 37);
            this.lbValidateFormat.Name = "lbValidateFormat";
            this.lbValidateFormat.Size = new System.Drawing.Size(45, 13);
            this.lbValidateFormat.TabIndex = 4;
            this.lbValidateFormat.Text = "Fo&rmat:";
            // 
            // chkValidateRequired
            // 
            this.chkValidateRequired.AutoSize = true;
            this.chkValidateRequired.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.srcProperty, "ValidateRequired", true));
            this.chkValidateRequired.Location = new System.Drawing.Point(120, 118);
            this.chkValidateRequired.Name = "chkValidateRequired";
            this.chkValidateRequired.Size = new System.Drawing.Size(69, 17);
            this.chkValidateRequired.TabIndex = 16;
            this.chkValidateRequired.Text = "Re&quired";
            this.chkValidateRequired.UseVisualStyleBackColor = true;
            // 
            // lbValidateMaxValue
            // 
            this.lbValidateMaxValue.AutoSize = true;
            this.lbValidateMaxValue.Location = new System.Drawing.Point(214, 92);
            this.lbValidateMaxValue.Name = "lbValidateMaxValue";
            this.lbValidateMaxValue.Size = new System.Drawing.Size(27, 13);
            this.lbValidateMaxValue.TabIndex = 14;
            this.lbValidateMaxValue.Text = "max";
            // 
            // lbValidateMinValue
            // 
            this.lbValidateMinValue.AutoSize = true;
            this.lbValidateMinValue.Location = new System.Drawing.Point(96, 92);
            this.lbValidateMinValue.Name = "lbValidateMinValue";
            this.lbValidateMinValue.Size = new System.Drawing.Size(23, 13);
            this.lbValidateMinValue.TabIndex = 12;
            this.lbValidateMinValue.Text = "min";
            // 
            // tbValidateMaxValue
            // 
            this.tbValidateMaxValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "ValidateMaxValue", true));
            this.tbValidateMaxValue.Location = new System.Drawing.Point(242, 90);
            this.tbValidateMaxValue.Name = "tbValidateMaxValue";
            this.tbValidateMaxValue.Size = new System.Drawing.Size(96, 21);
            this.tbValidateMaxValue.TabIndex = 15;
            // 
            // tbValidateMinValue
            // 
            this.tbValidateMinValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "ValidateMinValue", true));
            this.tbValidateMinValue.Location = new System.Drawing.Point(120, 90);
            this.tbValidateMinValue.Name = "tbValidateMinValue";
            this.tbValidateMinValue.Size = new System.Drawing.Size(90, 21);
            this.tbValidateMinValue.TabIndex = 13;
            // 
            // lbValidateMaxLength
            // 
            this.lbValidateMaxLength.AutoSize = true;
            this.lbValidateMaxLength.Location = new System.Drawing.Point(214, 65);
            this.lbValidateMaxLength.Name = "lbValidateMaxLength";
            this.lbValidateMaxLength.Size = new System.Drawing.Size(27, 13);
            this.lbValidateMaxLength.TabIndex = 9;
            this.lbValidateMaxLength.Text = "max";
            // 
            // lbValidateMinLength
            // 
            this.lbValidateMinLength.AutoSize = true;
            this.lbValidateMinLength.Location = new System.Drawing.Point(96, 65);
            this.lbValidateMinLength.Name = "lbValidateMinLength";
            this.lbValidateMinLength.Size = new System.Drawing.Size(23, 13);
            this.lbValidateMinLength.TabIndex = 7;
            this.lbValidateMinLength.Text = "min";
            // 
            // lbValidateValue
            // 
            this.lbValidateValue.AutoSize = true;
            this.lbValidateValue.Location = new System.Drawing.Point(8, 92);
            this.lbValidateValue.Name = "lbValidateValue";
            this.lbValidateValue.Size = new System.Drawing.Size(37, 13);
            this.lbValidateValue.TabIndex = 11;
            this.lbValidateValue.Text = "&Value:";
            // 
            // lbValidateLength
            // 
            this.lbValidateLength.AutoSize = true;
            this.lbValidateLength.Location = new System.Drawing.Point(8, 65);
            this.lbValidateLength.Name = "lbValidateLength";
            this.lbValidateLength.Size = new System.Drawing.Size(44, 13);
            this.lbValidateLength.TabIndex = 6;
            this.lbValidateLength.Text = "&Length:";
            // 
            // tbValidateExpression
            // 
            this.tbValidateExpression.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcProperty, "ValidateExpression", true));
            this.tbValidateExpression.Location = new System.Drawing.Point(120, 6);
            this.tbValidateExpression.Name = "tbValidateExpression";
            this.tbValidateExpression.Size = new System.Drawing.Size(218, 21);
            this.tbValidateExpression.TabIndex = 3;
            // 
            // lbValidateExpression
            // 
            this.lbValidateExpression.AutoSize = true;
            this.lbValidateExpression.Location = new System.Drawing.Point(8, 9);
            this.lbValidateExpression.Name = "lbValidateExpression";
            this.lbValidateExpression.Size = new System.Drawing.Size(63, 13);
            this.lbValidateExpression.TabIndex = 2;
            this.lbValidateExpression.Text = "E&xpression:";
            // 
            // pnValidationLine
            // 
            this.pnValidationLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnValidationLine.Location = new System.Drawing.Point(89, 10);
            this.pnValidationLine.Name = "pnValidationLine";
            this.pnValidationLine.Size = new System.Drawing.Size(254, 1);
            this.pnValidationLine.TabIndex = 48;
            this.pnValidationLine.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintLinePanel);
            // 
            // EntityPropertyFrame
            // 
            this.Controls.Add(this.pnValidation);
            this.Controls.Add(this.pnCodeGen);
            this.Controls.Add(this.pnGeneral);
            this.Controls.Add(this.pnFacets);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.EntityPropertyEditor;
            this.MinimumSize = new System.Drawing.Size(344, 233);
            this.Name = "EntityPropertyFrame";
            this.Size = new System.Drawing.Size(353, 625);
            this.ParentChanged += new System.EventHandler(this.EntityPropertyFrame_ParentChanged);
            ((System.ComponentModel.ISupportInitialize)(this.srcProperty)).EndInit();
            this.pnFacets.ResumeLayout(false);
            this.pnFacets.PerformLayout();
            this.pnFacetsControls.ResumeLayout(false);
            this.pnFacetsControls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPrecision)).EndInit();
            this.pnGeneral.ResumeLayout(false);
            this.pnGeneral.PerformLayout();
            this.pnCodeGen.ResumeLayout(false);
            this.pnCodeGen.PerformLayout();
            this.pnCodeGenControls.ResumeLayout(false);
            this.pnCodeGenControls.PerformLayout();
            this.pnValidation.ResumeLayout(false);
            this.pnValidation.PerformLayout();
            this.pnValidationControls.ResumeLayout(false);
            this.pnValidationControls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudValidateMaxLengthOriginal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudValidateMinLengthOriginal)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ComboBox cbGetter;
        private System.Windows.Forms.ComboBox cbSetter;
        private System.Windows.Forms.TextBox defaultValueTextBox;
        private System.Windows.Forms.Label defaultValueLabel;
        private System.Windows.Forms.CheckBox chkConcurrencyMode;
        private System.Windows.Forms.Button btnFacetsGroup;
        private System.Windows.Forms.Panel pnFacets;
        private System.Windows.Forms.Label lbFacets;
        private System.Windows.Forms.Panel pnFacetsLine;
        private System.Windows.Forms.Label lbScale;
        private System.Windows.Forms.CheckBox chkFixedLength;
        private System.Windows.Forms.CheckBox chkUnicode;
        private System.Windows.Forms.Label lbPrecision;
        private System.Windows.Forms.Label lbMaxLength;
        private System.Windows.Forms.Panel pnGeneral;
        private System.Windows.Forms.Panel pnFacetsControls;
        private System.Windows.Forms.Panel pnCodeGen;
        private System.Windows.Forms.Panel pnCodeGenLine;
        private System.Windows.Forms.Label lbCodeGen;
        private System.Windows.Forms.Button btnCodeGen;
        private System.Windows.Forms.Panel pnCodeGenControls;
        private System.Windows.Forms.Panel pnValidation;
        private System.Windows.Forms.Panel pnValidationControls;
        private System.Windows.Forms.Label lbValidateLength;
        private System.Windows.Forms.TextBox tbValidateExpression;
        private System.Windows.Forms.Label lbValidateExpression;
        private System.Windows.Forms.Panel pnValidationLine;
        private System.Windows.Forms.Label lbValidation;
        private System.Windows.Forms.Button btnValidation;
        private System.Windows.Forms.Label lbValidateValue;
        private System.Windows.Forms.ComboBox cbValidateFormat;
        private System.Windows.Forms.Label lbValidateFormat;
        private System.Windows.Forms.CheckBox chkValidateRequired;
        private System.Windows.Forms.Label lbValidateMaxValue;
        private System.Windows.Forms.Label lbValidateMinValue;
        private System.Windows.Forms.TextBox tbValidateMaxValue;
        private System.Windows.Forms.TextBox tbValidateMinValue;
        private System.Windows.Forms.Label lbValidateMaxLength;
        private System.Windows.Forms.Label lbValidateMinLength;
        private System.Windows.Forms.Label lbStoreGeneratedPattern;
        private System.Windows.Forms.ComboBox cbStoreGeneratedPattern;
        private System.Windows.Forms.TextBox tbColumnOriginal;
        private System.Windows.Forms.Label lbColumn;
        private System.Windows.Forms.NumericUpDown nudScale;
        private System.Windows.Forms.NumericUpDown nudPrecision;
        private System.Windows.Forms.NumericUpDown nudValidateMaxLengthOriginal;
        private System.Windows.Forms.NumericUpDown nudValidateMinLengthOriginal;
        private System.Windows.Forms.NumericUpDown nudMaxLength;
    }
}
