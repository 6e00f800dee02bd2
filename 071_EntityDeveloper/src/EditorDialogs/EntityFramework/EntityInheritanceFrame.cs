/*
 * Edits one entity inheritance: the user picks its base and derived class, its type, and, for TPH,
 * a discriminator storage column with a condition for each side. Assigning ModifiedInheritance
 * stores the inheritance and its context model, fills the class and type lists, and lays out the
 * groups. After that, the combo handlers refill the derived list and reload the discriminator
 * state. LoadTPH reads the existing table mappings, and when they are not a plain one-table,
 * one-condition shape it disables the discriminator group and shows the reason in the column
 * combo. AcceptChanges validates the ends, may delete a property mapped to a newly chosen
 * discriminator, writes ends, type and conditions back, and keeps or removes classes created
 * through the New links.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static Devart.Shell.ServiceManager;
using DevExpress.XtraEditors;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Mapping;
using DevExpress.XtraEditors.Controls;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
  internal class EntityInheritanceFrame : BaseDialogFrame
  {
    /// <summary>
    /// Operator combos cast their index directly to and from MappingConditionType, so these three
    /// items must stay in that enumeration's order; index 0 is the only operator that takes a
    /// value.
    /// </summary>
    private const string Equal = "=";
    private const string IsNull = "Is Null";
    private const string IsNotNull = "Is Not Null";

    private IContainer components;
    private System.Windows.Forms.GroupBox gbGeneral;
    protected System.Windows.Forms.Label lbBaseClass;
    protected System.Windows.Forms.Label lbDerivedClass;
    protected System.Windows.Forms.ComboBox cbDerivedClass;
    private System.Windows.Forms.ComboBox cbType;
    protected System.Windows.Forms.ComboBox cbBaseClass;
    private System.Windows.Forms.Label lbType;
    private System.Windows.Forms.GroupBox gbDiscriminator;
    private System.Windows.Forms.Label lbBaseDiscriminator;
    private System.Windows.Forms.Label lbDerivedDiscriminator;
    private System.Windows.Forms.TextBox tbDerivedValue;
    private System.Windows.Forms.TextBox tbBaseValue;
    private System.Windows.Forms.Label lbColumn;
    /// <summary>
    /// Used only for its layout: CreateStorageColumnControl copies its anchor, location, size and
    /// tab index to cbStorage, then hides and disables it.
    /// </summary>
    private System.Windows.Forms.TextBox tbColumnOriginal;
    private System.Windows.Forms.GroupBox gbKey;
    private System.Windows.Forms.ComboBox cbDerivedOperator;
    private System.Windows.Forms.ComboBox cbBaseOperator;
    private System.Windows.Forms.Label lbDerivedValue;
    private System.Windows.Forms.Label lbBaseValue;
    private System.Windows.Forms.Label lbNewDerivedClass;
    private System.Windows.Forms.Label lbNewStorageColumn;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.Label lbNewBaseClass;
    /// <summary>
    /// Shown instead of the discriminator group for TPT and TPC, in the same place on the frame.
    /// </summary>
    private System.Windows.Forms.Label lbOptions;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// The blue underlined "New" labels act as links through their Click handlers. gbKey is placed
    /// here below gbDiscriminator, but InitMappingConstrols later moves it onto the same spot.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      gbGeneral = new System.Windows.Forms.GroupBox();
      lbNewBaseClass = new System.Windows.Forms.Label();
      lbNewDerivedClass = new System.Windows.Forms.Label();
      lbBaseClass = new System.Windows.Forms.Label();
      lbDerivedClass = new System.Windows.Forms.Label();
      cbDerivedClass = new System.Windows.Forms.ComboBox();
      cbType = new System.Windows.Forms.ComboBox();
      cbBaseClass = new System.Windows.Forms.ComboBox();
      lbType = new System.Windows.Forms.Label();
      gbDiscriminator = new System.Windows.Forms.GroupBox();
      lbNewStorageColumn = new System.Windows.Forms.Label();
      lbDerivedValue = new System.Windows.Forms.Label();
      lbBaseValue = new System.Windows.Forms.Label();
      cbDerivedOperator = new System.Windows.Forms.ComboBox();
      cbBaseOperator = new System.Windows.Forms.ComboBox();
      lbDerivedDiscriminator = new System.Windows.Forms.Label();
      lbColumn = new System.Windows.Forms.Label();
      tbColumnOriginal = new System.Windows.Forms.TextBox();
      tbDerivedValue = new System.Windows.Forms.TextBox();
      tbBaseValue = new System.Windows.Forms.TextBox();
      lbBaseDiscriminator = new System.Windows.Forms.Label();
      gbKey = new System.Windows.Forms.GroupBox();
      lbOptions = new System.Windows.Forms.Label();
      toolTip = new System.Windows.Forms.ToolTip(components);
      gbGeneral.SuspendLayout();
      gbDiscriminator.SuspendLayout();
      gbKey.SuspendLayout();
      SuspendLayout();
      //
      // gbGeneral
      //
      gbGeneral.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      gbGeneral.Controls.Add(lbNewBaseClass);
      gbGeneral.Controls.Add(lbNewDerivedClass);
      gbGeneral.Controls.Add(lbBaseClass);
      gbGeneral.Controls.Add(lbDerivedClass);
      gbGeneral.Controls.Add(cbDerivedClass);
      gbGeneral.Controls.Add(cbType);
      gbGeneral.Controls.Add(cbBaseClass);
      gbGeneral.Controls.Add(lbType);
      gbGeneral.Location = new Point(3, 5);
      gbGeneral.Name = "gbGeneral";
      gbGeneral.Size = new Size(364, 109);
      gbGeneral.TabIndex = 1;
      gbGeneral.TabStop = false;
      gbGeneral.Text = "General";
      //
      // lbNewBaseClass
      //
      lbNewBaseClass.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      lbNewBaseClass.AutoSize = true;
      lbNewBaseClass.Cursor = Cursors.Hand;
      lbNewBaseClass.Font = new Font("Tahoma", 8.25F, FontStyle.Underline, GraphicsUnit.Point, 204);
      lbNewBaseClass.ForeColor = Color.Blue;
      lbNewBaseClass.Location = new Point(332, 23);
      lbNewBaseClass.Name = "lbNewBaseClass";
      lbNewBaseClass.Size = new Size(28, 13);
      lbNewBaseClass.TabIndex = 2;
      lbNewBaseClass.Text = "New";
      toolTip.SetToolTip(lbNewBaseClass, "New base class");
      lbNewBaseClass.Click += new EventHandler(lbNewBaseClass_Click);
      //
      // lbNewDerivedClass
      //
      lbNewDerivedClass.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      lbNewDerivedClass.AutoSize = true;
      lbNewDerivedClass.Cursor = Cursors.Hand;
      lbNewDerivedClass.Font = new Font("Tahoma", 8.25F, FontStyle.Underline, GraphicsUnit.Point, 204);
      lbNewDerivedClass.ForeColor = Color.Blue;
      lbNewDerivedClass.Location = new Point(332, 50);
      lbNewDerivedClass.Name = "lbNewDerivedClass";
      lbNewDerivedClass.Size = new Size(28, 13);
      lbNewDerivedClass.TabIndex = 5;
      lbNewDerivedClass.Text = "New";
      toolTip.SetToolTip(lbNewDerivedClass, "New derived class");
      lbNewDerivedClass.Click += new EventHandler(lbNewDerivedClass_Click);
      //
      // lbBaseClass
      //
      lbBaseClass.AutoSize = true;
      lbBaseClass.Location = new Point(6, 23);
      lbBaseClass.Name = "lbBaseClass";
      lbBaseClass.Size = new Size(62, 13);
      lbBaseClass.TabIndex = 0;
      lbBaseClass.Text = "&Base Class:";
      //
      // lbDerivedClass
      //
      lbDerivedClass.AutoSize = true;
      lbDerivedClass.Location = new Point(6, 50);
      lbDerivedClass.Name = "lbDerivedClass";
      lbDerivedClass.Size = new Size(76, 13);
      lbDerivedClass.TabIndex = 3;
      lbDerivedClass.Text = "&Derived Class:";
      //
      // cbDerivedClass
      //
      cbDerivedClass.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      cbDerivedClass.DropDownStyle = ComboBoxStyle.DropDownList;
      cbDerivedClass.Location = new Point(142, 47);
      cbDerivedClass.Name = "cbDerivedClass";
      cbDerivedClass.Size = new Size(188, 21);
      cbDerivedClass.TabIndex = 4;
      cbDerivedClass.SelectedIndexChanged += new EventHandler(cbDerivedClass_SelectedIndexChanged);
      //
      // cbType
      //
      cbType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      cbType.DropDownStyle = ComboBoxStyle.DropDownList;
      cbType.Location = new Point(142, 74);
      cbType.Name = "cbType";
      cbType.Size = new Size(188, 21);
      cbType.TabIndex = 7;
      cbType.SelectedIndexChanged += new EventHandler(cbType_SelectedIndexChanged);
      //
      // cbBaseClass
      //
      cbBaseClass.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      cbBaseClass.DropDownStyle = ComboBoxStyle.DropDownList;
      cbBaseClass.Location = new Point(142, 20);
      cbBaseClass.Name = "cbBaseClass";
      cbBaseClass.Size = new Size(188, 21);
      cbBaseClass.TabIndex = 1;
      cbBaseClass.SelectedIndexChanged += new EventHandler(cbBaseClass_SelectedIndexChanged);
      //
      // lbType
      //
      lbType.AutoSize = true;
      lbType.Location = new Point(6, 77);
      lbType.Name = "lbType";
      lbType.Size = new Size(35, 13);
      lbType.TabIndex = 6;
      lbType.Text = "&Type:";
      //
      // gbDiscriminator
      //
      gbDiscriminator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      gbDiscriminator.Controls.Add(lbNewStorageColumn);
      gbDiscriminator.Controls.Add(lbDerivedValue);
      gbDiscriminator.Controls.Add(lbBaseValue);
      gbDiscriminator.Controls.Add(cbDerivedOperator);
      gbDiscriminator.Controls.Add(cbBaseOperator);
      gbDiscriminator.Controls.Add(lbDerivedDiscriminator);
      gbDiscriminator.Controls.Add(lbColumn);
      gbDiscriminator.Controls.Add(tbColumnOriginal);
      gbDiscriminator.Controls.Add(tbDerivedValue);
      gbDiscriminator.Controls.Add(tbBaseValue);
      gbDiscriminator.Controls.Add(lbBaseDiscriminator);
      gbDiscriminator.Location = new Point(3, 120);
      gbDiscriminator.Name = "gbDiscriminator";
      gbDiscriminator.Size = new Size(364, 108);
      gbDiscriminator.TabIndex = 2;
      gbDiscriminator.TabStop = false;
      gbDiscriminator.Text = "Discriminator";
      //
      // lbNewStorageColumn
      //
      lbNewStorageColumn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      lbNewStorageColumn.AutoSize = true;
      lbNewStorageColumn.Cursor = Cursors.Hand;
      lbNewStorageColumn.Font = new Font("Tahoma", 8.25F, FontStyle.Underline, GraphicsUnit.Point, 204);
      lbNewStorageColumn.ForeColor = Color.Blue;
      lbNewStorageColumn.Location = new Point(332, 23);
      lbNewStorageColumn.Name = "lbNewStorageColumn";
      lbNewStorageColumn.Size = new Size(28, 13);
      lbNewStorageColumn.TabIndex = 3;
      lbNewStorageColumn.Text = "New";
      toolTip.SetToolTip(lbNewStorageColumn, "New column");
      lbNewStorageColumn.Click += new EventHandler(lbNewStorageColumn_Click);
      //
      // lbDerivedValue
      //
      lbDerivedValue.AutoSize = true;
      lbDerivedValue.Location = new Point(225, 77);
      lbDerivedValue.Name = "lbDerivedValue";
      lbDerivedValue.Size = new Size(33, 13);
      lbDerivedValue.TabIndex = 10;
      lbDerivedValue.Text = "value";
      //
      // lbBaseValue
      //
      lbBaseValue.AutoSize = true;
      lbBaseValue.Location = new Point(225, 50);
      lbBaseValue.Name = "lbBaseValue";
      lbBaseValue.Size = new Size(33, 13);
      lbBaseValue.TabIndex = 6;
      lbBaseValue.Text = "value";
      //
      // cbDerivedOperator
      //
      cbDerivedOperator.DropDownStyle = ComboBoxStyle.DropDownList;
      cbDerivedOperator.FormattingEnabled = true;
      cbDerivedOperator.Location = new Point(142, 74);
      cbDerivedOperator.Name = "cbDerivedOperator";
      cbDerivedOperator.Size = new Size(74, 21);
      cbDerivedOperator.TabIndex = 9;
      cbDerivedOperator.SelectedIndexChanged += new EventHandler(cbDerivedOperator_SelectedIndexChanged);
      //
      // cbBaseOperator
      //
      cbBaseOperator.DropDownStyle = ComboBoxStyle.DropDownList;
      cbBaseOperator.FormattingEnabled = true;
      cbBaseOperator.Location = new Point(142, 47);
      cbBaseOperator.Name = "cbBaseOperator";
      cbBaseOperator.Size = new Size(74, 21);
      cbBaseOperator.TabIndex = 5;
      cbBaseOperator.SelectedIndexChanged += new EventHandler(cbBaseOperator_SelectedIndexChanged);
      //
      // lbDerivedDiscriminator
      //
      lbDerivedDiscriminator.AutoSize = true;
      lbDerivedDiscriminator.Location = new Point(6, 77);
      lbDerivedDiscriminator.Name = "lbDerivedDiscriminator";
      lbDerivedDiscriminator.Size = new Size(124, 13);
      lbDerivedDiscriminator.TabIndex = 8;
      lbDerivedDiscriminator.Text = "D&erived Class Condition:";
      //
      // lbColumn
      //
      lbColumn.AutoSize = true;
      lbColumn.Location = new Point(6, 23);
      lbColumn.Name = "lbColumn";
      lbColumn.Size = new Size(87, 13);
      lbColumn.TabIndex = 1;
      lbColumn.Text = "Storage &Column:";
      //
      // tbColumnOriginal
      //
      tbColumnOriginal.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbColumnOriginal.Location = new Point(142, 20);
      tbColumnOriginal.Name = "tbColumnOriginal";
      tbColumnOriginal.Size = new Size(188, 21);
      tbColumnOriginal.TabIndex = 2;
      //
      // tbDerivedValue
      //
      tbDerivedValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbDerivedValue.Location = new Point(261, 74);
      tbDerivedValue.Name = "tbDerivedValue";
      tbDerivedValue.Size = new Size(69, 21);
      tbDerivedValue.TabIndex = 11;
      //
      // tbBaseValue
      //
      tbBaseValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbBaseValue.Location = new Point(261, 47);
      tbBaseValue.Name = "tbBaseValue";
      tbBaseValue.Size = new Size(69, 21);
      tbBaseValue.TabIndex = 7;
      //
      // lbBaseDiscriminator
      //
      lbBaseDiscriminator.AutoSize = true;
      lbBaseDiscriminator.Location = new Point(6, 50);
      lbBaseDiscriminator.Name = "lbBaseDiscriminator";
      lbBaseDiscriminator.Size = new Size(110, 13);
      lbBaseDiscriminator.TabIndex = 4;
      lbBaseDiscriminator.Text = "B&ase Class Condition:";
      //
      // gbKey
      //
      gbKey.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      gbKey.Controls.Add(lbOptions);
      gbKey.Location = new Point(3, 234);
      gbKey.Name = "gbKey";
      gbKey.Size = new Size(364, 108);
      gbKey.TabIndex = 4;
      gbKey.TabStop = false;
      gbKey.Text = "Options";
      //
      // lbOptions
      //
      lbOptions.Dock = DockStyle.Fill;
      lbOptions.Location = new Point(3, 17);
      lbOptions.Name = "lbOptions";
      lbOptions.Size = new Size(358, 88);
      lbOptions.TabIndex = 0;
      lbOptions.Text = "Additional common options are not available for this kind of inheritance. If necessary, use the Mapping Details dialog for the corresponding classes to customize or redefine their mapping.";
      lbOptions.TextAlign = ContentAlignment.MiddleCenter;
      //
      // EntityInheritanceFrame
      //
      Controls.Add(gbKey);
      Controls.Add(gbDiscriminator);
      Controls.Add(gbGeneral);
      HelpKeyword = HelpKeywords.InheritanceEditor;
      Name = "EntityInheritanceFrame";
      Size = new Size(370, 345);
      ParentChanged += new EventHandler(InheritanceFrame_ParentChanged);
      gbGeneral.ResumeLayout(false);
      gbGeneral.PerformLayout();
      gbDiscriminator.ResumeLayout(false);
      gbDiscriminator.PerformLayout();
      gbKey.ResumeLayout(false);
      ResumeLayout(false);
    }

    /// <summary>
    /// Holds classes made through the New links in this session. AcceptChanges keeps those that end
    /// up as an end of the inheritance and removes the rest from the model.
    /// </summary>
    private List<Class> allCreatedClasses = new List<Class>();
    /// <summary>
    /// Starts true, which matches the designer state where the class pickers are enabled, so the
    /// property setter only has to act on a real change.
    /// </summary>
    private bool editableInheritanceEnds = true;

    /// <summary>
    /// InitializeComponent must run first, because CreateStorageColumnControl copies
    /// tbColumnOriginal's geometry and adds the new control to gbDiscriminator.
    /// </summary>
    public EntityInheritanceFrame() : base("Inheritance Editor")
    {
      InitializeComponent();
      CreateStorageColumnControl();
    }

    /// <summary>
    /// Assigning Text to a drop-down-list combo selects an item by its display text and fires
    /// SelectedIndexChanged, so setting the base refills the derived list before the derived class
    /// is chosen. cbType gets the enum value as its index, so TypeDescriptions must be in
    /// InheritanceType order. Setting that index also runs cbType_SelectedIndexChanged.
    /// </summary>
    private void InitInheritanceControls()
    {
      oldBaseClass = (EntityClass)modifiedInheritance.BaseClass;
      FillBaseClassList();
      if (modifiedInheritance.BaseClass == null)
      {
        if (cbBaseClass.Items.Count > 0)
          cbBaseClass.SelectedIndex = 0;
      }
      else
        cbBaseClass.Text = modifiedInheritance.BaseClass.Name;
      if (modifiedInheritance.DerivedClass != null)
        cbDerivedClass.Text = modifiedInheritance.DerivedClass.Name;
      cbType.Items.Clear();
      cbType.Items.AddRange(Inheritance.TypeDescriptions);
      cbType.SelectedIndex = (int)modifiedInheritance.Type;
    }

    /// <summary>
    /// Both groups share one area, and only one of them is visible for each type. gbKey is anchored
    /// top and bottom, so changing the frame height would resize it; its height is saved and
    /// restored. Example: gbDiscriminator at y=120 with height 108 gives gbKey height 108 and a
    /// frame height of 237.
    /// </summary>
    private void InitMappingConstrols()
    {
      gbKey.Location = gbDiscriminator.Location;
      gbKey.Height = gbDiscriminator.Bottom - gbKey.Top;
      int gbKeyHeight = gbKey.Height;
      this.Height = gbDiscriminator.Bottom + 9;
      gbKey.Height = gbKeyHeight;
      RefreshMappingConstrols();
    }

    private void RefreshMappingConstrols()
    {
      // With no type selected the index is -1, which is not TPH, so nothing is reloaded.
      var inhType = (InheritanceType)cbType.SelectedIndex;
      if (inhType == InheritanceType.TPH)
        LoadTPH();
    }

    /// <summary>
    /// The group is enabled first and both operators are reset to "=". Every failure path then
    /// disables the group with a message and returns, so the controls can be left partly filled.
    /// </summary>
    private void LoadTPH()
    {
      EnableTphControls();
      InitConditionComboBox(cbBaseOperator);
      InitConditionComboBox(cbDerivedOperator);

      var baseClass = GetClassByName(cbBaseClass.Text, currentContext);
      if (baseClass == null)
      {
        DisableTphControls("< Empty base class >");
        return;
      }

      var derivedClass = GetClassByName(cbDerivedClass.Text, currentContext);
      if (derivedClass == null)
      {
        DisableTphControls("< Empty derived class >");
        return;
      }

      StorageEntity baseTable = null;
      ConditionMapping baseCondition = null;
      // The base must be mapped. A derived class with no table mapping passes, with its table left
      // null.
      if (!IsSimpleTphClassMapping(baseClass.ClassMapping, true, ref baseTable, ref baseCondition))
        return;

      StorageEntity derivedTable = null;
      ConditionMapping derivedCondition = null;
      if (derivedClass != null && !IsSimpleTphClassMapping(derivedClass.ClassMapping, false, ref derivedTable, ref derivedCondition))
        return;

      // Conditions on different tables cannot share one column, so only the base condition fills
      // the form in that case.
      if (baseTable != null && derivedTable != null && baseTable != derivedTable)
        derivedCondition = null;

      // The frame shows a single discriminator column, so a mapping with conditions on two columns
      // cannot be edited here.
      if (baseCondition != null && derivedCondition != null && baseCondition.Column != derivedCondition.Column)
      {
        DisableTphControls("< Different columns in conditions is used >");
        return;
      }
      if (baseCondition != null)
      {
        tbBaseValue.Text = baseCondition.Value;
        // InitStorageColumnControl later clears and refills the list and selects the same column
        // again. That later call decides the final selection.
        cbStorage.SelectedItem = baseCondition.Column;
        cbBaseOperator.SelectedIndex = (int)baseCondition.ConditionType;
      }
      else
        tbBaseValue.Text = string.Empty;
      if (derivedCondition != null)
      {
        tbDerivedValue.Text = derivedCondition.Value;
        cbDerivedOperator.SelectedIndex = (int)derivedCondition.ConditionType;
        if (baseCondition == null)
          cbStorage.SelectedItem = derivedCondition.Column;
      }
      else
        tbDerivedValue.Text = string.Empty;

      // The column chosen is the base condition's, otherwise the derived condition's, otherwise
      // null, which selects "(None)".
      InitStorageColumnControl(baseClass, derivedClass, baseTable, baseCondition != null ? baseCondition.Column :
        (derivedCondition != null ? derivedCondition.Column : null));
    }

    /// <summary>
    /// The ref outputs are assigned only on the paths that reach them, so callers start them at
    /// null. It returns false after disabling the group when the mapping uses a query view, when
    /// the base is unmapped, or when the mapping has more than one table or more than one
    /// condition.
    /// </summary>
    private bool IsSimpleTphClassMapping(EntityClassMapping classMapping, bool isBase,
      ref StorageEntity entity, ref ConditionMapping condition)
    {
      if (!string.IsNullOrEmpty(classMapping.QueryView))
      {
        DisableTphControls("< Query View is used for mapping >");
        return false;
      }
      if (classMapping.TableMappings.Count == 0)
      {
        if (isBase)
        {
          DisableTphControls("< Base class is not mapped >");
          return false;
        }
        return true;
      }
      if (classMapping.TableMappings.Count > 1)
      {
        DisableTphControls("< Mapping to several tables is used >");
        return false;
      }

      var clsTable = classMapping.GetDefaultTableMapping();
      entity = clsTable.StorageEntity;
      if (clsTable.Conditions.Count == 0)
        return true;
      if (clsTable.Conditions.Count > 1)
      {
        DisableTphControls("< Multiple mapping conditions is used >");
        return false;
      }

      condition = clsTable.Conditions[0];
      return true;
    }

    private void EnableTphControls()
    {
      gbDiscriminator.Enabled = true;
      cbStorage.Text = string.Empty;
      RefreshStorageCombobox();
    }

    /// <summary>
    /// The message goes into the column combo's text. That combo's text editor is disabled, so the
    /// message is for display only.
    /// </summary>
    private void DisableTphControls(string message)
    {
      gbDiscriminator.Enabled = false;
      cbStorage.Text = message;
      RefreshStorageCombobox();
    }

    ComboBoxEdit cbStorage;
    /// <summary>
    /// An "Edit" glyph button is inserted at position 0, which moves the default drop-down button
    /// to index 1; ActionButtonIndex is set to match. With the text editor disabled, the user can
    /// only pick items from the list.
    /// </summary>
    void CreateStorageColumnControl()
    {
      cbStorage = new ComboBoxEdit();
      cbStorage.Anchor = tbColumnOriginal.Anchor;
      cbStorage.Location = tbColumnOriginal.Location;
      cbStorage.Name = "cbStorage";
      cbStorage.Size = tbColumnOriginal.Size;
      cbStorage.TabIndex = tbColumnOriginal.TabIndex;
      cbStorage.Properties.DropDownRows = 20;
      cbStorage.Properties.Buttons.Insert(0, new EditorButton(ButtonPredefines.Glyph) { Caption = "Edit" });
      cbStorage.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
      cbStorage.Properties.ActionButtonIndex = 1;
      cbStorage.Properties.ButtonClick += new ButtonPressedEventHandler(StorageColumnButtonClick);
      cbStorage.Properties.SelectedIndexChanged += new EventHandler(StorageSelectedIndexChanged);
      gbDiscriminator.Controls.Add(cbStorage);

      tbColumnOriginal.Enabled = false;
      tbColumnOriginal.Visible = false;
    }

    /// <summary>
    /// Holds the column that was already used by a loaded condition. AcceptChanges does not prompt
    /// about mapped properties for this column.
    /// </summary>
    StorageColumn originalDiscriminator;
    /// <summary>
    /// Candidates are the table's non-key columns that no property in the hierarchy maps to, and
    /// all columns when none qualify. "(None)" is always item 0, so SelectedIndex &gt; 0 means a
    /// real column. Example: Id (key), Name (mapped), Kind gives "(None)", Kind.
    /// </summary>
    void InitStorageColumnControl(EntityClass baseClass, EntityClass derivedClass, StorageEntity table, StorageColumn column)
    {
      StorageColumn[] columns = null;
      if (baseClass != null)
      {
        columns = table.Columns.Cast<StorageColumn>().Where(col => !col.PrimaryKey &&
          GetMappedProperty(col, baseClass, derivedClass) == null).ToArray();
        if (columns.Length == 0)
          columns = table.Columns.Cast<StorageColumn>().ToArray();
      }
      cbStorage.Properties.Items.Clear();
      cbStorage.Properties.Items.Add("(None)");
      if (columns != null)
        cbStorage.Properties.Items.AddRange(columns);
      if (column != null)
      {
        cbStorage.SelectedItem = column;
        originalDiscriminator = column;
      }
      else
        cbStorage.SelectedItem = "(None)";
      
      RefreshStorageCombobox();
    }

    /// <summary>
    /// Searches the root of the base's hierarchy, then each class in the root's DerivedClasses, and
    /// stops at the first match. It then checks the edited derived class, which may not be in that
    /// hierarchy yet. It returns null when no class maps the column.
    /// </summary>
    private static Property GetMappedProperty(StorageColumn column, EntityClass baseClass, EntityClass derivedClass)
    {
      Property prop = null;
      EntityClass redClass = (EntityClass)baseClass.RootClass;
      prop = redClass.FindPropertyForColumn(column);
      if (prop == null)
      {
        foreach (EntityClass dClass in redClass.DerivedClasses)
        {
          prop = dClass.FindPropertyForColumn(column);
          if (prop != null)
            break;
        }
        if (prop == null && derivedClass != null)
          prop = derivedClass.FindPropertyForColumn(column);
      }
      return prop;
    }

    void RefreshStorageCombobox()
    {
      // The Edit button shows only for a real column, not for "(None)" or a message.
      cbStorage.Properties.Buttons[0].Visible = cbStorage.SelectedItem is StorageColumn;
    }

    void StorageSelectedIndexChanged(object sender, EventArgs e)
    {
      // Index 0 is "(None)" and -1 is no selection; neither one allows a condition. Value boxes
      // also need the "=" operator at index 0.
      bool indexSelected = cbStorage.SelectedIndex > 0;

      lbBaseDiscriminator.Enabled = indexSelected;
      cbBaseOperator.Enabled = indexSelected;
      lbBaseValue.Enabled = indexSelected && cbBaseOperator.SelectedIndex == 0;
      tbBaseValue.Enabled = lbBaseValue.Enabled;

      lbDerivedDiscriminator.Enabled = indexSelected;
      cbDerivedOperator.Enabled = indexSelected;
      lbDerivedValue.Enabled = indexSelected && cbDerivedOperator.SelectedIndex == 0;
      tbDerivedValue.Enabled = lbDerivedValue.Enabled;

      RefreshStorageCombobox();
    }

    void StorageColumnButtonClick(object sender, ButtonPressedEventArgs e)
    {
      // The drop-down button is left to the control. Only the Edit glyph opens the column editor
      // for the selected column.
      if (e.Button.Kind == ButtonPredefines.Combo)
        return;
      if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
      {
        var column = cbStorage.SelectedItem as StorageColumn;
        if (column != null)
        {
          cbStorage.Properties.BeginUpdate();
          ((EntityDeveloper.Storage.IStorageDialogProvider)Services.GetDialogProvider(Model)).ShowColumnEditor(column, true);
          cbStorage.Properties.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Lists every class of the model, sorted by name.
    /// </summary>
    private void FillBaseClassList()
    {
      cbBaseClass.Items.Clear();
      var classes = modifiedInheritance.Model.Classes.
        OrderBy(cls => cls.Name).ToArray();
      cbBaseClass.Items.AddRange(classes);
    }

    /// <summary>
    /// Excludes the base itself, any class already derived in some inheritance of the context, and
    /// any ancestor of the base, found by walking up its BaseInheritance chain. That walk is
    /// skipped when the base's own inheritance is the one being edited. The current derived class
    /// is added back unless it is now the base.
    /// </summary>
    private void FillValidDerivedList()
    {
      cbDerivedClass.Items.Clear();

      var baseClass = cbBaseClass.SelectedItem as EntityClass;
      if (baseClass == null)
        return;

      var validClasses = new List<EntityClass>();
      foreach (EntityClass cls in currentContext.Classes)
      {
        if (cls == baseClass)
          continue;

        bool isDerived = false;
        foreach (EntityInheritance inher in currentContext.Inheritances)
        {
          if (inher.DerivedClass == cls)
          {
            isDerived = true;
            break;
          }
        }
        if (isDerived)
          continue;

        isDerived = false;
        EntityInheritance baseInher = baseClass.BaseInheritance as EntityInheritance;
        if (baseInher != modifiedInheritance)
        {
          for (; baseInher != null; baseInher = baseInher.BaseClass.BaseInheritance as EntityInheritance)
          {
            if (baseInher.BaseClass == cls)
            {
              isDerived = true;
              break;
            }
          }
        }
        if (isDerived)
          continue;

        validClasses.Add(cls);
      }

      if (modifiedInheritance.DerivedClass != null &&
          modifiedInheritance.DerivedClass != baseClass &&
          !validClasses.Contains((EntityClass)modifiedInheritance.DerivedClass))
      {
        validClasses.Add((EntityClass)modifiedInheritance.DerivedClass);
      }

      validClasses.Sort(delegate(EntityClass p1, EntityClass p2)
      {
        return p1.Name.CompareTo(p2.Name);
      });
      cbDerivedClass.Items.AddRange(validClasses.ToArray());

      // Choosing the current derived class as the base swaps the ends. Example: when editing A→B
      // and picking B as base, A (oldBaseClass) becomes the derived class if it is listed;
      // otherwise the first item is used.
      if (modifiedInheritance.DerivedClass != baseClass)
        cbDerivedClass.SelectedItem = modifiedInheritance.DerivedClass;
      else if (cbDerivedClass.Items.Contains(oldBaseClass))
        cbDerivedClass.SelectedItem = oldBaseClass;
      else
        cbDerivedClass.SelectedItem = null;
      if (cbDerivedClass.SelectedItem == null && cbDerivedClass.Items.Count > 0)
        cbDerivedClass.SelectedIndex = 0;
    }

    /// <summary>
    /// Exact, case-sensitive match on Name, and the first match wins. It returns null for empty or
    /// unknown text.
    /// </summary>
    private EntityClass GetClassByName(string name, EntityContextModel cModel)
    {
      foreach (EntityClass cls in cModel.Classes)
      {
        if (cls.Name == name)
          return cls;
      }
      return null;
    }

    /// <summary>
    /// FillValidDerivedList changes the derived selection, which runs RefreshMappingConstrols again
    /// through that combo's handler. oldBaseClass is updated last, so the next base change can swap
    /// ends.
    /// </summary>
    private void cbBaseClass_SelectedIndexChanged(object sender, EventArgs e)
    {
      RefreshMappingConstrols();
      FillValidDerivedList();
      oldBaseClass = cbBaseClass.SelectedItem as EntityClass;
    }

    private void cbDerivedClass_SelectedIndexChanged(object sender, EventArgs e)
    {
      RefreshMappingConstrols();
    }

    private void cbType_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Indexes 0, 1 and 2 of TypeDescriptions are treated as TPH, TPT and TPC, the same as in
      // AcceptChanges. Only TPH loads the discriminator.
      string type = (string)cbType.SelectedItem;
      if (type == Inheritance.TypeDescriptions[0])
      {
        gbDiscriminator.Visible = true;
        gbKey.Visible = false;
        LoadTPH();
      }
      else if (type == Inheritance.TypeDescriptions[1])
      {
        gbDiscriminator.Visible = false;
        gbKey.Visible = true;
      }
      else if (type == Inheritance.TypeDescriptions[2])
      {
        gbDiscriminator.Visible = false;
        gbKey.Visible = true;
      }
    }

    private void cbBaseOperator_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Is Null and Is Not Null take no value, so the value box is enabled only for "=".
      tbBaseValue.Enabled = cbBaseOperator.SelectedIndex == 0;
      lbBaseValue.Enabled = tbBaseValue.Enabled;
    }

    private void cbDerivedOperator_SelectedIndexChanged(object sender, EventArgs e)
    {
      tbDerivedValue.Enabled = cbDerivedOperator.SelectedIndex == 0;
      lbDerivedValue.Enabled = tbDerivedValue.Enabled;
    }

    /// <summary>
    /// Resets the combo to "=" each time it is called. LoadTPH then overwrites this with any
    /// existing condition's type.
    /// </summary>
    private  void InitConditionComboBox(System.Windows.Forms.ComboBox combo)
    {
      combo.Items.Clear();
      combo.Items.Add(Equal);
      combo.Items.Add(IsNull);
      combo.Items.Add(IsNotNull);
      combo.SelectedIndex = 0;
    }

    private void lbNewBaseClass_Click(object sender, EventArgs e)
    {
      // A null result means no class was made. Refilling the list and selecting the class runs the
      // base handler, which refills the derived list.
      var cls = Services.GetActionProvider(Model).AddNewClass(true);
      if (cls != null)
      {
        allCreatedClasses.Add(cls);
        FillBaseClassList();
        cbBaseClass.SelectedIndex = cbBaseClass.Items.IndexOf(cls);
      }
    }

    private void lbNewDerivedClass_Click(object sender, EventArgs e)
    {
      var cls = Services.GetActionProvider(Model).AddNewClass(true);
      if (cls != null)
      {
        allCreatedClasses.Add(cls);
        FillValidDerivedList();
        // Records the current base before the new class is selected, so a later base change can
        // swap back to it.
        oldBaseClass = cbBaseClass.SelectedItem as EntityClass;
        cbDerivedClass.SelectedIndex = cbDerivedClass.Items.IndexOf(cls);
      }
    }

    /// <summary>
    /// Builds a discriminator column for the base's default storage entity. The column is added to
    /// the table and the list only if the column editor returns true. Selecting it as the last item
    /// runs StorageSelectedIndexChanged.
    /// </summary>
    private void lbNewStorageColumn_Click(object sender, EventArgs e)
    {
      var baseClass = GetClassByName(cbBaseClass.Text, currentContext);
      if (baseClass != null)
      {
        var table = baseClass.ClassMapping.GetDefaultStorageEntity();
        if (table != null)
        {
          var mapper = new EntityModelMapper(currentContext);
          var column = mapper.CreateDiscriminatorColumn(table, baseClass.Name);
          var dialogProvider = (EntityFrameworkDialogProvider)Services.GetDialogProvider(currentContext);
          if (dialogProvider.ShowColumnEditor(column, false))
          {
            table.AddColumn(column);
            cbStorage.Properties.Items.Add(column);
            cbStorage.SelectedIndex = cbStorage.Properties.Items.Count - 1;
          }
        }
      }
    }

    /// <summary>
    /// Throws EDApplicationException when either end is empty. Otherwise it writes into
    /// modifiedInheritance and the class mappings in place.
    /// </summary>
    public override void AcceptChanges()
    {
      if (string.IsNullOrEmpty(cbBaseClass.Text))
        throw new EDApplicationException("Base class cannot be empty.");
      if (string.IsNullOrEmpty(cbDerivedClass.Text))
        throw new EDApplicationException("Derived class cannot be empty.");

      var baseClass = GetClassByName(cbBaseClass.Text, currentContext);
      var derivedClass = GetClassByName(cbDerivedClass.Text, currentContext);

      // Check Discriminator Column is mapped to some properties
      if ((string)cbType.SelectedItem == Inheritance.TypeDescriptions[0] && gbDiscriminator.Enabled && cbStorage.SelectedIndex > 0)
      {
        // Only a column other than the loaded discriminator can prompt, so re-saving an existing
        // mapping asks nothing.
        var col = (StorageColumn)cbStorage.SelectedItem;
        if (col != null && col != originalDiscriminator)
        {
          var prop = GetMappedProperty(col, baseClass, derivedClass);
          if (prop != null)
          {
            string message = string.Format(
              "Discriminator column '{0}' is mapped to the conceptual model property '{1}'. Do you want to delete the property now?",
              col.Name, prop.Name);
            if (Messages.AskQuestion(Windows.DialogOwner, message))
            {
              // Temporary turn off model-mapping synchronization service to prevent artificial property-column mapping removing
              Services.GetModelMappingSyncService(Model).Suspend();
              // The finally block resumes the sync service even if the removal throws.
              try
              {
                prop.ParentClass.RemoveProperty(prop);
              }
              finally
              {
                Services.GetModelMappingSyncService(Model).Resume();
              }
            }
          }
        }
      }

      modifiedInheritance.BaseClass = baseClass;
      modifiedInheritance.DerivedClass = derivedClass;

      // Key properties of the derived class become ordinary properties, and they are set to
      // non-nullable.
      foreach (EntityProperty prop in modifiedInheritance.DerivedClass.Properties)
      {
        if (prop.PrimaryKey)
        {
          prop.PrimaryKey = false;
          prop.Nullable = false;
        }
      }

      if ((string)cbType.SelectedItem == Inheritance.TypeDescriptions[0]) // TPH
      {
        modifiedInheritance.Type = InheritanceType.TPH;
        if (gbDiscriminator.Enabled)
        {
          // With "(None)" chosen, all conditions are cleared from both classes' default table
          // mappings.
          if (cbStorage.SelectedIndex <= 0)
          {
            if (baseClass.ClassMapping.GetDefaultTableMapping() != null)
              baseClass.ClassMapping.GetDefaultTableMapping().Conditions.Clear();
            if (derivedClass.ClassMapping.GetDefaultTableMapping() != null)
              derivedClass.ClassMapping.GetDefaultTableMapping().Conditions.Clear();
          }
          else
          {
            // The first existing condition is reused, and a new one is created only when there is
            // none.
            EntityTableMapping baseTable = baseClass.ClassMapping.GetDefaultTableMapping();
            var baseCondition = baseTable.Conditions.FirstOrDefault();
            if (baseCondition == null)
            {
              baseCondition = new ConditionMapping();
              baseClass.ClassMapping.GetDefaultTableMapping().Conditions.Add(baseCondition);
            }
            baseCondition.Column = (StorageColumn)cbStorage.SelectedItem;
            baseCondition.ConditionType = (MappingConditionType)cbBaseOperator.SelectedIndex;
            // Only Equal keeps the typed value. Is Null and Is Not Null store an empty string.
            baseCondition.Value = baseCondition.ConditionType == MappingConditionType.Equal ? tbBaseValue.Text : string.Empty;

            EntityTableMapping derivedTable = derivedClass.ClassMapping.GetDefaultTableMapping();
            // When the derived class has no default mapping, or maps to another table, a new
            // mapping to the base's storage entity is added to its TableMappings.
            if (derivedTable == null || derivedTable.StorageEntity != baseTable.StorageEntity)
            {
              derivedTable = new EntityTableMapping(derivedClass, baseTable.StorageEntity);
              derivedClass.ClassMapping.TableMappings.Add(derivedTable);
            }
            var derivedCondition = derivedTable.Conditions.FirstOrDefault();
            if (derivedCondition == null)
            {
              derivedCondition = new ConditionMapping();
              derivedTable.Conditions.Add(derivedCondition);
            }
            derivedCondition.Column = (StorageColumn)cbStorage.SelectedItem;
            derivedCondition.ConditionType = (MappingConditionType)cbDerivedOperator.SelectedIndex;
            derivedCondition.Value = derivedCondition.ConditionType == MappingConditionType.Equal ? tbDerivedValue.Text : string.Empty;
          }
        }
      }
      else if ((string)cbType.SelectedItem == Inheritance.TypeDescriptions[1]) // TPT
        modifiedInheritance.Type = InheritanceType.TPT;
      else if ((string)cbType.SelectedItem == Inheritance.TypeDescriptions[2]) // TPC
        modifiedInheritance.Type = InheritanceType.TPC;

      // New classes used as an end are reported through CreatedObjects when the caller set it.
      // Unused new classes are removed from the model.
      foreach (Class cls in allCreatedClasses)
      {
        if (modifiedInheritance.BaseClass == cls || modifiedInheritance.DerivedClass == cls)
        {
          if (CreatedObjects != null)
            CreatedObjects.Add(cls);
        }
        else
          this.Model.RemoveClass(cls);
      }
    }

    /// <summary>
    /// The setter acts only on a change and enables or disables both class pickers and their New
    /// links.
    /// </summary>
    public bool EditableInheritanceEnds
    {
      get
      {
        return this.editableInheritanceEnds;
      }
      set
      {
        if (this.editableInheritanceEnds != value)
        {
          this.editableInheritanceEnds = value;
          SetEditableInheritanceEnds(value);
        }
      }
    }

    private void SetEditableInheritanceEnds(bool enabled)
    {
      lbBaseClass.Enabled = enabled;
      cbBaseClass.Enabled = enabled;
      lbNewBaseClass.Enabled = enabled;
      lbDerivedClass.Enabled = enabled;
      cbDerivedClass.Enabled = enabled;
      lbNewDerivedClass.Enabled = enabled;
    }

    private void InheritanceFrame_ParentChanged(object sender, EventArgs e)
    {
    }

    private EntityInheritance modifiedInheritance;
    /// <summary>
    /// Must be assigned before the frame is used. The context is stored first because the init
    /// methods look up classes in it. The getter returns the same object that AcceptChanges
    /// changes.
    /// </summary>
    public EntityInheritance ModifiedInheritance
    {
      get
      {
        return modifiedInheritance;
      }
      set
      {
        modifiedInheritance = value;
        currentContext = modifiedInheritance.Model as EntityContextModel;
        InitInheritanceControls();
        InitMappingConstrols();
      }
    }

    /// <summary>
    /// The base class as it was before the latest base change; FillValidDerivedList uses it to swap
    /// the ends.
    /// </summary>
    EntityClass oldBaseClass;

    EntityContextModel currentContext;

    /// <summary>
    /// An optional list from the caller. AcceptChanges adds to it only when it is not null.
    /// </summary>
    public List<BaseClass> CreatedObjects { get; set; }
  }
}
