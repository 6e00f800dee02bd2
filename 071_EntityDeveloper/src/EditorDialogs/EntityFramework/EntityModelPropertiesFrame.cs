/*
 * Lets the user edit the general settings of an EntityContextModel in a WinForms panel.
 * SetContextModel copies model and settings values into the controls and rebuilds the Entity
 * Framework version list to suit the target framework. AcceptChanges writes the control values
 * back. The label constants and the static Get/Parse methods turn enum values into combo box text
 * and back, so both directions depend on the same strings. SetContextModel must run before
 * AcceptChanges or the target-framework handler, because both read _model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EntityDeveloper.EntityFramework;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
  internal class EntityModelPropertiesFrame : BaseDialogFrame
  {
    public const string EntityFramework35Label = "Entity Framework 3.5";
    public const string EntityFramework4xLabel  = "Entity Framework 4.x";
    public const string EntityFramework5Label  = "Entity Framework 5";
    public const string EntityFramework6Label  = "Entity Framework 6";
    
    /// <summary>
    /// Maps each MetadataArtifactProcessing description shown in the combo box to its enum value,
    /// so AcceptChanges can get the value back from the selected text. Add throws if two values
    /// share a description.
    /// </summary>
    private Dictionary<string, Enum> _artifactModeKeys_Dictionary = new Dictionary<string, Enum>();
    private EntityContextModel _model;
    public const string DotNetFrameworkLabel = ".NET Framework";
    public const string DotNetCoreLabel      = ".NET Core";
    public const string Net5Label            = ".NET 5";
    public const string Net6Label            = ".NET 6";
    public const string Net7Label            = ".NET 7";
    public const string Net8Label            = ".NET 8";
    /// <summary>
    /// These indexes must match the order of netTargetNames, because SetContextModel selects the
    /// target framework entry by index.
    /// </summary>
    private const int NetFrameworkIndex = 0;
    private const int NetCoreIndex      = 1;
    private const int Net5Index         = 2;
    private const int Net6Index         = 3;
    private const int Net7Index         = 4;
    private const int Net8Index         = 5;
    private static string[] netTargetNames = { DotNetFrameworkLabel, DotNetCoreLabel, Net5Label, Net6Label, Net7Label, Net8Label };

    #region Constructors

    public EntityModelPropertiesFrame()
    {
      InitializeComponent();

      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;

      foreach (Enum value in Enum.GetValues(typeof(MetadataArtifactProcessing)))
      {
        string desc = value.GetDescription();
        metadataArtifactProcessingComboBox.Items.Add(desc);
        _artifactModeKeys_Dictionary.Add(desc, value);
      }

      cbAccess.Items.AddRange(Enum.GetNames(typeof(ClassAccess)));

      cbTargetFramework.Items.AddRange(netTargetNames);

      // Before any model is set, DotNetFramework451 is used so the connection checkbox still gets
      // a config file name in its text.
      TargetFramework target = Model == null ? TargetFramework.DotNetFramework451 : Model.Settings.TargetFramework;
      EntityContainer_TargetFrameworkChanged(target);
    }

    #endregion

    #region Private Properties

    private IContainer components;
    private TextBox tbEntityConteinerName;
    private TextBox tbNamespace;
    private CheckBox chbValidateOnBuild;
    private ComboBox metadataArtifactProcessingComboBox;
    private CheckBox chbViewGeneration;
    private ToolTip toolTip;
    private Label lbAccess;
    private ComboBox cbAccess;
    private CheckBox chbLazyLoadingEnabled;
    private CheckBox cbDetectManyToMany;
    private CheckBox chbPreserveSchemaName;
    private CheckBox chbConnectionStringInAppConfig;
    private CheckBox chbDetectFunctionBasedColumnDefault;
    private CheckBox chbUseDatabaseComments;
    private CheckBox chbDetectTPTInheritance;
    private CheckBox chbIncludeForeignKeysInModel;
    protected CheckBox regenerateConnectionStringCheckBox;
    private ComboBox cbEfVersion;
    private Label lbEfVersion;
    private TextBox tbConnectionStringName;
    private ComboBox cbTargetFramework;
    private Label lbTargetFramework;

    #endregion

    #region Model

    public EntityContextModel GetContextModel()
    {
      return _model;
    }

    public void SetContextModel(EntityContextModel model)
    {
      _model = model;
      tbEntityConteinerName.Text = BaseClass.GetFullName(_model.EntityContainerName, _model.EntityContainerNamespace, "");
      tbNamespace.Text = _model.Namespace;
      metadataArtifactProcessingComboBox.Text = _model.MetadataArtifactProcessing.GetDescription();
      cbAccess.Text = _model.Access.ToString();
      chbViewGeneration.Checked = _model.ViewGeneration;
      chbPreserveSchemaName.Checked = _model.Settings.PreserveSchemaName;
      cbDetectManyToMany.Checked = _model.Settings.DetectManyToManyAssociations;
      chbDetectTPTInheritance.Checked = _model.Settings.DetectTPTInheritance;
      chbUseDatabaseComments.Checked = _model.Settings.UseDatabaseComments;
      chbDetectFunctionBasedColumnDefault.Checked = _model.Settings.DetectFunctionBasedColumnDefault;
      chbValidateOnBuild.Checked = _model.ValidateOnBuild;

      // Version1 is shown as "Entity Framework 3.5". For it, the foreign-key and lazy-loading
      // options are disabled and their checked state is not loaded from the model.
      if (_model.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
      {
        chbIncludeForeignKeysInModel.Checked = _model.Settings.IncludeForeignKeysInModel;
        chbLazyLoadingEnabled.Checked = _model.LazyLoadingEnabled;
      }
      else
      {
        chbIncludeForeignKeysInModel.Enabled = false;
        chbLazyLoadingEnabled.Enabled = false;
      }

      chbConnectionStringInAppConfig.Checked = _model.Settings.ConnectionStringInAppConfig;
      // An empty stored name falls back to a default derived from the model name.
      if (!string.IsNullOrEmpty(_model.Settings.AppConnectionStringName))
        tbConnectionStringName.Text = _model.Settings.AppConnectionStringName;
      else
        tbConnectionStringName.Text = ModelSettings.GetDefaultAppConnectionStringName(_model.Name);
      regenerateConnectionStringCheckBox.Checked = model.Settings.RegenareteConnectionStringInAppConfig;

      TargetFramework targetFramework = _model.Settings.TargetFramework;
      // The connection-string checkbox is hidden for WindowsPhone, Silverlight and WindowsStore.
      // The name box and the regenerate checkbox share its visibility and are enabled only while
      // it is checked.
      chbConnectionStringInAppConfig.Visible = targetFramework != TargetFramework.WindowsPhone
        && targetFramework != TargetFramework.Silverlight
        && !(targetFramework == TargetFramework.WindowsStore);
      tbConnectionStringName.Visible = chbConnectionStringInAppConfig.Visible;
      tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
      regenerateConnectionStringCheckBox.Visible = chbConnectionStringInAppConfig.Visible;
      regenerateConnectionStringCheckBox.Enabled = chbConnectionStringInAppConfig.Checked;

      // The .NET 8/7/6/5 checks come before IsNetCore() so that any of those versions IsNetCore()
      // also accepts still selects its own entry.
      if (targetFramework == TargetFramework.DotNet8)
        cbTargetFramework.SelectedIndex = Net8Index;
      else if (targetFramework == TargetFramework.DotNet7)
        cbTargetFramework.SelectedIndex = Net7Index;
      else if (targetFramework == TargetFramework.DotNet6)
        cbTargetFramework.SelectedIndex = Net6Index;
      else if (targetFramework == TargetFramework.DotNet5)
        cbTargetFramework.SelectedIndex = Net5Index;
      else if (targetFramework.IsNetCore())
        cbTargetFramework.SelectedIndex = NetCoreIndex;
      else
        cbTargetFramework.SelectedIndex = NetFrameworkIndex;

      // The version list is rebuilt on every call. .NET Core targets get only EF6. Otherwise 3.5
      // is always offered. Under Visual Studio, a target below DotNetFramework40 gets only 3.5,
      // and EF5 also needs an installed EF5 and a .NET target of 4.5 or higher. For example, under
      // Visual Studio with DotNetFramework35, the list holds just "Entity Framework 3.5".
      cbEfVersion.Items.Clear();
      if (targetFramework.IsNetCore())
      {
        cbEfVersion.Items.Add(EntityFramework6Label);
      }
      else
      {
        cbEfVersion.Items.Add(EntityFramework35Label);
        if (!StartupInfo.IsUnderVs || targetFramework >= TargetFramework.DotNetFramework40)
        {
          cbEfVersion.Items.Add(EntityFramework4xLabel);
          if (EntityFrameworkModelDescriptor.IsFramework5Installed)
          {
            if (!StartupInfo.IsUnderVs || (targetFramework.IsDotNet() && targetFramework >= TargetFramework.DotNetFramework45))
              cbEfVersion.Items.Add(EntityFramework5Label);
          }
          cbEfVersion.Items.Add(EntityFramework6Label);
        }
      }

      // GetVersionDescription throws for a version outside the four known ones. Selecting an entry
      // raises cbEfVersion_SelectedIndexChanged, which reloads the foreign-key and lazy-loading
      // checkboxes from the model.
      cbEfVersion.Text = GetVersionDescription(_model.Settings.EntityFrameworkVersion);
      EntityContainer_TargetFrameworkChanged(_model.Settings.TargetFramework);
    }

    public override void AcceptChanges()
    {
      CheckPropertyFromTextBox(_model, "EntityContainerName", tbEntityConteinerName, null);
      CheckPropertyFromTextBox(_model, "Namespace", tbNamespace, null);
      // The combo text must be one of the descriptions added in the constructor, or the dictionary
      // lookup throws KeyNotFoundException.
      _model.MetadataArtifactProcessing = (MetadataArtifactProcessing)_artifactModeKeys_Dictionary[metadataArtifactProcessingComboBox.Text];
      // Enum.Parse needs the text to be a ClassAccess name, which holds because the list was
      // filled from Enum.GetNames.
      _model.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), cbAccess.Text);
      _model.ValidateOnBuild = chbValidateOnBuild.Checked;
      _model.ViewGeneration = chbViewGeneration.Checked;
      _model.Settings.PreserveSchemaName = chbPreserveSchemaName.Checked;
      _model.Settings.DetectManyToManyAssociations = cbDetectManyToMany.Checked;
      _model.Settings.DetectTPTInheritance = chbDetectTPTInheritance.Checked;
      _model.Settings.UseDatabaseComments = chbUseDatabaseComments.Checked;
      // The version is stored before the check below, so choosing 3.5 leaves the model's
      // foreign-key and lazy-loading values as they were.
      _model.Settings.EntityFrameworkVersion = ParseVersionDescription(cbEfVersion.Text);
      _model.Settings.DetectFunctionBasedColumnDefault = chbDetectFunctionBasedColumnDefault.Checked;

      if (_model.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
      {
        _model.Settings.IncludeForeignKeysInModel = chbIncludeForeignKeysInModel.Checked;
        _model.LazyLoadingEnabled = chbLazyLoadingEnabled.Checked;
      }

      _model.Settings.ConnectionStringInAppConfig = chbConnectionStringInAppConfig.Checked;
      // When the checkbox is cleared, the earlier connection string name and regenerate flag stay
      // in the settings unchanged.
      if (_model.Settings.ConnectionStringInAppConfig)
      {
        _model.Settings.AppConnectionStringName = tbConnectionStringName.Text;
        _model.Settings.RegenareteConnectionStringInAppConfig = regenerateConnectionStringCheckBox.Checked;
      }

      // The current target is passed as the fallback, so a specific version such as
      // DotNetFramework451 is kept while the user stays in the same family.
      _model.Settings.TargetFramework = ParseTargetFramework((string)cbTargetFramework.SelectedItem, _model.Settings.TargetFramework);
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Disposes the designer component container, which owns the tooltip, before the base class
    /// disposes the controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityModelPropertiesFrame));
      this.tbEntityConteinerName = new TextBox();
      this.tbNamespace = new TextBox();
      this.chbValidateOnBuild = new CheckBox();
      this.metadataArtifactProcessingComboBox = new ComboBox();
      this.chbViewGeneration = new CheckBox();
      this.toolTip = new ToolTip(this.components);
      this.lbAccess = new Label();
      this.chbLazyLoadingEnabled = new CheckBox();
      this.cbDetectManyToMany = new CheckBox();
      this.chbPreserveSchemaName = new CheckBox();
      this.chbConnectionStringInAppConfig = new CheckBox();
      this.chbDetectFunctionBasedColumnDefault = new CheckBox();
      this.chbUseDatabaseComments = new CheckBox();
      this.chbDetectTPTInheritance = new CheckBox();
      this.chbIncludeForeignKeysInModel = new CheckBox();
      this.regenerateConnectionStringCheckBox = new CheckBox();
      this.cbAccess = new ComboBox();
      this.cbEfVersion = new ComboBox();
      this.lbEfVersion = new Label();
      this.tbConnectionStringName = new TextBox();
      this.cbTargetFramework = new ComboBox();
      this.lbTargetFramework = new Label();
      Label entityContainerLabel;
      Label namespaceLabel;
      Label metadataArtifactProcessingLabel1;
      entityContainerLabel = new Label();
      namespaceLabel = new Label();
      metadataArtifactProcessingLabel1 = new Label();
      this.SuspendLayout();
      entityContainerLabel.AutoSize = true;
      entityContainerLabel.Location = new Point(10, 81);
      entityContainerLabel.Name = "entityContainerLabel";
      entityContainerLabel.Size = new Size(89, 13);
      entityContainerLabel.TabIndex = 5;
      entityContainerLabel.Text = "&Entity Container:";
      this.toolTip.SetToolTip(entityContainerLabel, "The entity container contains all instances of entities for the Entity Data Model."
            );
      namespaceLabel.AutoSize = true;
      namespaceLabel.Location = new Point(10, 111);
      namespaceLabel.Name = "namespaceLabel";
      namespaceLabel.Size = new Size(66, 13);
      namespaceLabel.TabIndex = 7;
      namespaceLabel.Text = "&Namespace:";
      this.toolTip.SetToolTip(namespaceLabel, "The namespace for the Entity Data Model.");
      metadataArtifactProcessingLabel1.AutoSize = true;
      metadataArtifactProcessingLabel1.Location = new Point(10, 142);
      metadataArtifactProcessingLabel1.Name = "metadataArtifactProcessingLabel1";
      metadataArtifactProcessingLabel1.Size = new Size(150, 13);
      metadataArtifactProcessingLabel1.TabIndex = 9;
      metadataArtifactProcessingLabel1.Text = "&Metadata Artifact Processing:";
      this.toolTip.SetToolTip(metadataArtifactProcessingLabel1, "Determines how the mapping and model files are processed at build time.");
      this.tbEntityConteinerName.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      this.tbEntityConteinerName.Location = new Point(166, 78);
      this.tbEntityConteinerName.Name = "tbEntityConteinerName";
      this.tbEntityConteinerName.Size = new Size(363, 21);
      this.tbEntityConteinerName.TabIndex = 6;
      this.tbNamespace.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      this.tbNamespace.Location = new Point(166, 108);
      this.tbNamespace.Name = "tbNamespace";
      this.tbNamespace.Size = new Size(363, 21);
      this.tbNamespace.TabIndex = 8;
      this.chbValidateOnBuild.AutoSize = true;
      this.chbValidateOnBuild.Location = new Point(264, 231);
      this.chbValidateOnBuild.Name = "chbValidateOnBuild";
      this.chbValidateOnBuild.Size = new Size(106, 17);
      this.chbValidateOnBuild.TabIndex = 32;
      this.chbValidateOnBuild.Text = "Validate On &Build";
      this.toolTip.SetToolTip(this.chbValidateOnBuild, "Determines if the system validates the model at build time.");
      this.chbValidateOnBuild.UseVisualStyleBackColor = true;
      this.metadataArtifactProcessingComboBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      this.metadataArtifactProcessingComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      this.metadataArtifactProcessingComboBox.FormattingEnabled = true;
      this.metadataArtifactProcessingComboBox.Location = new Point(166, 139);
      this.metadataArtifactProcessingComboBox.Name = "metadataArtifactProcessingComboBox";
      this.metadataArtifactProcessingComboBox.Size = new Size(363, 21);
      this.metadataArtifactProcessingComboBox.TabIndex = 10;
      this.chbViewGeneration.AutoSize = true;
      this.chbViewGeneration.Location = new Point(264, 206);
      this.chbViewGeneration.Name = "chbViewGeneration";
      this.chbViewGeneration.Size = new Size(104, 17);
      this.chbViewGeneration.TabIndex = 31;
      this.chbViewGeneration.Text = "&View Generation";
      this.toolTip.SetToolTip(this.chbViewGeneration, resources.GetString("chbViewGeneration.ToolTip"));
      this.chbViewGeneration.UseVisualStyleBackColor = true;
      this.lbAccess.AutoSize = true;
      this.lbAccess.Location = new Point(10, 172);
      this.lbAccess.Name = "lbAccess";
      this.lbAccess.Size = new Size(44, 13);
      this.lbAccess.TabIndex = 11;
      this.lbAccess.Text = "&Access:";
      this.toolTip.SetToolTip(this.lbAccess, "Specifies the access level of the DataContext class.");
      this.chbLazyLoadingEnabled.AutoSize = true;
      this.chbLazyLoadingEnabled.Location = new Point(264, 257);
      this.chbLazyLoadingEnabled.Name = "chbLazyLoadingEnabled";
      this.chbLazyLoadingEnabled.Size = new Size(129, 17);
      this.chbLazyLoadingEnabled.TabIndex = 33;
      this.chbLazyLoadingEnabled.Text = "&Lazy Loading Enabled";
      this.toolTip.SetToolTip(this.chbLazyLoadingEnabled, "Determines whether related objects are loaded automatically when a navigation proper" +
              "ty is accessed.");
      this.chbLazyLoadingEnabled.UseVisualStyleBackColor = true;
      this.cbDetectManyToMany.AutoSize = true;
      this.cbDetectManyToMany.Location = new Point(13, 282);
      this.cbDetectManyToMany.Name = "cbDetectManyToMany";
      this.cbDetectManyToMany.Size = new Size(192, 17);
      this.cbDetectManyToMany.TabIndex = 24;
      this.cbDetectManyToMany.Text = "&Detect Many-to-Many associations";
      this.toolTip.SetToolTip(this.cbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatical" +
              "ly.");
      this.cbDetectManyToMany.UseVisualStyleBackColor = true;
      this.chbPreserveSchemaName.AutoSize = true;
      this.chbPreserveSchemaName.Location = new Point(13, 257);
      this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
      this.chbPreserveSchemaName.Size = new Size(188, 17);
      this.chbPreserveSchemaName.TabIndex = 23;
      this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
      this.toolTip.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
      this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
      this.chbConnectionStringInAppConfig.AutoSize = true;
      this.chbConnectionStringInAppConfig.Location = new Point(264, 282);
      this.chbConnectionStringInAppConfig.Name = "chbConnectionStringInAppConfig";
      this.chbConnectionStringInAppConfig.Size = new Size(194, 17);
      this.chbConnectionStringInAppConfig.TabIndex = 34;
      this.chbConnectionStringInAppConfig.Text = "&Save connection settings in {0} as:";
      this.toolTip.SetToolTip(this.chbConnectionStringInAppConfig, "Determines if connection settings should be saved in {0}.");
      this.chbConnectionStringInAppConfig.UseVisualStyleBackColor = true;
      this.chbConnectionStringInAppConfig.CheckedChanged += new System.EventHandler(this.IncludeForeingKeysInModelCheckedChanged);
      this.chbDetectFunctionBasedColumnDefault.AutoSize = true;
      this.chbDetectFunctionBasedColumnDefault.Location = new Point(13, 231);
      this.chbDetectFunctionBasedColumnDefault.Name = "chbDetectFunctionBasedColumnDefault";
      this.chbDetectFunctionBasedColumnDefault.Size = new Size(235, 17);
      this.chbDetectFunctionBasedColumnDefault.TabIndex = 22;
      this.chbDetectFunctionBasedColumnDefault.Text = "Detect &function-based column default value";
      this.toolTip.SetToolTip(this.chbDetectFunctionBasedColumnDefault, "Defines whether the columns having a function-based default value are interpreted " +
              "as Identity.");
      this.chbDetectFunctionBasedColumnDefault.UseVisualStyleBackColor = true;
      this.chbUseDatabaseComments.AutoSize = true;
      this.chbUseDatabaseComments.Location = new Point(13, 332);
      this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
      this.chbUseDatabaseComments.Size = new Size(143, 17);
      this.chbUseDatabaseComments.TabIndex = 26;
      this.chbUseDatabaseComments.Text = "&Use database comments";
      this.toolTip.SetToolTip(this.chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
      this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
      this.chbDetectTPTInheritance.AutoSize = true;
      this.chbDetectTPTInheritance.Location = new Point(13, 307);
      this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
      this.chbDetectTPTInheritance.Size = new Size(194, 17);
      this.chbDetectTPTInheritance.TabIndex = 25;
      this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
      this.toolTip.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automati" +
              "cally.");
      this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
      this.chbIncludeForeignKeysInModel.AutoSize = true;
      this.chbIncludeForeignKeysInModel.Location = new Point(13, 206);
      this.chbIncludeForeignKeysInModel.Name = "chbIncludeForeignKeysInModel";
      this.chbIncludeForeignKeysInModel.Size = new Size(220, 17);
      this.chbIncludeForeignKeysInModel.TabIndex = 21;
      this.chbIncludeForeignKeysInModel.Text = "&Include foreign key columns in the model";
      this.toolTip.SetToolTip(this.chbIncludeForeignKeysInModel, "Specify whether to include foreign key columns in the model. Not available for Ent" +
              "ity Framework 1.");
      this.chbIncludeForeignKeysInModel.UseVisualStyleBackColor = true;
      this.regenerateConnectionStringCheckBox.AutoSize = true;
      this.regenerateConnectionStringCheckBox.Location = new Point(282, 330);
      this.regenerateConnectionStringCheckBox.Name = "chbResaveConnection";
      this.regenerateConnectionStringCheckBox.Size = new Size(246, 17);
      this.regenerateConnectionStringCheckBox.TabIndex = 36;
      this.regenerateConnectionStringCheckBox.Text = "Re&write connection string during regeneration";
      this.toolTip.SetToolTip(this.regenerateConnectionStringCheckBox, "Determines whether connection settings should be rewritten in the configuration f" +
              "ile every time the generation process is run.");
      this.regenerateConnectionStringCheckBox.UseVisualStyleBackColor = true;
      this.cbAccess.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      this.cbAccess.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbAccess.FormattingEnabled = true;
      this.cbAccess.Location = new Point(166, 169);
      this.cbAccess.Name = "cbAccess";
      this.cbAccess.Size = new Size(363, 21);
      this.cbAccess.TabIndex = 12;
      this.cbEfVersion.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      this.cbEfVersion.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbEfVersion.FormattingEnabled = true;
      this.cbEfVersion.Location = new Point(166, 18);
      this.cbEfVersion.Name = "cbEfVersion";
      this.cbEfVersion.Size = new Size(363, 21);
      this.cbEfVersion.TabIndex = 2;
      this.cbEfVersion.SelectedIndexChanged += new System.EventHandler(this.cbEfVersion_SelectedIndexChanged);
      this.lbEfVersion.AutoSize = true;
      this.lbEfVersion.Location = new Point(10, 21);
      this.lbEfVersion.Name = "lbEfVersion";
      this.lbEfVersion.Size = new Size(133, 13);
      this.lbEfVersion.TabIndex = 1;
      this.lbEfVersion.Text = "Entity &Framework version:";
      this.tbConnectionStringName.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      this.tbConnectionStringName.Location = new Point(282, 303);
      this.tbConnectionStringName.Name = "tbConnectionStringName";
      this.tbConnectionStringName.Size = new Size(247, 21);
      this.tbConnectionStringName.TabIndex = 35;
      this.cbTargetFramework.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      this.cbTargetFramework.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbTargetFramework.FormattingEnabled = true;
      this.cbTargetFramework.Location = new Point(166, 48);
      this.cbTargetFramework.Name = "cbTargetFramework";
      this.cbTargetFramework.Size = new Size(363, 21);
      this.cbTargetFramework.TabIndex = 4;
      this.cbTargetFramework.SelectedIndexChanged += new System.EventHandler(this.cbTargetFramework_SelectedIndexChanged);
      this.lbTargetFramework.AutoSize = true;
      this.lbTargetFramework.Location = new Point(10, 51);
      this.lbTargetFramework.Name = "lbTargetFramework";
      this.lbTargetFramework.Size = new Size(99, 13);
      this.lbTargetFramework.TabIndex = 3;
      this.lbTargetFramework.Text = "Target &Framework:";
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.Controls.Add(this.cbTargetFramework);
      this.Controls.Add(this.lbTargetFramework);
      this.Controls.Add(this.regenerateConnectionStringCheckBox);
      this.Controls.Add(this.chbDetectTPTInheritance);
      this.Controls.Add(this.chbUseDatabaseComments);
      this.Controls.Add(this.chbDetectFunctionBasedColumnDefault);
      this.Controls.Add(this.tbConnectionStringName);
      this.Controls.Add(this.chbConnectionStringInAppConfig);
      this.Controls.Add(this.chbPreserveSchemaName);
      this.Controls.Add(this.cbDetectManyToMany);
      this.Controls.Add(this.chbIncludeForeignKeysInModel);
      this.Controls.Add(this.cbEfVersion);
      this.Controls.Add(this.lbEfVersion);
      this.Controls.Add(this.chbLazyLoadingEnabled);
      this.Controls.Add(this.lbAccess);
      this.Controls.Add(this.cbAccess);
      this.Controls.Add(this.chbViewGeneration);
      this.Controls.Add(metadataArtifactProcessingLabel1);
      this.Controls.Add(this.metadataArtifactProcessingComboBox);
      this.Controls.Add(entityContainerLabel);
      this.Controls.Add(this.tbEntityConteinerName);
      this.Controls.Add(namespaceLabel);
      this.Controls.Add(this.tbNamespace);
      this.Controls.Add(this.chbValidateOnBuild);
      this.HelpKeyword = EntityDeveloper.HelpKeywords.EditorDialogEntityModelGeneralProperties;
      this.Name = "EntityModelPropertiesFrame";
      this.Size = new Size(541, 405);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
    #endregion

    #region UI Actions

    /// <summary>
    /// Picks the config file name the connection option refers to: appsettings.json for .NET Core
    /// targets, otherwise Web.Config for web projects and App.Config for the rest. It then rewrites
    /// the checkbox text and tooltip. Nothing in the model changes here.
    /// </summary>
    private void EntityContainer_TargetFrameworkChanged(TargetFramework framework)
    {
      string configFileName;
      if (framework.IsNetCore())
        configFileName = "appsettings.json";
      else
        configFileName = StartupInfo.IsWebProject ? "Web.Config" : "App.Config";

      chbConnectionStringInAppConfig.Text = string.Format("Use the following c&onnection string from {0}:", configFileName);
      toolTip.SetToolTip(chbConnectionStringInAppConfig, string.Format("Determines if connection settings should be used from {0}.", configFileName));
    }

    /// <summary>
    /// Empty text occurs while the list is being cleared and is ignored. Switching to a version
    /// other than 3.5 re-enables the two options and reloads them from the model, so edits made
    /// before a round trip through 3.5 are lost.
    /// </summary>
    void cbEfVersion_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!string.IsNullOrEmpty(cbEfVersion.Text))
      {
        if (cbEfVersion.Text != EntityFramework35Label)
        {
          chbIncludeForeignKeysInModel.Enabled = true;
          chbLazyLoadingEnabled.Enabled = true;
          chbIncludeForeignKeysInModel.Checked = _model.Settings.IncludeForeignKeysInModel;
          chbLazyLoadingEnabled.Checked = _model.LazyLoadingEnabled;
        }
        else
        {
          chbIncludeForeignKeysInModel.Enabled = false;
          chbLazyLoadingEnabled.Enabled = false;

          chbIncludeForeignKeysInModel.Checked = false;
          chbLazyLoadingEnabled.Checked = false;
        }
      }
    }


    /// <summary>
    /// Wired to the connection-string checkbox's CheckedChanged event in InitializeComponent. It
    /// keeps the name box and the regenerate checkbox enabled only while that checkbox is checked.
    /// </summary>
    private void IncludeForeingKeysInModelCheckedChanged(object sender, EventArgs e)
    {
      tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
      regenerateConnectionStringCheckBox.Enabled = chbConnectionStringInAppConfig.Checked;
    }

    private void cbTargetFramework_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The model's stored target is the fallback, so only the label text follows the selection.
      // The model changes only in AcceptChanges.
      TargetFramework framework = ParseTargetFramework((string)cbTargetFramework.SelectedItem, GetContextModel().Settings.TargetFramework);
      EntityContainer_TargetFrameworkChanged(framework);
    }

    #endregion Private Methods

    #region Public methods

    /// <summary>
    /// Inverse of ParseVersionDescription. Both must use the same labels, because the combo box
    /// text is converted back through that method.
    /// </summary>
    public static string GetVersionDescription(EntityFrameworkVersion version)
    {
      switch (version)
      {
        case EntityFrameworkVersion.Version1:
          return EntityFramework35Label;
        case EntityFrameworkVersion.Version4:
          return EntityFramework4xLabel;
        case EntityFrameworkVersion.Version5:
          return EntityFramework5Label;
        case EntityFrameworkVersion.Version6:
          return EntityFramework6Label;
        default:
          throw new NotSupportedException("EntityFrameworkVersion");
      }
    }

    /// <summary>
    /// Matching is exact and case-sensitive against the label constants. Any other text, including
    /// an empty string, throws NotSupportedException.
    /// </summary>
    public static EntityFrameworkVersion ParseVersionDescription(string description)
    {
      switch (description)
      {
        case EntityFramework35Label:
          return EntityFrameworkVersion.Version1;
        case EntityFramework4xLabel:
          return EntityFrameworkVersion.Version4;
        case EntityFramework5Label:
          return EntityFrameworkVersion.Version5;
        case EntityFramework6Label:
          return EntityFrameworkVersion.Version6;
        default:
          throw new NotSupportedException("EntityFramework description.");
      }
    }

    /// <summary>
    /// A null description (no selection) matches no label and throws. For the family labels, the
    /// old target is kept when it belongs to that family. For example, ".NET Core" with an old
    /// DotNetCore20 returns DotNetCore20, while with an old DotNet6 it returns DotNetCore20 as the
    /// default.
    /// </summary>
    public static TargetFramework ParseTargetFramework(string description, TargetFramework oldTargetFramework)
    {
      if (description == Net8Label)
        return TargetFramework.DotNet8;
      else if (description == Net7Label)
        return TargetFramework.DotNet7;
      else if (description == Net6Label)
        return TargetFramework.DotNet6;
      else if (description == Net5Label)
        return TargetFramework.DotNet5;
      else if (description == DotNetCoreLabel)
      {
        // .NET 5–8 are excluded so that picking the generic ".NET Core" entry moves away from
        // them, even where IsNetCore() accepts them.
        if (oldTargetFramework.IsNetCore() && oldTargetFramework != TargetFramework.DotNet5 && oldTargetFramework != TargetFramework.DotNet6 && oldTargetFramework != TargetFramework.DotNet7 && oldTargetFramework != TargetFramework.DotNet8)
          return oldTargetFramework;

        return TargetFramework.DotNetCore20;
      }
      else if (description == DotNetFrameworkLabel)
      {
        if (oldTargetFramework.IsDotNet())
          return oldTargetFramework;
        
        // Reached when IsDotNet() is false for the old target. DotNetFramework35 is then used as
        // the default.
        return TargetFramework.DotNetFramework35;
      }
      else
        throw new NotSupportedException("TargetFramework description.");
    }
    #endregion Public methods
  }
}
