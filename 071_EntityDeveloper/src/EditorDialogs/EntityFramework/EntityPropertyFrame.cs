/*
 * Edits one entity property inside a dialog frame. It binds the property's facets, code-generation
 * and validation settings to controls, and keeps the property's column mapping in the class's
 * default table mapping in step with a storage-column drop-down. The base frame drives it through
 * overridden hooks: InitControlsValues fills lists and picks the current storage column,
 * TypeChanged enables only the settings the new type allows, and AcceptChanges writes back unbound
 * values and may drop the original column. Once the frame gets a parent, it hooks the dialog's key
 * and closing events and restores from the registry which of its three collapsible sections are
 * open. SetMappingSyncEnabled must be called before SetEditedProperty, which reads it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;

using System.Xml.Linq;

using EntityDeveloper.Storage;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.Mapping;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using EntityDeveloper;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
    internal class EntityPropertyFrame : PropertyFrame
    {
        #region Fields
        /// <summary>
        /// Registry value names under the frame's key. Each holds 1 or 0 for whether a section is
        /// expanded.
        /// </summary>
        private const string CONFIG_SHOW_FACETS = "ShowFacets";
        private const string CONFIG_SHOW_CODE_GENERATION = "ShowCodeGeneration";
        private const string CONFIG_SHOW_VALIDATION = "ShowValidation";
        /// <summary>
        /// Expanded flags for the three sections. They start false, and LoadFrameStates collapses
        /// any section whose flag is still false after reading the registry, so each flag matches
        /// what is on screen.
        /// </summary>
        bool isFacetsShow;
        bool isCodeGenerationShow;
        bool isValidationShow;
        /// <summary>
        /// True only when SetStorageColumn found exactly one plain table mapping and filled the
        /// drop-down with columns. Otherwise the drop-down shows a placeholder and stays disabled.
        /// </summary>
        bool isStorageColumnModified;
        /// <summary>
        /// Read by SetEditedProperty and TypeChanged. It decides whether the original column is
        /// remembered and whether unset lengths show the model defaults.
        /// </summary>
        bool mappingSyncEnabled;
        /// <summary>
        /// The column this property was mapped to when SetEditedProperty ran, set only while
        /// mapping sync is active. AcceptChanges removes it from its table if no table mapping
        /// still uses it.
        /// </summary>
        EntityDeveloper.EntityFramework.Storage.StorageColumn origStorageColumn;

        /// <summary>
        /// Created in code in place of the hidden tbColumnOriginal. It lists "(None)" plus the
        /// storage entity's columns, and has an extra Edit button.
        /// </summary>
        DevExpress.XtraEditors.ComboBoxEdit cbStorage;
        /// <summary>
        /// DevExpress spin editors created in place of the two validation-length NumericUpDowns, so
        /// the value can be left empty.
        /// </summary>
        DevExpress.XtraEditors.SpinEdit numValidateMinLengthEdit;
        DevExpress.XtraEditors.SpinEdit numValidateMaxLengthEdit;

        /// <summary>
        /// Disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion Fields

        #region Constructors

        public EntityPropertyFrame()
        {
            // The list fills, the storage combo and the spin helpers all rely on the designer
            // controls and bindings created here.
            InitializeComponent();

            this.cbGetter.Items.AddRange((object[])EnumExtension.GetCustomEnumNames(typeof(MemberAccess)));
            this.cbSetter.Items.AddRange((object[])EnumExtension.GetCustomEnumNames(typeof(MemberAccess)));

            // Items are the ValidationFormat enum values themselves rather than names, because
            // cbValidateFormat binds SelectedItem to ValidateFormat.
            this.cbValidateFormat.Items.AddRange(((ValidationFormat[])Enum.GetValues(typeof(ValidationFormat))).Cast<object>().ToArray());

            // The storage combo is built here but stays empty until SetStorageColumn runs from
            // InitControlsValues.
            InitStorageComboBox();
            EditHelpersInit();
        }

        #endregion Constructors

        #region Override Methods

        /// <summary>
        /// Builds the type list shown in the type selector, keyed by enum value with the enum name
        /// as text.
        /// </summary>
        protected override Dictionary<object, string> GetTypesList()
        {
            EntityModelSettings settings = EntityModel().Settings;
            Dictionary<object, string> types = new Dictionary<object, string>();
            foreach (EntityDataType type in Enum.GetValues(typeof(EntityDataType)))
            {
                // Every Geography* and Geometry* type is left out when the model targets Entity
                // Framework below Version6. All other types are always listed.
                if ((type == EntityDataType.Geography ||
                    type == EntityDataType.GeographyCollection ||
                    type == EntityDataType.GeographyLineString ||
                    type == EntityDataType.GeographyMultiLineString ||
                    type == EntityDataType.GeographyMultiPoint ||
                    type == EntityDataType.GeographyMultiPolygon ||
                    type == EntityDataType.GeographyPoint ||
                    type == EntityDataType.GeographyPolygon ||
                    type == EntityDataType.Geometry ||
                    type == EntityDataType.GeometryCollection ||
                    type == EntityDataType.GeometryLineString ||
                    type == EntityDataType.GeometryMultiLineString ||
                    type == EntityDataType.GeometryMultiPoint ||
                    type == EntityDataType.GeometryMultiPolygon ||
                    type == EntityDataType.GeometryPoint ||
                    type == EntityDataType.GeometryPolygon) && settings.EntityFrameworkVersion < EntityFrameworkVersion.Version6)
                {
                    continue;
                }

                types.Add(type, type.ToString());
            }
            return types;
        }

        protected override void InitControlsValues()
        {
            base.InitControlsValues();

            // Under Version1 the store-generated combo gets no items and is disabled together with
            // its label.
            if (EntityModel().Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
            {
                cbStoreGeneratedPattern.Items.AddRange(Enum.GetNames(typeof(StoreGeneratedPattern)));
            }
            else
            {
                cbStoreGeneratedPattern.Enabled = false;
                lbStoreGeneratedPattern.Enabled = false;
            }

            checkPrimaryKey.Enabled = EditedProperty().PrimaryKeyCanBeEdit;

            defaultValueLabel.Enabled = EditedProperty().DefaultValueCanBeEdit;
            defaultValueTextBox.Enabled = EditedProperty().DefaultValueCanBeEdit;

            // The concurrency checkbox has no data binding. It is loaded here and written back in
            // AcceptChanges, and only Fixed counts as checked.
            chkConcurrencyMode.Checked = (EditedProperty().ConcurrencyMode == EntityConcurrencyMode.Fixed);
            
            // Runs last, after the base has loaded the bound values.
            SetStorageColumn();
        }

        protected override void NameValueChanged()
        {
            // An empty BeginUpdate/EndUpdate pair only refreshes the storage combo's properties,
            // so it redraws after the name or key changes. Its items and selection are left as
            // they are.
            cbStorage.Properties.BeginUpdate();
            cbStorage.Properties.EndUpdate();
        }

        protected override void PrimaryKeyValueChanged()
        {
            cbStorage.Properties.BeginUpdate();
            cbStorage.Properties.EndUpdate();
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            // For a property its parent class does not yet contain, Required is derived from
            // Nullable. Properties that already exist keep their own setting.
            if (EditedProperty().ParentClass == null || !EditedProperty().ParentClass.Properties.Contains(EditedProperty()))
            {
                EditedProperty().ValidateRequired = !EditedProperty().Nullable;
            }
            EditedProperty().ConcurrencyMode = (chkConcurrencyMode.Checked) ? EntityConcurrencyMode.Fixed : EntityConcurrencyMode.None;

            // When mapping sync had recorded an original column and no table mapping of the parent
            // class still points at it, that column is removed from its storage table. An example
            // is after the user picked another column or "(None)".
            if (origStorageColumn != null && 
                !EditedProperty().IsComplexParent
                && !this.ParentEntityClass().ClassMapping.TableMappings.Any(PropertyIsMapped))
            {
                origStorageColumn.Parent.RemoveColumn(origStorageColumn, false);
            }
        }

        protected override void TypeChanged(object newType)
        {
            base.TypeChanged(newType);
            // The storage selector is re-evaluated first, because a switch to or from a complex
            // type changes whether it may be used.
            EnableStorageColumnSelector();

            // Types that do not allow a default value lose any typed default.
            if (!EditedProperty().DefaultValueCanBeEdit)
            {
                defaultValueTextBox.Text = null;
            }
            defaultValueLabel.Enabled = EditedProperty().DefaultValueCanBeEdit;
            defaultValueTextBox.Enabled = EditedProperty().DefaultValueCanBeEdit;

            lbMaxLength.Enabled = EditedProperty().MaxLengthCanBeEdit;
            nudMaxLength.Enabled = EditedProperty().MaxLengthCanBeEdit;

            chkUnicode.Enabled = EditedProperty().UnicodeCanBeEdit;
            chkFixedLength.Enabled = EditedProperty().FixedLengthCanBeEdit;

            lbPrecision.Enabled = EditedProperty().PrecisionCanBeEdit;
            nudPrecision.Enabled = EditedProperty().PrecisionCanBeEdit;

            lbScale.Enabled = EditedProperty().ScaleCanBeEdit;
            nudScale.Enabled = EditedProperty().ScaleCanBeEdit;

            lbValidateExpression.Enabled = EditedProperty().ValidateExpressionCanBeEdit;
            tbValidateExpression.Enabled = EditedProperty().ValidateExpressionCanBeEdit;

            lbValidateFormat.Enabled = EditedProperty().ValidateFormatCanBeEdit;
            cbValidateFormat.Enabled = EditedProperty().ValidateFormatCanBeEdit;

            chkValidateRequired.Enabled = EditedProperty().ValidateRequiredCanBeEdit;

            // The length and value labels' Enabled state is the source that the min/max labels and
            // editors below copy.
            lbValidateLength.Enabled = EditedProperty().ValidateLengthCanBeEdit;
            lbValidateMinLength.Enabled = lbValidateLength.Enabled;
            lbValidateMaxLength.Enabled = lbValidateLength.Enabled;
            numValidateMinLengthEdit.Enabled = lbValidateLength.Enabled;
            numValidateMaxLengthEdit.Enabled = lbValidateLength.Enabled;

            lbValidateValue.Enabled = EditedProperty().ValidateValueCanBeEdit;
            lbValidateMinValue.Enabled = lbValidateValue.Enabled;
            lbValidateMaxValue.Enabled = lbValidateValue.Enabled;
            tbValidateMinValue.Enabled = lbValidateValue.Enabled;
            tbValidateMaxValue.Enabled = lbValidateValue.Enabled;

            // A negative facet means unset. If the facet is editable and mapping sync is on, the
            // model default is shown; otherwise the box is blank. For example, MaxLength -1 with a
            // default length of 50 shows "50". Setting Text raises TextChanged, whose handler
            // writes the shown value back into the property.
            if (EditedProperty().MaxLength < 0)
            {
                nudMaxLength.Text = (EditedProperty().MaxLengthCanBeEdit && IsMappingSyncEnabled()) ? EntityModel().Settings.DefaultLength.ToString() : String.Empty;
            }
            else
            {
                nudMaxLength.Text = EditedProperty().MaxLength.ToString();
            }

            if (EditedProperty().Precision < 0)
            {
                nudPrecision.Text = (EditedProperty().PrecisionCanBeEdit && IsMappingSyncEnabled()) ? EntityModel().Settings.DefaultPrecision.ToString() : String.Empty;
            }
            else
            {
                nudPrecision.Text = EditedProperty().Precision.ToString();
            }
            if (EditedProperty().Scale < 0)
            {
                nudScale.Text = (EditedProperty().ScaleCanBeEdit && IsMappingSyncEnabled()) ? EntityModel().Settings.DefaultScale.ToString() : String.Empty;
            }
            else
            {
                nudScale.Text = EditedProperty().Scale.ToString();
            }
        }

        private void HandleParentChanged(object sender, EventArgs e)
        {
            // ParentChanged also fires when the frame is removed. Then there is no dialog to hook.
            if (Parent == null)
            {
                return;
            }
            ComponentEditorForm dlgBase = GetBaseDialog;
            if (dlgBase != null)
            {
                dlgBase.FormClosing += HandleDialogBaseFormClosing;
                // KeyPreview lets the dialog see Alt shortcuts before the focused control handles
                // them.
                dlgBase.KeyPreview = true;
                dlgBase.KeyDown += HandleDialogBaseKeyDown;
            }

            // Run only after the frame is parented, because collapsing a section resizes the base
            // dialog.
            LoadFrameStates();
        }

        #endregion Override Methods

        protected override void NullableCheckedChanged()
        {
            base.NullableCheckedChanged();
            // Required always follows the opposite of Nullable, overwriting any manual choice.
            chkValidateRequired.Checked = !checkNullable.Checked;
        }

        #region Event Methods

        private void HandleFacetsClick(object sender, EventArgs e)
        {
            ChangeFacetsVisible();
        }

        private void HandleCodeGenerationClick(object sender, EventArgs e)
        {
            ChangeCodeGenerationVisible();
        }

        private void HandleValidationClick(object sender, EventArgs e)
        {
            ChangeValidationVisible();
        }

        private void HandleDialogBaseKeyDown(object sender, KeyEventArgs e)
        {
            if (!e.Alt || e.Shift || e.Control) return;

            switch (e.KeyCode)
            {
                case Keys.A:
                    ChangeFacetsVisible();
                    break;

                case Keys.I:
                    ChangeCodeGenerationVisible();
                    break;

                case Keys.W:
                    ChangeValidationVisible();
                    break;
            }
        }

        #endregion Event Methods

        #region GroupControlEvents

        private void ChangeFacetsVisible()
        {
            isFacetsShow = !isFacetsShow;
            ApplyFacetsVisible();
        }

        /// <summary>
        /// Sections are stacked facets, code generation, validation from top to bottom. Resizing
        /// facets therefore moves the two panels below it.
        /// </summary>
        private void ApplyFacetsVisible()
        {
            int delta = ChangeGroupControlVisible(isFacetsShow, pnFacetsControls, btnFacetsGroup);
            pnFacets.Height += delta;
            pnCodeGen.Top += delta;
            pnValidation.Top += delta;
            // The button shows "-" when expanded and "+" when collapsed.
            btnFacetsGroup.Text = isFacetsShow ? "-" : "+";
        }

        private void ChangeCodeGenerationVisible()
        {
            isCodeGenerationShow = !isCodeGenerationShow;
            ApplyCodeGenerationVisible();
        }

        /// <summary>
        /// Only the validation panel lies below code generation, so only it moves.
        /// </summary>
        private void ApplyCodeGenerationVisible()
        {
            int delta = ChangeGroupControlVisible(isCodeGenerationShow, pnCodeGenControls, btnCodeGen);
            pnCodeGen.Height += delta;
            pnValidation.Top += delta;
            btnCodeGen.Text = isCodeGenerationShow ? "-" : "+";
        }

        private void ChangeValidationVisible()
        {
            isValidationShow = !isValidationShow;
            ApplyValidationVisible();
        }

        /// <summary>
        /// Validation is the last section, so no panel moves.
        /// </summary>
        private void ApplyValidationVisible()
        {
            int delta = ChangeGroupControlVisible(isValidationShow, pnValidationControls, btnValidation);
            pnValidation.Height += delta;
            btnValidation.Text = isValidationShow ? "-" : "+";
        }

        /// <summary>
        /// Returns the change in height. The 4 pixels of the inner panel stay as a strip when
        /// collapsed. For example, collapsing facets (inner panel 133) gives -129: pnFacets goes
        /// from 150 to 21, pnCodeGen.Top from 341 to 212, pnValidation.Top from 471 to 342.
        /// Expanding gives +129.
        /// </summary>
        private int ChangeGroupControlVisible(bool show, Panel pn, Button btn)
        {
            int delta;
            if (show)
            {
                delta = pn.Height - 4;
            }
            else
            {
                delta = -pn.Height + 4;
            }
            pn.Enabled = show;
            pn.Visible = show;

            // Uses GetBaseDialog without a check, so it expects the frame to sit in a dialog
            // already.
            ComponentEditorForm dlgBase = GetBaseDialog;
            Size minSize = dlgBase.MinimumSize;
            minSize.Height += delta;
            dlgBase.MinimumSize = minSize;
            // The dialog's height is cut only on collapse. On expand only its minimum height
            // grows.
            if (delta < 0)
            {
                dlgBase.Height += delta;
            }
            btn.Refresh();
            return delta;
        }

        /// <summary>
        /// Paint handler shared by the three 1-pixel separator panels. It draws a ControlDark line
        /// across each panel's top edge.
        /// </summary>
        private void HandleGroupControlPan(object sender, PaintEventArgs e)
        {
            Panel panel = (Panel)sender;
            Pen pen = new Pen(SystemColors.ControlDark);
            e.Graphics.DrawLine(pen, 0, 0, panel.Width, 0);
        }


        #endregion GroupControlEvents

        #region EditHelpers
        private void EditHelpersInit()
        {
            numValidateMinLengthEdit = CreateEditHelper(nudValidateMinLength);
            numValidateMaxLengthEdit = CreateEditHelper(nudValidateMaxLength);
        }

        /// <summary>
        /// Replaces a NumericUpDown with a SpinEdit that allows empty input. The range, the first
        /// data binding (rebound to Text), position, size and tab order are copied over. The
        /// original's bindings are cleared so the property is not bound twice. The control must
        /// have at least one binding.
        /// </summary>
        private SpinEdit CreateEditHelper(NumericUpDown ud)
        {
            SpinEdit edit = new SpinEdit();
            edit.Properties.MinValue = ud.Minimum;
            edit.Properties.MaxValue = ud.Maximum;
            edit.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            edit.Properties.IsFloatValue = false;
            Binding binding = ud.DataBindings[0];
            // The binding moves to Text so that an empty editor can be shown and typed.
            edit.DataBindings.Add("Text", binding.DataSource, binding.BindingMemberInfo.BindingMember, binding.FormattingEnabled);
            edit.Location = ud.Location;
            edit.Size = ud.Size;
            edit.TabIndex = ud.TabIndex;
            edit.TabStop = ud.TabStop;
            pnValidationControls.Controls.Add(edit);
            ud.Enabled = false;
            ud.Visible = false;
            ud.DataBindings.Clear();
            return edit;
        }

        private void InitStorageComboBox()
        {
            cbStorage = new ComboBoxEdit();
            cbStorage.Anchor = tbColumnOriginal.Anchor;
            cbStorage.Location = tbColumnOriginal.Location;
            cbStorage.Name = "cbStorage";
            cbStorage.Size = tbColumnOriginal.Size;
            cbStorage.TabIndex = tbColumnOriginal.TabIndex;
            cbStorage.Properties.DropDownRows = 20;
            // The Edit glyph is inserted at index 0, which pushes the default drop-down button to
            // index 1. That is why ActionButtonIndex is 1 below, and why
            // EnableStorageColumnSelector toggles Buttons[0].
            cbStorage.Properties.Buttons.Insert(0, new EditorButton(ButtonPredefines.Glyph)
            {
                Caption = "Edit",
            });

            // The editor text cannot be typed, so only listed items or placeholder texts set in
            // code can appear.
            cbStorage.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            cbStorage.Properties.ActionButtonIndex = 1;
            cbStorage.Properties.ButtonClick += Handle_cbStorage_ButtonClick;
            pnGeneral.Controls.Add(cbStorage);

            // tbColumnOriginal serves only as a layout template for cbStorage and is hidden
            // afterwards.
            this.tbColumnOriginal.Enabled = false;
            this.tbColumnOriginal.Visible = false;
        }

        private void SetStorageColumn()
        {
            isStorageColumnModified = false;

            // The drop-down becomes usable only when the property lies in an entity class with
            // exactly one table mapping and no query view. Every other case shows a placeholder
            // and leaves it disabled. Without a parent class it stays empty.
            if (EditedProperty().ParentClass != null)
            {
                if (EditedProperty().IsComplexParent)
                {
                     cbStorage.Text = "< Complex type property >";
                }
                else if (ParentEntityClass().ClassMapping.TableMappings.Count == 0)
                {
                    cbStorage.Text = "< Class is not mapped >";
                }
                else if (ParentEntityClass().ClassMapping.TableMappings.Count > 1)
                {
                    cbStorage.Text = "< Mapping to several tables is used >";
                }
                else if (!string.IsNullOrEmpty(ParentEntityClass().ClassMapping.QueryView))
                {
                    cbStorage.Text = "< Query View is used for mapping >";
                }
                else
                {
                    EntityTableMapping mapping = ParentEntityClass().ClassMapping.GetDefaultTableMapping();
                    // At most the first mapping for this property is used.
                    ColumnMapping column = mapping.ColumnMappings.FirstOrDefault(
                            m => m.Property == EditedProperty());

                    isStorageColumnModified = true;
                    cbStorage.Properties.Items.Add("(None)");
                    cbStorage.Properties.Items.AddRange(mapping.StorageEntity.Columns);

                    if (column != null)
                    {
                        // The mapped column is selected if one exists, otherwise "(None)".
                        cbStorage.SelectedItem = (object)column.Column;
                    }
                    else
                    {
                        cbStorage.SelectedItem = "(None)";
                    }
                }
            }

            cbStorage.Enabled = isStorageColumnModified;
            lbColumn.Enabled = isStorageColumnModified;

            // Attached only after the initial selection, so loading the frame does not change the
            // mapping.
            cbStorage.EditValueChanged += Handle_cbStorage_SelectedIndexChanged;

            EnableStorageColumnSelector();
        }

        private bool PropertyIsMapped(TableMapping tableMapping)
        {
            // Used by AcceptChanges. True if any column mapping of the table mapping points to the
            // original column.
            return tableMapping.ColumnMappings.Any(IsStorageColumnMapped);
        }

        private bool IsStorageColumnMapped(ColumnMapping columnMapping)
        {
            return Equals(columnMapping.Column, origStorageColumn);
        }

        /// <summary>
        /// A column choice updates this property's existing column mapping or adds a new one.
        /// Choosing "(None)", a string, makes the cast give null and removes the mapping. The
        /// property therefore has at most one mapping in the default table mapping after each
        /// choice.
        /// </summary>
        private void Handle_cbStorage_SelectedIndexChanged(object sender, EventArgs e)
        {
            EntityTableMapping mapping = ParentEntityClass().ClassMapping.GetDefaultTableMapping();
            ColumnMapping column = mapping.ColumnMappings.FirstOrDefault(c => c.Property == EditedProperty());
            StorageColumn storage = cbStorage.SelectedItem as StorageColumn;

            if (storage != null)
            {
                if (column != null)
                {
                    column.Column = storage;
                }
                else
                {
                    column = new ColumnMapping(storage, EditedProperty());
                    mapping.ColumnMappings.Add(column);
                }
            }
            else if (column != null)
            {
                mapping.ColumnMappings.Remove(column);
            }
            EnableStorageColumnSelector();
            cbStorage.Focus();
        }

        private void EnableStorageColumnSelector()
        {
            // Only in the one-table case set up by SetStorageColumn. Complex-type properties show
            // a placeholder and disable the drop-down.
            if (isStorageColumnModified)
            {
                cbStorage.Enabled = !EditedProperty().IsComplexType;
                lbColumn.Enabled = cbStorage.Enabled;
                if (EditedProperty().IsComplexType)
                {
                    cbStorage.Text = "< Complex type property >";
                }
                else
                {
                    // When the type changes back from a complex type, the placeholder becomes
                    // "(None)". The handler is detached meanwhile so this text change does not
                    // touch the mapping.
                    if (cbStorage.Text == "< Complex type property >")
                    {
                        cbStorage.EditValueChanged -= Handle_cbStorage_SelectedIndexChanged;
                        cbStorage.Text = "(None)";
                        cbStorage.EditValueChanged += Handle_cbStorage_SelectedIndexChanged;
                    }
                }
            }
            // Edit shows only while a real column is selected, not "(None)" or a placeholder.
            cbStorage.Properties.Buttons[0].Visible = cbStorage.SelectedItem is StorageColumn;
        }

        private void Handle_cbStorage_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The drop-down button is handled by the control itself.
            if (e.Button.Kind == ButtonPredefines.Combo)
            {
                return;
            }
            if (e.Button.Kind == ButtonPredefines.Glyph)
            {
                StorageColumn storage = cbStorage.SelectedItem as StorageColumn;
                if (storage != null)
                {
                    // The update pair around the column editor refreshes the drop-down once
                    // editing ends.
                    cbStorage.Properties.BeginUpdate();
                    ((IStorageDialogProvider)Services.GetDialogProvider(EntityModel())).ShowColumnEditor(storage, true);
                    cbStorage.Properties.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Writes the precision back only when the type allows it. An empty box stores -1, the
        /// unset marker TypeChanged checks for, and any other text stores the control's Value.
        /// </summary>
        private void Handle_precisionEditForEnter_TextChanged(object sender, EventArgs e)
        {
            if (EditedProperty().PrecisionCanBeEdit)
            {
                if (string.IsNullOrEmpty(nudPrecision.Text))
                {
                    EditedProperty().Precision = -1;
                }
                else
                {
                    EditedProperty().Precision = (int)nudPrecision.Value;
                }
            }
        }

        /// <summary>
        /// Same rule as precision: editable only, and empty stores -1.
        /// </summary>
        private void Handle_scaleEditForEnter_TextChanged(object sender, EventArgs e)
        {
            if (EditedProperty().ScaleCanBeEdit)
            {
                if (string.IsNullOrEmpty(nudScale.Text))
                {
                    EditedProperty().Scale = -1;
                }
                else
                {
                    EditedProperty().Scale = (int)nudScale.Value;
                }
            }
        }

        /// <summary>
        /// The designer range is -1 up to int.MaxValue, so the int cast cannot overflow. An empty
        /// box stores -1.
        /// </summary>
        private void Handle_tbMaxLength_TextChanged(object sender, EventArgs e)
        {
            if (EditedProperty().MaxLengthCanBeEdit)
            {
                if (string.IsNullOrEmpty(nudMaxLength.Text))
                {
                    EditedProperty().MaxLength = -1;
                }
                else
                {
                    EditedProperty().MaxLength = (int)nudMaxLength.Value;
                }
            }
        }
        #endregion EditHelpers

        #region Frame States
        /// <summary>
        /// Reads each section flag from the frame's registry key, using the frame Name as the key.
        /// A missing key or value leaves the flag false, so that section is collapsed. Values are
        /// cast to int, as written by HandleDialogBaseFormClosing.
        /// </summary>
        private void LoadFrameStates()
        {
            RegistryKey key = EditorHelper.GetRegistryKeyIfExists(Name);
            if (key != null)
            {
                var value = key.GetValue(CONFIG_SHOW_FACETS);
                if (value != null)
                {
                    isFacetsShow = (int)value != 0;
                }
                value = key.GetValue(CONFIG_SHOW_CODE_GENERATION);
                if (value != null)
                {
                    isCodeGenerationShow = (int)value != 0;
                }
                value = key.GetValue(CONFIG_SHOW_VALIDATION);
                if (value != null)
                {
                    isValidationShow = (int)value != 0;
                }
            }
            // The designer opens all sections expanded, so only sections that should be closed are
            // toggled.
            if (!isFacetsShow)
            {
                ApplyFacetsVisible();
            }
            if (!isCodeGenerationShow)
            {
                ApplyCodeGenerationVisible();
            }
            if (!isValidationShow)
            {
                ApplyValidationVisible();
            }
        }

        /// <summary>
        /// Saves the three section states as 1 or 0 each time the dialog closes, for
        /// LoadFrameStates next time.
        /// </summary>
        private void HandleDialogBaseFormClosing(object sender, FormClosingEventArgs e)
        {
            RegistryKey key = EditorHelper.GetRegistryKey(Name);
            key.SetValue(CONFIG_SHOW_FACETS, isFacetsShow ? 1 : 0);
            key.SetValue(CONFIG_SHOW_CODE_GENERATION, isCodeGenerationShow ? 1 : 0);
            key.SetValue(CONFIG_SHOW_VALIDATION, isValidationShow ? 1 : 0);
        }
        #endregion Frame States

        #region Properties
        public bool IsMappingSyncEnabled()
        {
            return mappingSyncEnabled;
        }

        public void SetMappingSyncEnabled(bool value)
        {
            mappingSyncEnabled = value;
        }

        public EntityContextModel EntityModel()
        {
            // The base Model is expected to be an EntityContextModel. Any other type throws on the
            // cast.
            return (EntityContextModel)base.Model;
        }

        public void SetEntityModel(EntityContextModel value)
        {
            base.Model = value;
        }

        public EntityProperty EditedProperty()
        {
            return (EntityProperty)base.ModifiedProperty;
        }

        public void SetEditedProperty(EntityProperty value)
        {
            // The property must not be null, because IsComplexParent is read right after.
            base.ModifiedProperty = value;
            if (!value.IsComplexParent)
            {
                // The original column is taken from the first table mapping only when the sync
                // service is active and mapping sync is enabled on this frame. Otherwise
                // origStorageColumn stays null and AcceptChanges removes nothing.
                if (ParentEntityClass() != null &&
                    Services.GetModelMappingSyncService(ParentEntityClass().Model).Active &&
                    IsMappingSyncEnabled() &&
                    ParentEntityClass().ClassMapping.TableMappings.Count > 0)
                {
                    ColumnMapping columnMapping = ParentEntityClass().ClassMapping.TableMappings.First().ColumnMappings.FirstOrDefault(m => m.Property == EditedProperty());
                    if (columnMapping != null)
                    {
                        this.origStorageColumn = (StorageColumn) columnMapping.Column;
                    }
                }
            }
        }

        public EntityClass ParentEntityClass()
        {
            // Null when the parent is not an EntityClass or is missing. Callers in the storage
            // code expect an entity class.
            return EditedProperty().ParentClass as EntityClass;
        }

        #endregion Properties

        #region  Dispose

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container's components before the base disposes the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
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
            this.nudValidateMaxLength = new System.Windows.Forms.NumericUpDown();
            this.nudValidateMinLength = new System.Windows.Forms.NumericUpDown();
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
            System.Windows.Forms.Label getterLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label setterLabel = new System.Windows.Forms.Label();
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
            ((System.ComponentModel.ISupportInitialize)(this.nudValidateMaxLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudValidateMinLength)).BeginInit();
            this.SuspendLayout();
            // 
            // srcProperty
            // 
            this.srcProperty.DataSource = typeof (EntityDeveloper.EntityFramework.EntityProperty);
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
            this.btnFacetsGroup.Click += new System.EventHandler(this.HandleFacetsClick);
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
            this.pnFacets.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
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
            this.pnFacetsLine.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnFacetsLine.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnFacetsLine.Location = new System.Drawing.Point(71, 10);
            this.pnFacetsLine.Name = "pnFacetsLine";
            this.pnFacetsLine.Size = new System.Drawing.Size(272, 1);
            this.pnFacetsLine.TabIndex = 45;
            this.pnFacetsLine.Paint += new System.Windows.Forms.PaintEventHandler(this.HandleGroupControlPan);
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
            this.nudMaxLength.Size = new System.Drawing.Size(218, 21);
            this.nudMaxLength.TabIndex = 3;
            this.nudMaxLength.TextChanged += new System.EventHandler(this.Handle_tbMaxLength_TextChanged);
            // 
            // nudScale
            // 
            this.nudScale.Location = new System.Drawing.Point(120, 109);
            this.nudScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.nudScale.Name = "nudScale";
            this.nudScale.Size = new System.Drawing.Size(218, 21);
            this.nudScale.TabIndex = 9;
            this.nudScale.TextChanged += new System.EventHandler(this.Handle_scaleEditForEnter_TextChanged);
            // 
            // nudPrecision
            // 
            this.nudPrecision.Location = new System.Drawing.Point(120, 83);
            this.nudPrecision.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.nudPrecision.Name = "nudPrecision";
            this.nudPrecision.Size = new System.Drawing.Size(218, 21);
            this.nudPrecision.TabIndex = 7;
            this.nudPrecision.TextChanged += new System.EventHandler(this.Handle_precisionEditForEnter_TextChanged);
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
            this.pnGeneral.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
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
            this.pnCodeGen.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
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
            this.btnCodeGen.Click += new System.EventHandler(this.HandleCodeGenerationClick);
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
            this.pnCodeGenLine.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnCodeGenLine.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnCodeGenLine.Location = new System.Drawing.Point(123, 10);
            this.pnCodeGenLine.Name = "pnCodeGenLine";
            this.pnCodeGenLine.Size = new System.Drawing.Size(220, 1);
            this.pnCodeGenLine.TabIndex = 48;
            this.pnCodeGenLine.Paint += new System.Windows.Forms.PaintEventHandler(this.HandleGroupControlPan);
            // 
            // pnValidation
            // 
            this.pnValidation.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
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
            this.btnValidation.Click += new System.EventHandler(this.HandleValidationClick);
            // 
            // pnValidationControls
            // 
            this.pnValidationControls.Controls.Add(this.nudValidateMaxLength);
            this.pnValidationControls.Controls.Add(this.nudValidateMinLength);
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
            // nudValidateMaxLength
            // 
            this.nudValidateMaxLength.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.srcProperty, "ValidateMaxLength", true));
            this.nudValidateMaxLength.Location = new System.Drawing.Point(242, 63);
            this.nudValidateMaxLength.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.nudValidateMaxLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.nudValidateMaxLength.Name = "nudValidateMaxLength";
            this.nudValidateMaxLength.Size = new System.Drawing.Size(95, 21);
            this.nudValidateMaxLength.TabIndex = 10;
            // 
            // nudValidateMinLength
            // 
            this.nudValidateMinLength.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.srcProperty, "ValidateMinLength", true));
            this.nudValidateMinLength.Location = new System.Drawing.Point(120, 63);
            this.nudValidateMinLength.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.nudValidateMinLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.nudValidateMinLength.Name = "nudValidateMinLength";
            this.nudValidateMinLength.Size = new System.Drawing.Size(90, 21);
            this.nudValidateMinLength.TabIndex = 8;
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
            this.pnValidationLine.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnValidationLine.Location = new System.Drawing.Point(89, 10);
            this.pnValidationLine.Name = "pnValidationLine";
            this.pnValidationLine.Size = new System.Drawing.Size(254, 1);
            this.pnValidationLine.TabIndex = 48;
            this.pnValidationLine.Paint += new System.Windows.Forms.PaintEventHandler(this.HandleGroupControlPan);
            // 
            // EntityPropertyFrame
            // 
            this.Controls.Add(this.pnValidation);
            this.Controls.Add(this.pnCodeGen);
            this.Controls.Add(this.pnGeneral);
            this.Controls.Add(this.pnFacets);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.EntityPropertyDialog;
            this.MinimumSize = new System.Drawing.Size(344, 233);
            this.Name = "EntityPropertyFrame";
            this.Size = new System.Drawing.Size(353, 625);
            this.ParentChanged += new global::System.EventHandler(this.HandleParentChanged);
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
            ((System.ComponentModel.ISupportInitialize)(this.nudValidateMaxLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudValidateMinLength)).EndInit();
            this.ResumeLayout(false);

        }



        /// <summary>
        /// Bound to Getter and Setter and filled with MemberAccess names in the constructor.
        /// </summary>
        private System.Windows.Forms.ComboBox cbGetter;
        private System.Windows.Forms.ComboBox cbSetter;
        private System.Windows.Forms.TextBox defaultValueTextBox;
        private System.Windows.Forms.Label defaultValueLabel;
        private System.Windows.Forms.Button btnFacetsGroup;
        private System.Windows.Forms.CheckBox chkConcurrencyMode;
        /// <summary>
        /// The facets section: header label, toggle button, separator line and the inner controls
        /// panel collapsed by ApplyFacetsVisible.
        /// </summary>
        private System.Windows.Forms.Panel pnFacets;
        private System.Windows.Forms.Label lbFacets;
        private System.Windows.Forms.Panel pnFacetsLine;
        private System.Windows.Forms.Panel pnFacetsControls;
        /// <summary>
        /// The three facet editors write back through their TextChanged handlers, not through data
        /// binding.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudMaxLength;
        private System.Windows.Forms.NumericUpDown nudScale;
        private System.Windows.Forms.NumericUpDown nudPrecision;
        private System.Windows.Forms.Label lbScale;
        private System.Windows.Forms.CheckBox chkFixedLength;
        private System.Windows.Forms.CheckBox chkUnicode;
        private System.Windows.Forms.Label lbPrecision;
        private System.Windows.Forms.Label lbMaxLength;
        private System.Windows.Forms.Panel pnGeneral;
        /// <summary>
        /// Hidden at run time. It only provides the position, size, anchor and tab index for
        /// cbStorage.
        /// </summary>
        private System.Windows.Forms.TextBox tbColumnOriginal;
        private System.Windows.Forms.Label lbColumn;
        private System.Windows.Forms.ComboBox cbStoreGeneratedPattern;
        private System.Windows.Forms.Label lbStoreGeneratedPattern;
        /// <summary>
        /// Code-generation section, moved by facets toggles and collapsed by
        /// ApplyCodeGenerationVisible.
        /// </summary>
        private System.Windows.Forms.Panel pnCodeGen;
        private System.Windows.Forms.Label lbCodeGen;
        private System.Windows.Forms.Button btnCodeGen;
        private System.Windows.Forms.Panel pnCodeGenControls;
        private System.Windows.Forms.Panel pnCodeGenLine;
        /// <summary>
        /// Validation section, the lowest of the three, collapsed by ApplyValidationVisible.
        /// </summary>
        private System.Windows.Forms.Panel pnValidation;
        private System.Windows.Forms.Label lbValidation;
        private System.Windows.Forms.Button btnValidation;
        private System.Windows.Forms.Panel pnValidationControls;
        /// <summary>
        /// Hidden with their bindings cleared by CreateEditHelper. The SpinEdit helpers take their
        /// place.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudValidateMaxLength;
        private System.Windows.Forms.NumericUpDown nudValidateMinLength;
        private System.Windows.Forms.ComboBox cbValidateFormat;
        private System.Windows.Forms.Label lbValidateFormat;
        private System.Windows.Forms.CheckBox chkValidateRequired;
        private System.Windows.Forms.Label lbValidateMaxValue;
        private System.Windows.Forms.Label lbValidateMinValue;
        private System.Windows.Forms.TextBox tbValidateMaxValue;
        private System.Windows.Forms.TextBox tbValidateMinValue;
        private System.Windows.Forms.Label lbValidateMaxLength;
        private System.Windows.Forms.Label lbValidateMinLength;
        private System.Windows.Forms.Label lbValidateValue;
        private System.Windows.Forms.Label lbValidateLength;
        private System.Windows.Forms.TextBox tbValidateExpression;
        private System.Windows.Forms.Label lbValidateExpression;
        /// <summary>
        /// Separator panels like this one are painted by HandleGroupControlPan.
        /// </summary>
        private System.Windows.Forms.Panel pnValidationLine;

        #endregion

        #endregion Dispose
    }
}
