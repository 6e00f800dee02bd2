/*
 * Edits a single HibernateProperty in a WinForms frame. ModifiedProperty and a
 * HibernateContextModel must be set before the Load handler runs, because that handler fills the
 * lists and copies the property's values into the controls, and AcceptChanges later writes them
 * back. The constructor hides two designer placeholders, cbType and tbColumn, and puts DevExpress
 * editors in their place. _propertyTypeChanged is the one place that decides which panels are
 * visible and which checkboxes are enabled; it runs at the end of loading and again whenever the
 * primary key, version or type changes. Some edits go to the property at once rather than waiting
 * for AcceptChanges: the type, the version flag, and the name and column before the column dialog
 * opens. The column box has a default state, shown in gray italics with the composed name, which
 * counts as an empty name when the values are saved.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using EntityDeveloper.EditorDialogs;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using EntityDeveloper.NHibernate.Dialogs.PropertyEditors;
using EntityDeveloper.Common;
using System.ComponentModel;
using System.Linq;
using EntityDeveloper.Editors;
using static Devart.Shell.ServiceManager;
using Devart.Shell;

namespace EntityDeveloper.NHibernate.Dialogs
{
  /// <summary>
  /// Property editor frame shown inside the base dialog; the shared state is the edited property
  /// plus the control values.
  /// </summary>
  public class HibernatePropertyFrame : BaseDialogFrame
  {
    /// <summary>
    /// Type picker hosted inside _typeEdit's popup; its Model is only assigned in the Load handler.
    /// </summary>
    private HibernateTypeControl _typeControl;
    /// <summary>
    /// Drop-down editor shown in place of the hidden cbType; its EditValue is the property's type.
    /// </summary>
    private PopupContainerEdit _typeEdit;
    /// <summary>
    /// Column name editor shown in place of the hidden tbColumn; an italic font marks the default,
    /// composed-name state.
    /// </summary>
    private AdvancedButtonEdit teColumnName;
    /// <summary>
    /// Column mapping grid on the Mapping tab, bound to the edited property.
    /// </summary>
    private HibernateColumnMappingGrid _gridColumns;

    /// <summary>
    /// Backing field for ModifiedProperty; almost every handler dereferences it, so it must not be
    /// null once the frame loads.
    /// </summary>
    private HibernateProperty _property;
    /// <summary>
    /// Designer container that owns toolTip; Dispose releases it.
    /// </summary>
    private IContainer components = null;
    private Label lbAccess;
    private ComboBox cbAccess;
    private CheckBox chbInsert;
    private CheckBox chbUpdate;
    private CheckBox chbOptimisticLock;
    private Label label2;
    private ComboBox cbUnsavedValue;
    private Label label3;
    private ComboBox cbGenerated;
    private CheckBox checkPrimaryKey;
    private CheckBox chbVersion;
    private ComboBox cbType;
    private TextBox tbName;
    private CheckBox chbNullable;
    private FixedPanel pnMain;
    private FixedPanel pnProperty;
    private FixedPanel pnSource;
    private FixedPanel pnValue;
    private FixedPanel pnGenerated;
    private TextBox tbFormula;
    private RadioButton rbFormula;
    private RadioButton rbColumn;
    private TextBox tbColumn;
    private TabControl tabControl;
    private TabPage tpGeneral;
    private FixedPanel pnGenerator;
    private ComboBox cbGenerator;
    private Label lbGeneratorParameters;
    private PropertyGrid gridGeneratorParameters;
    private Label label4;
    private TextBox tbPrefix;
    private Label label5;
    private TabPage tpMapping;
    private FixedPanel pnGrid;
    private ToolTip toolTip;

    /// <summary>
    /// Builds the designer controls, then replaces the type combo and the column text box with
    /// richer editors.
    /// </summary>
    public HibernatePropertyFrame()
      : base("Property Editor")
    {
      // Must run first, because the replacement editors copy the placeholders' location, size,
      // anchor and tab index.
      this.InitializeComponents();

      // Created with no model; the Load handler assigns the context model once Model is available.
      _typeControl = new HibernateTypeControl(null);
      _typeControl.Dock = DockStyle.Fill;
      _typeControl.ShowCustom = true;
      // Picking a custom type pushes it straight into _typeEdit, which raises EditValueChanged and
      // updates the property.
      _typeControl.CustomTypeSelected += typeControl_CustomTypeSelected;

      // The popup container hosts the type control, so opening _typeEdit shows the type tree.
      var container = new PopupContainerControl();
      container.Controls.Add(_typeControl);

      _typeEdit = new PopupContainerEdit();
      _typeEdit.LookAndFeel.UseDefaultLookAndFeel = false;
      _typeEdit.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      _typeEdit.Properties.PopupControl = container;
      // Copying the placeholder's geometry and tab order puts the new editor exactly where cbType
      // was laid out.
      _typeEdit.Location = cbType.Location;
      _typeEdit.Size = cbType.Size;
      _typeEdit.Anchor = cbType.Anchor;
      _typeEdit.TabIndex = cbType.TabIndex;
      // On opening, Popup syncs the tree to the current type; on closing, QueryResultValue
      // supplies the new value; EditValueChanged then writes it to the property.
      _typeEdit.Popup += typeEdit_Popup;      
      _typeEdit.QueryResultValue += typeEdit_QueryResultValue;
      _typeEdit.EditValueChanged += typeEdit_EditValueChanged;
      cbType.Visible = false;
      this.pnMain.Controls.Add(_typeEdit);
      
      teColumnName = new AdvancedButtonEdit();
      teColumnName.LookAndFeel.UseDefaultLookAndFeel = false;
      teColumnName.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      teColumnName.Location = tbColumn.Location;
      teColumnName.Size = tbColumn.Size;
      teColumnName.Anchor = tbColumn.Anchor;
      teColumnName.TabIndex = tbColumn.TabIndex;
      // Alt+E on the first button opens the column dialog; ProcessCmdKey also catches Alt+E
      // anywhere in the frame.
      teColumnName.Properties.Buttons[0].Shortcut = new DevExpress.Utils.KeyShortcut(Keys.Alt | Keys.E);
      teColumnName.Properties.Buttons[0].ToolTip = "Column Editor  Alt+E";
      teColumnName.ButtonClick += new ButtonPressedEventHandler(btnColumn_ButtonClick);
      // Enter and Leave switch the box out of and back into the default-name state.
      teColumnName.Enter += new EventHandler(teColumnName_Enter);
      teColumnName.Leave += new EventHandler(teColumnName_Leave);
      tbColumn.Visible = false;
      this.pnSource.Controls.Add(teColumnName);

      _gridColumns = new HibernateColumnMappingGrid();
      _gridColumns.Dock = DockStyle.Fill;
      this.pnGrid.Controls.Add(_gridColumns);

      // Starts the frame without the unsaved-value and generated panels' height; with the designer
      // sizes of 529, 32 and 32 the frame starts 465 high.
      this.Height = this.Height - pnValue.Height - pnGenerated.Height;
    }

    /// <summary>
    /// The property being edited; set by the caller before the frame loads.
    /// </summary>
    public HibernateProperty ModifiedProperty
    {
      get { return _property; }
      set { _property = value; }
    }

    /// <summary>
    /// Fills the access, generated and generator lists, then loads each control from
    /// ModifiedProperty and finishes with _propertyTypeChanged.
    /// </summary>
    private void HibernatePropertyFrame_Load(object sender, EventArgs e)
    {
      // The cast requires the frame's Model to be a HibernateContextModel.
      HibernateContextModel model = (HibernateContextModel)Model;

      // Index 0 is a display string, not an enum value; AcceptChanges maps any non-enum selection
      // back to a null Access.
      cbAccess.Items.Add(string.Format("Default ({0})", model.DefaultAccess));
      foreach (HibernateAccessMode accessMode in Enum.GetValues(typeof(HibernateAccessMode)))
      {
        // Backfield is never offered here, so a property whose Access is Backfield matches no item
        // when SelectedItem is set below.
        if (accessMode == HibernateAccessMode.Backfield)
        {
          continue;
        }
        cbAccess.Items.Add(accessMode);
      }

      // _propertyTypeChanged later adds or removes the Insert entry from this list by testing its
      // item count.
      foreach (HibernatePropertyGenerated hibernateGenerated in Enum.GetValues(typeof(HibernatePropertyGenerated)))
      {
        cbGenerated.Items.Add(hibernateGenerated);
      }

      // The generator list starts with a "Default (name)" string, followed by the converter's
      // standard generators, with null entries skipped.
      IdGeneratorConverter generatorConverter = new IdGeneratorConverter();
      IdGenerator originalGen = ModifiedProperty.IdGenerator;
      cbGenerator.Items.Add(string.Format("Default ({0})", model.DefaultIdentityGenerator.Name));
      foreach (IdGenerator generator in generatorConverter.GetStandardValues())
      {
        if (generator == null)
        {
          continue;
        }

        // If the property already has a generator of the same runtime type, that instance goes
        // into the list instead of the stock one, so its parameters are kept and the SelectedItem
        // assignment below finds it.
        if (originalGen != null && originalGen.GetType() == generator.GetType())
        {
          cbGenerator.Items.Add(ModifiedProperty.IdGenerator);
        }
        else
        {
          cbGenerator.Items.Add(generator);
        }
      }

      tbName.Text = ModifiedProperty.Name;
      // The model is assigned here because the constructor had to pass null.
      _typeControl.Model = (HibernateContextModel)Model;
      _typeControl.SelectedType = ModifiedProperty.Type;
      _typeEdit.EditValue = ModifiedProperty.Type;

      // A null Access selects the "Default (...)" entry.
      if (ModifiedProperty.Access.HasValue)
      {
        cbAccess.SelectedItem = ModifiedProperty.Access;
      }
      else
      {
        cbAccess.SelectedIndex = 0;
      }

      // For a complex parent the key and version checkboxes are disabled and the unsaved value is
      // not loaded.
      if (!ModifiedProperty.IsComplexParent)
      {
        checkPrimaryKey.Checked = ModifiedProperty.PrimaryKey;
        // Version is only offered when the property belongs to a class, and it is checked when
        // that class's VersionProperty is this property.
        chbVersion.Visible = (ModifiedProperty.ParentClass != null);
        chbVersion.Checked = (ModifiedProperty.ParentClass != null && ((HibernateClass)ModifiedProperty.ParentClass).VersionProperty == ModifiedProperty);
        cbUnsavedValue.Text = ModifiedProperty.UnsavedValue;
      }
      else
      {
        checkPrimaryKey.Enabled = false;
        chbVersion.Enabled = false;
      }

      cbGenerated.SelectedItem = ModifiedProperty.Generated;
      chbInsert.Checked = ModifiedProperty.Insert;
      chbUpdate.Checked = ModifiedProperty.Update;
      chbOptimisticLock.Checked = ModifiedProperty.OptimisticLock;

      // Formula mode is chosen only for a property that is neither key nor version and has a
      // non-empty formula; any other property opens in column mode.
      if (!ModifiedProperty.PrimaryKey && !chbVersion.Checked && !string.IsNullOrEmpty(ModifiedProperty.Formula))
      {
        rbFormula.Checked = true;
        tbFormula.Text = ModifiedProperty.Formula;
      }
      else
      {
        // The name is set before rbColumn is checked, so the radio's CheckedChanged sees a filled
        // box or the default state and does not reset it; an empty stored name shows the default
        // state.
        _seTeColumnName(ModifiedProperty.Column.Name);
        rbColumn.Checked = true;
      }

      if (ModifiedProperty.IdGenerator != null)
      {
        cbGenerator.SelectedItem = ModifiedProperty.IdGenerator;
      }
      else
      {
        // This string is built exactly as at the top of the list, so string equality selects the
        // default entry.
        cbGenerator.SelectedItem = string.Format("Default ({0})", ((HibernateContextModel)Model).DefaultIdentityGenerator.Name);
      }

      _gridColumns.DataSource = ModifiedProperty;

      // The Mapping tab stays only for a complex-typed property that is not a complex parent;
      // detaching the page hides it, and typeEdit_EditValueChanged can reattach it.
      if (!ModifiedProperty.IsComplexParent && ModifiedProperty.IsComplexType)
      {
        tbPrefix.Text = ModifiedProperty.Prefix;
      }
      else
      {
        tpMapping.Parent = null;
      }

      chbNullable.Checked = ModifiedProperty.Nullable;

      // Applies the visibility and enablement rules to the loaded state; setting the checkboxes
      // above may already have run it through their CheckedChanged handlers.
      _propertyTypeChanged();
    }

    /// <summary>
    /// The tooltip repeats the whole formula, which may be longer than the box.
    /// </summary>
    private void tbFormula_TextChanged(object sender, EventArgs e)
    {
      toolTip.SetToolTip(tbFormula, tbFormula.Text);
    }

    /// <summary>
    /// Writes the control values back into ModifiedProperty; fields on hidden panels are reset or
    /// left alone as each block below shows.
    /// </summary>
    public override void AcceptChanges()
    {
      CheckPropertyFromTextBox(ModifiedProperty, "Name", tbName, null);
      
      // A property with no parent class is checked against Model.Settings.NewClassProperties,
      // ignoring itself, for a duplicate name.
      if (ModifiedProperty.ParentClass == null)
      {
        var newClassProperties = Model.Settings.NewClassProperties;
        if (newClassProperties.Any(CheckDescriminatorProperty))
        {
          var message = string.Format("An item named '{0}' already exists. Please choose a different name.", this.ModifiedProperty.Name);
          Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, message);
          // Setting the result to None keeps the dialog open on a duplicate name; the assignments
          // below still run.
          GetBaseDialog.DialogResult = DialogResult.None;
        }
      }

      // The "Default (...)" string entry stores Access as null.
      if (cbAccess.SelectedItem is HibernateAccessMode)
      {
        ModifiedProperty.Access = (HibernateAccessMode)cbAccess.SelectedItem;
      }
      else
      {
        ModifiedProperty.Access = null;
      }

      // Key, version, unsaved value and generator are only written for a property that is not a
      // complex parent.
      if (!ModifiedProperty.IsComplexParent)
      {
        ModifiedProperty.PrimaryKey = checkPrimaryKey.Checked;
        // Only assigns the version property here; unchecking is already applied through
        // chbVersion_CheckedChanged, which sets Version directly.
        if (chbVersion.Checked && ModifiedProperty.ParentClass != null)
        {
          ((HibernateClass)ModifiedProperty.ParentClass).VersionProperty = ModifiedProperty;
        }


        // pnValue is visible only for a sole primary key or a version property (see
        // _propertyTypeChanged); otherwise the unsaved value is cleared.
        if (pnValue.Visible)
        {
          ModifiedProperty.UnsavedValue = cbUnsavedValue.Text;
        }
        else
        {
          ModifiedProperty.UnsavedValue = null;
        }

        // When the generator panel is hidden the stored IdGenerator is left unchanged; the
        // "Default (...)" string entry stores null.
        if (pnGenerator.Visible)
        {
          if (cbGenerator.SelectedItem is IdGenerator)
          {
            ModifiedProperty.IdGenerator = (IdGenerator)cbGenerator.SelectedItem;
          }
          else
          {
            ModifiedProperty.IdGenerator = null;
          }
        }
      }

      ModifiedProperty.Nullable = chbNullable.Checked;

      // Validation defaults are only derived for a property not yet in its class's Properties; an
      // existing property keeps its own settings.
      if (ModifiedProperty.ParentClass == null || !ModifiedProperty.ParentClass.Properties.Contains(ModifiedProperty))
      {
        ModifiedProperty.ValidateRequired = !chbNullable.Checked;
        // A column length of 50 gives a max length of 50; a null or negative length such as -1
        // gives null.
        ModifiedProperty.ValidateMaxLength = (ModifiedProperty.Column.Length == null || ModifiedProperty.Column.Length < 0) ? null : ModifiedProperty.Column.Length;
      }

      // Column mode stores the typed name (empty while the box is in the default state) and clears
      // the formula; formula mode stores the formula and leaves the column name as it was.
      if (rbColumn.Checked)
      {
        ModifiedProperty.Column.Name = _getCleanTeColumnName();
        ModifiedProperty.Formula = string.Empty;
      }
      else
      {
        ModifiedProperty.Formula = tbFormula.Text;
      }

      if (pnGenerated.Visible)
      {
        // Anything other than an enum value in the combo, or a hidden panel, stores Never.
        ModifiedProperty.Generated = cbGenerated.SelectedItem is HibernatePropertyGenerated ? (HibernatePropertyGenerated)cbGenerated.SelectedItem : HibernatePropertyGenerated.Never;
      }
      else
      {
        ModifiedProperty.Generated = HibernatePropertyGenerated.Never;
      }

      // Insert, Update and OptimisticLock are only written when pnProperty is shown, that is, for
      // a property that is neither key nor version; otherwise the stored values stay.
      if (!checkPrimaryKey.Checked && !chbVersion.Checked)
      {
        ModifiedProperty.Insert = chbInsert.Checked;
        ModifiedProperty.Update = chbUpdate.Checked;
        ModifiedProperty.OptimisticLock = chbOptimisticLock.Checked;
      }

      // The prefix is kept only for a complex-typed property that is not a complex parent; all
      // others get an empty prefix.
      if (!ModifiedProperty.IsComplexParent && ModifiedProperty.IsComplexType)
      {
        ModifiedProperty.Prefix = tbPrefix.Text;
      }
      else
      {
        ModifiedProperty.Prefix = "";
      }
    }

    /// <summary>
    /// Reapplies the panel rules, then refreshes the gray default name because ComposeColumnName
    /// takes the key flag.
    /// </summary>
    private void checkPrimaryKey_CheckedChanged(object sender, EventArgs e)
    {
      _propertyTypeChanged();

      if (teColumnName.Enabled && teColumnName.Font.Italic)
      {
        teColumnName.Text = ModifiedProperty.ComposeColumnName(tbName.Text, checkPrimaryKey.Checked, "");
      }
    }

    /// <summary>
    /// Writes the version flag to the property at once instead of waiting for AcceptChanges.
    /// </summary>
    private void chbVersion_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        ModifiedProperty.Version = chbVersion.Checked;
      }
      catch (EDApplicationException)
      {
        // If the model rejects the change, the checkbox is put back to the stored value and the
        // exception goes on to the caller.
        chbVersion.Checked = ModifiedProperty.Version;
        throw;
      }
      // Reuses the key handler to reapply the panel rules and refresh the default column name.
      checkPrimaryKey_CheckedChanged(sender, e);
    }

    /// <summary>
    /// Derives all panel visibility and checkbox enablement from the key and version checkboxes and
    /// the property's type. Setting Checked below raises CheckedChanged when the value actually
    /// changes, and that handler runs this method again.
    /// </summary>
    private void _propertyTypeChanged()
    {
      // The column/formula choice does not apply to complex types.
      pnSource.Visible = !ModifiedProperty.IsComplexType;

      // True only for a checked key on a simple, non-enum property of a class with no other key
      // property; if the class already has an Id key, Count gives 1 and the unsaved-value and
      // generator panels stay hidden.
      bool isVisibleValue = checkPrimaryKey.Checked && !ModifiedProperty.IsComplexType && !ModifiedProperty.IsComplexParent && !ModifiedProperty.IsEnumType && ModifiedProperty.ParentClass != null && ModifiedProperty.ParentClass.Properties.Count(CheckIdProperty) == 0;
      // Version properties also get an unsaved value, using a different value list.
      pnValue.Visible = isVisibleValue || chbVersion.Checked;
      if (pnValue.Visible)
      {
        // The list is refilled on every call, so switching between key and version swaps the
        // suggestions; text already typed stays in the combo.
        cbUnsavedValue.Items.Clear();
        if (checkPrimaryKey.Checked)
        {
          cbUnsavedValue.Items.AddRange(UnsavedValueConverter.IdUnsavedValues);
        }
        else
        {
          cbUnsavedValue.Items.AddRange(UnsavedValueConverter.VersionUnsavedValues);
        }
      }

      // The generated option is hidden for keys, complex types and enum types.
      pnGenerated.Visible = !checkPrimaryKey.Checked && !ModifiedProperty.IsComplexType && !ModifiedProperty.IsEnumType;
      if (pnGenerated.Visible)
      {
        if (chbVersion.Checked)
        {
          // A version property cannot be generated on Insert only. The count checks make removing
          // and adding idempotent, so repeated calls never drop or duplicate the entry.
          if (cbGenerated.Items.Count == 3)
          {
            cbGenerated.Items.Remove(HibernatePropertyGenerated.Insert);
          }
        }
        else
        {
          if (cbGenerated.Items.Count == 2)
          {
            cbGenerated.Items.Add(HibernatePropertyGenerated.Insert);
          }
        }
      }

      // A complex parent can be neither key nor version.
      if (ModifiedProperty.IsComplexParent)
      {
        chbVersion.Checked = false;
        chbVersion.Enabled = false;
        checkPrimaryKey.Checked = false;
        checkPrimaryKey.Enabled = false;
      }
      else
      {
        // A key or complex-typed property cannot be version or nullable, so both are cleared and
        // locked.
        if (checkPrimaryKey.Checked || ModifiedProperty.IsComplexType)
        {
          chbVersion.Checked = false;
          chbVersion.Enabled = false;

          chbNullable.Checked = false;
          chbNullable.Enabled = false;
        }
        else
        {
          chbVersion.Enabled = true;
          chbNullable.Enabled = true;
        }

        // Version and key exclude each other.
        if (chbVersion.Checked)
        {
          checkPrimaryKey.Checked = false;
          checkPrimaryKey.Enabled = false;
        }
        else
        {
          checkPrimaryKey.Enabled = true;
        }
      }

      // Insert, Update and Optimistic Lock only apply to ordinary properties, matching the
      // condition AcceptChanges uses to save them.
      pnProperty.Visible = !checkPrimaryKey.Checked && !chbVersion.Checked;
      // Generator choice follows the same sole-primary-key rule as the id unsaved value.
      pnGenerator.Visible = isVisibleValue;


      // Keys and version properties must map to a column, so formula mode is forced off and
      // locked.
      if (checkPrimaryKey.Checked || chbVersion.Checked)
      {
        rbColumn.Checked = true;
        rbFormula.Enabled = false;
        tbFormula.Enabled = false;
      }
      else
      {
        // Only the radio is re-enabled; rbColumn_CheckedChanged decides whether the formula box is
        // editable.
        rbFormula.Enabled = true;
      }
    }

    /// <summary>
    /// Applies the new type to the property at once, then reapplies the panel rules and shows or
    /// hides the Mapping tab.
    /// </summary>
    private void typeEdit_EditValueChanged(object sender, EventArgs e)
    {
      try
      {
        ModifiedProperty.Type = _typeEdit.EditValue;
      }
      catch (EDApplicationException)
      {
        // If the model rejects the type, the editor goes back to the stored type and the exception
        // is rethrown.
        _typeEdit.EditValue = ModifiedProperty.Type;
        throw;
      }

      _propertyTypeChanged();

      // Reattaching the page to tabControl makes the Mapping tab visible again; the grid is
      // refreshed for the new component type.
      if (!ModifiedProperty.IsComplexParent && ModifiedProperty.Type is ComplexType)
      {
        tpMapping.Parent = tabControl;
        _gridColumns.RefreshDataSource();
      }
      else
      {
        tpMapping.Parent = null;
      }
    }

    /// <summary>
    /// Opening the popup selects the property's current type in the tree.
    /// </summary>
    private void typeEdit_Popup(object sender, EventArgs e)
    {
      _typeControl.SelectedType = ModifiedProperty.Type;
    }

    /// <summary>
    /// The value committed when the popup closes is whatever the tree has selected.
    /// </summary>
    private void typeEdit_QueryResultValue(object sender, QueryResultValueEventArgs e)
    {
      e.Value = _typeControl.SelectedType;
    }

    private void typeControl_CustomTypeSelected(HibernateTypeControl sender)
    {
      _typeEdit.EditValue = _typeControl.SelectedType;
    }


    /// <summary>
    /// The frame's documentation is the edited property's own documentation object.
    /// </summary>
    public override Documentation Documentation
    {
      get { return ModifiedProperty.Documentation; }
    }

    /// <summary>
    /// Opens the column dialog on the property's own Column object and shows the resulting name
    /// when the dialog is accepted.
    /// </summary>
    private void btnColumn_ButtonClick(object sender, ButtonPressedEventArgs e)
    {
      HibernateColumnFrame frmColumn = new HibernateColumnFrame();
      // Name and column name are pushed into the property first, so the dialog works from what is
      // currently typed; the default state is passed as an empty name.
      ModifiedProperty.Name = tbName.Text;
      ModifiedProperty.Column.Name = _getCleanTeColumnName();
      frmColumn.Model = Model;
      // Uses the stored Nullable value, which only AcceptChanges updates from chbNullable.
      frmColumn.DefaultNotNull = !ModifiedProperty.Nullable;
      frmColumn.Column = ModifiedProperty.Column;
      if (Services.GetDialogProvider(Model).ShowDialog(frmColumn, "Column edit", true))
      {
        // An empty name coming back from the dialog puts the box into the default state.
        _seTeColumnName(frmColumn.Column.Name);
      }
    }

    /// <summary>
    /// Shared by both radio buttons; enables either the column editor or the formula box.
    /// </summary>
    private void rbColumn_CheckedChanged(object sender, EventArgs e)
    {
      bool columnName = rbColumn.Checked;
      teColumnName.Enabled = columnName;
      tbFormula.Enabled = !columnName;

      if (teColumnName.Enabled)
      {
        // An empty box in column mode shows the gray default name.
        if (teColumnName.Text == "")
        {
          _checkDefCol(true);
        }
      }
      else
      {
        // In formula mode the gray default text is cleared, so no placeholder shows in the
        // disabled box.
        if (teColumnName.Font.Italic)
        {
          _checkDefCol(false);
        }
      }
    }

    /// <summary>
    /// The italic text is only a composed suggestion, so it counts as no name.
    /// </summary>
    string _getCleanTeColumnName()
    {
      if (teColumnName.Font.Italic)
      {
        return "";
      }
      return teColumnName.Text;
    }
    /// <summary>
    /// A null or empty name enters the default state; otherwise the box is switched to normal style
    /// before the text is assigned, because that switch clears the text.
    /// </summary>
    void _seTeColumnName(string columnName)
    {
      if (string.IsNullOrEmpty(columnName))
      {
        _checkDefCol(true);
        return;
      }
      _checkDefCol(false);
      teColumnName.Text = columnName;
    }

    /// <summary>
    /// true shows the composed name in gray italics, false returns to normal style and clears the
    /// placeholder. Each branch only acts on a state change, so typed text is never overwritten.
    /// </summary>
    void _checkDefCol(bool def)
    {
      if (def)
      {
        if (!teColumnName.Font.Italic)
        {
          teColumnName.Font = new System.Drawing.Font(teColumnName.Font, System.Drawing.FontStyle.Italic);
          teColumnName.ForeColor = System.Drawing.Color.Gray;
          // For a name of Order with the key unchecked, the text becomes
          // ComposeColumnName("Order", false, "") in gray.
          teColumnName.Text = ModifiedProperty.ComposeColumnName(tbName.Text, checkPrimaryKey.Checked, "");
        }
        return;
      }
      if (teColumnName.Font.Italic)
      {
        teColumnName.Font = new System.Drawing.Font(teColumnName.Font, System.Drawing.FontStyle.Regular);
        teColumnName.ForeColor = System.Drawing.SystemColors.WindowText;
        teColumnName.Text = "";
      }
    }

    /// <summary>
    /// Entering the box drops the placeholder, so the user starts from empty text.
    /// </summary>
    private void teColumnName_Enter(object sender, EventArgs e)
    {
      _checkDefCol(false);
    }
    /// <summary>
    /// Leaving the box empty restores the default composed name.
    /// </summary>
    private void teColumnName_Leave(object sender, EventArgs e)
    {
      if (teColumnName.Text == "")
      {
        _checkDefCol(true);
      }
    }
    /// <summary>
    /// Keeps the gray default name in step with the property name as it is typed; a real column
    /// name is left alone.
    /// </summary>
    private void tbName_TextChanged(object sender, EventArgs e)
    {
      if (teColumnName.Enabled && teColumnName.Font.Italic)
      {
        teColumnName.Text = ModifiedProperty.ComposeColumnName(tbName.Text, checkPrimaryKey.Checked, "");
      }
    }

    /// <summary>
    /// Shows the parameter grid for the selected generator when it has parameters or is exactly a
    /// CustomGenerator or NativeGenerator; the "Default (...)" string gives null and hides the
    /// grid.
    /// </summary>
    private void cbGenerator_SelectedIndexChanged(object sender, EventArgs e)
    {
      var entity = cbGenerator.SelectedItem as IdGenerator;
      if (entity != null && (entity.Parameters.Count > 0 || entity.GetType() == typeof(CustomGenerator) || entity.GetType() == typeof(NativeGenerator)))
      {
        lbGeneratorParameters.Visible = gridGeneratorParameters.Visible = true;
        // The grid edits the generator object in the list, which AcceptChanges then assigns to the
        // property.
        gridGeneratorParameters.SelectedObject = entity;
      }
      else
      {
        lbGeneratorParameters.Visible = gridGeneratorParameters.Visible = false;
      }
    }

    /// <summary>
    /// The grid is refreshed whenever the Mapping tab is shown, so it reflects type changes made on
    /// the General tab.
    /// </summary>
    private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (tabControl.SelectedTab == tpMapping)
      {
        _gridColumns.RefreshDataSource();
      }
    }

    /// <summary>
    /// Once the frame is inside a form, focus is moved to the name box when that form is first
    /// shown.
    /// </summary>
    private void HibernatePropertyFrame_ParentChanged(object sender, EventArgs e)
    {
      var form = FindForm();
      if (form != null)
      {
        form.Shown += new EventHandler(form_Shown);
      }
    }

    private void form_Shown(object sender, EventArgs e)
    {
      tbName.Focus();
    }

    /// <summary>
    /// Handles Alt+E anywhere in the frame by clicking the column editor's default button;
    /// returning true stops further processing of the key.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      if (keyData == (Keys.Alt | Keys.E))
      {
        teColumnName.ClickDefaultButton();
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    #region Component Designer generated code
  
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components owns toolTip; the other controls are released through the base class.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponents()
    {
      // The container is created first because toolTip is constructed with it.
      this.components = new System.ComponentModel.Container();
      this.checkPrimaryKey = new System.Windows.Forms.CheckBox();
      this.cbType = new System.Windows.Forms.ComboBox();
      this.tbName = new System.Windows.Forms.TextBox();
      this.lbAccess = new System.Windows.Forms.Label();
      this.cbAccess = new System.Windows.Forms.ComboBox();
      this.chbInsert = new System.Windows.Forms.CheckBox();
      this.chbUpdate = new System.Windows.Forms.CheckBox();
      this.chbOptimisticLock = new System.Windows.Forms.CheckBox();
      this.label2 = new System.Windows.Forms.Label();
      this.cbUnsavedValue = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.cbGenerated = new System.Windows.Forms.ComboBox();
      this.chbVersion = new System.Windows.Forms.CheckBox();
      this.pnMain = new EntityDeveloper.FixedPanel();
      this.chbNullable = new System.Windows.Forms.CheckBox();
      this.tbFormula = new System.Windows.Forms.TextBox();
      this.rbFormula = new System.Windows.Forms.RadioButton();
      this.rbColumn = new System.Windows.Forms.RadioButton();
      this.tbColumn = new System.Windows.Forms.TextBox();
      this.pnValue = new EntityDeveloper.FixedPanel();
      this.pnGenerated = new EntityDeveloper.FixedPanel();
      this.pnProperty = new EntityDeveloper.FixedPanel();
      this.pnSource = new EntityDeveloper.FixedPanel();
      this.tabControl = new System.Windows.Forms.TabControl();
      this.tpGeneral = new System.Windows.Forms.TabPage();
      this.pnGenerator = new EntityDeveloper.FixedPanel();
      this.lbGeneratorParameters = new System.Windows.Forms.Label();
      this.gridGeneratorParameters = new System.Windows.Forms.PropertyGrid();
      this.cbGenerator = new System.Windows.Forms.ComboBox();
      this.label4 = new System.Windows.Forms.Label();
      this.tpMapping = new System.Windows.Forms.TabPage();
      this.tbPrefix = new System.Windows.Forms.TextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.pnGrid = new EntityDeveloper.FixedPanel();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      // The name and type labels are only locals, so no field references them after layout.
      System.Windows.Forms.Label lbName;
      System.Windows.Forms.Label lbType;
      lbName = new System.Windows.Forms.Label();
      lbType = new System.Windows.Forms.Label();
      // Layout is suspended while properties are set and resumed at the end, so docking is
      // computed once.
      this.pnMain.SuspendLayout();
      this.pnValue.SuspendLayout();
      this.pnGenerated.SuspendLayout();
      this.pnProperty.SuspendLayout();
      this.pnSource.SuspendLayout();
      this.tabControl.SuspendLayout();
      this.tpGeneral.SuspendLayout();
      this.pnGenerator.SuspendLayout();
      this.tpMapping.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbName
      // 
      lbName.AutoSize = true;
      lbName.Location = new System.Drawing.Point(9, 6);
      lbName.Name = "lbName";
      lbName.Size = new System.Drawing.Size(38, 13);
      lbName.TabIndex = 0;
      lbName.Text = "&Name:";
      // 
      // lbType
      // 
      lbType.AutoSize = true;
      lbType.Location = new System.Drawing.Point(9, 33);
      lbType.Name = "lbType";
      lbType.Size = new System.Drawing.Size(35, 13);
      lbType.TabIndex = 2;
      lbType.Text = "&Type:";
      // 
      // checkPrimaryKey
      // 
      this.checkPrimaryKey.AutoSize = true;
      this.checkPrimaryKey.Location = new System.Drawing.Point(103, 84);
      this.checkPrimaryKey.Name = "checkPrimaryKey";
      this.checkPrimaryKey.Size = new System.Drawing.Size(83, 17);
      this.checkPrimaryKey.TabIndex = 6;
      this.checkPrimaryKey.Text = "Primary &Key";
      this.checkPrimaryKey.UseVisualStyleBackColor = true;
      this.checkPrimaryKey.CheckedChanged += new System.EventHandler(this.checkPrimaryKey_CheckedChanged);
      // 
      // cbType
      // 
      this.cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbType.Location = new System.Drawing.Point(103, 30);
      this.cbType.Name = "cbType";
      this.cbType.Size = new System.Drawing.Size(206, 21);
      this.cbType.TabIndex = 3;
      // 
      // tbName
      // 
      this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbName.Location = new System.Drawing.Point(103, 3);
      this.tbName.Name = "tbName";
      this.tbName.Size = new System.Drawing.Size(206, 21);
      this.tbName.TabIndex = 1;
      this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
      // 
      // lbAccess
      // 
      this.lbAccess.AutoSize = true;
      this.lbAccess.Location = new System.Drawing.Point(9, 60);
      this.lbAccess.Name = "label1";
      this.lbAccess.Size = new System.Drawing.Size(44, 13);
      this.lbAccess.TabIndex = 4;
      this.lbAccess.Text = "&Access:";
      // 
      // cbAccess
      // 
      this.cbAccess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbAccess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbAccess.FormattingEnabled = true;
      this.cbAccess.Location = new System.Drawing.Point(103, 57);
      this.cbAccess.Name = "cbAccess";
      this.cbAccess.Size = new System.Drawing.Size(206, 21);
      this.cbAccess.TabIndex = 5;
      // 
      // chbInsert
      // 
      this.chbInsert.AutoSize = true;
      this.chbInsert.Location = new System.Drawing.Point(103, 0);
      this.chbInsert.Name = "chbInsert";
      this.chbInsert.Size = new System.Drawing.Size(55, 17);
      this.chbInsert.TabIndex = 0;
      this.chbInsert.Text = "&Insert";
      this.chbInsert.UseVisualStyleBackColor = true;
      // 
      // chbUpdate
      // 
      this.chbUpdate.AutoSize = true;
      this.chbUpdate.Location = new System.Drawing.Point(103, 23);
      this.chbUpdate.Name = "chbUpdate";
      this.chbUpdate.Size = new System.Drawing.Size(61, 17);
      this.chbUpdate.TabIndex = 1;
      this.chbUpdate.Text = "U&pdate";
      this.chbUpdate.UseVisualStyleBackColor = true;
      // 
      // chbOptimisticLock
      // 
      this.chbOptimisticLock.AutoSize = true;
      this.chbOptimisticLock.Location = new System.Drawing.Point(103, 46);
      this.chbOptimisticLock.Name = "chbOptimisticLock";
      this.chbOptimisticLock.Size = new System.Drawing.Size(96, 17);
      this.chbOptimisticLock.TabIndex = 2;
      this.chbOptimisticLock.Text = "&Optimistic Lock";
      this.chbOptimisticLock.UseVisualStyleBackColor = true;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(9, 3);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(82, 13);
      this.label2.TabIndex = 0;
      this.label2.Text = "&Unsaved Value:";
      // 
      // cbUnsavedValue
      // 
      this.cbUnsavedValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbUnsavedValue.FormattingEnabled = true;
      this.cbUnsavedValue.Location = new System.Drawing.Point(103, 0);
      this.cbUnsavedValue.Name = "cbUnsavedValue";
      this.cbUnsavedValue.Size = new System.Drawing.Size(206, 21);
      this.cbUnsavedValue.TabIndex = 1;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(9, 3);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(62, 13);
      this.label3.TabIndex = 0;
      this.label3.Text = "&Generated:";
      // 
      // cbGenerated
      // 
      this.cbGenerated.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbGenerated.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbGenerated.FormattingEnabled = true;
      this.cbGenerated.Location = new System.Drawing.Point(103, 0);
      this.cbGenerated.Name = "cbGenerated";
      this.cbGenerated.Size = new System.Drawing.Size(206, 21);
      this.cbGenerated.TabIndex = 1;
      // 
      // chbVersion
      // 
      this.chbVersion.AutoSize = true;
      this.chbVersion.Location = new System.Drawing.Point(103, 107);
      this.chbVersion.Name = "chbVersion";
      this.chbVersion.Size = new System.Drawing.Size(61, 17);
      this.chbVersion.TabIndex = 7;
      this.chbVersion.Text = "&Version";
      this.chbVersion.UseVisualStyleBackColor = true;
      this.chbVersion.CheckedChanged += new System.EventHandler(this.chbVersion_CheckedChanged);
      // 
      // pnMain
      // 
      this.pnMain.Controls.Add(this.chbNullable);
      this.pnMain.Controls.Add(lbName);
      this.pnMain.Controls.Add(this.chbVersion);
      this.pnMain.Controls.Add(lbType);
      this.pnMain.Controls.Add(this.tbName);
      this.pnMain.Controls.Add(this.cbType);
      this.pnMain.Controls.Add(this.checkPrimaryKey);
      this.pnMain.Controls.Add(this.lbAccess);
      this.pnMain.Controls.Add(this.cbAccess);
      this.pnMain.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnMain.Location = new System.Drawing.Point(3, 3);
      this.pnMain.Name = "pnMain";
      this.pnMain.Size = new System.Drawing.Size(318, 158);
      this.pnMain.TabIndex = 0;
      // 
      // chbNullable
      // 
      this.chbNullable.AutoSize = true;
      this.chbNullable.Location = new System.Drawing.Point(103, 130);
      this.chbNullable.Name = "chbNullable";
      this.chbNullable.Size = new System.Drawing.Size(63, 17);
      this.chbNullable.TabIndex = 8;
      this.chbNullable.Text = "Nu&llable";
      this.chbNullable.UseVisualStyleBackColor = true;
      // 
      // tbFormula
      // 
      this.tbFormula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbFormula.Location = new System.Drawing.Point(103, 27);
      this.tbFormula.Name = "tbFormula";
      this.tbFormula.Size = new System.Drawing.Size(206, 21);
      this.tbFormula.TabIndex = 4;
      // Starts empty; tbFormula_TextChanged keeps it equal to the formula text.
      this.toolTip.SetToolTip(this.tbFormula, "");
      this.tbFormula.TextChanged += new System.EventHandler(this.tbFormula_TextChanged);
      // 
      // rbFormula
      // 
      this.rbFormula.AutoSize = true;
      this.rbFormula.Location = new System.Drawing.Point(12, 28);
      this.rbFormula.Name = "rbFormula";
      this.rbFormula.Size = new System.Drawing.Size(67, 17);
      this.rbFormula.TabIndex = 3;
      this.rbFormula.TabStop = true;
      this.rbFormula.Text = "&Formula:";
      this.rbFormula.UseVisualStyleBackColor = true;
      // Both radios share one handler, so a change in either one updates the column and formula
      // controls.
      this.rbFormula.CheckedChanged += new System.EventHandler(this.rbColumn_CheckedChanged);
      // 
      // rbColumn
      // 
      this.rbColumn.AutoSize = true;
      this.rbColumn.Location = new System.Drawing.Point(12, 2);
      this.rbColumn.Name = "rbColumn";
      this.rbColumn.Size = new System.Drawing.Size(64, 17);
      this.rbColumn.TabIndex = 0;
      this.rbColumn.TabStop = true;
      this.rbColumn.Text = "&Column:";
      this.rbColumn.UseVisualStyleBackColor = true;
      this.rbColumn.CheckedChanged += new System.EventHandler(this.rbColumn_CheckedChanged);
      // 
      // tbColumn
      // 
      this.tbColumn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbColumn.Location = new System.Drawing.Point(103, 0);
      this.tbColumn.Name = "tbColumn";
      this.tbColumn.Size = new System.Drawing.Size(206, 21);
      this.tbColumn.TabIndex = 1;
      this.tbColumn.Enter += new System.EventHandler(this.teColumnName_Enter);
      this.tbColumn.Leave += new System.EventHandler(this.teColumnName_Leave);
      // 
      // pnValue
      // 
      this.pnValue.Controls.Add(this.label2);
      this.pnValue.Controls.Add(this.cbUnsavedValue);
      this.pnValue.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnValue.Location = new System.Drawing.Point(3, 223);
      this.pnValue.Name = "pnValue";
      this.pnValue.Size = new System.Drawing.Size(318, 32);
      this.pnValue.TabIndex = 2;
      // 
      // pnGenerated
      // 
      this.pnGenerated.Controls.Add(this.label3);
      this.pnGenerated.Controls.Add(this.cbGenerated);
      this.pnGenerated.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnGenerated.Location = new System.Drawing.Point(3, 255);
      this.pnGenerated.Name = "pnGenerated";
      this.pnGenerated.Size = new System.Drawing.Size(318, 32);
      this.pnGenerated.TabIndex = 3;
      // 
      // pnProperty
      // 
      this.pnProperty.Controls.Add(this.chbInsert);
      this.pnProperty.Controls.Add(this.chbUpdate);
      this.pnProperty.Controls.Add(this.chbOptimisticLock);
      this.pnProperty.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnProperty.Location = new System.Drawing.Point(3, 287);
      this.pnProperty.Name = "pnProperty";
      this.pnProperty.Size = new System.Drawing.Size(318, 73);
      this.pnProperty.TabIndex = 4;
      // 
      // pnSource
      // 
      this.pnSource.Controls.Add(this.tbFormula);
      this.pnSource.Controls.Add(this.tbColumn);
      this.pnSource.Controls.Add(this.rbFormula);
      this.pnSource.Controls.Add(this.rbColumn);
      this.pnSource.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnSource.Location = new System.Drawing.Point(3, 161);
      this.pnSource.Name = "pnSource";
      this.pnSource.Size = new System.Drawing.Size(318, 62);
      this.pnSource.TabIndex = 1;
      // 
      // tabControl
      // 
      this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl.Controls.Add(this.tpGeneral);
      this.tabControl.Controls.Add(this.tpMapping);
      this.tabControl.Location = new System.Drawing.Point(9, 9);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.Size = new System.Drawing.Size(332, 510);
      this.tabControl.TabIndex = 0;
      this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
      // 
      // tpGeneral
      // 
      this.tpGeneral.Controls.Add(this.pnGenerator);
      this.tpGeneral.Controls.Add(this.pnProperty);
      this.tpGeneral.Controls.Add(this.pnGenerated);
      this.tpGeneral.Controls.Add(this.pnValue);
      this.tpGeneral.Controls.Add(this.pnSource);
      this.tpGeneral.Controls.Add(this.pnMain);
      this.tpGeneral.Location = new System.Drawing.Point(4, 22);
      this.tpGeneral.Name = "tpGeneral";
      this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
      this.tpGeneral.Size = new System.Drawing.Size(324, 484);
      this.tpGeneral.TabIndex = 0;
      this.tpGeneral.Text = "General";
      this.tpGeneral.UseVisualStyleBackColor = true;
      // 
      // pnGenerator
      // 
      this.pnGenerator.Controls.Add(this.lbGeneratorParameters);
      this.pnGenerator.Controls.Add(this.gridGeneratorParameters);
      this.pnGenerator.Controls.Add(this.cbGenerator);
      this.pnGenerator.Controls.Add(this.label4);
      this.pnGenerator.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnGenerator.Location = new System.Drawing.Point(3, 360);
      this.pnGenerator.Name = "pnGenerator";
      this.pnGenerator.Size = new System.Drawing.Size(318, 121);
      this.pnGenerator.TabIndex = 5;
      // 
      // lbGeneratorParameters
      // 
      this.lbGeneratorParameters.AutoSize = true;
      this.lbGeneratorParameters.Location = new System.Drawing.Point(9, 29);
      this.lbGeneratorParameters.Name = "lbGeneratorParameters";
      this.lbGeneratorParameters.Size = new System.Drawing.Size(118, 13);
      this.lbGeneratorParameters.TabIndex = 3;
      this.lbGeneratorParameters.Text = "Generator &Parameters:";
      // 
      // gridGeneratorParameters
      // 
      this.gridGeneratorParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      // Help and toolbar are hidden and sorting is alphabetical, so the grid shows only the
      // generator's parameter rows.
      this.gridGeneratorParameters.HelpVisible = false;
      this.gridGeneratorParameters.Location = new System.Drawing.Point(12, 47);
      this.gridGeneratorParameters.Name = "gridGeneratorParameters";
      this.gridGeneratorParameters.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
      this.gridGeneratorParameters.Size = new System.Drawing.Size(297, 60);
      this.gridGeneratorParameters.TabIndex = 2;
      this.gridGeneratorParameters.ToolbarVisible = false;
      // 
      // cbGenerator
      // 
      this.cbGenerator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbGenerator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbGenerator.FormattingEnabled = true;
      this.cbGenerator.Location = new System.Drawing.Point(103, 0);
      this.cbGenerator.Name = "cbGenerator";
      this.cbGenerator.Size = new System.Drawing.Size(206, 21);
      this.cbGenerator.TabIndex = 1;
      this.cbGenerator.SelectedIndexChanged += new System.EventHandler(this.cbGenerator_SelectedIndexChanged);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(9, 3);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(60, 13);
      this.label4.TabIndex = 0;
      this.label4.Text = "G&enerator:";
      // 
      // tpMapping
      // 
      this.tpMapping.Controls.Add(this.tbPrefix);
      this.tpMapping.Controls.Add(this.label5);
      this.tpMapping.Controls.Add(this.pnGrid);
      this.tpMapping.Location = new System.Drawing.Point(4, 22);
      this.tpMapping.Name = "tpMapping";
      this.tpMapping.Padding = new System.Windows.Forms.Padding(3);
      this.tpMapping.Size = new System.Drawing.Size(324, 484);
      this.tpMapping.TabIndex = 1;
      this.tpMapping.Text = "Mapping";
      this.tpMapping.UseVisualStyleBackColor = true;
      // 
      // tbPrefix
      // 
      this.tbPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbPrefix.Location = new System.Drawing.Point(51, 6);
      this.tbPrefix.Name = "tbPrefix";
      this.tbPrefix.Size = new System.Drawing.Size(264, 21);
      this.tbPrefix.TabIndex = 1;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(6, 9);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(39, 13);
      this.label5.TabIndex = 0;
      this.label5.Text = "&Prefix:";
      // 
      // pnGrid
      // 
      this.pnGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnGrid.Location = new System.Drawing.Point(9, 33);
      this.pnGrid.Name = "pnGrid";
      this.pnGrid.Size = new System.Drawing.Size(306, 442);
      this.pnGrid.TabIndex = 2;
      // 
      // HibernatePropertyFrame
      // 
      this.Controls.Add(this.tabControl);
      // Sets the help topic keyword for this frame.
      this.HelpKeyword = EntityDeveloper.HelpKeywords.NHProperty;
      this.Name = "HibernatePropertyFrame";
      this.Size = new System.Drawing.Size(350, 529);
      // Load fills the controls from ModifiedProperty; ParentChanged hooks the host form's Shown
      // event for initial focus.
      this.Load += new System.EventHandler(this.HibernatePropertyFrame_Load);
      this.ParentChanged += new System.EventHandler(this.HibernatePropertyFrame_ParentChanged);
      this.pnMain.ResumeLayout(false);
      this.pnMain.PerformLayout();
      this.pnValue.ResumeLayout(false);
      this.pnValue.PerformLayout();
      this.pnGenerated.ResumeLayout(false);
      this.pnGenerated.PerformLayout();
      this.pnProperty.ResumeLayout(false);
      this.pnProperty.PerformLayout();
      this.pnSource.ResumeLayout(false);
      this.pnSource.PerformLayout();
      this.tabControl.ResumeLayout(false);
      this.tpGeneral.ResumeLayout(false);
      this.pnGenerator.ResumeLayout(false);
      this.pnGenerator.PerformLayout();
      this.tpMapping.ResumeLayout(false);
      this.tpMapping.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    #endregion

    /// <summary>
    /// Matches another property with exactly the same name, using case-sensitive string equality;
    /// the edited property itself never matches.
    /// </summary>
    private bool CheckDescriminatorProperty(Property property)
    {
      return property != ModifiedProperty && property.Name == ModifiedProperty.Name;
    }

    /// <summary>
    /// Matches any other property already marked as primary key; _propertyTypeChanged counts these
    /// to decide whether this key is the class's only one.
    /// </summary>
    private bool CheckIdProperty(Property property)
    {
      return property != ModifiedProperty && property.PrimaryKey;
    }

  }
}
