/*
 * Edits one storage column inside a base editor dialog, binding most fields through a
 * BindingSource and writing the name, type and numeric facets back itself. Setting ModifiedColumn
 * fills the type list from the manifest provider and selects the column's type, which raises
 * SelectedIndexChanged and runs TypeChanged to enable the facet controls that apply and show their
 * values. A negative MaxLength, Precision or Scale is shown as empty text, and AcceptChanges
 * stores empty text as -1. When the frame gets a parent it hooks the dialog's closing and key
 * events and restores the facets panel's expanded state from the registry; closing saves it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using EntityDeveloper.Core.EntityFramework;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using System.Linq;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage {
  internal class ColumnFrame : BaseDialogFrame {

    #region Fields

    /// <summary>
    /// Column being edited, set only by the ModifiedColumn setter; TypeChanged and AcceptChanges
    /// dereference it, so the setter must run first.
    /// </summary>
    private EntityDeveloper.EntityFramework.Storage.StorageColumn modifiedColumn = null;

    /// <summary>
    /// Registry value name under which the facets panel state is stored as 1 or 0.
    /// </summary>
    private const string ShowFacets = "ShowFacets";

    /// <summary>
    /// Starts false while the designer lays the facets panel out expanded; LoadOptions collapses
    /// the panel whenever this stays false.
    /// </summary>
    private bool facetsVisible;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.BindingSource srcColumn;
    private System.Windows.Forms.TextBox defaultValueTextBox;
    private System.Windows.Forms.TextBox tbName;
    private System.Windows.Forms.ComboBox cbType;
    private System.Windows.Forms.CheckBox nullableCheckBox;
    private System.Windows.Forms.CheckBox primaryKeyCheckBox;
    private System.Windows.Forms.Label defaultValueLabel;
    private System.Windows.Forms.ComboBox cbStoreGeneratedPattern;
    private System.Windows.Forms.Panel pnFacets;
    private System.Windows.Forms.Label lbFacets;
    private System.Windows.Forms.Button btnFacetsGroup;
    private System.Windows.Forms.Panel pnFacetsLine;
    private System.Windows.Forms.Panel pnFacetsControls;
    private System.Windows.Forms.NumericUpDown nudMaxLength;
    private System.Windows.Forms.NumericUpDown nudScale;
    private System.Windows.Forms.NumericUpDown nudPrecision;
    private System.Windows.Forms.Label lbScale;
    private System.Windows.Forms.CheckBox chkFixedLength;
    private System.Windows.Forms.CheckBox chkUnicode;
    private System.Windows.Forms.Label lbPrecision;
    private System.Windows.Forms.Label lbMaxLength;
    private System.Windows.Forms.TextBox tbCollation;
    private System.Windows.Forms.Label lbCollation;

    #endregion

    public ColumnFrame()
      : base("Storage Column Editor") {
      InitializeComponent();

      // Enum names are added so the Text binding to StoreGeneratedPattern can match an item by
      // name in this drop-down list.
      this.cbStoreGeneratedPattern.Items.AddRange(Enum.GetNames(typeof(StoreGeneratedPattern)));
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// tbName, cbType and the three NumericUpDown controls have no data bindings; their values move
    /// to and from the column in the ModifiedColumn setter, TypeChanged and AcceptChanges.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.defaultValueLabel = new System.Windows.Forms.Label();
      this.defaultValueTextBox = new System.Windows.Forms.TextBox();
      this.tbName = new System.Windows.Forms.TextBox();
      this.cbType = new System.Windows.Forms.ComboBox();
      this.nullableCheckBox = new System.Windows.Forms.CheckBox();
      this.primaryKeyCheckBox = new System.Windows.Forms.CheckBox();
      this.cbStoreGeneratedPattern = new System.Windows.Forms.ComboBox();
      this.pnFacets = new System.Windows.Forms.Panel();
      this.lbFacets = new System.Windows.Forms.Label();
      this.btnFacetsGroup = new System.Windows.Forms.Button();
      this.pnFacetsLine = new System.Windows.Forms.Panel();
      this.pnFacetsControls = new System.Windows.Forms.Panel();
      this.tbCollation = new System.Windows.Forms.TextBox();
      this.lbCollation = new System.Windows.Forms.Label();
      this.nudMaxLength = new System.Windows.Forms.NumericUpDown();
      this.nudScale = new System.Windows.Forms.NumericUpDown();
      this.nudPrecision = new System.Windows.Forms.NumericUpDown();
      this.lbScale = new System.Windows.Forms.Label();
      this.chkFixedLength = new System.Windows.Forms.CheckBox();
      this.chkUnicode = new System.Windows.Forms.CheckBox();
      this.lbPrecision = new System.Windows.Forms.Label();
      this.lbMaxLength = new System.Windows.Forms.Label();
      this.srcColumn = new System.Windows.Forms.BindingSource(this.components);
      System.Windows.Forms.Label nameLabel = new System.Windows.Forms.Label();
      System.Windows.Forms.Label typeLabel = new System.Windows.Forms.Label();
      System.Windows.Forms.Label lbStoreGeneratedPattern = new System.Windows.Forms.Label();
      this.pnFacets.SuspendLayout();
      this.pnFacetsControls.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudMaxLength)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudScale)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudPrecision)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.srcColumn)).BeginInit();
      this.SuspendLayout();
      // 
      // nameLabel
      // 
      nameLabel.AutoSize = true;
      nameLabel.Location = new System.Drawing.Point(8, 15);
      nameLabel.Name = "nameLabel";
      nameLabel.Size = new System.Drawing.Size(38, 13);
      nameLabel.TabIndex = 1;
      nameLabel.Text = "&Name:";
      // 
      // typeLabel
      // 
      typeLabel.AutoSize = true;
      typeLabel.Location = new System.Drawing.Point(8, 43);
      typeLabel.Name = "typeLabel";
      typeLabel.Size = new System.Drawing.Size(35, 13);
      typeLabel.TabIndex = 3;
      typeLabel.Text = "&Type:";
      // 
      // lbStoreGeneratedPattern
      // 
      lbStoreGeneratedPattern.AutoSize = true;
      lbStoreGeneratedPattern.Location = new System.Drawing.Point(7, 124);
      lbStoreGeneratedPattern.Name = "lbStoreGeneratedPattern";
      lbStoreGeneratedPattern.Size = new System.Drawing.Size(91, 13);
      lbStoreGeneratedPattern.TabIndex = 7;
      lbStoreGeneratedPattern.Text = "&Store Generated:";
      // 
      // defaultValueLabel
      // 
      this.defaultValueLabel.AutoSize = true;
      this.defaultValueLabel.Location = new System.Drawing.Point(8, 152);
      this.defaultValueLabel.Name = "defaultValueLabel";
      this.defaultValueLabel.Size = new System.Drawing.Size(75, 13);
      this.defaultValueLabel.TabIndex = 9;
      this.defaultValueLabel.Text = "Default &Value:";
      // 
      // defaultValueTextBox
      // 
      this.defaultValueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.defaultValueTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcColumn, "DefaultValue", true));
      this.defaultValueTextBox.Location = new System.Drawing.Point(104, 150);
      this.defaultValueTextBox.Name = "defaultValueTextBox";
      this.defaultValueTextBox.Size = new System.Drawing.Size(206, 21);
      this.defaultValueTextBox.TabIndex = 10;
      // 
      // tbName
      // 
      this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbName.Location = new System.Drawing.Point(104, 12);
      this.tbName.Name = "tbName";
      this.tbName.Size = new System.Drawing.Size(206, 21);
      this.tbName.TabIndex = 2;
      // 
      // cbType
      // 
      this.cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbType.Location = new System.Drawing.Point(104, 40);
      this.cbType.Name = "cbType";
      this.cbType.Size = new System.Drawing.Size(206, 21);
      this.cbType.TabIndex = 4;
      this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
      this.cbType.Leave += new System.EventHandler(this.cbType_Leave);
      // 
      // nullableCheckBox
      // 
      this.nullableCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.srcColumn, "Nullable", true));
      this.nullableCheckBox.Location = new System.Drawing.Point(104, 69);
      this.nullableCheckBox.Name = "nullableCheckBox";
      this.nullableCheckBox.Size = new System.Drawing.Size(69, 24);
      this.nullableCheckBox.TabIndex = 5;
      this.nullableCheckBox.Text = "Nu&llable";
      this.nullableCheckBox.UseVisualStyleBackColor = true;
      // 
      // primaryKeyCheckBox
      // 
      this.primaryKeyCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.srcColumn, "PrimaryKey", true));
      this.primaryKeyCheckBox.Location = new System.Drawing.Point(104, 92);
      this.primaryKeyCheckBox.Name = "primaryKeyCheckBox";
      this.primaryKeyCheckBox.Size = new System.Drawing.Size(78, 24);
      this.primaryKeyCheckBox.TabIndex = 6;
      this.primaryKeyCheckBox.Text = "&Entity Key";
      this.primaryKeyCheckBox.UseVisualStyleBackColor = true;
      this.primaryKeyCheckBox.CheckedChanged += new System.EventHandler(this.primaryKeyCheckBox_CheckedChanged);
      // 
      // cbStoreGeneratedPattern
      // 
      this.cbStoreGeneratedPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbStoreGeneratedPattern.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcColumn, "StoreGeneratedPattern", true));
      this.cbStoreGeneratedPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbStoreGeneratedPattern.FormattingEnabled = true;
      this.cbStoreGeneratedPattern.Location = new System.Drawing.Point(104, 122);
      this.cbStoreGeneratedPattern.Name = "cbStoreGeneratedPattern";
      this.cbStoreGeneratedPattern.Size = new System.Drawing.Size(206, 21);
      this.cbStoreGeneratedPattern.TabIndex = 8;
      // 
      // pnFacets
      // 
      this.pnFacets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pnFacets.Controls.Add(this.lbFacets);
      this.pnFacets.Controls.Add(this.btnFacetsGroup);
      this.pnFacets.Controls.Add(this.pnFacetsLine);
      this.pnFacets.Controls.Add(this.pnFacetsControls);
      this.pnFacets.Location = new System.Drawing.Point(1, 183);
      this.pnFacets.Name = "pnFacets";
      this.pnFacets.Size = new System.Drawing.Size(319, 176);
      this.pnFacets.TabIndex = 13;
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
      // pnFacetsLine
      // 
      this.pnFacetsLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pnFacetsLine.ForeColor = System.Drawing.SystemColors.ControlText;
      this.pnFacetsLine.Location = new System.Drawing.Point(71, 10);
      this.pnFacetsLine.Name = "pnFacetsLine";
      this.pnFacetsLine.Size = new System.Drawing.Size(241, 1);
      this.pnFacetsLine.TabIndex = 45;
      this.pnFacetsLine.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintLinePanel);
      // 
      // pnFacetsControls
      // 
      this.pnFacetsControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pnFacetsControls.Controls.Add(this.tbCollation);
      this.pnFacetsControls.Controls.Add(this.lbCollation);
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
      this.pnFacetsControls.Size = new System.Drawing.Size(316, 159);
      this.pnFacetsControls.TabIndex = 46;
      // 
      // tbCollation
      // 
      this.tbCollation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbCollation.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcColumn, "Collation", true));
      this.tbCollation.Location = new System.Drawing.Point(103, 33);
      this.tbCollation.Name = "tbCollation";
      this.tbCollation.Size = new System.Drawing.Size(206, 21);
      this.tbCollation.TabIndex = 5;
      // 
      // lbCollation
      // 
      this.lbCollation.AutoSize = true;
      this.lbCollation.Location = new System.Drawing.Point(8, 35);
      this.lbCollation.Name = "lbCollation";
      this.lbCollation.Size = new System.Drawing.Size(52, 13);
      this.lbCollation.TabIndex = 4;
      this.lbCollation.Text = "&Collation:";
      // 
      // nudMaxLength
      // 
      this.nudMaxLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.nudMaxLength.Location = new System.Drawing.Point(103, 7);
      this.nudMaxLength.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
      this.nudMaxLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
      this.nudMaxLength.Name = "nudMaxLength";
      this.nudMaxLength.Size = new System.Drawing.Size(206, 21);
      this.nudMaxLength.TabIndex = 3;
      // 
      // nudScale
      // 
      this.nudScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.nudScale.Location = new System.Drawing.Point(103, 135);
      this.nudScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
      this.nudScale.Name = "nudScale";
      this.nudScale.Size = new System.Drawing.Size(206, 21);
      this.nudScale.TabIndex = 11;
      // 
      // nudPrecision
      // 
      this.nudPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.nudPrecision.Location = new System.Drawing.Point(103, 109);
      this.nudPrecision.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
      this.nudPrecision.Name = "nudPrecision";
      this.nudPrecision.Size = new System.Drawing.Size(206, 21);
      this.nudPrecision.TabIndex = 9;
      // 
      // lbScale
      // 
      this.lbScale.AutoSize = true;
      this.lbScale.Location = new System.Drawing.Point(8, 139);
      this.lbScale.Name = "lbScale";
      this.lbScale.Size = new System.Drawing.Size(36, 13);
      this.lbScale.TabIndex = 10;
      this.lbScale.Text = "Scale&:";
      // 
      // chkFixedLength
      // 
      this.chkFixedLength.AutoSize = true;
      this.chkFixedLength.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.srcColumn, "FixedLength", true));
      this.chkFixedLength.Location = new System.Drawing.Point(103, 84);
      this.chkFixedLength.Name = "chkFixedLength";
      this.chkFixedLength.Size = new System.Drawing.Size(88, 17);
      this.chkFixedLength.TabIndex = 7;
      this.chkFixedLength.Text = "&Fixed Length";
      this.chkFixedLength.UseVisualStyleBackColor = true;
      // 
      // chkUnicode
      // 
      this.chkUnicode.AutoSize = true;
      this.chkUnicode.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.srcColumn, "Unicode", true));
      this.chkUnicode.Location = new System.Drawing.Point(103, 60);
      this.chkUnicode.Name = "chkUnicode";
      this.chkUnicode.Size = new System.Drawing.Size(64, 17);
      this.chkUnicode.TabIndex = 6;
      this.chkUnicode.Text = "Unicod&e";
      this.chkUnicode.UseVisualStyleBackColor = true;
      // 
      // lbPrecision
      // 
      this.lbPrecision.AutoSize = true;
      this.lbPrecision.Location = new System.Drawing.Point(8, 111);
      this.lbPrecision.Name = "lbPrecision";
      this.lbPrecision.Size = new System.Drawing.Size(53, 13);
      this.lbPrecision.TabIndex = 8;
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
      // srcColumn
      // 
      this.srcColumn.DataSource = typeof(EntityDeveloper.EntityFramework.Storage.StorageColumn);
      // 
      // ColumnFrame
      // 
      this.Controls.Add(this.pnFacets);
      this.Controls.Add(this.cbStoreGeneratedPattern);
      this.Controls.Add(lbStoreGeneratedPattern);
      this.Controls.Add(this.nullableCheckBox);
      this.Controls.Add(this.primaryKeyCheckBox);
      this.Controls.Add(this.cbType);
      this.Controls.Add(this.defaultValueTextBox);
      this.Controls.Add(this.tbName);
      this.Controls.Add(typeLabel);
      this.Controls.Add(this.defaultValueLabel);
      this.Controls.Add(nameLabel);
      this.HelpKeyword = HelpKeywords.StorageColumnEditor;
      this.Name = "ColumnFrame";
      this.Size = new System.Drawing.Size(320, 365);
      this.ParentChanged += new System.EventHandler(this.PropertyFrame_ParentChanged);
      this.pnFacets.ResumeLayout(false);
      this.pnFacets.PerformLayout();
      this.pnFacetsControls.ResumeLayout(false);
      this.pnFacetsControls.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudMaxLength)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudScale)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudPrecision)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.srcColumn)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Get or Set a column to modify.
    /// </summary>
    public EntityDeveloper.EntityFramework.Storage.StorageColumn ModifiedColumn {

      // The field is assigned before anything else because setting cbType.Text below runs
      // TypeChanged, which reads ModifiedColumn; value must not be null.
      set {
        this.modifiedColumn = value;
        this.tbName.Text = this.modifiedColumn.Name;
        this.srcColumn.DataSource = value;

        //add columns
        if (this.modifiedColumn.Parent != null && this.modifiedColumn.Parent.StorageModel != null &&
            this.modifiedColumn.Parent.StorageModel.EntityContextModel != null &&
            this.modifiedColumn.Parent.StorageModel.EntityContextModel.ManifestProvider != null) {
          // Types are listed sorted by name, and only when the whole chain from the column to the
          // manifest provider exists; otherwise the list stays empty and no type gets selected.
          foreach (StoragePrimitiveType type in this.modifiedColumn.Parent.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy<StoragePrimitiveType, string>(o => o.Name)) {
            this.cbType.Items.Add(type.Name);
          }
        }
        // In a DropDownList combo box this selects the item with matching text, raising
        // SelectedIndexChanged; if no item matches, nothing is selected and TypeChanged does not
        // run.
        this.cbType.Text = this.modifiedColumn.DataType;
      }

      get {
        return this.modifiedColumn;
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Any exception from a setter is shown and DialogResult is reset to None so the dialog stays
    /// open; assignments made before the failing one stay applied.
    /// </summary>
    public override void AcceptChanges() {
      try {
        this.CheckPropertyFromTextBox(this.modifiedColumn, "Name", this.tbName, null);
        // If nothing is selected, the existing data type is kept.
        if (this.cbType.SelectedItem != null)
          this.modifiedColumn.DataType = this.cbType.SelectedItem as string;

        // Empty text means the facet is unset and is stored as -1, the inverse of TypeChanged, so
        // a column with MaxLength -1 that the user leaves empty keeps -1.
        if (string.IsNullOrEmpty(this.nudMaxLength.Text))
          this.modifiedColumn.MaxLength = -1;
        else
          this.modifiedColumn.MaxLength = (int)this.nudMaxLength.Value;

        if (string.IsNullOrEmpty(this.nudPrecision.Text))
          this.modifiedColumn.Precision = -1;
        else
          this.modifiedColumn.Precision = (int)this.nudPrecision.Value;

        if (string.IsNullOrEmpty(this.nudScale.Text))
          this.modifiedColumn.Scale = -1;
        else
          this.modifiedColumn.Scale = (int)this.nudScale.Value;
      } catch (Exception ex) {
        Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, ex);
        this.GetBaseDialog.DialogResult = DialogResult.None;
      }
    }

    #endregion

    #region Events

    /// <summary>
    /// Does nothing while the frame is detached, because there is no dialog to hook yet.
    /// </summary>
    private void PropertyFrame_ParentChanged(object sender, EventArgs e) {
      // if control was removed - don't work
      if (this.Parent == null) {
        return;
      }

      // GetBaseDialog can be null, in which case no dialog events are hooked.
      ComponentEditorForm dlg = this.GetBaseDialog;
      if (dlg != null) {
        dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
        dlg.FormClosing += new FormClosingEventHandler(SaveOptions);
        // KeyPreview lets the dialog see Alt+A before the focused control handles it.
        dlg.KeyPreview = true;
        dlg.KeyDown += new KeyEventHandler(OnKeyDown);
      }

      // restore last values redactor's window states
      LoadOptions();
    }

    /// <summary>
    /// An entity key cannot be nullable: checking it clears and disables Nullable, and unchecking
    /// restores the column's stored Nullable value and re-enables the box.
    /// </summary>
    private void primaryKeyCheckBox_CheckedChanged(object sender, EventArgs e) {
      if (this.primaryKeyCheckBox.Checked == true) {
        this.modifiedColumn.PrimaryKey = this.primaryKeyCheckBox.Checked;
        this.nullableCheckBox.Checked = false;
        this.nullableCheckBox.Enabled = false;
      } else {
        this.modifiedColumn.PrimaryKey = this.primaryKeyCheckBox.Checked;
        this.nullableCheckBox.Checked = this.modifiedColumn.Nullable;
        this.nullableCheckBox.Enabled = true;
      }

      this.nullableCheckBox.Update();
      this.primaryKeyCheckBox.Update();
    }

    /// <summary>
    /// Turns off validation for the type list once focus first leaves it.
    /// </summary>
    private void cbType_Leave( object sender, EventArgs e ) {
      ( sender as ComboBox ).CausesValidation = false;
    }

    private void cbType_SelectedIndexChanged( object sender , EventArgs e ) {
      this.TypeChanged( this.cbType.SelectedItem as string );
    }

    /// <summary>
    /// The new type is written to the column first because the CanBeEdit flags read afterwards
    /// depend on it; newType is null when nothing is selected.
    /// </summary>
    private void TypeChanged( string newType ) {
      ModifiedColumn.DataType = newType;
      if ( !ModifiedColumn.CollationCanBeEdit )
        tbCollation.Text = null;
      lbCollation.Enabled = ModifiedColumn.CollationCanBeEdit;
      tbCollation.Enabled = ModifiedColumn.CollationCanBeEdit;

      lbMaxLength.Enabled = ModifiedColumn.MaxLengthCanBeEdit;
      nudMaxLength.Enabled = ModifiedColumn.MaxLengthCanBeEdit;
      chkUnicode.Enabled = ModifiedColumn.UnicodeCanBeEdit;
      chkFixedLength.Enabled = ModifiedColumn.FixedLengthCanBeEdit;

      lbPrecision.Enabled = ModifiedColumn.PrecisionCanBeEdit;
      nudPrecision.Enabled = ModifiedColumn.PrecisionCanBeEdit;
      lbScale.Enabled = ModifiedColumn.ScaleCanBeEdit;
      nudScale.Enabled = ModifiedColumn.ScaleCanBeEdit;

      // Negative facet values mean unset and are shown as empty text.
      if (ModifiedColumn.MaxLength < 0)
        nudMaxLength.Text = string.Empty;
      else
        nudMaxLength.Text = ModifiedColumn.MaxLength.ToString();

      if (ModifiedColumn.Precision < 0)
        nudPrecision.Text = string.Empty;
      else
        nudPrecision.Text = ModifiedColumn.Precision.ToString();

      if (ModifiedColumn.Scale < 0)
        nudScale.Text = string.Empty;
      else
        nudScale.Text = ModifiedColumn.Scale.ToString();
    }

    /// <summary>
    /// Draws a one-pixel ControlDark separator across the top of the panel, which is itself one
    /// pixel high.
    /// </summary>
    private void PaintLinePanel(object sender, PaintEventArgs e) {
      Panel panel = (Panel)sender;
      Pen pen = new Pen(SystemColors.ControlDark);
      e.Graphics.DrawLine(pen, 0, 0, panel.Width, 0);
    }

    private void btnFacetsGroup_Click(object sender, EventArgs e) {
      ChangeFacetsVisibility();
    }

    /// <summary>
    /// Flips the stored state and then applies it, so the button and Alt+A behave the same.
    /// </summary>
    private void ChangeFacetsVisibility() {
      facetsVisible = !facetsVisible;
      SetFacetsVisibility();
    }

    /// <summary>
    /// The outer panel grows or shrinks by the same amount the controls panel is shown or hidden.
    /// </summary>
    private void SetFacetsVisibility() {
      int changeHeight = ShowOrHide(facetsVisible, pnFacetsControls, btnFacetsGroup);
      pnFacets.Height += changeHeight;

      if (facetsVisible) {
        btnFacetsGroup.Text = "-";
      } else {
        btnFacetsGroup.Text = "+";
      }
    }

    /// <summary>
    /// Keeps a 4-pixel margin: with a 159-pixel controls panel, hiding gives -155 and showing gives
    /// +155. The dialog's minimum height always moves by that amount, but its actual height is
    /// reduced only when hiding. Needs GetBaseDialog to be non-null.
    /// </summary>
    private int ShowOrHide(bool visible, Panel controlsPanel, Button actionButton) {
      int changeHeight;
      if (visible == false)
        changeHeight = -controlsPanel.Height + 4;
      else
        changeHeight = controlsPanel.Height - 4;

      controlsPanel.Enabled = visible;
      controlsPanel.Visible = visible;

      ComponentEditorForm dlg = this.GetBaseDialog;
      Size size = dlg.MinimumSize;
      size.Height += changeHeight;
      dlg.MinimumSize = size;
      if (changeHeight < 0)
        dlg.Height += changeHeight;

      actionButton.Refresh();
      return changeHeight;
    }

    /// <summary>
    /// Any nonzero stored value means expanded. Since the panel starts expanded, only the collapsed
    /// case needs applying, and a missing key leaves it collapsed.
    /// </summary>
    private void LoadOptions() {
      Microsoft.Win32.RegistryKey regKey = EditorHelper.GetRegistryKeyIfExists(this.Name);
      if (regKey != null) {
        object showFacets = regKey.GetValue(ColumnFrame.ShowFacets);
        if (showFacets != null) {
          facetsVisible = ((int)showFacets == 0) ? false : true;
        }
      }

      if (!facetsVisible)
        SetFacetsVisibility();
    }

    /// <summary>
    /// Runs as the dialog closes and writes the current state under a key named after this
    /// control's Name.
    /// </summary>
    private void SaveOptions(object sender, FormClosingEventArgs e) {
      Microsoft.Win32.RegistryKey regKey = EditorHelper.GetRegistryKey(this.Name);

      regKey.SetValue(ColumnFrame.ShowFacets, (facetsVisible) ? 1 : 0);
    }

    /// <summary>
    /// Reacts only to plain Alt with no Shift or Control, and Alt+A matches the F&amp;acets label's
    /// mnemonic.
    /// </summary>
    private void OnKeyDown(object sender, KeyEventArgs e) {
      if (e.Alt == false || e.Shift == true || e.Control == true) {
        return;
      }

      switch (e.KeyCode) {
        case Keys.A:
          ChangeFacetsVisibility();
          break;
      }
    }

    #endregion
  }
}
