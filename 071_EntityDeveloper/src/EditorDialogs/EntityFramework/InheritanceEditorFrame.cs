/*
 * Edits one inheritance link between two entity classes: the base class, the derived class, the
 * inheritance kind, and for TPH a discriminator storage column with one condition per side.
 * SetInheritance loads the inheritance and its model, fills the class and type combos, and lays
 * out the groups. Combo change handlers then rebuild the derived-class list and read the existing
 * condition mappings back into the discriminator group. AcceptChanges checks the input, may delete
 * a property mapped to the chosen column, and writes classes, type and conditions back. It then
 * keeps the newly created classes that ended up in use and removes the others from the model.
 */
namespace EntityDeveloper.EditorDialogs.EntityFramework
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Windows.Forms;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Controls;
  using EntityDeveloper.EntityFramework;
  using EntityDeveloper.EntityFramework.Mapping;
  using EntityDeveloper.EntityFramework.Storage;
  using EntityDeveloper.Storage;
  using Devart.Shell.ServiceManager;

	/// <summary>
	/// Frame shown under the title "Inheritance Editor"; nothing is written to the model until
	/// AcceptChanges.
	/// </summary>
	internal class InheritanceEditorFrame: BaseDialogFrame
	{
    /// <summary>
    /// Inheritance being edited; set by SetInheritance and changed only in AcceptChanges.
    /// </summary>
    private EntityInheritance inheritance;
    /// <summary>
    /// Base class selected before the latest base change; FillDerivedClasses offers it as the
    /// derived class when the user makes the old derived class the new base.
    /// </summary>
    private EntityClass oldBaseClass;
    /// <summary>
    /// The inheritance's model cast to EntityContextModel; every class lookup here iterates it, so
    /// it must not be null.
    /// </summary>
    private EntityContextModel model;
    /// <summary>
    /// Column picker built in code; item 0 is the "(None)" string and later items are StorageColumn
    /// objects, so an index above 0 means a real column.
    /// </summary>
    private ComboBoxEdit _cbStorage;

    /// <summary>
    /// Column found when the condition was loaded; AcceptChanges asks about deleting a mapped
    /// property only when the selection differs from it.
    /// </summary>
    private StorageColumn oldColumn;

    private ToolTip _toolTip;
		private Label _lbDerivedDiscriminator;
		private Label _lbNewBaseClass;
		private Label _lbNewStorageColumn;
		#region Fields

    /// <summary>
    /// Item order must match MappingConditionType, because selected indexes are cast to and from
    /// that enum; index 0 is the only one that takes a value.
    /// </summary>
    private const string EQUALS = "=";
    private const string IS_NULL = "Is Null";
    private const string IS_NOT_NULL = "Is Not Null";

		#endregion
		private Label _lbOptions;
		private Label _lbNewDerivedClass;

    /// <summary>
    /// Caller's class list, which may be null; AcceptChanges appends the new classes it keeps to
    /// it.
    /// </summary>
    private List<BaseClass> _modelClasses;

		private System.ComponentModel.IContainer components;

		#region Ctor

		/// <summary>
		/// InitCBStrorage copies layout from _cbFieldOriginal and adds to _gbDiscriminator, so it
		/// must run after InitializeComponent.
		/// </summary>
		public InheritanceEditorFrame() : base("Inheritance Editor")
		{
			InitializeComponent();
			InitCBStrorage();
		}

		#endregion

		#region Methods

    /// <summary>
    /// Setting the base combo raises OnBaseClassSelectedIndexChanged, which fills the derived
    /// combo, so the derived name can only be selected afterwards. Setting _cbType last raises
    /// OnTypeSelectedIndexChanged, which picks the visible group.
    /// </summary>
    private void FillFrame()
    {
      oldBaseClass = (EntityClass)inheritance.BaseClass;
      FillClasses();

      if (inheritance.BaseClass == null)
      {
        // A new inheritance with no base class defaults to the first class by name.
        if (BaseClassCombo.Items.Count > 0)
          BaseClassCombo.SelectedIndex = 0;
      }
      else
        BaseClassCombo.Text = inheritance.BaseClass.Name;

      if (inheritance.DerivedClass != null)
        DerivedClassCombo.Text = inheritance.DerivedClass.Name;

      _cbType.Items.Clear();
      _cbType.Items.AddRange(EntityDeveloper.Inheritance.TypeDescriptions);

      // Relies on TypeDescriptions being ordered by InheritanceType value.
      _cbType.SelectedIndex = (int)inheritance.Type;
    }

    /// <summary>
    /// Moves the options group onto the discriminator group's spot so the two share one area; the
    /// type handler shows only one of them.
    /// </summary>
    private void PlaceTypeFrame()
    {
      _gbKey.Location = _gbDiscriminator.Location;
      _gbKey.Height = _gbDiscriminator.Bottom - _gbKey.Top;
      // _gbKey is anchored top and bottom, so changing the frame height would stretch it; its
      // height is saved and restored around the resize.
      int tempOptionsHeight = _gbKey.Height;
      Height = (_gbDiscriminator.Bottom + 9);
      _gbKey.Height = tempOptionsHeight;

      ResizeDiscriminator();
    }

    /// <summary>
    /// Only index 0 (TPH) reloads the discriminator; other types leave the group as it is.
    /// </summary>
    private void ResizeDiscriminator()
    {
      if (_cbType.SelectedIndex == 0) //TPH
        DiscriminatorTPH();
    }

    /// <summary>
    /// Resets both operators to "=", looks up the classes by combo text, and reads each side's
    /// mapping. Any mapping this group cannot show disables it with a message in the column picker.
    /// Example: both classes map to one table with conditions Kind = 'A' and Kind = 'B'; the column
    /// becomes Kind and the values become A and B.
    /// </summary>
    private void DiscriminatorTPH()
    {
      EnableDiscriminator();
      FillStorageCombo(_cbBaseOperator);
      FillStorageCombo(_cbDerivedOperator);

      EntityClass baseClass = GetMapping(BaseClassCombo.Text, model);
      if (baseClass == null)
      {
        DisableDiscriminator("< Empty base class >");
        return;
      }

      EntityClass derivedClass = GetMapping(DerivedClassCombo.Text, model);
      if (derivedClass == null)
      {
        DisableDiscriminator("< Empty derived class >");
        return;
      }

      StorageEntity baseClassEntity;
      ConditionMapping baseClassConditionMapping;
      // An unmapped base class is an error here (showError is true).
      if (!GetEntityAndConditionMapping(baseClass.ClassMapping, true, out baseClassEntity, out baseClassConditionMapping))
        return;

      StorageEntity derivedClassEntity = null;
      ConditionMapping derivedClassConditionMapping = null;
      // An unmapped derived class is accepted and yields null entity and condition.
      if (derivedClass != null && !GetEntityAndConditionMapping(derivedClass.ClassMapping, false, out derivedClassEntity, out derivedClassConditionMapping))
        return;
      // A derived class mapped to another table has no condition on the base table, so its
      // condition is ignored.
      if (baseClassEntity != null && derivedClassEntity != null && baseClassEntity != derivedClassEntity)
        derivedClassConditionMapping = null;

      // The group has one column picker, so conditions on two different columns cannot be shown.
      if (baseClassConditionMapping != null && derivedClassConditionMapping != null && baseClassConditionMapping.Column != derivedClassConditionMapping.Column)
      {
        DisableDiscriminator("< Different columns in conditions is used >");
        return;
      }

      if (baseClassConditionMapping != null)
      {
        _tbBaseValue.Text = baseClassConditionMapping.Value;
        _cbStorage.SelectedItem = baseClassConditionMapping.Column;
        _cbBaseOperator.SelectedIndex = (int)baseClassConditionMapping.ConditionType;
      }
      else
        _tbBaseValue.Text = String.Empty;

      if (derivedClassConditionMapping != null)
      {
        _tbDerivedValue.Text = derivedClassConditionMapping.Value;
        _cbDerivedOperator.SelectedIndex = (int)derivedClassConditionMapping.ConditionType;
        // The derived condition's column is used only when the base side has no condition.
        if (baseClassConditionMapping == null)
          _cbStorage.SelectedItem = derivedClassConditionMapping.Column;
      }
      else
        _tbDerivedValue.Text = String.Empty;

      // FillColumns rebuilds the picker and selects the base condition's column, else the derived
      // one's, else "(None)".
      FillColumns(baseClass, derivedClass, baseClassEntity, baseClassConditionMapping != null ? baseClassConditionMapping.Column : (derivedClassConditionMapping != null ? derivedClassConditionMapping.Column : null));
    }

    /// <summary>
    /// Returns false after disabling the group when the mapping cannot be edited here: a query
    /// view, several tables, or several conditions. Returns true with a null condition when the
    /// single table has none. For an unmapped class, showError true disables and returns false;
    /// false returns true with both outputs null.
    /// </summary>
    private bool GetEntityAndConditionMapping(EntityClassMapping classMapping, bool showError, out StorageEntity classEntity, out ConditionMapping classConditionMapping)
    {
      if (!String.IsNullOrEmpty(classMapping.QueryView))
      {
        DisableDiscriminator("< Query View is used for mapping >");
        classEntity = null;
        classConditionMapping = null;
        return false;
      }

      if (classMapping.TableMappings.Count == 0)
      {
        if (showError)
          DisableDiscriminator("< Base class is not mapped >");
        classEntity = null;
        classConditionMapping = null;
        return !showError;
      }

      if (classMapping.TableMappings.Count > 1)
      {
        DisableDiscriminator("< Mapping to several tables is used >");
        classEntity = null;
        classConditionMapping = null;
        return false;
      }

      EntityTableMapping classTableMapping;
      classTableMapping = classMapping.GetDefaultTableMapping();
      classEntity = classTableMapping.StorageEntity;

      if (classTableMapping.Conditions.Count == 0)
      {
        classConditionMapping = null;
        return true;
      }

      if (classTableMapping.Conditions.Count > 1)
      {
        DisableDiscriminator("< Multiple mapping conditions is used >");
        classEntity = null;
        classConditionMapping = null;
        return false;
      }

      classConditionMapping = classTableMapping.Conditions[0];
      return true;
    }

    private void EnableDiscriminator()
    {
      _gbDiscriminator.Enabled = true;
      // Clears any earlier message; a failing check later in DiscriminatorTPH writes a new one.
      _cbStorage.Text = String.Empty;
      SetButtonVisible();
    }

    private void DisableDiscriminator(string text)
    {
      _gbDiscriminator.Enabled = false;
      // The picker hides its text editor, so this message is shown in place of a column name.
      _cbStorage.Text = text;
      SetButtonVisible();
    }

    /// <summary>
    /// Replaces the designer TextBox with a DevExpress combo at the same place and tab order. The
    /// inserted Edit glyph takes button index 0, which moves the original drop-down button to index
    /// 1; that is why ActionButtonIndex is 1.
    /// </summary>
    private void InitCBStrorage()
    {
      _cbStorage = new ComboBoxEdit();
      _cbStorage.Anchor = _cbFieldOriginal.Anchor;
      _cbStorage.Location = _cbFieldOriginal.Location;
      _cbStorage.Name = "cbStorage";
      _cbStorage.Size = _cbFieldOriginal.Size;
      _cbStorage.TabIndex = _cbFieldOriginal.TabIndex;
      _cbStorage.Properties.DropDownRows = 20;
      _cbStorage.Properties.Buttons.Insert(0, new EditorButton(ButtonPredefines.Glyph) { Caption = "Edit" });
      _cbStorage.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
      _cbStorage.Properties.ActionButtonIndex = 1;
      _cbStorage.Properties.ButtonClick += GenericStorage_ButtonClick;
      _cbStorage.Properties.SelectedIndexChanged += OncbStorageSelectedIndexChanged;
      _gbDiscriminator.Controls.Add(_cbStorage);
      _cbFieldOriginal.Enabled = false;
      _cbFieldOriginal.Visible = false;
    }

    /// <summary>
    /// Lists the non-key columns of the base table that no property in the hierarchy or the derived
    /// class maps. If none qualify, it lists every column of the table. Example: Id (key), Name
    /// (mapped), Kind (unmapped) lists only Kind. With only Id and Name, both are listed. A null
    /// base class leaves just "(None)".
    /// </summary>
    private void FillColumns(EntityClass baseClass, EntityClass derivedClass, StorageEntity classEntity, StorageColumn oldColumn)
    {
      var columns = baseClass == null ? null : (from StorageColumn column in classEntity.Columns
                                                where !column.PrimaryKey && GetPropertyByStorageColumn(column, baseClass, derivedClass) == null
                                                select column).ToArray();
      if (columns != null && columns.Length == 0)
      {
        columns = (from StorageColumn column in classEntity.Columns
                   select column).ToArray();
      }

      _cbStorage.Properties.Items.Clear();
      _cbStorage.Properties.Items.Add("(None)");
      if (columns != null)
        _cbStorage.Properties.Items.AddRange(columns);

      if (oldColumn != null)
      {
        _cbStorage.SelectedItem = oldColumn;
        // The field keeps its previous value when no condition column exists.
        this.oldColumn = oldColumn;
      }
      else
        _cbStorage.SelectedItem = "(None)";
      SetButtonVisible();
    }

    /// <summary>
    /// Search order is the root class of the base's hierarchy, then each class in the root's
    /// DerivedClasses (the first match wins), then the derived class being edited. That last class
    /// may not belong to the hierarchy yet.
    /// </summary>
    private static Property GetPropertyByStorageColumn(StorageColumn column, EntityClass baseClass, EntityClass derivedClass)
    {
      Property columnProperty = null;

      EntityClass rootClass = (EntityClass)baseClass.RootClass;
      columnProperty = rootClass.FindPropertyForColumn(column);
      if (columnProperty == null)
      {
        foreach (EntityClass _class in rootClass.DerivedClasses)
        {
          columnProperty = _class.FindPropertyForColumn(column);
          if (columnProperty != null)
            break;
        }
      }
      if (columnProperty == null && derivedClass != null)
        columnProperty = derivedClass.FindPropertyForColumn(column);
      return columnProperty;
    }

    private void SetButtonVisible()
    {
      // The Edit button shows only for a real column, not for "(None)" or a message.
      _cbStorage.Properties.Buttons[0].Visible = _cbStorage.SelectedItem is StorageColumn;
    }

    private void OncbStorageSelectedIndexChanged(object sender, System.EventArgs e)
    {
      // Condition controls are usable only with a column chosen; each value box also needs its
      // operator at index 0 ("="), since the null tests take no value.
      bool isEnabled = _cbStorage.SelectedIndex > 0;

      _lbBaseDiscriminator.Enabled = isEnabled;
      _cbBaseOperator.Enabled = isEnabled;
      _lbBaseValue.Enabled = isEnabled && _cbBaseOperator.SelectedIndex == 0;
      _tbBaseValue.Enabled = _lbBaseValue.Enabled;

      _lbDerivedDiscriminator.Enabled = isEnabled;
      _cbDerivedOperator.Enabled = isEnabled;
      _lbDerivedValue.Enabled = isEnabled && _cbDerivedOperator.SelectedIndex == 0;
      _tbDerivedValue.Enabled = _lbDerivedValue.Enabled;

      SetButtonVisible();
    }

    private void GenericStorage_ButtonClick(object sender, ButtonPressedEventArgs e)
    {
      if (e.Button.Kind == ButtonPredefines.Glyph)
      {
        StorageColumn column = _cbStorage.SelectedItem as StorageColumn;
        if (column != null)
        {
          // The column editor may change the selected column in place; the update bracket holds
          // repainting of the list until it returns.
          _cbStorage.Properties.BeginUpdate();
          ((IStorageDialogProvider)Services.GetDialogProvider(Model)).ShowColumnEditor(column, true);
          _cbStorage.Properties.EndUpdate();
        }
      }
    }

    private void FillClasses()
    {
      BaseClassCombo.Items.Clear();
      // Lists every class in the model sorted by name; the current selection is not kept.
      Class[] classes = inheritance.Model.Classes.OrderBy(p => p.Name).ToArray();
      BaseClassCombo.Items.AddRange(classes);
    }

    /// <summary>
    /// Lists the allowed derived classes for the selected base. The base itself is excluded. Any
    /// class already derived in some inheritance is excluded, and so is every ancestor of the base.
    /// Example: classes A, B, C, D with A←B, editing with base B gives C and D.
    /// </summary>
    private void FillDerivedClasses()
    {
      DerivedClassCombo.Items.Clear();
      EntityClass baseClass = BaseClassCombo.SelectedItem as EntityClass;
      if (baseClass == null)
        return;

      List<EntityClass> classList = new List<EntityClass>();
      foreach (EntityClass _class in model.Classes)
      {
        if (_class == baseClass)
          continue;
        bool isDerived = false;
        foreach (EntityInheritance entityInheritance in model.Inheritances)
        {
          if ((EntityClass)entityInheritance.DerivedClass == _class)
          {
            isDerived = true;
            break;
          }
        }
        if (isDerived)
          continue;
        isDerived = false;
        EntityInheritance ei = baseClass.BaseInheritance as EntityInheritance;
        // When the base's own base inheritance is the one being edited, its ancestor chain is
        // skipped because that link is about to change.
        if (ei != this.inheritance)
        {
          while (ei != null)
          {
            if ((EntityClass)ei.BaseClass == _class)
            {
              isDerived = true;
              break;
            }
            ei = ei.BaseClass.BaseInheritance as EntityInheritance;
          }
        }
        if (isDerived)
          continue;
        classList.Add(_class);
      }
      // The current derived class was dropped as "already derived", so it is added back unless it
      // is now the base.
      if ((EntityClass)inheritance.DerivedClass != null && (EntityClass)inheritance.DerivedClass != baseClass && !classList.Contains((EntityClass)inheritance.DerivedClass))
        classList.Add((EntityClass)inheritance.DerivedClass);

      classList.Sort(delegate(EntityClass a, EntityClass b) { return a.Name.CompareTo(b.Name); });

      DerivedClassCombo.Items.AddRange(classList.ToArray());

      // If the user picked the old derived class as base, the old base is offered as derived,
      // swapping the direction.
      if ((EntityClass)inheritance.DerivedClass != baseClass)
        DerivedClassCombo.SelectedItem = inheritance.DerivedClass;
      else if (DerivedClassCombo.Items.Contains(oldBaseClass))
        DerivedClassCombo.SelectedItem = oldBaseClass;
      else
        DerivedClassCombo.SelectedItem = null;

      // Falls back to the first item when nothing else fits.
      if (DerivedClassCombo.SelectedItem == null && DerivedClassCombo.Items.Count > 0)
        DerivedClassCombo.SelectedIndex = 0;
    }

    /// <summary>
    /// Matches by exact name and returns the first hit; it returns null for empty text or an
    /// unknown name.
    /// </summary>
    private EntityClass GetMapping(string text, EntityContextModel model)
    {
      foreach (EntityClass _class in model.Classes)
        if (_class.Name == text)
          return _class;
      return null;
    }

    private void OnBaseClassSelectedIndexChanged(object sender, System.EventArgs e)
    {
      // This refresh uses the old derived text. Rebuilding the derived list raises
      // OnDerivedClassChangedIndex when the selection changes, which refreshes again with the new
      // pair.
      ResizeDiscriminator();
      FillDerivedClasses();
      // Recorded after FillDerivedClasses so that the call still sees the previous base.
      oldBaseClass = BaseClassCombo.SelectedItem as EntityClass;
    }

    private void OnDerivedClassChangedIndex(object sender, EventArgs e)
    {
      ResizeDiscriminator();
    }

    /// <summary>
    /// Compares the selected text with TypeDescriptions. TPH shows and reloads the discriminator;
    /// TPC and TPT show only the options text.
    /// </summary>
    private void OnTypeSelectedIndexChanged(object sender, System.EventArgs e)
    {
      string type = (string)_cbType.SelectedItem;
      if (type == EntityDeveloper.Inheritance.TypeDescriptions[(int)InheritanceType.TPH])
      {
        _gbDiscriminator.Visible = true;
        _gbKey.Visible = false;
        DiscriminatorTPH();
        return;
      }
      else if (type == EntityDeveloper.Inheritance.TypeDescriptions[(int)InheritanceType.TPC])
      {
        _gbDiscriminator.Visible = false;
        _gbKey.Visible = true;
        return;
      }
      else if (type == EntityDeveloper.Inheritance.TypeDescriptions[(int)InheritanceType.TPT])
      {
        _gbDiscriminator.Visible = false;
        _gbKey.Visible = true;
        return;
      }
    }

    private void OnBaseOperatorSelectedIndexChanged(object sender, System.EventArgs e)
    {
      _tbBaseValue.Enabled = _cbBaseOperator.SelectedIndex == 0;
      _lbBaseValue.Enabled = _tbBaseValue.Enabled;
    }

    private void OnDerivedOperatorSelectedIndexChanged(object sender, System.EventArgs e)
    {
      _tbDerivedValue.Enabled = _cbDerivedOperator.SelectedIndex == 0;
      _lbDerivedValue.Enabled = _tbDerivedValue.Enabled;
    }

    /// <summary>
    /// Resets an operator combo to "="; the item order must match MappingConditionType.
    /// </summary>
    private void FillStorageCombo(ComboBox combo)
    {
      combo.Items.Clear();
      combo.Items.Add(EQUALS);
      combo.Items.Add(IS_NULL);
      combo.Items.Add(IS_NOT_NULL);
      combo.SelectedIndex = 0;
    }

    private void AddNewBaseClass(object sender, System.EventArgs e)
    {
      // AddNewClass returns null when nothing is created. The class goes into newClassList so that
      // AcceptChanges can remove it if it is not used.
      Class c = Services.GetActionProvider(Model).AddNewClass(true);
      if (c != null)
      {
        newClassList.Add(c);
        FillClasses();
        BaseClassCombo.SelectedIndex = BaseClassCombo.Items.IndexOf(c);
      }
    }

    private void AddNewDerivedClass(object sender, EventArgs e)
    {
      Class c = Services.GetActionProvider(Model).AddNewClass(true);

      if (c != null)
      {
        newClassList.Add(c);
        FillDerivedClasses();
        // Set before the new class is selected so a later base change can swap back to the current
        // base.
        oldBaseClass = BaseClassCombo.SelectedItem as EntityClass;
        DerivedClassCombo.SelectedIndex = DerivedClassCombo.Items.IndexOf(c);
      }
    }

    /// <summary>
    /// Builds a discriminator column for the base class's default storage entity and opens the
    /// column editor. Only when the editor returns true is the column added to the table and the
    /// picker and selected; otherwise nothing changes.
    /// </summary>
    private void AddNewStorageColumn(object sender, System.EventArgs e)
    {
      EntityClass baseClass = GetMapping(BaseClassCombo.Text, model);
      if (baseClass != null)
      {
        StorageEntity storageEntity = baseClass.ClassMapping.GetDefaultStorageEntity();
        if (storageEntity != null)
        {
          EntityModelMapper mapper = new EntityModelMapper(model);
          StorageColumn column = mapper.CreateDiscriminatorColumn(storageEntity, baseClass.Name);
          if (((EntityFrameworkDialogProvider)Services.GetDialogProvider(this.model)).ShowColumnEditorDialog(column, false))
          {
            storageEntity.AddColumn(column);
            _cbStorage.Properties.Items.Add(column);
            _cbStorage.SelectedIndex = _cbStorage.Properties.Items.Count - 1;
          }
        }
      }
    }

    public override void AcceptChanges()
    {
      // Checks come first, so an exception leaves the inheritance untouched.
      if (String.IsNullOrEmpty(BaseClassCombo.Text))
        throw new EDApplicationException("Base class cannot be empty.");
      if (String.IsNullOrEmpty(DerivedClassCombo.Text))
        throw new EDApplicationException("Derived class cannot be empty.");

      EntityClass baseClass = GetMapping(BaseClassCombo.Text, model);
      EntityClass derivedClass = GetMapping(DerivedClassCombo.Text, model);
      string type = (string)_cbType.SelectedItem;

      // Applies only when TPH is chosen, the group is enabled, and a newly picked column is still
      // mapped to a conceptual property.
      if (type == EntityDeveloper.Inheritance.TypeDescriptions[(int)InheritanceType.TPH] && _gbDiscriminator.Enabled && _cbStorage.SelectedIndex > 0)
      {
        StorageColumn column = _cbStorage.SelectedItem as StorageColumn;
        if (column != null && column != oldColumn)
        {
          Property columnProperty = GetPropertyByStorageColumn(column, baseClass, derivedClass);
          if (columnProperty != null)
          {
            string question = String.Format("Discriminator column '{0}' is mapped to the conceptual model property '{1}'. Do you want to delete the property now?", column.Name, columnProperty.Name);
            if (Messages.AskQuestion(Windows.DialogOwner, question))
            {
              // Sync is suspended around the removal, and finally resumes it even if
              // RemoveProperty throws.
              Services.GetModelMappingSyncService(Model).Suspend();
              try
              {
                columnProperty.ParentClass.RemoveProperty(columnProperty);
              }
              finally
              {
                Services.GetModelMappingSyncService(Model).Resume();
              }
            }
          }
        }
      }

      inheritance.BaseClass = baseClass;
      inheritance.DerivedClass = derivedClass;
      // Every derived-class property flagged as key loses the flag and is set non-nullable.
      foreach (EntityProperty entityProperty in inheritance.DerivedClass.Properties)
      {
        if (entityProperty.PrimaryKey)
        {
          entityProperty.PrimaryKey = false;
          entityProperty.Nullable = false;
        }
      }

      if (type == EntityDeveloper.Inheritance.TypeDescriptions[(int)InheritanceType.TPH])
      {
        inheritance.Type = InheritanceType.TPH;
        if (_gbDiscriminator.Enabled)
        {
          // "(None)" clears all conditions on both classes' default table mappings.
          if (_cbStorage.SelectedIndex <= 0)
          {
            if (baseClass.ClassMapping.GetDefaultTableMapping() != null)
              baseClass.ClassMapping.GetDefaultTableMapping().Conditions.Clear();
            if (derivedClass.ClassMapping.GetDefaultTableMapping() != null)
              derivedClass.ClassMapping.GetDefaultTableMapping().Conditions.Clear();
          }
          else
          {
            EntityTableMapping baseTableMapping = baseClass.ClassMapping.GetDefaultTableMapping();
            // The first existing condition is reused, or one is added; the value is kept only for
            // "=" and is empty for the null tests.
            ConditionMapping baseCondition = baseTableMapping.Conditions.FirstOrDefault();
            if (baseCondition == null)
            {
              baseCondition = new ConditionMapping();
              baseClass.ClassMapping.GetDefaultTableMapping().Conditions.Add(baseCondition);
            }
            baseCondition.Column = (StorageColumn)_cbStorage.SelectedItem;
            baseCondition.ConditionType = (MappingConditionType)_cbBaseOperator.SelectedIndex;
            baseCondition.Value = _cbBaseOperator.SelectedIndex == 0 ? _tbBaseValue.Text : String.Empty;

            EntityTableMapping derivedTableMapping = derivedClass.ClassMapping.GetDefaultTableMapping();
            // The derived side gets a mapping to the base table when it has none or maps
            // elsewhere, so both conditions sit on one table.
            if (derivedTableMapping == null || derivedTableMapping.StorageEntity != baseTableMapping.StorageEntity)
            {
              derivedTableMapping = new EntityTableMapping(derivedClass, baseTableMapping.StorageEntity);
              derivedClass.ClassMapping.TableMappings.Add(derivedTableMapping);
            }
            ConditionMapping derivedCondition = derivedTableMapping.Conditions.FirstOrDefault();
            if (derivedCondition == null)
            {
              derivedCondition = new ConditionMapping();
              derivedTableMapping.Conditions.Add(derivedCondition);
            }
            derivedCondition.Column = (StorageColumn)_cbStorage.SelectedItem;
            derivedCondition.ConditionType = (MappingConditionType)_cbDerivedOperator.SelectedIndex;
            derivedCondition.Value = _cbDerivedOperator.SelectedIndex == 0 ? _tbDerivedValue.Text : String.Empty;
          }
        }
      }
      else if (type == EntityDeveloper.Inheritance.TypeDescriptions[(int)InheritanceType.TPC])
        inheritance.Type = InheritanceType.TPC;
      else if (type == EntityDeveloper.Inheritance.TypeDescriptions[(int)InheritanceType.TPT])
        inheritance.Type = InheritanceType.TPT;

      // Example: two classes created and one used as derived; the used one goes into the caller's
      // list and the other is removed from the model.
      foreach (Class newClass in newClassList)
      {
        if (inheritance.BaseClass == newClass || inheritance.DerivedClass == newClass)
        {
          if (GetBaseClasses() != null)
            GetBaseClasses().Add((BaseClass)newClass);
        }
        else
          Model.RemoveClass(newClass);
      }
    }

		#endregion

    #region ControlsEvents

    private void OnParentChanged(object sender, System.EventArgs e)
    {

    }

    #endregion

		#region Properties

    /// <summary>
    /// Starts true; SetEditable changes the class pickers and New links only when the value
    /// changes.
    /// </summary>
    private bool _general = true;
    private void ShowHideGeneral(bool visible)
    {
      BaseClassLabel.Enabled = visible;
      BaseClassCombo.Enabled = visible;
      _lbNewBaseClass.Enabled = visible;
      DerivedClassLabel.Enabled = visible;
      DerivedClassCombo.Enabled = visible;
      _lbNewDerivedClass.Enabled = visible;
    }

    public bool GetEditable()
    {
      return _general;
    }

    public void SetEditable(bool value)
    {
      if (_general != value)
      {
        _general = value;
        ShowHideGeneral(value);
      }
    }

    public EntityInheritance GetInheritance()
    {
      return inheritance;
    }

    /// <summary>
    /// Entry point; it must be called before the frame is used, and it fills the frame and then
    /// lays out the groups.
    /// </summary>
    public void SetInheritance(EntityInheritance value)
    {
      inheritance = value;
      model = inheritance.Model as EntityContextModel;
      FillFrame();
      PlaceTypeFrame();
    }

    /// <summary>
    /// Classes created from this frame; AcceptChanges decides whether each is kept or removed.
    /// </summary>
    private List<Class> newClassList = new List<EntityDeveloper.Class>();

    public List<BaseClass> GetBaseClasses()
    {
      return _modelClasses;
    }

    public void SetBaseClasses(List<BaseClass> value)
    {
      _modelClasses = value;
    }

    #endregion

		#region Generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout, this wires the combos and New links to the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._gbGeneral = new System.Windows.Forms.GroupBox();
			this._lbNewBaseClass = new System.Windows.Forms.Label();
			this._lbNewDerivedClass = new System.Windows.Forms.Label();
			this.BaseClassLabel = new System.Windows.Forms.Label();
			this.DerivedClassLabel = new System.Windows.Forms.Label();
			this.DerivedClassCombo = new System.Windows.Forms.ComboBox();
			this._cbType = new System.Windows.Forms.ComboBox();
			this.BaseClassCombo = new System.Windows.Forms.ComboBox();
			this._lbType = new System.Windows.Forms.Label();
			this._gbDiscriminator = new System.Windows.Forms.GroupBox();
			this._lbNewStorageColumn = new System.Windows.Forms.Label();
			this._lbDerivedValue = new System.Windows.Forms.Label();
			this._lbBaseValue = new System.Windows.Forms.Label();
			this._cbDerivedOperator = new System.Windows.Forms.ComboBox();
			this._cbBaseOperator = new System.Windows.Forms.ComboBox();
			this._lbDerivedDiscriminator = new System.Windows.Forms.Label();
			this._lbColumn = new System.Windows.Forms.Label();
			this._cbFieldOriginal = new System.Windows.Forms.TextBox();
			this._tbDerivedValue = new System.Windows.Forms.TextBox();
			this._tbBaseValue = new System.Windows.Forms.TextBox();
			this._lbBaseDiscriminator = new System.Windows.Forms.Label();
			this._gbKey = new System.Windows.Forms.GroupBox();
			this._lbOptions = new System.Windows.Forms.Label();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._gbGeneral.SuspendLayout();
			this._gbDiscriminator.SuspendLayout();
			this._gbKey.SuspendLayout();
			this.SuspendLayout();
			// 
			// _gbGeneral
			// 
			this._gbGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._gbGeneral.Controls.Add(this._lbNewBaseClass);
			this._gbGeneral.Controls.Add(this._lbNewDerivedClass);
			this._gbGeneral.Controls.Add(this.BaseClassLabel);
			this._gbGeneral.Controls.Add(this.DerivedClassLabel);
			this._gbGeneral.Controls.Add(this.DerivedClassCombo);
			this._gbGeneral.Controls.Add(this._cbType);
			this._gbGeneral.Controls.Add(this.BaseClassCombo);
			this._gbGeneral.Controls.Add(this._lbType);
			this._gbGeneral.Location = new System.Drawing.Point(3, 5);
			this._gbGeneral.Name = "gbGeneral";
			this._gbGeneral.Size = new System.Drawing.Size(364, 109);
			this._gbGeneral.TabIndex = 1;
			this._gbGeneral.TabStop = false;
			this._gbGeneral.Text = "General";
			// 
			// _lbNewBaseClass
			// 
			this._lbNewBaseClass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._lbNewBaseClass.AutoSize = true;
			this._lbNewBaseClass.Cursor = System.Windows.Forms.Cursors.Hand;
			this._lbNewBaseClass.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._lbNewBaseClass.ForeColor = System.Drawing.Color.Blue;
			this._lbNewBaseClass.Location = new System.Drawing.Point(332, 23);
			this._lbNewBaseClass.Name = "lbNewBaseClass";
			this._lbNewBaseClass.Size = new System.Drawing.Size(28, 13);
			this._lbNewBaseClass.TabIndex = 2;
			this._lbNewBaseClass.Text = "New";
			this._toolTip.SetToolTip(this._lbNewBaseClass, "New base class");
			this._lbNewBaseClass.Click += new System.EventHandler(this.AddNewBaseClass);
			// 
			// _lbNewDerivedClass
			// 
			this._lbNewDerivedClass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._lbNewDerivedClass.AutoSize = true;
			this._lbNewDerivedClass.Cursor = System.Windows.Forms.Cursors.Hand;
			this._lbNewDerivedClass.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._lbNewDerivedClass.ForeColor = System.Drawing.Color.Blue;
			this._lbNewDerivedClass.Location = new System.Drawing.Point(332, 50);
			this._lbNewDerivedClass.Name = "lbNewDerivedClass";
			this._lbNewDerivedClass.Size = new System.Drawing.Size(28, 13);
			this._lbNewDerivedClass.TabIndex = 5;
			this._lbNewDerivedClass.Text = "New";
			this._toolTip.SetToolTip(this._lbNewDerivedClass, "New derived class");
			this._lbNewDerivedClass.Click += new System.EventHandler(this.AddNewDerivedClass);
			// 
			// BaseClassLabel
			// 
			this.BaseClassLabel.AutoSize = true;
			this.BaseClassLabel.Location = new System.Drawing.Point(6, 23);
			this.BaseClassLabel.Name = "lbBaseClass";
			this.BaseClassLabel.Size = new System.Drawing.Size(62, 13);
			this.BaseClassLabel.TabIndex = 0;
			this.BaseClassLabel.Text = "&Base Class:";
			// 
			// DerivedClassLabel
			// 
			this.DerivedClassLabel.AutoSize = true;
			this.DerivedClassLabel.Location = new System.Drawing.Point(6, 50);
			this.DerivedClassLabel.Name = "lbDerivedClass";
			this.DerivedClassLabel.Size = new System.Drawing.Size(76, 13);
			this.DerivedClassLabel.TabIndex = 3;
			this.DerivedClassLabel.Text = "&Derived Class:";
			// 
			// DerivedClassCombo
			// 
			this.DerivedClassCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.DerivedClassCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DerivedClassCombo.Location = new System.Drawing.Point(142, 47);
			this.DerivedClassCombo.Name = "cbDerivedClass";
			this.DerivedClassCombo.Size = new System.Drawing.Size(188, 21);
			this.DerivedClassCombo.TabIndex = 4;
			this.DerivedClassCombo.SelectedIndexChanged += new System.EventHandler(this.OnDerivedClassChangedIndex);
			// 
			// _cbType
			// 
			this._cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbType.Location = new System.Drawing.Point(142, 74);
			this._cbType.Name = "cbType";
			this._cbType.Size = new System.Drawing.Size(188, 21);
			this._cbType.TabIndex = 7;
			this._cbType.SelectedIndexChanged += new System.EventHandler(this.OnTypeSelectedIndexChanged);
			// 
			// BaseClassCombo
			// 
			this.BaseClassCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.BaseClassCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.BaseClassCombo.Location = new System.Drawing.Point(142, 20);
			this.BaseClassCombo.Name = "cbBaseClass";
			this.BaseClassCombo.Size = new System.Drawing.Size(188, 21);
			this.BaseClassCombo.TabIndex = 1;
			this.BaseClassCombo.SelectedIndexChanged += new System.EventHandler(this.OnBaseClassSelectedIndexChanged);
			// 
			// _lbType
			// 
			this._lbType.AutoSize = true;
			this._lbType.Location = new System.Drawing.Point(6, 77);
			this._lbType.Name = "lbType";
			this._lbType.Size = new System.Drawing.Size(35, 13);
			this._lbType.TabIndex = 6;
			this._lbType.Text = "&Type:";
			// 
			// _gbDiscriminator
			// 
			this._gbDiscriminator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._gbDiscriminator.Controls.Add(this._lbNewStorageColumn);
			this._gbDiscriminator.Controls.Add(this._lbDerivedValue);
			this._gbDiscriminator.Controls.Add(this._lbBaseValue);
			this._gbDiscriminator.Controls.Add(this._cbDerivedOperator);
			this._gbDiscriminator.Controls.Add(this._cbBaseOperator);
			this._gbDiscriminator.Controls.Add(this._lbDerivedDiscriminator);
			this._gbDiscriminator.Controls.Add(this._lbColumn);
			this._gbDiscriminator.Controls.Add(this._cbFieldOriginal);
			this._gbDiscriminator.Controls.Add(this._tbDerivedValue);
			this._gbDiscriminator.Controls.Add(this._tbBaseValue);
			this._gbDiscriminator.Controls.Add(this._lbBaseDiscriminator);
			this._gbDiscriminator.Location = new System.Drawing.Point(3, 120);
			this._gbDiscriminator.Name = "gbDiscriminator";
			this._gbDiscriminator.Size = new System.Drawing.Size(364, 108);
			this._gbDiscriminator.TabIndex = 2;
			this._gbDiscriminator.TabStop = false;
			this._gbDiscriminator.Text = "Discriminator";
			// 
			// _lbNewStorageColumn
			// 
			this._lbNewStorageColumn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._lbNewStorageColumn.AutoSize = true;
			this._lbNewStorageColumn.Cursor = System.Windows.Forms.Cursors.Hand;
			this._lbNewStorageColumn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._lbNewStorageColumn.ForeColor = System.Drawing.Color.Blue;
			this._lbNewStorageColumn.Location = new System.Drawing.Point(332, 23);
			this._lbNewStorageColumn.Name = "lbNewStorageColumn";
			this._lbNewStorageColumn.Size = new System.Drawing.Size(28, 13);
			this._lbNewStorageColumn.TabIndex = 3;
			this._lbNewStorageColumn.Text = "New";
			this._toolTip.SetToolTip(this._lbNewStorageColumn, "New column");
			this._lbNewStorageColumn.Click += new System.EventHandler(this.AddNewStorageColumn);
			// 
			// _lbDerivedValue
			// 
			this._lbDerivedValue.AutoSize = true;
			this._lbDerivedValue.Location = new System.Drawing.Point(225, 77);
			this._lbDerivedValue.Name = "lbDerivedValue";
			this._lbDerivedValue.Size = new System.Drawing.Size(33, 13);
			this._lbDerivedValue.TabIndex = 10;
			this._lbDerivedValue.Text = "value";
			// 
			// _lbBaseValue
			// 
			this._lbBaseValue.AutoSize = true;
			this._lbBaseValue.Location = new System.Drawing.Point(225, 50);
			this._lbBaseValue.Name = "lbBaseValue";
			this._lbBaseValue.Size = new System.Drawing.Size(33, 13);
			this._lbBaseValue.TabIndex = 6;
			this._lbBaseValue.Text = "value";
			// 
			// _cbDerivedOperator
			// 
			this._cbDerivedOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbDerivedOperator.FormattingEnabled = true;
			this._cbDerivedOperator.Location = new System.Drawing.Point(142, 74);
			this._cbDerivedOperator.Name = "cbDerivedOperator";
			this._cbDerivedOperator.Size = new System.Drawing.Size(74, 21);
			this._cbDerivedOperator.TabIndex = 9;
			this._cbDerivedOperator.SelectedIndexChanged += new System.EventHandler(this.OnDerivedOperatorSelectedIndexChanged);
			// 
			// _cbBaseOperator
			// 
			this._cbBaseOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbBaseOperator.FormattingEnabled = true;
			this._cbBaseOperator.Location = new System.Drawing.Point(142, 47);
			this._cbBaseOperator.Name = "cbBaseOperator";
			this._cbBaseOperator.Size = new System.Drawing.Size(74, 21);
			this._cbBaseOperator.TabIndex = 5;
			this._cbBaseOperator.SelectedIndexChanged += new System.EventHandler(this.OnBaseOperatorSelectedIndexChanged);
			// 
			// _lbDerivedDiscriminator
			// 
			this._lbDerivedDiscriminator.AutoSize = true;
			this._lbDerivedDiscriminator.Location = new System.Drawing.Point(6, 77);
			this._lbDerivedDiscriminator.Name = "lbDerivedDiscriminator";
			this._lbDerivedDiscriminator.Size = new System.Drawing.Size(124, 13);
			this._lbDerivedDiscriminator.TabIndex = 8;
			this._lbDerivedDiscriminator.Text = "D&erived Class Condition:";
			// 
			// _lbColumn
			// 
			this._lbColumn.AutoSize = true;
			this._lbColumn.Location = new System.Drawing.Point(6, 23);
			this._lbColumn.Name = "lbColumn";
			this._lbColumn.Size = new System.Drawing.Size(87, 13);
			this._lbColumn.TabIndex = 1;
			this._lbColumn.Text = "Storage &Column:";
			// 
			// _cbFieldOriginal
			// 
			this._cbFieldOriginal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._cbFieldOriginal.Location = new System.Drawing.Point(142, 20);
			this._cbFieldOriginal.Name = "tbColumnOriginal";
			this._cbFieldOriginal.Size = new System.Drawing.Size(188, 21);
			this._cbFieldOriginal.TabIndex = 2;
			// 
			// _tbDerivedValue
			// 
			this._tbDerivedValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._tbDerivedValue.Location = new System.Drawing.Point(261, 74);
			this._tbDerivedValue.Name = "tbDerivedValue";
			this._tbDerivedValue.Size = new System.Drawing.Size(69, 21);
			this._tbDerivedValue.TabIndex = 11;
			// 
			// _tbBaseValue
			// 
			this._tbBaseValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._tbBaseValue.Location = new System.Drawing.Point(261, 47);
			this._tbBaseValue.Name = "tbBaseValue";
			this._tbBaseValue.Size = new System.Drawing.Size(69, 21);
			this._tbBaseValue.TabIndex = 7;
			// 
			// _lbBaseDiscriminator
			// 
			this._lbBaseDiscriminator.AutoSize = true;
			this._lbBaseDiscriminator.Location = new System.Drawing.Point(6, 50);
			this._lbBaseDiscriminator.Name = "lbBaseDiscriminator";
			this._lbBaseDiscriminator.Size = new System.Drawing.Size(110, 13);
			this._lbBaseDiscriminator.TabIndex = 4;
			this._lbBaseDiscriminator.Text = "B&ase Class Condition:";
			// 
			// _gbKey
			// 
			this._gbKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this._gbKey.Controls.Add(this._lbOptions);
			this._gbKey.Location = new System.Drawing.Point(3, 234);
			this._gbKey.Name = "gbKey";
			this._gbKey.Size = new System.Drawing.Size(364, 108);
			this._gbKey.TabIndex = 4;
			this._gbKey.TabStop = false;
			this._gbKey.Text = "Options";
			// 
			// _lbOptions
			// 
			this._lbOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this._lbOptions.Location = new System.Drawing.Point(3, 17);
			this._lbOptions.Name = "lbOptions";
			this._lbOptions.Size = new System.Drawing.Size(358, 88);
			this._lbOptions.TabIndex = 0;
			this._lbOptions.Text = "Additional common options are not available for this kind of inheritance. If nece" +
				"ssary, use the Mapping Details dialog for the corresponding classes to customize" +
				" or redefine their mapping.";
			this._lbOptions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ucEntityInheritance
			// 
			this.Controls.Add(this._gbKey);
			this.Controls.Add(this._gbDiscriminator);
			this.Controls.Add(this._gbGeneral);
			this.HelpKeyword = EntityDeveloper.HelpKeywords.InheritanceEditorDlg;
			this.Name = "EntityInheritanceFrame";
			this.Size = new System.Drawing.Size(370, 345);
			this.ParentChanged += new System.EventHandler(this.OnParentChanged);
			this._gbGeneral.ResumeLayout(false);
			this._gbGeneral.PerformLayout();
			this._gbDiscriminator.ResumeLayout(false);
			this._gbDiscriminator.PerformLayout();
			this._gbKey.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		protected System.Windows.Forms.Label BaseClassLabel;
		protected System.Windows.Forms.Label DerivedClassLabel;
		/// <summary>
		/// Items are class objects, but lookups go through the displayed Text and GetMapping.
		/// </summary>
		protected System.Windows.Forms.ComboBox BaseClassCombo;
		protected System.Windows.Forms.ComboBox DerivedClassCombo;
		private System.Windows.Forms.ComboBox _cbType;
		private System.Windows.Forms.Label _lbType;
		private System.Windows.Forms.GroupBox _gbGeneral;
		private System.Windows.Forms.GroupBox _gbDiscriminator;
		private System.Windows.Forms.Label _lbDerivedValue;
		private System.Windows.Forms.Label _lbBaseValue;
		private System.Windows.Forms.ComboBox _cbDerivedOperator;
		private System.Windows.Forms.ComboBox _cbBaseOperator;
		private System.Windows.Forms.Label _lbColumn;
		/// <summary>
		/// Hidden and disabled at runtime; _cbStorage takes its place.
		/// </summary>
		private System.Windows.Forms.TextBox _cbFieldOriginal;
		private System.Windows.Forms.TextBox _tbDerivedValue;
		private System.Windows.Forms.TextBox _tbBaseValue;
		private System.Windows.Forms.Label _lbBaseDiscriminator;
		private System.Windows.Forms.GroupBox _gbKey;

		#endregion

	}
}
