/*
 * Shows and edits the settings of an EF Core context model in a dialog frame. LoadFromModel copies
 * the model's names, column defaults and settings into the controls, and AcceptChanges writes the
 * controls back into the same model object held in base.Model. LoadFromModel builds the EF Core
 * version list from the provider name, the stored target framework and StartupInfo.IsUnderVs.
 * SetupParameters trims or restores the target framework list to match the chosen EF Core version.
 * Checkbox handlers enable or disable the controls that depend on them, and the parse methods map
 * the label constants back to enum values.
 */
namespace EntityDeveloper.EditorDialogs.EntityFrameworkCore
{
  using System;
  using System.Windows.Forms;
  using EntityDeveloper;
  using EntityDeveloper.EntityFrameworkCore;

  internal class EntityModelPropertiesFrame
    : BaseDialogFrame
  {
    #region Private Constants

    /// <summary>
    /// The EF Core labels are both the text shown in cbEfVersion and the keys that ParseEfVersion
    /// and GetEfVersionLabel convert, so editing one string changes display and parsing together;
    /// there is no label for version 4.
    /// </summary>
    private const string cEntityFrameworkCore1 = "EF Core 1";
    private const string cEntityFrameworkCore2 = "EF Core 2";
    private const string cEntityFrameworkCore3 = "EF Core 3";
    private const string cEntityFrameworkCore5 = "EF Core 5";
    private const string cEntityFrameworkCore6 = "EF Core 6";
    private const string cEntityFrameworkCore7 = "EF Core 7";
    private const string cEntityFrameworkCore8 = "EF Core 8";

    /// <summary>
    /// Target framework labels, matched by ParseTargetFramework and SelectTargetFromework; one
    /// label can stand for several enum values, as ".NET Core 2" does for NetCore20 and NetCore21.
    /// </summary>
    private const string cDotNetFramework = ".NET Framework";
    private const string cDotNetCore1 = ".NET Core 1";
    private const string cDotNetCore2 = ".NET Core 2";
    private const string cDotNetCore3 = ".NET Core 3";
    private const string cDotNet5 = ".NET 5";
    private const string cDotNet6 = ".NET 6";
    private const string cDotNet7 = ".NET 7";
    private const string cDotNet8 = ".NET 8";

    /// <summary>
    /// SetupParameters restores this order by index: it reinserts ".NET Framework", ".NET Core 1"
    /// and ".NET Core 2" at 0 to 2 and ".NET Core 3" and ".NET 5" at 3 and 4, so reordering here
    /// must be matched there.
    /// </summary>
    private static string[] _targetFrameworkItems = new string[] { cDotNetFramework, cDotNetCore1, cDotNetCore2, cDotNetCore3, cDotNet5, cDotNet6, cDotNet7, cDotNet8 };

    /// <summary>
    /// Connection storage labels are mapped to ConnectionStorage values by the switches in
    /// LoadFromModel and AcceptChanges; the constructor fills cbConnectionStorage with the model
    /// file, storage and environment variable labels, and those are the only ones the two switches
    /// accept.
    /// </summary>
    private const string cConnectionStorageModelFile = "Model file";
    private const string cConnectionStorageAppData = "Entity Developer storage";
    private const string cConnectionStorageUserSecrets = "UserSecrets";
    private const string cConnectionStorageEnvironmentVariable = "Environment variable";

    #endregion

    #region Designer code
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container, which owns the ToolTip created with it, then lets the
      // base class release the control tree.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Forms Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.Label label2;
      System.Windows.Forms.Label label3;
      System.Windows.Forms.Label label5;
      System.Windows.Forms.Label label6;
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityModelPropertiesFrame));
      this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.tbDefaultSchema = new System.Windows.Forms.TextBox();
      this.tbPrecision = new System.Windows.Forms.NumericUpDown();
      this.tbScale = new System.Windows.Forms.NumericUpDown();
      this.chbUnicode = new System.Windows.Forms.CheckBox();
      this.tbLength = new System.Windows.Forms.NumericUpDown();
      this.label7 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.label10 = new System.Windows.Forms.Label();
      this.tbContextNamespace = new System.Windows.Forms.TextBox();
      this.chbAddComplexTypesToDiagram = new System.Windows.Forms.CheckBox();
      this.chbUseNullParameterValues = new System.Windows.Forms.CheckBox();
      this.chbExecuteProcedures = new System.Windows.Forms.CheckBox();
      this.chbUseLazyLoadingProxies = new System.Windows.Forms.CheckBox();
      this.chbShadowForeignProperties = new System.Windows.Forms.CheckBox();
      this.RegenerateConnectionStringCheckBox = new System.Windows.Forms.CheckBox();
      this.chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
      this.chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
      this.chbConnectionStringInAppConfig = new System.Windows.Forms.CheckBox();
      this.chbDetectManyToMany = new System.Windows.Forms.CheckBox();
      this.chbDetectFunctionBasedColumnDefault = new System.Windows.Forms.CheckBox();
      this.cbPreserveColumnType = new System.Windows.Forms.CheckBox();
      this.chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
      this.cbPreserveColumnDetails = new System.Windows.Forms.CheckBox();
      this.tbDefaultNamespace = new System.Windows.Forms.TextBox();
      this.tbContextClassName = new System.Windows.Forms.TextBox();
      this.chbSaveConnection = new System.Windows.Forms.CheckBox();
      this.cbTargetFramework = new System.Windows.Forms.ComboBox();
      this.lbTargetFramework = new System.Windows.Forms.Label();
      this.cbEfVersion = new System.Windows.Forms.ComboBox();
      this.lbEfVersion = new System.Windows.Forms.Label();
      this.gbModelFirstSettings = new System.Windows.Forms.GroupBox();
      this.gbDatabaseFirstSettings = new System.Windows.Forms.GroupBox();
      this.cbConnectionStorage = new System.Windows.Forms.ComboBox();
      this.chbStoreGeneratedAsConstructorParameter = new System.Windows.Forms.CheckBox();
      this.chbStoreGeneratedAsReadOnlyProperty = new System.Windows.Forms.CheckBox();
      this.tbConnectionStringName = new System.Windows.Forms.TextBox();
      label2 = new System.Windows.Forms.Label();
      label3 = new System.Windows.Forms.Label();
      label5 = new System.Windows.Forms.Label();
      label6 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.tbPrecision)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbScale)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbLength)).BeginInit();
      this.gbModelFirstSettings.SuspendLayout();
      this.gbDatabaseFirstSettings.SuspendLayout();
      this.SuspendLayout();
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(8, 23);
      label2.Name = "lbDefaultSchema";
      label2.Size = new System.Drawing.Size(86, 13);
      label2.TabIndex = 1;
      label2.Text = "Default &Schema:";
      this.ToolTip.SetToolTip(label2, "Default schema for database tables.");
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new System.Drawing.Point(7, 274);
      label3.Name = "lbContextNamespace";
      label3.Size = new System.Drawing.Size(108, 13);
      label3.TabIndex = 8;
      label3.Text = "&Context Namespace:";
      this.ToolTip.SetToolTip(label3, "Defines the namespace to be used for the context class.");
      // 
      // label5
      // 
      label5.AutoSize = true;
      label5.Location = new System.Drawing.Point(7, 302);
      label5.Name = "lbDefaultNamespace";
      label5.Size = new System.Drawing.Size(104, 13);
      label5.TabIndex = 10;
      label5.Text = "Entities &Namespace:";
      this.ToolTip.SetToolTip(label5, "Defines the namespace to be used for the entities added to model.");
      // 
      // label6
      // 
      label6.AutoSize = true;
      label6.Location = new System.Drawing.Point(7, 247);
      label6.Name = "lbContextClassName";
      label6.Size = new System.Drawing.Size(108, 13);
      label6.TabIndex = 6;
      label6.Text = "Conte&xt Class Name:";
      this.ToolTip.SetToolTip(label6, "Defines the namespace to be used for the context class.");
      // 
      // tbDefaultSchema
      // 
      this.tbDefaultSchema.Location = new System.Drawing.Point(119, 20);
      this.tbDefaultSchema.Name = "tbDefaultSchema";
      this.tbDefaultSchema.Size = new System.Drawing.Size(144, 21);
      this.tbDefaultSchema.TabIndex = 2;
      this.ToolTip.SetToolTip(this.tbDefaultSchema, "Default schema for database tables.");
      // 
      // tbPrecision
      // 
      this.tbPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbPrecision.Location = new System.Drawing.Point(401, 20);
      this.tbPrecision.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
      this.tbPrecision.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
      this.tbPrecision.Name = "tbPrecision";
      this.tbPrecision.Size = new System.Drawing.Size(133, 21);
      this.tbPrecision.TabIndex = 22;
      this.ToolTip.SetToolTip(this.tbPrecision, "Defines the default maximum number of digits for database columns.");
      // 
      // tbScale
      // 
      this.tbScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbScale.Location = new System.Drawing.Point(401, 50);
      this.tbScale.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
      this.tbScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
      this.tbScale.Name = "tbScale";
      this.tbScale.Size = new System.Drawing.Size(133, 21);
      this.tbScale.TabIndex = 24;
      this.ToolTip.SetToolTip(this.tbScale, "Defines the default number of digits to the right of the decimal point for databa" +
              "se columns.");
      // 
      // chbUnicode
      // 
      this.chbUnicode.AutoSize = true;
      this.chbUnicode.Location = new System.Drawing.Point(119, 79);
      this.chbUnicode.Name = "chbUnicode";
      this.chbUnicode.Size = new System.Drawing.Size(102, 17);
      this.chbUnicode.TabIndex = 5;
      this.chbUnicode.Text = "Default &Unicode";
      this.ToolTip.SetToolTip(this.chbUnicode, "Specifies whether to use the Unicode encoding for database string columns by defa" +
              "ult.");
      this.chbUnicode.UseVisualStyleBackColor = true;
      // 
      // tbLength
      // 
      this.tbLength.Location = new System.Drawing.Point(119, 50);
      this.tbLength.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
      this.tbLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
      this.tbLength.Name = "tbLength";
      this.tbLength.Size = new System.Drawing.Size(144, 21);
      this.tbLength.TabIndex = 4;
      this.ToolTip.SetToolTip(this.tbLength, "Defines the default maximum length for string or binary columns.");
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(296, 23);
      this.label7.Name = "lbPrecision";
      this.label7.Size = new System.Drawing.Size(91, 13);
      this.label7.TabIndex = 21;
      this.label7.Text = "Default &Precision:";
      this.ToolTip.SetToolTip(this.label7, "Defines the default maximum number of digits for database columns.");
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(8, 52);
      this.label8.Name = "lbLength";
      this.label8.Size = new System.Drawing.Size(82, 13);
      this.label8.TabIndex = 3;
      this.label8.Text = "Default L&ength:";
      this.ToolTip.SetToolTip(this.label8, "Defines the default maximum length for string or binary columns.");
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(296, 52);
      this.label10.Name = "lbScale";
      this.label10.Size = new System.Drawing.Size(74, 13);
      this.label10.TabIndex = 23;
      this.label10.Text = "Default Sc&ale:";
      this.ToolTip.SetToolTip(this.label10, "Defines the default number of digits to the right of the decimal point for databa" +
              "se columns.");
      // 
      // tbContextNamespace
      // 
      this.tbContextNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbContextNamespace.Location = new System.Drawing.Point(126, 271);
      this.tbContextNamespace.Name = "tbContextNamespace";
      this.tbContextNamespace.Size = new System.Drawing.Size(415, 21);
      this.tbContextNamespace.TabIndex = 9;
      this.ToolTip.SetToolTip(this.tbContextNamespace, "Defines the namespace to be used for the context class.");
      // 
      // chbAddComplexTypesToDiagram
      // 
      this.chbAddComplexTypesToDiagram.AutoSize = true;
      this.chbAddComplexTypesToDiagram.Location = new System.Drawing.Point(313, 130);
      this.chbAddComplexTypesToDiagram.Name = "chbAddComplexTypesToDiagram";
      this.chbAddComplexTypesToDiagram.Size = new System.Drawing.Size(171, 17);
      this.chbAddComplexTypesToDiagram.TabIndex = 26;
      this.chbAddComplexTypesToDiagram.Text = "Add complex types to diagram";
      this.ToolTip.SetToolTip(this.chbAddComplexTypesToDiagram, "If this check box is selected, Create Model Wizard and Update Model From Database" +
              " Wizard will add complex types to the diagram.");
      this.chbAddComplexTypesToDiagram.UseVisualStyleBackColor = true;
      // 
      // chbUseNullParameterValues
      // 
      this.chbUseNullParameterValues.AutoSize = true;
      this.chbUseNullParameterValues.Location = new System.Drawing.Point(313, 110);
      this.chbUseNullParameterValues.Name = "chbUseNullParameterValues";
      this.chbUseNullParameterValues.Size = new System.Drawing.Size(158, 17);
      this.chbUseNullParameterValues.TabIndex = 25;
      this.chbUseNullParameterValues.Text = "Use NULL parameter values";
      this.chbUseNullParameterValues.ThreeState = true;
      this.ToolTip.SetToolTip(this.chbUseNullParameterValues, resources.GetString("chbUseNullParameterValues.ToolTip"));
      this.chbUseNullParameterValues.UseVisualStyleBackColor = true;
      // 
      // chbExecuteProcedures
      // 
      this.chbExecuteProcedures.AutoSize = true;
      this.chbExecuteProcedures.Location = new System.Drawing.Point(299, 88);
      this.chbExecuteProcedures.Name = "chbExecuteProcedures";
      this.chbExecuteProcedures.Size = new System.Drawing.Size(235, 17);
      this.chbExecuteProcedures.TabIndex = 24;
      this.chbExecuteProcedures.Text = "E&xecute procedures for result set detection";
      this.ToolTip.SetToolTip(this.chbExecuteProcedures, resources.GetString("chbExecuteProcedures.ToolTip"));
      this.chbExecuteProcedures.UseVisualStyleBackColor = true;
      this.chbExecuteProcedures.CheckedChanged += new System.EventHandler(this.OnExecuteProceduresCheckedChanged);
      // 
      // chbUseLazyLoadingProxies
      // 
      this.chbUseLazyLoadingProxies.AutoSize = true;
      this.chbUseLazyLoadingProxies.Location = new System.Drawing.Point(8, 19);
      this.chbUseLazyLoadingProxies.Name = "chbUseLazyLoadingProxies";
      this.chbUseLazyLoadingProxies.Size = new System.Drawing.Size(142, 17);
      this.chbUseLazyLoadingProxies.TabIndex = 1;
      this.chbUseLazyLoadingProxies.Text = "Use &lazy-loading proxies";
      this.ToolTip.SetToolTip(this.chbUseLazyLoadingProxies, "Enable lazy-loading through proxies for any navigation properties in the model.");
      this.chbUseLazyLoadingProxies.UseVisualStyleBackColor = true;
      // 
      // chbShadowForeignProperties
      // 
      this.chbShadowForeignProperties.AutoSize = true;
      this.chbShadowForeignProperties.Location = new System.Drawing.Point(8, 42);
      this.chbShadowForeignProperties.Name = "chbShadowForeignProperties";
      this.chbShadowForeignProperties.Size = new System.Drawing.Size(193, 17);
      this.chbShadowForeignProperties.TabIndex = 2;
      this.chbShadowForeignProperties.Text = "Use s&hadow foreign key properties";
      this.ToolTip.SetToolTip(this.chbShadowForeignProperties, "Specify whether to include foreign key properties in the model as shadow propertie" +
              "s to exclude their definition and initialization code from the class.");
      this.chbShadowForeignProperties.UseVisualStyleBackColor = true;
      // 
      // RegenerateConnectionStringCheckBox
      // 
      this.RegenerateConnectionStringCheckBox.AutoSize = true;
      this.RegenerateConnectionStringCheckBox.Location = new System.Drawing.Point(26, 193);
      this.RegenerateConnectionStringCheckBox.Name = "chbResaveConnection";
      this.RegenerateConnectionStringCheckBox.Size = new System.Drawing.Size(246, 17);
      this.RegenerateConnectionStringCheckBox.TabIndex = 14;
      this.RegenerateConnectionStringCheckBox.Text = "Re&write connection string during regeneration";
      this.ToolTip.SetToolTip(this.RegenerateConnectionStringCheckBox, "Determines whether connection settings should be rewritten in the configuration f" +
              "ile every time the generation process is run.");
      this.RegenerateConnectionStringCheckBox.UseVisualStyleBackColor = true;
      // 
      // chbUseDatabaseComments
      // 
      this.chbUseDatabaseComments.AutoSize = true;
      this.chbUseDatabaseComments.Location = new System.Drawing.Point(8, 110);
      this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
      this.chbUseDatabaseComments.Size = new System.Drawing.Size(143, 17);
      this.chbUseDatabaseComments.TabIndex = 6;
      this.chbUseDatabaseComments.Text = "&Use database comments";
      this.ToolTip.SetToolTip(this.chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
      this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
      // 
      // chbDetectTPTInheritance
      // 
      this.chbDetectTPTInheritance.AutoSize = true;
      this.chbDetectTPTInheritance.Enabled = false;
      this.chbDetectTPTInheritance.Location = new System.Drawing.Point(8, 88);
      this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
      this.chbDetectTPTInheritance.Size = new System.Drawing.Size(194, 17);
      this.chbDetectTPTInheritance.TabIndex = 5;
      this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
      this.ToolTip.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automat" +
              "ically.");
      this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
      // 
      // chbConnectionStringInAppConfig
      // 
      this.chbConnectionStringInAppConfig.AutoSize = true;
      this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(8, 151);
      this.chbConnectionStringInAppConfig.Name = "chbConnectionStringInAppConfig";
      this.chbConnectionStringInAppConfig.Size = new System.Drawing.Size(194, 17);
      this.chbConnectionStringInAppConfig.TabIndex = 12;
      this.chbConnectionStringInAppConfig.Text = "S&ave connection settings in {0} as:";
      this.ToolTip.SetToolTip(this.chbConnectionStringInAppConfig, "Determines if connection settings should be saved in {0}.");
      this.chbConnectionStringInAppConfig.UseVisualStyleBackColor = true;
      this.chbConnectionStringInAppConfig.CheckedChanged += new System.EventHandler(this.OnConnectionStringInAppConfigCheckedChanged);
      // 
      // chbDetectManyToMany
      // 
      this.chbDetectManyToMany.AutoSize = true;
      this.chbDetectManyToMany.Enabled = false;
      this.chbDetectManyToMany.Location = new System.Drawing.Point(8, 65);
      this.chbDetectManyToMany.Name = "chbDetectManyToMany";
      this.chbDetectManyToMany.Size = new System.Drawing.Size(192, 17);
      this.chbDetectManyToMany.TabIndex = 4;
      this.chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
      this.ToolTip.SetToolTip(this.chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatic" +
              "ally.");
      this.chbDetectManyToMany.UseVisualStyleBackColor = true;
      // 
      // chbDetectFunctionBasedColumnDefault
      // 
      this.chbDetectFunctionBasedColumnDefault.AutoSize = true;
      this.chbDetectFunctionBasedColumnDefault.Location = new System.Drawing.Point(299, 150);
      this.chbDetectFunctionBasedColumnDefault.Name = "chbDetectFunctionBasedColumnDefault";
      this.chbDetectFunctionBasedColumnDefault.Size = new System.Drawing.Size(235, 17);
      this.chbDetectFunctionBasedColumnDefault.TabIndex = 27;
      this.chbDetectFunctionBasedColumnDefault.Text = "Detect &function-based column default value";
      this.ToolTip.SetToolTip(this.chbDetectFunctionBasedColumnDefault, "Defines whether the columns having a function-based default value are interpreted" +
              " as Identity.");
      this.chbDetectFunctionBasedColumnDefault.UseVisualStyleBackColor = true;
      // 
      // cbPreserveColumnType
      // 
      this.cbPreserveColumnType.AutoSize = true;
      this.cbPreserveColumnType.Location = new System.Drawing.Point(313, 65);
      this.cbPreserveColumnType.Name = "cbPreserveColumnType";
      this.cbPreserveColumnType.Size = new System.Drawing.Size(210, 17);
      this.cbPreserveColumnType.TabIndex = 23;
      this.cbPreserveColumnType.Text = "Preserve columns &SqlType and Default";
      this.ToolTip.SetToolTip(this.cbPreserveColumnType, "Specifies whether only full information about the type should be preserved.");
      this.cbPreserveColumnType.UseVisualStyleBackColor = true;
      // 
      // chbPreserveSchemaName
      // 
      this.chbPreserveSchemaName.AutoSize = true;
      this.chbPreserveSchemaName.Location = new System.Drawing.Point(299, 19);
      this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
      this.chbPreserveSchemaName.Size = new System.Drawing.Size(188, 17);
      this.chbPreserveSchemaName.TabIndex = 21;
      this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
      this.ToolTip.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
      this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
      // 
      // cbPreserveColumnDetails
      // 
      this.cbPreserveColumnDetails.AutoSize = true;
      this.cbPreserveColumnDetails.Location = new System.Drawing.Point(299, 42);
      this.cbPreserveColumnDetails.Name = "cbPreserveColumnDetails";
      this.cbPreserveColumnDetails.Size = new System.Drawing.Size(144, 17);
      this.cbPreserveColumnDetails.TabIndex = 22;
      this.cbPreserveColumnDetails.Text = "Preserve columns &details";
      this.ToolTip.SetToolTip(this.cbPreserveColumnDetails, "Specifies whether full information about the column should be preserved.");
      this.cbPreserveColumnDetails.UseVisualStyleBackColor = true;
      this.cbPreserveColumnDetails.CheckedChanged += new System.EventHandler(this.OnChbPreserveColumnDetailsCheckedChanged);
      // 
      // tbDefaultNamespace
      // 
      this.tbDefaultNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbDefaultNamespace.Location = new System.Drawing.Point(126, 299);
      this.tbDefaultNamespace.Name = "tbDefaultNamespace";
      this.tbDefaultNamespace.Size = new System.Drawing.Size(415, 21);
      this.tbDefaultNamespace.TabIndex = 11;
      this.ToolTip.SetToolTip(this.tbDefaultNamespace, "Defines the namespace to be used for the entities added to model.");
      // 
      // tbContextClassName
      // 
      this.tbContextClassName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbContextClassName.Location = new System.Drawing.Point(126, 244);
      this.tbContextClassName.Name = "tbContextClassName";
      this.tbContextClassName.Size = new System.Drawing.Size(415, 21);
      this.tbContextClassName.TabIndex = 7;
      this.ToolTip.SetToolTip(this.tbContextClassName, "Defines the namespace to be used for the context class.");
      // 
      // chbSaveConnection
      // 
      this.chbSaveConnection.AutoSize = true;
      this.chbSaveConnection.Location = new System.Drawing.Point(8, 130);
      this.chbSaveConnection.Name = "chbSaveConnection";
      this.chbSaveConnection.Size = new System.Drawing.Size(118, 17);
      this.chbSaveConnection.TabIndex = 10;
      this.chbSaveConnection.Text = "&Save connection to";
      this.chbSaveConnection.UseVisualStyleBackColor = true;
      this.chbSaveConnection.CheckedChanged += new System.EventHandler(this.OnChbSaveConnectionCheckedChanged);
      // 
      // cbTargetFramework
      // 
      this.cbTargetFramework.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbTargetFramework.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbTargetFramework.FormattingEnabled = true;
      this.cbTargetFramework.Location = new System.Drawing.Point(408, 215);
      this.cbTargetFramework.Name = "cbTargetFramework";
      this.cbTargetFramework.Size = new System.Drawing.Size(133, 21);
      this.cbTargetFramework.TabIndex = 5;
      this.cbTargetFramework.SelectedIndexChanged += new System.EventHandler(this.OnTargetFrameworkSelectedIndexChanged);
      // 
      // lbTargetFramework
      // 
      this.lbTargetFramework.AutoSize = true;
      this.lbTargetFramework.Location = new System.Drawing.Point(303, 218);
      this.lbTargetFramework.Name = "lbTargetFramework";
      this.lbTargetFramework.Size = new System.Drawing.Size(99, 13);
      this.lbTargetFramework.TabIndex = 4;
      this.lbTargetFramework.Text = "Target &Framework:";
      // 
      // cbEfVersion
      // 
      this.cbEfVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbEfVersion.FormattingEnabled = true;
      this.cbEfVersion.Location = new System.Drawing.Point(126, 215);
      this.cbEfVersion.Name = "cbEfVersion";
      this.cbEfVersion.Size = new System.Drawing.Size(144, 21);
      this.cbEfVersion.TabIndex = 3;
      this.cbEfVersion.SelectedValueChanged += new System.EventHandler(this.OnCbEfCoreVersionSelectedValueChanged);
      // 
      // lbEfVersion
      // 
      this.lbEfVersion.AutoSize = true;
      this.lbEfVersion.Location = new System.Drawing.Point(7, 218);
      this.lbEfVersion.Name = "lbEfVersion";
      this.lbEfVersion.Size = new System.Drawing.Size(87, 13);
      this.lbEfVersion.TabIndex = 2;
      this.lbEfVersion.Text = "E&F Core version:";
      // 
      // gbModelFirstSettings
      // 
      this.gbModelFirstSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gbModelFirstSettings.Controls.Add(label2);
      this.gbModelFirstSettings.Controls.Add(this.tbDefaultSchema);
      this.gbModelFirstSettings.Controls.Add(this.tbPrecision);
      this.gbModelFirstSettings.Controls.Add(this.tbScale);
      this.gbModelFirstSettings.Controls.Add(this.chbUnicode);
      this.gbModelFirstSettings.Controls.Add(this.tbLength);
      this.gbModelFirstSettings.Controls.Add(this.label7);
      this.gbModelFirstSettings.Controls.Add(this.label8);
      this.gbModelFirstSettings.Controls.Add(this.label10);
      this.gbModelFirstSettings.Location = new System.Drawing.Point(7, 329);
      this.gbModelFirstSettings.Name = "gbModelFirstSettings";
      this.gbModelFirstSettings.Size = new System.Drawing.Size(541, 102);
      this.gbModelFirstSettings.TabIndex = 30;
      this.gbModelFirstSettings.TabStop = false;
      this.gbModelFirstSettings.Text = "&Model First Settings";
      // 
      // gbDatabaseFirstSettings
      // 
      this.gbDatabaseFirstSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gbDatabaseFirstSettings.Controls.Add(this.chbSaveConnection);
      this.gbDatabaseFirstSettings.Controls.Add(this.cbConnectionStorage);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbStoreGeneratedAsConstructorParameter);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbStoreGeneratedAsReadOnlyProperty);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbAddComplexTypesToDiagram);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbUseNullParameterValues);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbExecuteProcedures);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbUseLazyLoadingProxies);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbShadowForeignProperties);
      this.gbDatabaseFirstSettings.Controls.Add(this.RegenerateConnectionStringCheckBox);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbUseDatabaseComments);
      this.gbDatabaseFirstSettings.Controls.Add(this.tbConnectionStringName);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbDetectTPTInheritance);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbConnectionStringInAppConfig);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbDetectManyToMany);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbDetectFunctionBasedColumnDefault);
      this.gbDatabaseFirstSettings.Controls.Add(this.cbPreserveColumnType);
      this.gbDatabaseFirstSettings.Controls.Add(this.chbPreserveSchemaName);
      this.gbDatabaseFirstSettings.Controls.Add(this.cbPreserveColumnDetails);
      this.gbDatabaseFirstSettings.Location = new System.Drawing.Point(7, -3);
      this.gbDatabaseFirstSettings.Name = "gbDatabaseFirstSettings";
      this.gbDatabaseFirstSettings.Size = new System.Drawing.Size(541, 215);
      this.gbDatabaseFirstSettings.TabIndex = 1;
      this.gbDatabaseFirstSettings.TabStop = false;
      this.gbDatabaseFirstSettings.Text = "&Database First Settings";
      // 
      // cbConnectionStorage
      // 
      this.cbConnectionStorage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbConnectionStorage.FormattingEnabled = true;
      this.cbConnectionStorage.ItemHeight = 13;
      this.cbConnectionStorage.Location = new System.Drawing.Point(132, 128);
      this.cbConnectionStorage.Name = "cbConnectionStorage";
      this.cbConnectionStorage.Size = new System.Drawing.Size(150, 21);
      this.cbConnectionStorage.TabIndex = 11;
      // 
      // chbStoreGeneratedAsConstructorParameter
      // 
      this.chbStoreGeneratedAsConstructorParameter.AutoSize = true;
      this.chbStoreGeneratedAsConstructorParameter.Location = new System.Drawing.Point(317, 192);
      this.chbStoreGeneratedAsConstructorParameter.Name = "chbStoreGeneratedAsConstructorParameter";
      this.chbStoreGeneratedAsConstructorParameter.Size = new System.Drawing.Size(136, 17);
      this.chbStoreGeneratedAsConstructorParameter.TabIndex = 29;
      this.chbStoreGeneratedAsConstructorParameter.Text = "&Constructor parameter";
      this.chbStoreGeneratedAsConstructorParameter.UseVisualStyleBackColor = true;
      // 
      // chbStoreGeneratedAsReadOnlyProperty
      // 
      this.chbStoreGeneratedAsReadOnlyProperty.AutoSize = true;
      this.chbStoreGeneratedAsReadOnlyProperty.Location = new System.Drawing.Point(299, 172);
      this.chbStoreGeneratedAsReadOnlyProperty.Name = "chbStoreGeneratedAsReadOnlyProperty";
      this.chbStoreGeneratedAsReadOnlyProperty.Size = new System.Drawing.Size(242, 17);
      this.chbStoreGeneratedAsReadOnlyProperty.TabIndex = 28;
      this.chbStoreGeneratedAsReadOnlyProperty.Text = "&Private setter for store generated properties";
      this.chbStoreGeneratedAsReadOnlyProperty.UseVisualStyleBackColor = true;
      this.chbStoreGeneratedAsReadOnlyProperty.CheckedChanged += new System.EventHandler(this.OnChbStoreGeneratedAsReadOnlyPropertyCheckedChanged);
      // 
      // tbConnectionStringName
      // 
      this.tbConnectionStringName.Location = new System.Drawing.Point(26, 170);
      this.tbConnectionStringName.Name = "tbConnectionStringName";
      this.tbConnectionStringName.Size = new System.Drawing.Size(256, 21);
      this.tbConnectionStringName.TabIndex = 13;
      // 
      // EntityModelPropertiesFrame
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.cbTargetFramework);
      this.Controls.Add(this.lbTargetFramework);
      this.Controls.Add(this.cbEfVersion);
      this.Controls.Add(this.lbEfVersion);
      this.Controls.Add(this.gbModelFirstSettings);
      this.Controls.Add(label3);
      this.Controls.Add(this.tbContextNamespace);
      this.Controls.Add(this.gbDatabaseFirstSettings);
      this.Controls.Add(label5);
      this.Controls.Add(this.tbDefaultNamespace);
      this.Controls.Add(label6);
      this.Controls.Add(this.tbContextClassName);
      this.HelpKeyword = EntityDeveloper.HelpKeywords.EntityFrameworkCore_EntityModelPropertiesFrame;
      this.MinimumSize = new System.Drawing.Size(550, 400);
      this.Name = "EntityModelPropertiesFrame";
      this.Size = new System.Drawing.Size(550, 438);
      ((System.ComponentModel.ISupportInitialize)(this.tbPrecision)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbScale)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tbLength)).EndInit();
      this.gbModelFirstSettings.ResumeLayout(false);
      this.gbModelFirstSettings.PerformLayout();
      this.gbDatabaseFirstSettings.ResumeLayout(false);
      this.gbDatabaseFirstSettings.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private System.Windows.Forms.TextBox tbDefaultSchema;
    private System.Windows.Forms.ToolTip ToolTip;
    private System.Windows.Forms.CheckBox chbPreserveSchemaName;
    private System.Windows.Forms.CheckBox cbPreserveColumnDetails;
    private System.Windows.Forms.CheckBox cbPreserveColumnType;
    private System.Windows.Forms.CheckBox chbDetectFunctionBasedColumnDefault;
    private System.Windows.Forms.CheckBox chbExecuteProcedures;
    private System.Windows.Forms.CheckBox chbDetectManyToMany;
    private System.Windows.Forms.GroupBox gbDatabaseFirstSettings;
    protected System.Windows.Forms.CheckBox RegenerateConnectionStringCheckBox;
    private System.Windows.Forms.TextBox tbConnectionStringName;
    private System.Windows.Forms.CheckBox chbUseDatabaseComments;
    private System.Windows.Forms.CheckBox chbDetectTPTInheritance;
    private System.Windows.Forms.CheckBox chbUseNullParameterValues;
    private System.Windows.Forms.CheckBox chbConnectionStringInAppConfig;
    private System.Windows.Forms.GroupBox gbModelFirstSettings;
    /// <summary>
    /// An empty Text on these NumericUpDown boxes stands for a null default: LoadFromModel blanks
    /// Text when the model value is null, and AcceptChanges writes null when Text is empty.
    /// </summary>
    private System.Windows.Forms.NumericUpDown tbPrecision;
    private System.Windows.Forms.NumericUpDown tbScale;
    private System.Windows.Forms.CheckBox chbUnicode;
    private System.Windows.Forms.NumericUpDown tbLength;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label label10;
    #endregion

    #region Private fields

    private System.Windows.Forms.CheckBox chbUseLazyLoadingProxies;
    private System.Windows.Forms.CheckBox chbShadowForeignProperties;
    private System.Windows.Forms.TextBox tbContextNamespace;
    private System.Windows.Forms.TextBox tbDefaultNamespace;
    private System.Windows.Forms.TextBox tbContextClassName;
    private System.Windows.Forms.CheckBox chbSaveConnection;
    private System.Windows.Forms.CheckBox chbStoreGeneratedAsReadOnlyProperty;
    private System.Windows.Forms.ComboBox cbTargetFramework;
    private System.Windows.Forms.Label lbTargetFramework;
    private System.Windows.Forms.ComboBox cbEfVersion;
    private System.Windows.Forms.Label lbEfVersion;
    private System.Windows.Forms.CheckBox chbStoreGeneratedAsConstructorParameter;
    private System.Windows.Forms.CheckBox chbAddComplexTypesToDiagram;
    private System.Windows.Forms.ComboBox cbConnectionStorage;

    #endregion

    #region .ctor

    /// <summary>
    /// Re-applies font-based autoscaling after InitializeComponent, then fills both lists;
    /// cbTargetFramework starts with all eight labels in array order and SetupParameters later
    /// trims it.
    /// </summary>
    public EntityModelPropertiesFrame()
    {
      InitializeComponent();
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

      cbTargetFramework.Items.AddRange(_targetFrameworkItems);
      cbConnectionStorage.Items.AddRange(new object[] { cConnectionStorageModelFile, cConnectionStorageAppData, cConnectionStorageEnvironmentVariable });
    }

    #endregion

    #region Model Access

    public EntityDeveloper.EntityFrameworkCore.EntityContextModel ReadEntityModel()
    {
      return GetEntityModel();
    }

    public EntityDeveloper.EntityFrameworkCore.EntityContextModel GetEntityModel()
    {
      return (EntityDeveloper.EntityFrameworkCore.EntityContextModel)base.Model;
    }

    /// <summary>
    /// Stores the model in the base class; in this class LoadFromModel is the only caller, and
    /// every later read goes through GetEntityModel.
    /// </summary>
    public void SetEntityModel(EntityDeveloper.EntityFrameworkCore.EntityContextModel model)
    {
      base.Model = model;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Does nothing for a null model. Otherwise it stores the model, copies values into controls
    /// and rebuilds cbEfVersion; it also writes to the model's settings, lowering
    /// EntityFrameworkCoreVersion to Version3 in some cases before AcceptChanges is ever called.
    /// </summary>
    public void LoadFromModel(EntityDeveloper.EntityFrameworkCore.EntityContextModel model)
    {
      if (model != null)
      {
        SetEntityModel(model);

        // Uses the stored framework, so the connection checkbox text is right before the combo
        // selection is made further down.
        SetTargetFrameworkToolTip(GetEntityModel().Settings.TargetFramework);

        tbContextClassName.Text = GetEntityModel().Name;
        tbContextNamespace.Text = GetEntityModel().ContextNamespace;
        tbDefaultNamespace.Text = GetEntityModel().DefaultNamespace;

        // A null default blanks the box's Text instead of setting Value, and AcceptChanges reads
        // that blank back as null.
        if (GetEntityModel().DefaultPrecision.HasValue)
          tbPrecision.Value = GetEntityModel().DefaultPrecision.Value;
        else
          tbPrecision.Text = "";

        if (GetEntityModel().DefaultScale.HasValue)
          tbScale.Value = GetEntityModel().DefaultScale.Value;
        else
          tbScale.Text = "";

        if (GetEntityModel().DefaultLength.HasValue)
          tbLength.Value = GetEntityModel().DefaultLength.Value;
        else
          tbLength.Text = "";

        chbUnicode.Checked = GetEntityModel().DefaultUnicode;
        tbDefaultSchema.Text = GetEntityModel().DefaultSchema;

        EntityModelSettings settings = GetEntityModel().Settings;

        // Runs before the checkbox values below so the many-to-many and TPT boxes and the target
        // framework list already match the stored EF Core version; it reads
        // DetectManyToManyAssociations and DetectTPTInheritance from the settings itself.
        SetupParameters(settings.EntityFrameworkCoreVersion);

        chbShadowForeignProperties.Checked = settings.ShadowForeignKeyProperties;
        chbUseLazyLoadingProxies.Checked = settings.UseLazyLoadingProxies;
        chbUseDatabaseComments.Checked = settings.UseDatabaseComments;
        chbStoreGeneratedAsReadOnlyProperty.Checked = settings.StoreGeneratedAsReadOnlyProperty;
        chbStoreGeneratedAsConstructorParameter.Checked = settings.StoreGeneratedAsContructorParameter;
        chbPreserveSchemaName.Checked = settings.PreserveSchemaName;
        // Must come before PreserveColumnType: a change here fires
        // OnChbPreserveColumnDetailsCheckedChanged, which copies this value into
        // cbPreserveColumnType, and the next line then restores the stored type setting.
        cbPreserveColumnDetails.Checked = settings.PreserveColumnDetails;
        cbPreserveColumnType.Checked = settings.PreserveColumnType;
        chbDetectFunctionBasedColumnDefault.Checked = settings.DetectFunctionBasedColumnDefault;
        // A change here fires OnExecuteProceduresCheckedChanged, which enables or disables the
        // NULL parameter and complex type boxes.
        chbExecuteProcedures.Checked = settings.ExecuteProcedures;
        chbAddComplexTypesToDiagram.Checked = settings.AddComplexTypesToDiagram;
        // A null UseNullParameterValues shows as the indeterminate state of the three-state box,
        // and AcceptChanges turns that state back into null.
        if (settings.UseNullParameterValues == null)
          chbUseNullParameterValues.CheckState = CheckState.Indeterminate;
        else
          chbUseNullParameterValues.Checked = settings.UseNullParameterValues.Value;

        chbSaveConnection.Checked = model.Settings.SaveConnection;

        // Only three ConnectionStorage values have a combo entry; any other stored value throws
        // NotSupportedException and stops the load here.
        switch (model.Settings.ConnectionStorage)
        {
          case ConnectionStorage.ModelFile: cbConnectionStorage.SelectedItem = cConnectionStorageModelFile; break;
          case ConnectionStorage.EntityDeveloper: cbConnectionStorage.SelectedItem = cConnectionStorageAppData; break;
          case ConnectionStorage.EnvironmentVariable: cbConnectionStorage.SelectedItem = cConnectionStorageEnvironmentVariable; break;
          default: throw new NotSupportedException();
        }

        chbConnectionStringInAppConfig.Checked = model.Settings.ConnectionStringInAppConfig;
        // A null or empty stored name is replaced in the text box by
        // ModelSettings.GetDefaultAppConnectionStringName for the model name; the model itself is
        // not changed here.
        if (!String.IsNullOrEmpty(model.Settings.AppConnectionStringName))
          tbConnectionStringName.Text = model.Settings.AppConnectionStringName;
        else
          tbConnectionStringName.Text = ModelSettings.GetDefaultAppConnectionStringName(model.Name);
        RegenerateConnectionStringCheckBox.Checked = model.Settings.RegenareteConnectionStringInAppConfig;

        // Set explicitly because the CheckedChanged handler runs only when Checked actually
        // changes, so an unchanged value would leave these controls in their designer state.
        tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
        RegenerateConnectionStringCheckBox.Enabled = chbConnectionStringInAppConfig.Checked;

        TargetFramework tf = model.Settings.TargetFramework;
        SelectTargetFromework(tf);

        // The version list is rebuilt on every load from the provider name, tf and
        // StartupInfo.IsUnderVs, and versions are always added in ascending order.
        cbEfVersion.Items.Clear();

        string providerName = GetEntityModel().GetProviderName();
        // First branch: providers accepted by the ProvidersManager check. dData marks the four
        // provider names listed next, the only ones in this branch offered EF Core 1 and 2.
        if (ProvidersManager.IsDevartProvider(providerName))
        {
          bool dData = false;
          if (providerName == "Devart.Data.Oracle" ||
              providerName == "Devart.Data.MySql" ||
              providerName == "Devart.Data.PostgreSql" ||
              providerName == "Devart.Data.SQLite")
            dData = true;

          // When StartupInfo.IsUnderVs is true the list depends on tf, compared by enum order.
          // Example: a dData provider with tf NetCore30 gets EF Core 1, 2, 3 and 5; with Net6 it
          // also gets 6 and 7, and Net8 adds 8.
          if (StartupInfo.IsUnderVs)
          {
            if(tf >= TargetFramework.NetCore10)
            {
              if (dData)
                cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version1));
              
              if (tf >= TargetFramework.NetCore20)
              {
                if (dData)
                  cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version2));

                // The one provider name tested here gets no EF Core 3 entry in either part of this
                // branch.
                if (providerName != "Devart.Data.Dynamics")
                  cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version3));
                
                // EF Core 5 and later are only listed from NetCore30, so for NetCore20 and
                // NetCore21 a stored newer version is lowered to Version3 in the model settings.
                if(tf == TargetFramework.NetCore20 || tf == TargetFramework.NetCore21)
                {
                  if (settings.EntityFrameworkCoreVersion > EntityFrameworkCoreVersion.Version3)
                  {
                    settings.EntityFrameworkCoreVersion = EntityFrameworkCoreVersion.Version3;
                  }
                }

                if (tf >= TargetFramework.NetCore30)
                {
                  cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version5));

                  if (tf >= TargetFramework.Net6)
                  {
                    cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version6));
                    cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version7));

                    if (tf >= TargetFramework.Net8)
                      cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version8));
                  }
                }
              }
            }
            else if(tf.IsDotNet())
            {
              // Below NetCore10 with IsDotNet true, the list is fixed at EF Core 1 to 3 for every
              // provider in this branch; if IsDotNet is false the list stays empty.
              cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version1));
              cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version2));
              cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version3));
            }
          }
          else
          {
            // Outside StartupInfo.IsUnderVs the target framework is ignored: a dData provider gets
            // every version from 1 to 8 and other providers 3 to 8, without 3 for the provider
            // name excluded below.
            if (dData)
            {
            cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version1));
            cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version2));
            }

            if (providerName != "Devart.Data.Dynamics")
            cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version3));

            cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version5));
            cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version6));
            cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version7));
            cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version8));
          }
        }
        else
        {
          // Second branch, for every other provider name: the two names on this line skip EF Core
          // 1, and every provider gets EF Core 2.
          if (providerName != "Oracle.DataAccess.Client" && providerName != "Oracle.ManagedDataAccess.Client")
            cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version1));

          cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version2));

          // EF Core 3 is offered outside StartupInfo.IsUnderVs, or when IsDotNet is true, or when
          // IsNetCore is true and tf is at least NetCore20.
          if(!StartupInfo.IsUnderVs || tf.IsDotNet() || (tf.IsNetCore() && tf >= TargetFramework.NetCore20))
            cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version3));

          // EF Core 5, 6 and 7 are offered only to the listed provider names, and the empty case
          // counts as listed. Under StartupInfo.IsUnderVs, version 5 needs NetCore30 and versions
          // 6 and 7 need Net6.
          if ((!StartupInfo.IsUnderVs || (tf.IsNetCore() && tf >= TargetFramework.NetCore30)))
          {
            switch (providerName)
            {
              case "System.Data.SqlClient":
              case "System.Data.SQLite":
              case "Microsoft.Data.SQLite":
              case "Oracle.DataAccess.Client":
              case "Oracle.ManagedDataAccess.Client":
              case "MySql.Data.MySqlClient":
              case "MySqlConnector":
              case "Npgsql":
              case "FirebirdSql.Data.FirebirdClient":
              case "":
              {
                cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version5));

                if (!StartupInfo.IsUnderVs || (tf.IsNetCore() && tf >= TargetFramework.Net6))
                {
                  cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version6));
                  cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version7));
                }
              }
              break;
            }
          }

          // EF Core 8 uses a shorter list of provider names. Example: outside
          // StartupInfo.IsUnderVs with an empty provider name, the list is EF Core 1, 2, 3, 5, 6,
          // 7 and 8.
          if(!StartupInfo.IsUnderVs || (tf.IsNetCore() && tf >= TargetFramework.Net8))
          {
            switch (providerName)
            {
              case "System.Data.SqlClient":
              case "Microsoft.Data.SQLite":
              case "System.Data.SQLite":
              case "MySqlConnector":
              case "Npgsql":
              case "":
                cbEfVersion.Items.Add(GetEfVersionLabel(EntityFrameworkCoreVersion.Version8));
                  break;
            }
          }

          // Provider names outside this list never get an entry above 3 in this branch, so a
          // stored higher version is lowered to Version3 in the model settings.
          switch (providerName)
          {
            case "System.Data.SqlClient":
            case "Microsoft.Data.SQLite":
            case "System.Data.SQLite":
            case "Oracle.DataAccess.Client":
            case "Oracle.ManagedDataAccess.Client":
            case "MySql.Data.MySqlClient":
            case "MySqlConnector":
            case "Npgsql":
            case "FirebirdSql.Data.FirebirdClient":
            case "":
              break;
            default:
              if (settings.EntityFrameworkCoreVersion > EntityFrameworkCoreVersion.Version3)
                settings.EntityFrameworkCoreVersion = EntityFrameworkCoreVersion.Version3;
              break;
          }
        }
                
        // If the stored version is not in the list, for example a Devart provider with a low
        // target framework, SelectedItem stays unset. AcceptChanges then keeps the stored version.
        cbEfVersion.SelectedItem = GetEfVersionLabel(settings.EntityFrameworkCoreVersion);
      }
    }

    /// <summary>
    /// Maps a stored TargetFramework to its label. NetCore20 and NetCore21 share ".NET Core 2", and
    /// every value not named here falls to ".NET Framework".
    /// </summary>
    private void SelectTargetFromework(TargetFramework tf)
    {
      if(tf == TargetFramework.NetCore30)
        cbTargetFramework.SelectedItem = cDotNetCore3;
      else if(tf == TargetFramework.Net5)
        cbTargetFramework.SelectedItem = cDotNet5;
      else if(tf == TargetFramework.Net6)
        cbTargetFramework.SelectedItem = cDotNet6;
      else if(tf == TargetFramework.Net7)
        cbTargetFramework.SelectedItem = cDotNet7;
      else if(tf == TargetFramework.NetCore20 || tf == TargetFramework.NetCore21)
        cbTargetFramework.SelectedItem = cDotNetCore2;
      else if(tf == TargetFramework.NetCore10)
        cbTargetFramework.SelectedItem = cDotNetCore1;
      else if(tf == TargetFramework.Net8)
        cbTargetFramework.SelectedItem = cDotNet8;
      else
      {
        cbTargetFramework.SelectedItem = cDotNetFramework;
      }
    }

    /// <summary>
    /// Rewrites the checkbox text and tooltip that the designer gave a {0} placeholder. Example: a
    /// framework for which IsNetCore is true names appsettings.json; otherwise it is Web.Config in
    /// a web project and App.Config elsewhere.
    /// </summary>
    private void SetTargetFrameworkToolTip(TargetFramework frw)
    {
      string location;
      if(frw.IsNetCore())
      {
        location = "appsettings.json";
      }
      else
      {
        location = StartupInfo.IsWebProject ? "Web.Config" : "App.Config";
      }

      this.chbConnectionStringInAppConfig.Text = string.Format("Use the c&onnection string from {0}:", location);
      this.ToolTip.SetToolTip(this.chbConnectionStringInAppConfig, string.Format("Determines if connection settings should be used from {0}.", location));
    }

    /// <summary>
    /// Writes the controls back into the model from GetEntityModel, in place. Stored values that
    /// the controls may not reflect are left alone: the EF Core version when nothing is selected,
    /// the many-to-many and TPT flags when ModelDescriptor reports no support, and the connection
    /// string name and regenerate flag when the app config option is off.
    /// </summary>
    public override void AcceptChanges()
    {
      this.CheckPropertyFromTextBox(GetEntityModel(), "ContextNamespace", tbContextNamespace, null);
      this.CheckPropertyFromTextBox(GetEntityModel(), "DefaultNamespace", tbDefaultNamespace, null);
      this.CheckPropertyFromTextBox(GetEntityModel(), "Name", tbContextClassName, null);

      if (string.IsNullOrEmpty(tbPrecision.Text))
        GetEntityModel().DefaultPrecision = null;
      else
        GetEntityModel().DefaultPrecision = (int)tbPrecision.Value;

      if (string.IsNullOrEmpty(tbScale.Text))
        GetEntityModel().DefaultScale = null;
      else
        GetEntityModel().DefaultScale = (int)tbScale.Value;

      if (string.IsNullOrEmpty(tbLength.Text))
        GetEntityModel().DefaultLength = null;
      else
        GetEntityModel().DefaultLength = (int)tbLength.Value;

      GetEntityModel().DefaultUnicode = chbUnicode.Checked;

      GetEntityModel().DefaultSchema = this.tbDefaultSchema.Text;

      EntityModelSettings settings = GetEntityModel().Settings;
      if (cbEfVersion.SelectedItem != null)
        settings.EntityFrameworkCoreVersion = ParseEfVersion(cbEfVersion.Text);      
      // Passes the stored value as the fallback for the ".NET Framework" label. Example: a stored
      // NetCore21 is shown as ".NET Core 2" and saved back as NetCore20.
      settings.TargetFramework = ParseTargetFramework((string)cbTargetFramework.SelectedItem, GetEntityModel().Settings.TargetFramework);

      // Written only when ModelDescriptor reports support; otherwise the stored flags stay as they
      // are, whatever the disabled boxes show.
      if (ModelDescriptor.IsManyToManySupported(GetEntityModel()))
        settings.DetectManyToManyAssociations = chbDetectManyToMany.Checked;
       
      if(ModelDescriptor.IsTptSupported(GetEntityModel()))
        settings.DetectTPTInheritance = chbDetectTPTInheritance.Checked;

      settings.ShadowForeignKeyProperties = this.chbShadowForeignProperties.Checked;
      settings.UseLazyLoadingProxies = this.chbUseLazyLoadingProxies.Checked;
      settings.UseDatabaseComments = this.chbUseDatabaseComments.Checked;
      settings.StoreGeneratedAsReadOnlyProperty = this.chbStoreGeneratedAsReadOnlyProperty.Checked;
      settings.StoreGeneratedAsContructorParameter = this.chbStoreGeneratedAsConstructorParameter.Checked;
      settings.PreserveSchemaName = this.chbPreserveSchemaName.Checked;
      settings.PreserveColumnDetails = this.cbPreserveColumnDetails.Checked;
      settings.PreserveColumnType = this.cbPreserveColumnType.Checked;
      settings.DetectFunctionBasedColumnDefault = this.chbDetectFunctionBasedColumnDefault.Checked;
      settings.ExecuteProcedures = this.chbExecuteProcedures.Checked;
      settings.AddComplexTypesToDiagram = this.chbAddComplexTypesToDiagram.Checked;
      if (this.chbUseNullParameterValues.CheckState == CheckState.Indeterminate)
        settings.UseNullParameterValues = null;
      else
        settings.UseNullParameterValues = this.chbUseNullParameterValues.Checked;
          
      settings.SaveConnection = this.chbSaveConnection.Checked;
      // A null selection matches no case, so it throws NotSupportedException just like an unknown
      // label.
      switch ((string)cbConnectionStorage.SelectedItem)
      {
        case cConnectionStorageModelFile: settings.ConnectionStorage = ConnectionStorage.ModelFile; break;
        case cConnectionStorageAppData: settings.ConnectionStorage = ConnectionStorage.EntityDeveloper; break;
        case cConnectionStorageEnvironmentVariable: settings.ConnectionStorage = ConnectionStorage.EnvironmentVariable; break;
        default: throw new NotSupportedException();
      }
      
      settings.ConnectionStringInAppConfig = chbConnectionStringInAppConfig.Checked;
      // With the option off, the stored name and regenerate flag are kept unchanged rather than
      // cleared.
      if (settings.ConnectionStringInAppConfig)
      {
        settings.AppConnectionStringName = tbConnectionStringName.Text;
        settings.RegenareteConnectionStringInAppConfig = RegenerateConnectionStringCheckBox.Checked;
      }
    }

    /// <summary>
    /// Inverse of ParseEfVersion: each version maps to one label constant, and any enum value
    /// without a label throws NotSupportedException.
    /// </summary>
    public static string GetEfVersionLabel(EntityFrameworkCoreVersion version)
    {
      switch (version)
      {
        case EntityFrameworkCoreVersion.Version1: return cEntityFrameworkCore1;
        case EntityFrameworkCoreVersion.Version2: return cEntityFrameworkCore2;
        case EntityFrameworkCoreVersion.Version3: return cEntityFrameworkCore3;
        case EntityFrameworkCoreVersion.Version5: return cEntityFrameworkCore5;
        case EntityFrameworkCoreVersion.Version6: return cEntityFrameworkCore6;
        case EntityFrameworkCoreVersion.Version7: return cEntityFrameworkCore7;
        case EntityFrameworkCoreVersion.Version8: return cEntityFrameworkCore8;
        default: throw new NotSupportedException("EntityFrameworkCoreVersion");
      }
    }

    /// <summary>
    /// Converts a label back to its version. Null or unknown text goes to the default case and
    /// throws, so callers should pass only items taken from cbEfVersion.
    /// </summary>
    public static EntityFrameworkCoreVersion ParseEfVersion(string description)
    {
      switch(description)
      {
        case cEntityFrameworkCore1: return EntityFrameworkCoreVersion.Version1;
        case cEntityFrameworkCore2: return EntityFrameworkCoreVersion.Version2;
        case cEntityFrameworkCore3: return EntityFrameworkCoreVersion.Version3;
        case cEntityFrameworkCore5: return EntityFrameworkCoreVersion.Version5;
        case cEntityFrameworkCore6: return EntityFrameworkCoreVersion.Version6;
        case cEntityFrameworkCore7: return EntityFrameworkCoreVersion.Version7;
        case cEntityFrameworkCore8: return EntityFrameworkCoreVersion.Version8;
        default: throw new NotSupportedException("EntityFramework description.");
      }
    }

    /// <summary>
    /// Each label maps to a fixed value except ".NET Framework", which keeps curValue when curValue
    /// already names a specific .NET Framework value.
    /// </summary>
    public static TargetFramework ParseTargetFramework(string description, TargetFramework curValue)
    {
      switch (description)
      {
        case cDotNet8: return TargetFramework.Net8;
        case cDotNet7: return TargetFramework.Net7;
        case cDotNet6: return TargetFramework.Net6;
        case cDotNet5: return TargetFramework.Net5;
        case cDotNetCore3: return TargetFramework.NetCore30;
        case cDotNetCore2: return TargetFramework.NetCore20;
        case cDotNetCore1: return TargetFramework.NetCore10;
        // Example: if IsDotNet is false for curValue, or curValue is DotNetDefault, the result is
        // DotNetFramework46; any other curValue is returned unchanged, so a specific stored value
        // survives a save.
        case cDotNetFramework: return (!curValue.IsDotNet()) || (curValue == TargetFramework.DotNetDefault) ? TargetFramework.DotNetFramework46 : curValue; 
        default: throw new NotSupportedException("TargetFramework description.");
      }
    }
    #endregion

    #region Private Methods

    private void OnTargetFrameworkSelectedIndexChanged(object sender, EventArgs e)
    {
      // Removing the selected item (SetupParameters) leaves no selection until it selects another.
      if (cbTargetFramework.SelectedItem == null)
        return;
      // The stored framework serves only as the fallback for the ".NET Framework" label; the
      // tooltip follows the selection before AcceptChanges saves it.
      TargetFramework tf = ParseTargetFramework((string)cbTargetFramework.SelectedItem, GetEntityModel().Settings.TargetFramework);
      SetTargetFrameworkToolTip(tf);
    }

    /// <summary>
    /// Enables the name box and the regenerate checkbox only while the app config option is
    /// checked; AcceptChanges ignores both when it is not.
    /// </summary>
    private void OnConnectionStringInAppConfigCheckedChanged(object sender, EventArgs e)
    {
      tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
      RegenerateConnectionStringCheckBox.Enabled = chbConnectionStringInAppConfig.Checked;
    }

    /// <summary>
    /// Ties the type option to the details option: turning details off also unchecks and disables
    /// the type option, and turning details on checks it.
    /// </summary>
    private void OnChbPreserveColumnDetailsCheckedChanged(object sender, EventArgs e)
    {
      cbPreserveColumnType.Enabled = cbPreserveColumnDetails.Checked;
      cbPreserveColumnType.Checked = cbPreserveColumnDetails.Checked;
    }

    /// <summary>
    /// The NULL parameter and complex type options are enabled only while procedure execution is
    /// on, but AcceptChanges saves their values even when they are disabled.
    /// </summary>
    private void OnExecuteProceduresCheckedChanged(object sender, EventArgs e)
    {
      chbUseNullParameterValues.Enabled = chbExecuteProcedures.Checked;
      chbAddComplexTypesToDiagram.Enabled = chbExecuteProcedures.Checked;
    }

    /// <summary>
    /// The constructor parameter option is enabled only with the private setter option;
    /// AcceptChanges saves it either way.
    /// </summary>
    private void OnChbStoreGeneratedAsReadOnlyPropertyCheckedChanged(object sender, EventArgs e)
    {
      chbStoreGeneratedAsConstructorParameter.Enabled = chbStoreGeneratedAsReadOnlyProperty.Checked;
    }

    /// <summary>
    /// The storage combo is enabled only while saving is on, but AcceptChanges still reads its
    /// selection regardless.
    /// </summary>
    private void OnChbSaveConnectionCheckedChanged(object sender, EventArgs e)
    {
      cbConnectionStorage.Enabled = chbSaveConnection.Checked;
    }

    /// <summary>
    /// Raised by the user and by LoadFromModel's final SelectedItem assignment when it changes the
    /// selection, so a load can run SetupParameters again with the listed version.
    /// </summary>
    private void OnCbEfCoreVersionSelectedValueChanged(object sender, EventArgs e)
    {
      EntityFrameworkCoreVersion efCore = ParseEfVersion((string)cbEfVersion.SelectedItem);
      SetupParameters(efCore);
    }
    
    /// <summary>
    /// Adjusts the controls that depend on the EF Core version. From Version5 the many-to-many and
    /// TPT boxes are enabled with the stored flags; below it they are disabled and unchecked. The
    /// target framework list is then trimmed or restored.
    /// </summary>
    private void SetupParameters(EntityFrameworkCoreVersion efCore)
    {
      bool is5 = efCore >= EntityFrameworkCoreVersion.Version5;

      if (is5)
      {
        chbDetectManyToMany.Enabled = true;
        chbDetectManyToMany.Checked = GetEntityModel().Settings.DetectManyToManyAssociations;
        chbDetectTPTInheritance.Enabled = true;
        chbDetectTPTInheritance.Checked = GetEntityModel().Settings.DetectTPTInheritance;
      }
      else
      {
        chbDetectManyToMany.Enabled = false;
        chbDetectManyToMany.Checked = false;
        chbDetectTPTInheritance.Enabled = false;
        chbDetectTPTInheritance.Checked = false;
      }

      if (is5)
      {
        // The presence of ".NET Framework" stands for the three oldest labels, which are always
        // added and removed together.
        if (cbTargetFramework.Items.Contains(cDotNetFramework))
        {
          cbTargetFramework.Items.Remove(cDotNetFramework);
          cbTargetFramework.Items.Remove(cDotNetCore1);
          cbTargetFramework.Items.Remove(cDotNetCore2);
        }

        // Example from the full list: EF Core 6 removes five labels, leaving .NET 6, 7 and 8,
        // while EF Core 5 keeps .NET Core 3 and .NET 5 at the front.
        if (efCore >= EntityFrameworkCoreVersion.Version6)
        {
          if (cbTargetFramework.Items.Contains(cDotNetCore3))
          {
            cbTargetFramework.Items.Remove(cDotNetCore3);
            cbTargetFramework.Items.Remove(cDotNet5);
          }
        }
        else
        {
          if (!cbTargetFramework.Items.Contains(cDotNetCore3))
          {
            // With the three oldest labels already gone, indexes 0 and 1 put these two back ahead
            // of .NET 6, then the stored framework is reselected.
            cbTargetFramework.Items.Insert(0, cDotNetCore3);
            cbTargetFramework.Items.Insert(1, cDotNet5);
            SelectTargetFromework(GetEntityModel().Settings.TargetFramework);
          }
        }

        // If the old selection was removed, the first remaining label is chosen; in the EF Core 6
        // example that is .NET 6.
        if (cbTargetFramework.SelectedItem == null && cbTargetFramework.Items.Count > 0)
          cbTargetFramework.SelectedIndex = 0;
      }
      else
      {
        // Below Version5, missing labels are put back at their positions in _targetFrameworkItems.
        // Example from .NET 6, 7 and 8: the first insert gives six items and the second restores
        // all eight in the original order.
        if (!cbTargetFramework.Items.Contains(cDotNetFramework) || !cbTargetFramework.Items.Contains(cDotNetCore3))
        {
          if (!cbTargetFramework.Items.Contains(cDotNetFramework))
          {
            cbTargetFramework.Items.Insert(0, cDotNetFramework);
            cbTargetFramework.Items.Insert(1, cDotNetCore1);
            cbTargetFramework.Items.Insert(2, cDotNetCore2);
          }

          if (!cbTargetFramework.Items.Contains(cDotNetCore3))
          {
            cbTargetFramework.Items.Insert(3, cDotNetCore3);
            cbTargetFramework.Items.Insert(4, cDotNet5);
          }

          // Reselects the stored framework, since the inserts may have shifted or cleared the
          // selection.
          SelectTargetFromework(GetEntityModel().Settings.TargetFramework);
        }
      }
    }

    #endregion
  }
}
