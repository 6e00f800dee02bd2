/*
 * Backs the editor frame for one entity property of an Entity Framework model. The designer binds
 * most controls to the property through srcProperty, while storage-column mapping, size facets and
 * concurrency mode are handled by hand here. InitControlsValues fills the storage combo from the
 * class's default table mapping, and picking a column edits the class's column mappings at once.
 * AcceptChanges later removes a remembered column from storage if nothing maps to it anymore.
 * TypeChanged re-checks which facet and validation controls the chosen type allows. The three
 * lower sections collapse and expand, shift the panels below and the dialog's minimum height, and
 * keep their state in the registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using Microsoft.Win32;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
    /// <summary>
    /// Provides the user interface for Add/Edit Property dialog
    /// </summary>
    internal partial class EntityPropertyFrame : EditorDialogs.PropertyFrame
    {
        /// <summary>
        /// Registry value names under which SaveOptions stores, and LoadOptions reads, whether each
        /// section is expanded.
        /// </summary>
        private const string ShowFacets = "ShowFacets";
        private const string ShowCodeGeneration = "ShowCodeGeneration";
        private const string ShowValidation = "ShowValidation";

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityPropertyFrame"/> class.
        /// </summary>
        public EntityPropertyFrame()
        {
            InitializeComponent();

            // Properties dropdown
            cbGetter.Items.AddRange(typeof(MemberAccess).GetCustomEnumNames());
            cbSetter.Items.AddRange(typeof(MemberAccess).GetCustomEnumNames());
            // Format items are added as boxed enum values, not names, because the designer binds
            // cbValidateFormat through SelectedItem, whereas getter and setter bind Text and so
            // take names.
            cbValidateFormat.Items.AddRange(
                Enum.GetValues(typeof(ValidationFormat)).Cast<object>().ToArray());

            // NumericUpDown workaround: recreate them as SpinEdit for Validation tab
            // in order to work with nullable binding correctly
            CreateStorageColumnControl();
            // Both replacements copy the layout and bindings of designer controls, so they must
            // run after InitializeComponent has created them.
            CreateValidationLengthControls();
        }

        /// <summary>
        /// Provides accessor for property's owner context model object
        /// </summary>
        public new EntityContextModel Model
        {
            // Casts the base model, so a base Model of any other type raises InvalidCastException
            // here.
            get { return (EntityContextModel)base.Model; }
            set { base.Model = value; }
        }

        /// <summary>
        /// Provides accessor for property's value
        /// </summary>
        public new EntityProperty ModifiedProperty
        {
            get { return (EntityProperty)base.ModifiedProperty; }
            set
            {
                base.ModifiedProperty = value;

                // Only for a new, non-complex property of a class with at least one table mapping,
                // and only while the model's mapping sync service is active, is the column
                // currently mapped to the property in the first table mapping remembered.
                // AcceptChanges checks that column again later.
                if (!value.IsComplexParent && ModifiedClass != null && Services.GetModelMappingSyncService(ModifiedClass.Model).Active
                    && IsNewProperty 
                    && ModifiedClass.ClassMapping.TableMappings.Count > 0
                    )
                {
                    var columnMappings = ModifiedClass.ClassMapping.TableMappings.First().ColumnMappings;
                    var cm =
                        columnMappings.FirstOrDefault(c => c.Property == this.ModifiedProperty);
                    // When no column mapping refers to the property, InitializeStorageColumn keeps
                    // its previous value, which is null on a fresh frame.
                    if (cm != null) InitializeStorageColumn = (StorageColumn)cm.Column;
                }
            }
        }

        /// <summary>
        /// Set by the caller; decides whether TypeChanged seeds default sizes and whether the
        /// ModifiedProperty setter remembers a mapped column.
        /// </summary>
        public bool IsNewProperty { get; set; }

        /// <summary>
        /// Null when the property has no parent or its parent is not an EntityClass; the
        /// storage-column members that read its ClassMapping expect an entity class parent.
        /// </summary>
        public EntityClass ModifiedClass
        {
            get { return this.ModifiedProperty.ParentClass as EntityClass; }
        }

        /// <summary>
        /// Builds the type list keyed by the EntityDataType value with its name as display text.
        /// Every enum member is included except the spatial ones when the model targets a version
        /// below 4; with Version1, Geography and GeometryPoint are skipped while all others stay.
        /// </summary>
        protected override Dictionary<object, string> GetTypesList()
        {
            EntityModelSettings settings = this.Model.Settings;

            Dictionary<object, string> result = new Dictionary<object, string>();
            foreach (EntityDataType dataType in Enum.GetValues(typeof (EntityDataType)))
            {
                if (dataType == EntityDataType.Geography
                    || dataType == EntityDataType.GeographyCollection
                    || dataType == EntityDataType.GeographyLineString
                    || dataType == EntityDataType.GeographyMultiLineString
                    || dataType == EntityDataType.GeographyMultiPoint
                    || dataType == EntityDataType.GeographyMultiPolygon
                    || dataType == EntityDataType.GeographyPoint
                    || dataType == EntityDataType.GeographyPolygon
                    || dataType == EntityDataType.Geometry
                    || dataType == EntityDataType.GeometryCollection
                    || dataType == EntityDataType.GeometryLineString
                    || dataType == EntityDataType.GeometryMultiLineString
                    || dataType == EntityDataType.GeometryMultiPoint
                    || dataType == EntityDataType.GeometryMultiPolygon
                    || dataType == EntityDataType.GeometryPoint
                    || dataType == EntityDataType.GeometryPolygon
                    )
                {
                    // Spatial data types are supported starting from Entity Framework v4
                    if (settings.EntityFrameworkVersion < EntityFrameworkVersion.Version4)
                        continue;
                }

                result.Add(dataType, dataType.ToString());
            }

            return result;
        }

        /// <summary>
        /// Runs the base setup first, then adjusts the controls that depend on the model's Entity
        /// Framework version and on what the property allows.
        /// </summary>
        protected override void InitControlsValues()
        {
            base.InitControlsValues();

            // Under Version1 the store-generated pattern cannot be chosen, so the combo stays
            // disabled and empty; otherwise it gets the StoreGeneratedPattern names, matching its
            // Text binding.
            if (Model.Settings.EntityFrameworkVersion == EntityFrameworkVersion.Version1)
            {
                this.cbStoreGeneratedPattern.Enabled = false;
                this.lbStoreGeneratedPattern.Enabled = false;
            }
            else
            {
                this.cbStoreGeneratedPattern.Items.AddRange(Enum.GetNames(typeof(StoreGeneratedPattern)));
            }

            this.checkPrimaryKey.Enabled = this.ModifiedProperty.PrimaryKeyCanBeEdit;

            this.defaultValueLabel.Enabled = this.ModifiedProperty.DefaultValueCanBeEdit;
            this.defaultValueTextBox.Enabled = this.ModifiedProperty.DefaultValueCanBeEdit;

            // Concurrency mode is not data-bound: Fixed shows as checked and every other mode as
            // unchecked, and AcceptChanges writes the box back.
            this.chkConcurrencyMode.Checked = (this.ModifiedProperty.ConcurrencyMode == EntityConcurrencyMode.Fixed);

            // Needs ModifiedProperty already set, since it reads the parent class's mappings.
            InitStorageColumnControl();
        }

        protected override void NameValueChanged()
        {
            // The empty BeginUpdate/EndUpdate pair changes nothing itself; it only makes the
            // storage combo refresh once EndUpdate runs after the name changed.
            cbStorage.Properties.BeginUpdate();
            cbStorage.Properties.EndUpdate();
        }

        protected override void PrimaryKeyValueChanged()
        {
            // Same refresh as in NameValueChanged, after the primary key flag changed.
            cbStorage.Properties.BeginUpdate();
            cbStorage.Properties.EndUpdate();
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();

            // Update required flag based on nullable
            // condition is a workaround to disable setting ValidateRequired while importing from db
            if (ModifiedProperty.ParentClass == null ||
                !ModifiedProperty.ParentClass.Properties.Contains(ModifiedProperty))
                ModifiedProperty.ValidateRequired = !ModifiedProperty.Nullable;

            // Unchecked maps to None, so any mode other than Fixed that the property had before is
            // replaced by None.
            ModifiedProperty.ConcurrencyMode =
                (chkConcurrencyMode.Checked
                    ? EntityConcurrencyMode.Fixed
                    : EntityConcurrencyMode.None);

            // if we still have deleted storage column from Mapping
            if (InitializeStorageColumn != null && !ModifiedProperty.IsComplexParent)
            {
                // Searches every table mapping of the class, not only the default one. The
                // remembered column is removed from its storage entity only if no column mapping
                // refers to it anymore, for example after the user picked "(None)" or another
                // column in the combo.
                if (!ModifiedClass.ClassMapping.TableMappings.Any(tm => tm.ColumnMappings.Any(cm => Equals(cm.Column, InitializeStorageColumn))))
                {
                    // remove it from storage
                    InitializeStorageColumn.Parent.RemoveColumn(InitializeStorageColumn, false);
                }
            }
        }

        /// <summary>
        /// Occurs when TypeCombobox SelectedIndex has been changed.
        /// </summary>
        /// <param name="newType">The new type object.</param>
        protected override void TypeChanged(object newType)
        {
            // The CanBeEdit flags read below come from ModifiedProperty after the base handler has
            // run for the new type.
            base.TypeChanged(newType);

            // The new type may be a complex type, which disables the storage combo.
            RefreshStorageCombobox();

            // Clears the bound default value box when the new type cannot carry a default.
            if (!ModifiedProperty.DefaultValueCanBeEdit)
                this.defaultValueTextBox.Text = null;

            this.defaultValueLabel.Enabled = this.ModifiedProperty.DefaultValueCanBeEdit;
            this.defaultValueTextBox.Enabled = this.ModifiedProperty.DefaultValueCanBeEdit;

            this.lbMaxLength.Enabled = this.ModifiedProperty.MaxLengthCanBeEdit;
            this.nudMaxLength.Enabled = this.ModifiedProperty.MaxLengthCanBeEdit;

            this.chkUnicode.Enabled = this.ModifiedProperty.UnicodeCanBeEdit;
            this.chkFixedLength.Enabled = this.ModifiedProperty.FixedLengthCanBeEdit;

            this.lbPrecision.Enabled = this.ModifiedProperty.PrecisionCanBeEdit;
            this.nudPrecision.Enabled = this.ModifiedProperty.PrecisionCanBeEdit;

            this.lbScale.Enabled = this.ModifiedProperty.ScaleCanBeEdit;
            this.nudScale.Enabled = this.ModifiedProperty.ScaleCanBeEdit;

            // Validate section
            this.lbValidateExpression.Enabled = ModifiedProperty.ValidateExpressionCanBeEdit;
            this.tbValidateExpression.Enabled = ModifiedProperty.ValidateExpressionCanBeEdit;

            this.lbValidateFormat.Enabled = ModifiedProperty.ValidateFormatCanBeEdit;
            this.cbValidateFormat.Enabled = ModifiedProperty.ValidateFormatCanBeEdit;

            this.chkValidateRequired.Enabled = ModifiedProperty.ValidateRequiredCanBeEdit;

            // One flag drives the label, both min/max labels and both spin editors; the label's
            // Enabled is read back so all five stay in step. The value row below works the same
            // way.
            this.lbValidateLength.Enabled = ModifiedProperty.ValidateLengthCanBeEdit;
            lbValidateMinLength.Enabled = lbValidateLength.Enabled;
            lbValidateMaxLength.Enabled = lbValidateLength.Enabled;
            nudValidateMinLength.Enabled = lbValidateLength.Enabled;
            nudValidateMaxLength.Enabled = lbValidateLength.Enabled;

            this.lbValidateValue.Enabled = ModifiedProperty.ValidateValueCanBeEdit;
            lbValidateMinValue.Enabled = lbValidateValue.Enabled;
            lbValidateMaxValue.Enabled = lbValidateValue.Enabled;
            tbValidateMinValue.Enabled = lbValidateValue.Enabled;
            tbValidateMaxValue.Enabled = lbValidateValue.Enabled;

            // Initial sizes are suppressed, user must specify them manually if they canBeEdit==true
            if (ModifiedProperty.MaxLength < 0)
                nudMaxLength.Text = (ModifiedProperty.MaxLengthCanBeEdit && IsNewProperty)
                    ? Model.Settings.DefaultLength.ToString()
                    : String.Empty;
            else
                nudMaxLength.Text = ModifiedProperty.MaxLength.ToString();

            // Precision and scale follow the same rule with DefaultPrecision and DefaultScale;
            // when the facet is editable, an empty text makes the handler store -1.
            if (ModifiedProperty.Precision < 0)
                nudPrecision.Text = (ModifiedProperty.PrecisionCanBeEdit && IsNewProperty)
                    ? Model.Settings.DefaultPrecision.ToString()
                    : String.Empty;
            else
                nudPrecision.Text = ModifiedProperty.Precision.ToString();

            if (ModifiedProperty.Scale < 0)
                nudScale.Text = ModifiedProperty.ScaleCanBeEdit &&
                                 IsNewProperty
                                     ? Model.Settings.DefaultScale.ToString()
                                     : String.Empty;
            else
                nudScale.Text = ModifiedProperty.Scale.ToString();
        }

        /// <summary>
        /// Hooks into the hosting dialog once the frame is placed in it, so that section state is
        /// saved on close and the Alt shortcuts reach the frame. Then it applies the saved
        /// collapsed state.
        /// </summary>
        private void EntityPropertyFrame_ParentChanged(object sender, System.EventArgs e)
        {
            // Parent is null when the frame is removed, and there is no dialog to hook then.
            if (this.Parent == null)
                return;
            
            ComponentEditorForm form = GetBaseDialog;
            if (form != null)
            {
                form.FormClosing += SaveOptions;
                // KeyPreview makes the form raise KeyDown before the focused child control handles
                // the key, so the shortcuts work wherever focus is.
                form.KeyPreview = true;
                form.KeyDown += OnKeyDown;
            }

            // Runs after the dialog is hooked so that ShowOrHide can also adjust the dialog's
            // minimum size and height.
            LoadOptions();
        }

        protected override void NullableCheckedChanged()
        {
            base.NullableCheckedChanged();

            // Required == !Nullable
            chkValidateRequired.Checked = !checkNullable.Checked;
        }

        private void btnFacetsGroup_Click(object sender, EventArgs e)
        {
            ChangeFacetsVisibility();
        }

        private void btnCodeGen_Click(object sender, EventArgs e)
        {
            ChangeCodeGenVisibility();
        }

        private void btnValidation_Click(object sender, EventArgs e)
        {
            ChangeValidationVisibility();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt && !e.Shift && !e.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.A:
                        ChangeFacetsVisibility();
                        break;

                    case Keys.I:
                        ChangeCodeGenVisibility();
                        break;

                    case Keys.W:
                        ChangeValidationVisibility();
                        break;
                }
            }
        }

        private void ChangeFacetsVisibility()
        {
            // Flips the flag first, since SetFacetsVisibility applies whatever the flag now says.
            facetsVisible = !facetsVisible;
            SetFacetsVisibility();
        }

        /// <summary>
        /// Sets the facets visibility according to <c>facetsVisible</c> value
        /// </summary>
        private void SetFacetsVisibility()
        {
            // Facets are the top section, so their size change also moves the code generation and
            // validation panels. With the designer layout, collapsing gives -129 from a controls
            // panel 133 high: pnFacets goes from 150 to 21, pnCodeGen.Top from 341 to 212 and
            // pnValidation.Top from 471 to 342. Expanding reverses this.
            int change = ShowOrHide(facetsVisible, pnFacetsControls, btnFacetsGroup);

            pnFacets.Height += change;
            pnCodeGen.Top += change;
            pnValidation.Top += change;

            // "-" marks an expanded section and "+" a collapsed one, as in the designer's initial
            // text.
            if (facetsVisible)
                btnFacetsGroup.Text = "-";
            else
                btnFacetsGroup.Text = "+";
        }

        private void ChangeCodeGenVisibility()
        {
            codeGenVisible = !codeGenVisible;
            SetCodeGenVisibility();
        }

        /// <summary>
        /// Sets the code gen visibility according to <c>codeGenVisible</c> value
        /// </summary>
        private void SetCodeGenVisibility()
        {
            // Code generation only moves the validation panel below it.
            int change = ShowOrHide(codeGenVisible, pnCodeGenControls, btnCodeGen);

            pnCodeGen.Height += change;
            pnValidation.Top += change;

            if (codeGenVisible)
                btnCodeGen.Text = "-";
            else
                btnCodeGen.Text = "+";
        }

        private void ChangeValidationVisibility()
        {
            validationVisible = !validationVisible;
            SetValidationVisibility();
        }

        /// <summary>
        /// Sets the validation visibility according to <c>validationVisible</c> value
        /// </summary>
        private void SetValidationVisibility()
        {
            // Validation is the last section, so only its own height changes.
            int change = ShowOrHide(validationVisible, pnValidationControls, btnValidation);
            pnValidation.Height += change;

            if (validationVisible)
                btnValidation.Text = "-";
            else
                btnValidation.Text = "+";
        }

        /// <summary>
        /// Hides or shows the <paramref name="controlsPanel"/>
        /// according to <paramref name="visible"/> parameter.
        /// </summary>
        /// <param name="visible">Visible flag.</param>
        /// <param name="controlsPanel">A <seealso cref="Panel"/> to hide/show.</param>
        /// <param name="actionButton">A <seealso cref="Button"/> to call Refresh action on</param>
        /// <returns>Bounds change of a editor form due to hide/show.</returns>
        private int ShowOrHide(bool visible, Panel controlsPanel, Button actionButton)
        {
            // The controls panel's own Height is never changed, only its visibility, so each
            // toggle computes the same delta and repeated toggles cancel out. For validation, a
            // panel 137 high gives -133 on collapse and +133 on expand.
            int change;
            if (!visible)
                change = -controlsPanel.Height + 4;
            else
                change = controlsPanel.Height - 4;

            controlsPanel.Enabled = visible;
            controlsPanel.Visible = visible;

            // This runs only when GetBaseDialog is non-null. The dialog's minimum height moves by the
            // same amount, so a collapsed section frees space and an expanded one claims it back.
            var form = GetBaseDialog;
            if (form != null)
            {
                var minSize = form.MinimumSize;
                minSize.Height += change;
                form.MinimumSize = minSize;

                // The form itself shrinks only on collapse; on expand only the minimum grows, and
                // Windows Forms enlarges a form that falls below a raised MinimumSize.
                if (change < 0)
                    form.Height += change;
            }

            // Repaints the toggle button at once so its new text shows.
            actionButton.Refresh();

            return change;
        }

        private void PaintLinePanel(object sender, PaintEventArgs e)
        {
            // The line panels are 1 pixel high, so one horizontal line in ControlDark along their
            // top edge forms the section separator.
            Panel panel = (Panel)sender;
            Pen p = new Pen(SystemColors.ControlDark);
            e.Graphics.DrawLine(p, 0, 0, panel.Width, 0);
        }

        #region Work Arounds

        private void CreateValidationLengthControls()
        {
            // The fields now refer to the new SpinEdits, which are what TypeChanged enables and
            // disables.
            nudValidateMinLength = CreateValidationLengthControl(nudValidateMinLengthOriginal);
            nudValidateMaxLength = CreateValidationLengthControl(nudValidateMaxLengthOriginal);
        }

        private DevExpress.XtraEditors.SpinEdit CreateValidationLengthControl(NumericUpDown source)
        {
            DevExpress.XtraEditors.SpinEdit c = new DevExpress.XtraEditors.SpinEdit();

            // Copies the range from the source, lets the user clear the box, and accepts integers
            // only.
            c.Properties.MinValue = source.Minimum;
            c.Properties.MaxValue = source.Maximum;
            c.Properties.AllowNullInput = DefaultBoolean.True;
            c.Properties.IsFloatValue = false;

            // Takes the source's first binding, so the source must have one; the designer gives
            // each original exactly one, on Value. The new binding targets Text with the same data
            // source, member and formatting flag.
            var b = source.DataBindings[0];
            c.DataBindings.Add("Text", b.DataSource, b.BindingMemberInfo.BindingMember, b.FormattingEnabled);

            c.Location = source.Location;
            c.Size = source.Size;
            c.TabIndex = source.TabIndex;
            c.TabStop = source.TabStop;
            this.pnValidationControls.Controls.Add(c);

            // The original stays in the panel but hidden, disabled and unbound, so only the
            // SpinEdit writes the property.
            source.Enabled = false;
            source.Visible = false;
            source.DataBindings.Clear();

            return c;
        }

        private void CreateStorageColumnControl()
        {
            // The combo takes the hidden text box's place, anchor, size and tab order in the
            // general panel.
            cbStorage = new DevExpress.XtraEditors.ComboBoxEdit();
            
            cbStorage.Anchor = tbColumnOriginal.Anchor;
            cbStorage.Location = tbColumnOriginal.Location;
            cbStorage.Name = "cbStorage";
            cbStorage.Size = tbColumnOriginal.Size;
            cbStorage.TabIndex = tbColumnOriginal.TabIndex;

            cbStorage.Properties.DropDownRows = 20;
            // Inserting Edit at index 0 moves the default dropdown button to index 1, which
            // ActionButtonIndex then points to. RefreshStorageCombobox shows the Edit button only
            // for a real column.
            cbStorage.Properties.Buttons.Insert(0,
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph) { Caption = "Edit" });
            // Values come only from the list; typing is disabled.
            cbStorage.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            cbStorage.Properties.ActionButtonIndex = 1;
            // Both buttons raise this event, and cbStorage_ButtonClick tells them apart by kind.
            cbStorage.Properties.ButtonClick += cbStorage_ButtonClick;
            
            pnGeneral.Controls.Add(cbStorage);
            tbColumnOriginal.Enabled = false;
            tbColumnOriginal.Visible = false;
        }

        private void InitStorageColumnControl()
        {
            #region SelectedStorageTable logic

            // Storage is editable only for a property of a class with exactly one table mapping
            // and no query view. Each other case shows a placeholder and leaves the combo
            // disabled. The checks run in this order, so a complex-parent property reports that
            // first even if its class is also unmapped. Without a parent class the combo stays
            // empty.
            editableStorage = false;
            if (ModifiedProperty.ParentClass != null)
            {
                if (ModifiedProperty.IsComplexParent)
                {
                    cbStorage.Text = "< Complex type property >";
                }
                else if (ModifiedClass.ClassMapping.TableMappings.Count == 0)
                {
                    cbStorage.Text = "< Class is not mapped >";
                }
                else if (ModifiedClass.ClassMapping.TableMappings.Count > 1)
                {
                    cbStorage.Text = "< Mapping to several tables is used >";
                }
                else if (!(string.IsNullOrEmpty(ModifiedClass.ClassMapping.QueryView)))
                {
                    cbStorage.Text = "< Query View is used for mapping >";
                }
                else
                {
                    // Uses the class's default table mapping, the same one
                    // cbStorage_EditValueChanged edits.
                    EntityTableMapping mapping = ModifiedClass
                        .ClassMapping
                        .GetDefaultTableMapping();

                    ColumnMapping columnMapping =
                        mapping
                            .ColumnMappings
                            .FirstOrDefault(mpr => mpr.Property == this.ModifiedProperty);

                    editableStorage = true;

                    // The "(None)" string comes first, then the storage entity's StorageColumn
                    // objects; the handlers tell them apart by type.
                    this.cbStorage.Properties.Items.Add("(None)");
                    this.cbStorage.Properties.Items.AddRange(mapping.StorageEntity.Columns);

                    if (columnMapping != null)
                        this.cbStorage.SelectedItem = columnMapping.Column;
                    else
                        this.cbStorage.SelectedItem = "(None)";
                }
            }

            cbStorage.Enabled = editableStorage;
            lbColumn.Enabled = editableStorage;
            #endregion

            // Subscribed only after the initial selection, so filling the combo does not rewrite
            // the mapping.
            cbStorage.EditValueChanged += cbStorage_EditValueChanged;
            RefreshStorageCombobox();
        }

        private void cbStorage_EditValueChanged(object sender, EventArgs e)
        {
            // A selected StorageColumn updates or creates this property's column mapping; anything
            // else, such as "(None)", removes it. Choosing column X for an unmapped property adds
            // new ColumnMapping(X, property), and going back to "(None)" removes it. These edits
            // reach the model right away, not in AcceptChanges.
            var mapping = ModifiedClass.ClassMapping.GetDefaultTableMapping();
            var columnMapping =
                mapping
                    .ColumnMappings
                    .FirstOrDefault(mpr => mpr.Property == this.ModifiedProperty);

            var selectedColumn = this.cbStorage.SelectedItem as StorageColumn;

            if (selectedColumn != null)
            {
                if (columnMapping != null)
                    columnMapping.Column = selectedColumn;
                else
                {
                    columnMapping = new ColumnMapping(selectedColumn, ModifiedProperty);
                    mapping.ColumnMappings.Add(columnMapping);
                }
            }
            else
            {
                if (columnMapping != null)
                    mapping.ColumnMappings.Remove(columnMapping);
            }

            RefreshStorageCombobox();
            this.cbStorage.Focus();
        }

        private void RefreshStorageCombobox()
        {
            // Runs only in the editable state, so the placeholders set by InitStorageColumnControl
            // stay as they are.
            if (editableStorage)
            {
                cbStorage.Enabled = !ModifiedProperty.IsComplexType;
                lbColumn.Enabled = cbStorage.Enabled;

                if (ModifiedProperty.IsComplexType)
                    cbStorage.Text = "< Complex type property >";
                else
                {
                    // When the type changes back from complex, the placeholder is reset to
                    // "(None)" with the handler detached. Otherwise this text change alone would
                    // run cbStorage_EditValueChanged, which treats any non-column value as
                    // "(None)" and removes the property's column mapping.
                    if (cbStorage.Text == "< Complex type property >")
                    {
                        this.cbStorage.EditValueChanged -= this.cbStorage_EditValueChanged;
                        cbStorage.Text = "(None)";
                        this.cbStorage.EditValueChanged += this.cbStorage_EditValueChanged;
                    }
                }
            }

            // The Edit button shows only for a StorageColumn, never for "(None)" or a placeholder.
            cbStorage.Properties.Buttons[0].Visible = cbStorage.SelectedItem is StorageColumn;
        }

        private void cbStorage_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // The Delete kind is ignored; only the Glyph (Edit) button acts, and only when a
            // column is selected.
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
            {
                return;
            }

            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
            {
                var selected = this.cbStorage.SelectedItem;
                var column = selected as StorageColumn;
                if (column != null)
                {
                    // Brackets the column editor call so the combo refreshes the column's text
                    // after the edit.
                    cbStorage.Properties.BeginUpdate();

                    ((EntityDeveloper.Storage.IStorageDialogProvider)Services.GetDialogProvider(Model)).ShowColumnEditor(column, true);

                    cbStorage.Properties.EndUpdate();
                }
            }
        }

        #endregion

        void nudPrecision_ValueChanged(object sender, EventArgs e)
        {
            // These handlers are wired to TextChanged, so they also run when TypeChanged sets the
            // text; they read that text, since the box's Value need not follow it yet.
            if (ModifiedProperty.PrecisionCanBeEdit)
            {
                // Empty text stores -1, the unset value TypeChanged tests for. Text that does not
                // parse as an int leaves Precision unchanged, and nothing is written when the type
                // does not allow precision.
                if (String.IsNullOrEmpty(nudPrecision.Text))
                    ModifiedProperty.Precision = -1;
                else if (int.TryParse(nudPrecision.Text, out int precision))
                    ModifiedProperty.Precision = precision;
            }
        }

        void nudScale_ValueChanged(object sender, EventArgs e)
        {
            // Same rule for Scale: empty gives -1, parseable text is stored, anything else is
            // ignored.
            if (ModifiedProperty.ScaleCanBeEdit)
            {
                if (String.IsNullOrEmpty(nudScale.Text))
                    ModifiedProperty.Scale = -1;
                else if (int.TryParse(nudScale.Text, out int scale))
                    ModifiedProperty.Scale = scale;
            }
        }

        private void nudMaxLength_ValueChanged(object sender, EventArgs e)
        {
            // Same rule for MaxLength: "" stores -1 and "200" stores 200.
            if (ModifiedProperty.MaxLengthCanBeEdit)
            {
                if (String.IsNullOrEmpty(nudMaxLength.Text))
                    ModifiedProperty.MaxLength = -1;
                else if (int.TryParse(nudMaxLength.Text, out int maxLength))
                    ModifiedProperty.MaxLength = maxLength;
            }
        }

        private void LoadOptions()
        {
            // With no key, all flags keep their default false, so every section starts collapsed.
            // A stored 0 collapses a section and any other integer expands it.
            RegistryKey rk = EditorHelper.GetRegistryKeyIfExists(Name);
            if (rk != null)
            {
                object o = rk.GetValue(ShowFacets);
                if (o != null)
                    this.facetsVisible = ((int) o != 0);

                o = rk.GetValue(ShowCodeGeneration);
                if (o != null)
                    this.codeGenVisible = ((int) o != 0);

                o = rk.GetValue(ShowValidation);
                if (o != null)
                    this.validationVisible = ((int) o != 0);
            }

            // Sections start expanded in the designer layout, and the Set methods apply relative
            // size changes. So only sections to collapse are applied; applying an expanded one
            // would add its height a second time.
            if (!this.facetsVisible)
                SetFacetsVisibility();

            if (!this.codeGenVisible)
                SetCodeGenVisibility();

            if (!this.validationVisible)
                SetValidationVisibility();
        }

        private void SaveOptions(object sender, FormClosingEventArgs e)
        {
            // Runs on the dialog's FormClosing and writes 1 or 0 per section under the same
            // frame-named key that LoadOptions reads.
            RegistryKey rk = EditorHelper.GetRegistryKey(Name);
            rk.SetValue(ShowFacets, facetsVisible ? 1 : 0);
            rk.SetValue(ShowCodeGeneration, codeGenVisible ? 1 : 0);
            rk.SetValue(ShowValidation, validationVisible ? 1 : 0);
        }

        /// <summary>
        /// Current expanded state of each section, false until LoadOptions reads the registry, and
        /// flipped by the Change methods.
        /// </summary>
        private bool facetsVisible;
        private bool codeGenVisible;
        private bool validationVisible;
        /// <summary>
        /// True only when InitStorageColumnControl found a single plain table mapping; it gates the
        /// enabling in RefreshStorageCombobox.
        /// </summary>
        private bool editableStorage;

        /// <summary>
        /// Built in code rather than by the designer, in place of tbColumnOriginal.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit cbStorage;
        private DevExpress.XtraEditors.SpinEdit nudValidateMinLength;
        private DevExpress.XtraEditors.SpinEdit nudValidateMaxLength;
        /// <summary>
        /// Column remembered by the ModifiedProperty setter; AcceptChanges removes it from storage
        /// if no mapping uses it anymore.
        /// </summary>
        private StorageColumn InitializeStorageColumn;
    }
}
