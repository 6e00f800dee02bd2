using System;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
    partial class FunctionFrame
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

#region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.functionParameterBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tpParameters = new System.Windows.Forms.TabPage();
            this.btParameterDown = new System.Windows.Forms.Button();
            this.btParameterUp = new System.Windows.Forms.Button();
            this.btRemoveParamater = new System.Windows.Forms.Button();
            this.btAddParameter = new System.Windows.Forms.Button();
            this.gbParameterSettings = new System.Windows.Forms.GroupBox();
            this.tbScale = new System.Windows.Forms.TextBox();
            this.tbPrecision = new System.Windows.Forms.TextBox();
            this.tbMaxLength = new System.Windows.Forms.TextBox();
            this.tbParameterName = new System.Windows.Forms.TextBox();
            this.cbParameterDataType = new System.Windows.Forms.ComboBox();
            this.cbDirection = new System.Windows.Forms.ComboBox();
            this.lsbParameters = new System.Windows.Forms.ListBox();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.chConcealed = new System.Windows.Forms.CheckBox();
            this.tbResultSetParameter = new System.Windows.Forms.TextBox();
            this.chNiladic = new System.Windows.Forms.CheckBox();
            this.chBuiltIn = new System.Windows.Forms.CheckBox();
            this.chAggregate = new System.Windows.Forms.CheckBox();
            this.cbParameterTypeSemantics = new System.Windows.Forms.ComboBox();
            this.tbStoredProcedure = new System.Windows.Forms.TextBox();
            this.tbSchema = new System.Windows.Forms.TextBox();
            this.tbFunctionName = new System.Windows.Forms.TextBox();
            this.cbReturnType = new System.Windows.Forms.ComboBox();
            this.tbcFunction = new System.Windows.Forms.TabControl();
            System.Windows.Forms.Label lbParameterName = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbType = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbDirection = new System.Windows.Forms.Label();
            System.Windows.Forms.Label nameLabel1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbName = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbMaxLength = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbPrecision = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbScale = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbReturnType = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbSchema = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbStoredProcedure = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbParameterTypeSemantics = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbResultSetParameter = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.functionParameterBindingSource)).BeginInit();
            this.tpParameters.SuspendLayout();
            this.gbParameterSettings.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tbcFunction.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbParameterName
            // 
            lbParameterName.AutoSize = true;
            lbParameterName.Location = new System.Drawing.Point(8, 6);
            lbParameterName.Name = "lbParameterName";
            lbParameterName.Size = new System.Drawing.Size(87, 13);
            lbParameterName.TabIndex = 1;
            lbParameterName.Text = "&Parameter Name";
            // 
            // lbType
            // 
            lbType.AutoSize = true;
            lbType.Location = new System.Drawing.Point(6, 71);
            lbType.Name = "lbType";
            lbType.Size = new System.Drawing.Size(61, 13);
            lbType.TabIndex = 9;
            lbType.Text = "Data &Type:";
            // 
            // lbDirection
            // 
            lbDirection.AutoSize = true;
            lbDirection.Location = new System.Drawing.Point(6, 44);
            lbDirection.Name = "lbDirection";
            lbDirection.Size = new System.Drawing.Size(53, 13);
            lbDirection.TabIndex = 7;
            lbDirection.Text = "&Direction:";
            // 
            // nameLabel1
            // 
            nameLabel1.AutoSize = true;
            nameLabel1.Location = new System.Drawing.Point(6, 17);
            nameLabel1.Name = "nameLabel1";
            nameLabel1.Size = new System.Drawing.Size(38, 13);
            nameLabel1.TabIndex = 5;
            nameLabel1.Text = "&Name:";
            // 
            // lbName
            // 
            lbName.AutoSize = true;
            lbName.Location = new System.Drawing.Point(10, 12);
            lbName.Name = "lbName";
            lbName.Size = new System.Drawing.Size(38, 13);
            lbName.TabIndex = 0;
            lbName.Text = "&Name:";
            // 
            // lbMaxLength
            // 
            lbMaxLength.AutoSize = true;
            lbMaxLength.Location = new System.Drawing.Point(6, 98);
            lbMaxLength.Name = "lbMaxLength";
            lbMaxLength.Size = new System.Drawing.Size(67, 13);
            lbMaxLength.TabIndex = 11;
            lbMaxLength.Text = "&Max Length:";
            // 
            // lbPrecision
            // 
            lbPrecision.AutoSize = true;
            lbPrecision.Location = new System.Drawing.Point(6, 125);
            lbPrecision.Name = "lbPrecision";
            lbPrecision.Size = new System.Drawing.Size(53, 13);
            lbPrecision.TabIndex = 13;
            lbPrecision.Text = "Pre&cision:";
            // 
            // lbScale
            // 
            lbScale.AutoSize = true;
            lbScale.Location = new System.Drawing.Point(6, 152);
            lbScale.Name = "lbScale";
            lbScale.Size = new System.Drawing.Size(36, 13);
            lbScale.TabIndex = 15;
            lbScale.Text = "&Scale:";
            // 
            // lbReturnType
            // 
            lbReturnType.AutoSize = true;
            lbReturnType.Location = new System.Drawing.Point(10, 39);
            lbReturnType.Name = "lbReturnType";
            lbReturnType.Size = new System.Drawing.Size(71, 13);
            lbReturnType.TabIndex = 2;
            lbReturnType.Text = "&Return Type:";
            // 
            // lbSchema
            // 
            lbSchema.AutoSize = true;
            lbSchema.Location = new System.Drawing.Point(10, 66);
            lbSchema.Name = "bbSchema";
            lbSchema.Size = new System.Drawing.Size(48, 13);
            lbSchema.TabIndex = 4;
            lbSchema.Text = "&Schema:";
            // 
            // lbStoredProcedure
            // 
            lbStoredProcedure.AutoSize = true;
            lbStoredProcedure.Location = new System.Drawing.Point(10, 93);
            lbStoredProcedure.Name = "lbStoredProcedure";
            lbStoredProcedure.Size = new System.Drawing.Size(95, 13);
            lbStoredProcedure.TabIndex = 6;
            lbStoredProcedure.Text = "Stored &Procedure:";
            // 
            // lbParameterTypeSemantics
            // 
            lbParameterTypeSemantics.AutoSize = true;
            lbParameterTypeSemantics.Location = new System.Drawing.Point(10, 120);
            lbParameterTypeSemantics.Name = "lbParameterTypeSemantics";
            lbParameterTypeSemantics.Size = new System.Drawing.Size(112, 13);
            lbParameterTypeSemantics.TabIndex = 8;
            lbParameterTypeSemantics.Text = "Parameter Se&mantics:";
            // 
            // lbResultSetParameter
            // 
            lbResultSetParameter.AutoSize = true;
            lbResultSetParameter.Location = new System.Drawing.Point(10, 147);
            lbResultSetParameter.Name = "lbResultSetParameter";
            lbResultSetParameter.Size = new System.Drawing.Size(113, 13);
            lbResultSetParameter.TabIndex = 10;
            lbResultSetParameter.Text = "R&esult Set Parameter:";
            // 
            // functionParameterBindingSource
            // 
            this.functionParameterBindingSource.CurrentChanged += new System.EventHandler(this.methodParameterBindingSource_CurrentChanged);
            this.functionParameterBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.methodParameterBindingSource_ListChanged);
            // 
            // tpParameters
            // 
            this.tpParameters.AutoScroll = true;
            this.tpParameters.Controls.Add(this.btParameterDown);
            this.tpParameters.Controls.Add(this.btParameterUp);
            this.tpParameters.Controls.Add(this.btRemoveParamater);
            this.tpParameters.Controls.Add(this.btAddParameter);
            this.tpParameters.Controls.Add(this.gbParameterSettings);
            this.tpParameters.Controls.Add(this.lsbParameters);
            this.tpParameters.Controls.Add(lbParameterName);
            this.tpParameters.Location = new System.Drawing.Point(4, 22);
            this.tpParameters.Name = "tpParameters";
            this.tpParameters.Padding = new System.Windows.Forms.Padding(3);
            this.tpParameters.Size = new System.Drawing.Size(439, 238);
            this.tpParameters.TabIndex = 1;
            this.tpParameters.Text = "Parameters";
            this.tpParameters.UseVisualStyleBackColor = true;
            // 
            // btParameterDown
            // 
            this.btParameterDown.Enabled = false;
            this.btParameterDown.Image = global::EntityDeveloper.Properties.Resources.ArrowDown;
            this.btParameterDown.Location = new System.Drawing.Point(169, 52);
            this.btParameterDown.Name = "btParameterDown";
            this.btParameterDown.Size = new System.Drawing.Size(27, 23);
            this.btParameterDown.TabIndex = 21;
            this.btParameterDown.TabStop = false;
            this.btParameterDown.UseVisualStyleBackColor = true;
            this.btParameterDown.Click += new System.EventHandler(this.btParameterDown_Click);
            // 
            // btParameterUp
            // 
            this.btParameterUp.Enabled = false;
            this.btParameterUp.Image = global::EntityDeveloper.Properties.Resources.ArrowUp;
            this.btParameterUp.Location = new System.Drawing.Point(169, 23);
            this.btParameterUp.Name = "btParameterUp";
            this.btParameterUp.Size = new System.Drawing.Size(27, 23);
            this.btParameterUp.TabIndex = 20;
            this.btParameterUp.TabStop = false;
            this.btParameterUp.UseVisualStyleBackColor = true;
            this.btParameterUp.Click += new System.EventHandler(this.btParameterUp_Click);
            // 
            // btRemoveParamater
            // 
            this.btRemoveParamater.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btRemoveParamater.Enabled = false;
            this.btRemoveParamater.Location = new System.Drawing.Point(87, 207);
            this.btRemoveParamater.Name = "btRemoveParamater";
            this.btRemoveParamater.Size = new System.Drawing.Size(73, 23);
            this.btRemoveParamater.TabIndex = 4;
            this.btRemoveParamater.Text = "&Remove";
            this.btRemoveParamater.UseVisualStyleBackColor = true;
            this.btRemoveParamater.Click += new System.EventHandler(this.btRemoveParamater_Click);
            // 
            // btAddParameter
            // 
            this.btAddParameter.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btAddParameter.Location = new System.Drawing.Point(7, 207);
            this.btAddParameter.Name = "btAddParameter";
            this.btAddParameter.Size = new System.Drawing.Size(73, 23);
            this.btAddParameter.TabIndex = 3;
            this.btAddParameter.Text = "&Add";
            this.btAddParameter.UseVisualStyleBackColor = true;
            this.btAddParameter.Click += new System.EventHandler(this.btAddParameter_Click);
            // 
            // gbParameterSettings
            // 
            this.gbParameterSettings.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbParameterSettings.Controls.Add(lbScale);
            this.gbParameterSettings.Controls.Add(this.tbScale);
            this.gbParameterSettings.Controls.Add(lbPrecision);
            this.gbParameterSettings.Controls.Add(this.tbPrecision);
            this.gbParameterSettings.Controls.Add(lbMaxLength);
            this.gbParameterSettings.Controls.Add(this.tbMaxLength);
            this.gbParameterSettings.Controls.Add(nameLabel1);
            this.gbParameterSettings.Controls.Add(this.tbParameterName);
            this.gbParameterSettings.Controls.Add(this.cbParameterDataType);
            this.gbParameterSettings.Controls.Add(lbDirection);
            this.gbParameterSettings.Controls.Add(this.cbDirection);
            this.gbParameterSettings.Controls.Add(lbType);
            this.gbParameterSettings.Enabled = false;
            this.gbParameterSettings.Location = new System.Drawing.Point(205, 16);
            this.gbParameterSettings.Name = "gbParameterSettings";
            this.gbParameterSettings.Size = new System.Drawing.Size(227, 182);
            this.gbParameterSettings.TabIndex = 23;
            this.gbParameterSettings.TabStop = false;
            this.gbParameterSettings.EnabledChanged += new System.EventHandler(this.gbParameterSettings_EnabledChanged);
            // 
            // tbScale
            // 
            this.tbScale.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbScale.Location = new System.Drawing.Point(73, 149);
            this.tbScale.Name = "tbScale";
            this.tbScale.Size = new System.Drawing.Size(144, 21);
            this.tbScale.TabIndex = 16;
            this.tbScale.Leave += new System.EventHandler(this.cbControls_Leave);
            this.tbScale.Validating += new System.ComponentModel.CancelEventHandler(this.tbParameterName_Validating);
            // 
            // tbPrecision
            // 
            this.tbPrecision.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPrecision.Location = new System.Drawing.Point(73, 122);
            this.tbPrecision.Name = "tbPrecision";
            this.tbPrecision.Size = new System.Drawing.Size(144, 21);
            this.tbPrecision.TabIndex = 14;
            this.tbPrecision.Leave += new System.EventHandler(this.cbControls_Leave);
            this.tbPrecision.Validating += new System.ComponentModel.CancelEventHandler(this.tbParameterName_Validating);
            // 
            // tbMaxLength
            // 
            this.tbMaxLength.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMaxLength.Location = new System.Drawing.Point(73, 95);
            this.tbMaxLength.Name = "tbMaxLength";
            this.tbMaxLength.Size = new System.Drawing.Size(144, 21);
            this.tbMaxLength.TabIndex = 12;
            this.tbMaxLength.Leave += new System.EventHandler(this.cbControls_Leave);
            this.tbMaxLength.Validating += new System.ComponentModel.CancelEventHandler(this.tbParameterName_Validating);
            // 
            // tbParameterName
            // 
            this.tbParameterName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbParameterName.Location = new System.Drawing.Point(73, 14);
            this.tbParameterName.Name = "tbParameterName";
            this.tbParameterName.Size = new System.Drawing.Size(144, 21);
            this.tbParameterName.TabIndex = 6;
            this.tbParameterName.Leave += new System.EventHandler(this.tbParameterName_Leave);
            this.tbParameterName.Validating += new System.ComponentModel.CancelEventHandler(this.tbParameterName_Validating);
            // 
            // cbParameterDataType
            // 
            this.cbParameterDataType.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbParameterDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbParameterDataType.Location = new System.Drawing.Point(73, 68);
            this.cbParameterDataType.Name = "cbParameterDataType";
            this.cbParameterDataType.Size = new System.Drawing.Size(144, 21);
            this.cbParameterDataType.TabIndex = 10;
            this.cbParameterDataType.Leave += new System.EventHandler(this.cbControls_Leave);
            // 
            // cbDirection
            // 
            this.cbDirection.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDirection.FormattingEnabled = true;
            this.cbDirection.Location = new System.Drawing.Point(73, 41);
            this.cbDirection.Name = "cbDirection";
            this.cbDirection.Size = new System.Drawing.Size(144, 21);
            this.cbDirection.TabIndex = 8;
            this.cbDirection.Leave += new System.EventHandler(this.cbControls_Leave);
            // 
            // lsbParameters
            // 
            this.lsbParameters.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lsbParameters.IntegralHeight = false;
            this.lsbParameters.Location = new System.Drawing.Point(7, 23);
            this.lsbParameters.Name = "lsbParameters";
            this.lsbParameters.Size = new System.Drawing.Size(153, 175);
            this.lsbParameters.TabIndex = 2;
            this.lsbParameters.SelectedIndexChanged += new System.EventHandler(this.lsbParameters_SelectedIndexChanged);
            this.lsbParameters.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lsbParameters_KeyDown);
            // 
            // tpGeneral
            // 
            this.tpGeneral.AutoScroll = true;
            this.tpGeneral.Controls.Add(this.chConcealed);
            this.tpGeneral.Controls.Add(this.tbResultSetParameter);
            this.tpGeneral.Controls.Add(lbResultSetParameter);
            this.tpGeneral.Controls.Add(this.chNiladic);
            this.tpGeneral.Controls.Add(this.chBuiltIn);
            this.tpGeneral.Controls.Add(this.chAggregate);
            this.tpGeneral.Controls.Add(this.cbParameterTypeSemantics);
            this.tpGeneral.Controls.Add(lbParameterTypeSemantics);
            this.tpGeneral.Controls.Add(this.tbStoredProcedure);
            this.tpGeneral.Controls.Add(lbStoredProcedure);
            this.tpGeneral.Controls.Add(this.tbSchema);
            this.tpGeneral.Controls.Add(lbSchema);
            this.tpGeneral.Controls.Add(this.tbFunctionName);
            this.tpGeneral.Controls.Add(lbName);
            this.tpGeneral.Controls.Add(lbReturnType);
            this.tpGeneral.Controls.Add(this.cbReturnType);
            this.tpGeneral.Location = new System.Drawing.Point(4, 22);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(439, 238);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // chConcealed
            // 
            this.chConcealed.AutoSize = true;
            this.chConcealed.Location = new System.Drawing.Point(235, 197);
            this.chConcealed.Name = "chConcealed";
            this.chConcealed.Size = new System.Drawing.Size(120, 17);
            this.chConcealed.TabIndex = 15;
            this.chConcealed.Text = "&Concealed Function";
            this.chConcealed.UseVisualStyleBackColor = true;
            // 
            // tbResultSetParameter
            // 
            this.tbResultSetParameter.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbResultSetParameter.Location = new System.Drawing.Point(129, 144);
            this.tbResultSetParameter.Name = "tbResultSetParameter";
            this.tbResultSetParameter.Size = new System.Drawing.Size(303, 21);
            this.tbResultSetParameter.TabIndex = 11;
            // 
            // chNiladic
            // 
            this.chNiladic.AutoSize = true;
            this.chNiladic.Location = new System.Drawing.Point(235, 174);
            this.chNiladic.Name = "chNiladic";
            this.chNiladic.Size = new System.Drawing.Size(56, 17);
            this.chNiladic.TabIndex = 14;
            this.chNiladic.Text = "N&iladic";
            this.chNiladic.UseVisualStyleBackColor = true;
            // 
            // chBuiltIn
            // 
            this.chBuiltIn.AutoSize = true;
            this.chBuiltIn.Location = new System.Drawing.Point(129, 197);
            this.chBuiltIn.Name = "chBuiltIn";
            this.chBuiltIn.Size = new System.Drawing.Size(59, 17);
            this.chBuiltIn.TabIndex = 13;
            this.chBuiltIn.Text = "&Built In";
            this.chBuiltIn.UseVisualStyleBackColor = true;
            // 
            // chAggregate
            // 
            this.chAggregate.AutoSize = true;
            this.chAggregate.Location = new System.Drawing.Point(129, 174);
            this.chAggregate.Name = "chAggregate";
            this.chAggregate.Size = new System.Drawing.Size(77, 17);
            this.chAggregate.TabIndex = 12;
            this.chAggregate.Text = "&Aggregate";
            this.chAggregate.UseVisualStyleBackColor = true;
            // 
            // cbParameterTypeSemantics
            // 
            this.cbParameterTypeSemantics.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbParameterTypeSemantics.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbParameterTypeSemantics.FormattingEnabled = true;
            this.cbParameterTypeSemantics.Location = new System.Drawing.Point(129, 117);
            this.cbParameterTypeSemantics.Name = "cbParameterTypeSemantics";
            this.cbParameterTypeSemantics.Size = new System.Drawing.Size(303, 21);
            this.cbParameterTypeSemantics.TabIndex = 9;
            // 
            // tbStoredProcedure
            // 
            this.tbStoredProcedure.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbStoredProcedure.Location = new System.Drawing.Point(129, 90);
            this.tbStoredProcedure.Name = "tbStoredProcedure";
            this.tbStoredProcedure.Size = new System.Drawing.Size(303, 21);
            this.tbStoredProcedure.TabIndex = 7;
            // 
            // tbSchema
            // 
            this.tbSchema.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSchema.Location = new System.Drawing.Point(129, 63);
            this.tbSchema.Name = "tbSchema";
            this.tbSchema.Size = new System.Drawing.Size(303, 21);
            this.tbSchema.TabIndex = 5;
            // 
            // tbFunctionName
            // 
            this.tbFunctionName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFunctionName.Location = new System.Drawing.Point(129, 9);
            this.tbFunctionName.Name = "tbFunctionName";
            this.tbFunctionName.Size = new System.Drawing.Size(303, 21);
            this.tbFunctionName.TabIndex = 1;
            // 
            // cbReturnType
            // 
            this.cbReturnType.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbReturnType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReturnType.Location = new System.Drawing.Point(129, 36);
            this.cbReturnType.Name = "cbReturnType";
            this.cbReturnType.Size = new System.Drawing.Size(303, 21);
            this.cbReturnType.TabIndex = 3;
            // 
            // tbcFunction
            // 
            this.tbcFunction.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbcFunction.Controls.Add(this.tpGeneral);
            this.tbcFunction.Controls.Add(this.tpParameters);
            this.tbcFunction.Location = new System.Drawing.Point(0, 0);
            this.tbcFunction.Name = "tbcFunction";
            this.tbcFunction.SelectedIndex = 0;
            this.tbcFunction.Size = new System.Drawing.Size(447, 264);
            this.tbcFunction.TabIndex = 0;
            // 
            // FunctionFrame
            // 
            this.Controls.Add(this.tbcFunction);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.EntityDataModelStoredProcedureEditorDialog;
            this.Name = "FunctionFrame";
            this.Size = new System.Drawing.Size(447, 274);
            ((System.ComponentModel.ISupportInitialize)(this.functionParameterBindingSource)).EndInit();
            this.tpParameters.ResumeLayout(false);
            this.tpParameters.PerformLayout();
            this.gbParameterSettings.ResumeLayout(false);
            this.gbParameterSettings.PerformLayout();
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tbcFunction.ResumeLayout(false);
            this.ResumeLayout(false);

        }

#endregion

        private System.Windows.Forms.BindingSource functionParameterBindingSource;
        private System.Windows.Forms.TabPage tpParameters;
        private System.Windows.Forms.Button btParameterDown;
        private System.Windows.Forms.Button btParameterUp;
        private System.Windows.Forms.Button btRemoveParamater;
        private System.Windows.Forms.Button btAddParameter;
        private System.Windows.Forms.GroupBox gbParameterSettings;
        private System.Windows.Forms.TextBox tbParameterName;
        private System.Windows.Forms.ComboBox cbParameterDataType;
        private System.Windows.Forms.ComboBox cbDirection;
        private System.Windows.Forms.ListBox lsbParameters;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TextBox tbFunctionName;
        private System.Windows.Forms.TabControl tbcFunction;
        private System.Windows.Forms.TextBox tbMaxLength;
        private System.Windows.Forms.TextBox tbPrecision;
        private System.Windows.Forms.TextBox tbScale;
        private System.Windows.Forms.ComboBox cbReturnType;
        private System.Windows.Forms.TextBox tbSchema;
        private System.Windows.Forms.TextBox tbStoredProcedure;
        private System.Windows.Forms.ComboBox cbParameterTypeSemantics;
        private System.Windows.Forms.CheckBox chBuiltIn;
        private System.Windows.Forms.CheckBox chAggregate;
        private System.Windows.Forms.CheckBox chNiladic;
        private System.Windows.Forms.TextBox tbResultSetParameter;
        private System.Windows.Forms.CheckBox chConcealed;

    }
}
