/*
 * Edits one inheritance link between two entity classes of a model. Setting ModifiedInheritance
 * fills the base, derived and type lists from the model and its EF Core version. After that, each
 * combo handler writes the new selection straight onto the inheritance and refreshes the visible
 * panels. The type list's selected index is read as an InheritanceType, and UpdateControls uses it
 * to show either the discriminator groups (Table per Hierarchy) or the key column grid (Table per
 * Type). AcceptChanges validates both ends and copies the type, discriminator values and column
 * settings onto the entity classes. The discriminator column name sits in a button edit that shows
 * a grey italic default name as a watermark while empty.
 */
namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
	using System;
	using Devart.Shell.Utils.Diagnostics;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Linq;
	using EntityDeveloper.EditorDialogs;
	using DevExpress.XtraEditors.Controls;
	using EntityDeveloper.Editors;
	using DevExpress.LookAndFeel;
	using DevExpress.Utils;
	using DevExpress.XtraEditors;

	public class EntityInheritanceFrame : BaseDialogFrame
	{
		/// <summary>
		/// Starts true, so only a first assignment of false through EditableInheritanceEnds changes
		/// state and disables the class pickers.
		/// </summary>
		private bool editableInheritanceEnds = true;

		/// <summary>
		/// Class selections are written onto this object as soon as the combo boxes change, not
		/// only in AcceptChanges.
		/// </summary>
		private EntityInheritance inheritance;
		/// <summary>
		/// Created in Initialize, so it stays null until ModifiedInheritance is set; ResetKeyGrid
		/// checks for that.
		/// </summary>
		private EntityColumnMappingGrid keyColumnsGrid;
		/// <summary>
		/// Takes tbColumn's place, size, anchor and tab order; tbColumn stays in the group but
		/// hidden.
		/// </summary>
		private AdvancedButtonEdit columnEdit;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected ComboBox cbBaseClass;
		protected ComboBox cbDerivedClass;
		protected Label lbDerivedClass;
		protected Label lbBaseClass;
		private ComboBox cbType;
		private Label lbType;
		private TextBox tbColumn;
		private GroupBox gbDiscriminator;
		private Label label1;
		private ComboBox cbDiscriminatorType;
		private TextBox tbDerivDiscrValue;
		private TextBox tbBaseDiscrValue;
		private Label lbDerivDiscrValue;
		private Label lbBaseDiscrValue;
		private GroupBox gbDiscriminatorValue;
		private GroupBox gbGeneral;
		private GroupBox gbKey;
		private EntityDeveloper.FixedPanel pnKeyColumns;
		private Label lbDiscriminatorColumn;

		public EntityInheritanceFrame() : base("Inheritance Editor")
		{
			InitializeComponent();

			// AcceptChanges casts the selected item back to EntityDataType, so the list holds the
			// enum values themselves.
			foreach (EntityDataType type in EntityDataTypeConverter.SupportedDataTypes)
				cbDiscriminatorType.Items.Add(type);

			columnEdit = new AdvancedButtonEdit();
			columnEdit.LookAndFeel.UseDefaultLookAndFeel = false;
			columnEdit.LookAndFeel.Style = LookAndFeelStyle.Style3D;
			columnEdit.Location = tbColumn.Location;
			columnEdit.Size = tbColumn.Size;
			columnEdit.Anchor = tbColumn.Anchor;
			columnEdit.TabIndex = tbColumn.TabIndex;
			// ProcessCmdKey also catches Alt+E for the whole frame and presses this same button.
			columnEdit.Properties.Buttons[0].Shortcut = new KeyShortcut(Keys.Alt | Keys.E);
			columnEdit.Properties.Buttons[0].ToolTip = 
				"Column Editor  Alt+E";
			columnEdit.ButtonClick += new ButtonPressedEventHandler(BaseColumn_ButtonClick);
			// Same Enter and Leave handlers as tbColumn, which toggle the watermark.
			columnEdit.Enter += new EventHandler(EntityInheritanceFrame_Enter);
			columnEdit.Leave += new EventHandler(EntityInheritanceFrame_Leave);

			tbColumn.Visible = false;
			gbDiscriminator.Controls.Add(columnEdit);

			// resize
			gbKey.Location = gbDiscriminatorValue.Location;
			// gbKey takes the discriminator value slot and reaches down to where gbDiscriminator
			// ends. With the designer values it is 302 - 130 = 172 high. It shares this area with
			// the discriminator groups because UpdateControls shows it only for Table per Type and
			// shows them only for Table per Hierarchy.
			gbKey.Size = new Size(gbKey.Size.Width, gbDiscriminator.Bottom - gbKey.Top);
			// a strange of resize panel when do it at one time.
			int gbKeyHig = gbKey.Size.Height;
			// gbKey is anchored top and bottom, so changing the frame height (450 to 311 here)
			// would also change gbKey's height; the saved height is put back on the next line.
			Height = gbDiscriminator.Bottom + 9;
			gbKey.Size = new Size(gbKey.Size.Width, gbKeyHig);
		}

		/// <summary>
		/// Each assignment runs Initialize, which appends to cbBaseClass and cbType without
		/// clearing them first.
		/// </summary>
		public EntityInheritance ModifiedInheritance
		{
			get
			{
				return inheritance;
			}
			set
			{
				inheritance = value;
				Initialize();
			}
		}

		private void Initialize()
		{
			// With no base class yet, the first model class becomes the default, so the derived
			// list below has a base to filter against.
			if (inheritance.BaseClass == null && inheritance.Model.Classes.Count > 0)
				inheritance.BaseClass = inheritance.Model.Classes[0];

			List<Class> sortedClasses = inheritance.Model.Classes.ToList<Class>();
			sortedClasses.Sort(delegate(Class left, Class right)
			{
				return string.Compare(left.Name, right.Name);
			});

			// Adding items selects nothing. The derived list is loaded only after BaseClass is
			// settled, because LoadEntityDerivedClasses reads it.
			cbBaseClass.Items.AddRange(sortedClasses.ToArray());
			LoadEntityDerivedClasses();

			// This raises baseClass_SelectedIndexChanged, which returns at once because the item
			// already equals inheritance.BaseClass.
			cbBaseClass.SelectedItem = inheritance.BaseClass;
			cbDerivedClass.SelectedItem = inheritance.DerivedClass;

			EntityModelSettings modelSettings = (EntityModelSettings)inheritance.Model.Settings;
			// The choices in cbType are a prefix of TypeDescriptions, so SelectedIndex can be cast
			// straight to InheritanceType. Older versions get a shorter, disabled list.
			if (modelSettings.EntityFrameworkCoreVersion >= EntityFrameworkCoreVersion.Version7)
			{
				// the full range of supported inheritance relationships
				cbType.Items.AddRange(Inheritance.TypeDescriptions);
				// Setting SelectedIndex fires cbType_SelectedIndexChanged. The grid does not exist
				// yet, so ResetKeyGrid skips its refresh, and the grid is bound further down.
				cbType.SelectedIndex = (int)inheritance.Type;
				cbType.Enabled = true;
			}
			else if (modelSettings.EntityFrameworkCoreVersion >= EntityFrameworkCoreVersion.Version5)
			{
				// supported inheritance relationships do not include the Table per Hierarchy Context without entity classes scenario
				if (inheritance.Type != InheritanceType.TablePerHierarchyContextWithoutEntity)
					cbType.Items.AddRange(Inheritance.TypeDescriptions.Take(2).ToArray());
				else
					cbType.Items.AddRange(Inheritance.TypeDescriptions);
				// In the two-item list, TablePerHierarchy and TablePerType sit at indexes 0 and 1.
				cbType.SelectedIndex = (int)inheritance.Type;
				cbType.Enabled = true;
			}
			else
			{
				// supported inheritance relationships include Table per Hierarchy : discriminator column only
				if (inheritance.Type == InheritanceType.TablePerHierarchy)
				{
					cbType.Items.Add(Inheritance.TypeDescriptions.First());
					cbType.SelectedIndex = 0;
				}
				// and Table per Type
				else if (inheritance.Type == InheritanceType.TablePerType)
				{
					cbType.Items.AddRange(Inheritance.TypeDescriptions.Take(2).ToArray());
					cbType.SelectedIndex = 1;
				}
				else
				{
					// The full list keeps the index equal to the enum value, so the cast in
					// AcceptChanges and UpdateControls reads the stored type.
					cbType.Items.AddRange(Inheritance.TypeDescriptions);
					cbType.SelectedIndex = (int)inheritance.Type;
				}
				// This runs after SelectedIndex, so it overrides the Enabled value UpdateControls
				// set through the change handler. A later base class change runs UpdateControls
				// again and can re-enable the list.
				cbType.Enabled = false;
			}

			// The grid is bound to the inheritance itself, so key column edits reach the model
			// without AcceptChanges.
			keyColumnsGrid = new EntityColumnMappingGrid() { Dock = DockStyle.Fill };
			keyColumnsGrid.DataSource = ModifiedInheritance;
			pnKeyColumns.Controls.Add(keyColumnsGrid);
		}

		public override void AcceptChanges()
		{
			if (inheritance.BaseClass == null)
				throw new EDApplicationException("Base class cannot be empty.");
			if (inheritance.DerivedClass == null)
				throw new EDApplicationException("Derived class cannot be empty.");

			// The index maps to the enum because every list in Initialize and UpdateControls is a
			// prefix of TypeDescriptions.
			inheritance.Type = (InheritanceType)cbType.SelectedIndex;

			// Only Table per Hierarchy writes anything here; other types keep only the Type set
			// above.
			if (inheritance.Type == InheritanceType.TablePerHierarchy)
			{
				string baseValue = tbBaseDiscrValue.Text.Trim();
				string derivedValue = tbDerivDiscrValue.Text.Trim();

                // Values are compared after trimming, so " A" and "A" clash, while two empty
                // values are allowed.
                if ((baseValue != "") && (baseValue == derivedValue))
                    throw new EDApplicationException("Discriminator values for base and derived classes should not be the same.");

				EntityClass etBase = (EntityClass)inheritance.BaseClass;
                etBase.DiscriminatorValue = baseValue;
                // The column name and type are written only when the base class has no base
                // inheritance of its own, the same condition UpdateControls uses to show this
                // group.
                if (gbDiscriminator.Visible)
                {
                    // While the watermark shows, this writes an empty name rather than the grey
                    // default text.
                    etBase.Discriminator.Column.Name = GetDiscriminatorColumnName();
                    etBase.Discriminator.Type = (EntityDataType)cbDiscriminatorType.SelectedItem;
                }

                EntityClass etDerived = (EntityClass)inheritance.DerivedClass;
				etDerived.DiscriminatorValue = derivedValue;
			}
		}

        /// <summary>
        /// Load the derived classes.
        /// </summary>
        private void LoadEntityDerivedClasses()
        {
            // Cleared first, because each base class change reloads the whole list.
            cbDerivedClass.Items.Clear();
            var sortedClasses = new List<EntityClass>();

            EntityClass baseClass = (EntityClass)ModifiedInheritance.BaseClass;
            // With no base class, the derived list stays empty.
            if (baseClass == null)
                return;

            foreach (EntityClass currentClass in inheritance.Model.Classes)
            {
                if (currentClass == baseClass)
                    continue;

                Inheritance currentClassParent = currentClass.BaseInheritance;
                // Classes that already derive from a different base are skipped; classes that
                // derive from this base stay in the list.
                if (currentClassParent != null && currentClassParent.BaseClass != baseClass)
                    continue;

                bool find = false;

                Inheritance baseClassParent = baseClass.BaseInheritance;

                // The walk climbs the base's ancestor chain and drops any candidate found in it,
                // so picking that class would not close a loop. Example: if C derives from B and B
                // from A, base C gives C to B (not A), then B to A, which matches candidate A and
                // drops it. The walk is skipped when the base's parent inheritance is the one
                // being edited.
                if (baseClassParent != inheritance)
                {
                    while (baseClassParent != null)
                    {
                        if (baseClassParent.BaseClass == currentClass)
                        {
                            find = true;
                            break;
                        }
                        baseClassParent = baseClassParent.BaseClass.BaseInheritance;
                    }
                }

                if (!find)
                    sortedClasses.Add(currentClass);
            }

            sortedClasses.Sort(delegate(EntityClass left, EntityClass right)
            {
                return string.Compare(left.Name, right.Name);
            });

            cbDerivedClass.Items.AddRange(sortedClasses.ToArray());
            // The current derived class is kept if it is listed, otherwise the first entry is
            // taken. That selection fires derivClass_SelectedIndexChanged, which writes it onto
            // the inheritance.
            cbDerivedClass.SelectedItem = inheritance.DerivedClass;
            if (cbDerivedClass.SelectedItem == null && cbDerivedClass.Items.Count > 0)
                cbDerivedClass.SelectedIndex = 0;
        }

		/// <summary>
		/// Reloads the text fields from the classes, replacing anything typed but not yet accepted.
		/// </summary>
		private void ResetDiscriminatorColumn(bool baseColumn, bool derivedColumn)
		{
			EntityClass etClass;
			
            if (baseColumn)
			{
				etClass = (EntityClass)ModifiedInheritance.BaseClass;
				if (etClass != null)
				{
					tbBaseDiscrValue.Text = etClass.DiscriminatorValue;
                    if (gbDiscriminator.Visible)
                    {
                        // Going through SetDiscriminatorColumnName means an empty stored name
                        // shows the watermark instead of a blank box.
                        SetDiscriminatorColumnName(etClass.Discriminator.Column.Name);
                        cbDiscriminatorType.Text = etClass.Discriminator.Type.ToString();
                    }
				}
			}

			if (derivedColumn)
			{
				etClass = (EntityClass)ModifiedInheritance.DerivedClass;
				if (etClass != null)
					tbDerivDiscrValue.Text = etClass.DiscriminatorValue;
			}
		}

        private void ResetKeyGrid()
        {
            // Without a base class the grid is left as it is.
            if (null == (EntityClass)ModifiedInheritance.BaseClass)
                return;

            if (keyColumnsGrid != null)
                keyColumnsGrid.RefreshDataSource();
        }

		private void baseClass_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            EntityClass baseClass = (EntityClass)cbBaseClass.SelectedItem;
            // The equality check stops the echo from Initialize's SelectedItem assignment from
            // reloading everything.
            if (baseClass == null || baseClass == ModifiedInheritance.BaseClass)
                return;

            ModifiedInheritance.BaseClass = baseClass;

            // The derived list is reloaded before UpdateControls, which may change cbType's
            // selection and fire its handler in turn.
            LoadEntityDerivedClasses();
            UpdateControls();

			// The index is -1 while cbType is still empty during Initialize.
			if (cbType.SelectedIndex < 0)
				return;

			switch ((InheritanceType)cbType.SelectedIndex) {
			case InheritanceType.TablePerHierarchy:
				ResetDiscriminatorColumn(true, false);
				break;
            case InheritanceType.TablePerType:
				ResetKeyGrid();
				break;
			}
		}

		private void derivClass_SelectedIndexChanged(object sender, EventArgs e)
		{
            EntityClass derivedClass = (EntityClass)cbDerivedClass.SelectedItem;
            if (derivedClass == null || derivedClass == ModifiedInheritance.DerivedClass)
                return;

            ModifiedInheritance.DerivedClass = derivedClass;

			if (cbType.SelectedIndex < 0)
				return;

			// Only the derived value field is reloaded, because the column settings belong to the
			// base class.
			if (cbType.SelectedIndex == (int)InheritanceType.TablePerHierarchy)
				ResetDiscriminatorColumn(false, true);
		}

        private void cbType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			UpdateControls();

			switch ((InheritanceType)cbType.SelectedIndex)
			{
            case InheritanceType.TablePerHierarchy:
				// A type change reloads both discriminator values, because the fields may hold
				// stale text from an earlier base or derived class.
				ResetDiscriminatorColumn(true, true);
				break;
            case InheritanceType.TablePerType:
				ResetKeyGrid();
				break;
			}
        }

        private void UpdateControls()
        {
            InheritanceType type = (InheritanceType)cbType.SelectedIndex;
            EntityClass baseClass = (EntityClass)cbBaseClass.SelectedItem;
            Inheritance baseClassParent = baseClass == null ? null : baseClass.BaseInheritance;

            // A base that already inherits forces the same inheritance type and locks cbType; a
            // shorter list of an older version gets the descriptions up to that type first.
            // Setting SelectedIndex here raises cbType_SelectedIndexChanged again.
            cbType.Enabled = baseClassParent == null;
            if (baseClassParent != null)
            {
                // Example: with a two-item list and a parent of type index 2, one description is
                // added (count becomes 3) and then index 2 is selected.
                while (cbType.Items.Count <= (int)baseClassParent.Type)
                    cbType.Items.Add(Inheritance.TypeDescriptions[cbType.Items.Count]);
                cbType.SelectedIndex = (int)baseClassParent.Type;
                type = (InheritanceType)cbType.SelectedIndex;
            }

            gbDiscriminatorValue.Visible = type == InheritanceType.TablePerHierarchy;
            // The column group is shown only for a root base class; a base that already inherits
            // keeps the discriminator set higher up.
            gbDiscriminator.Visible = gbDiscriminatorValue.Visible && baseClass != null && baseClassParent == null;
            gbKey.Visible = type == InheritanceType.TablePerType;
        }

        private void BaseColumn_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            EntityClass baseClass = (EntityClass)cbBaseClass.SelectedItem;
			if (baseClass == null)
                return;
            // Text typed into the edit is stored on the column before the editor opens, so the
            // editor starts from it. While the watermark is shown, this stores an empty name.
            baseClass.Discriminator.Column.Name = GetDiscriminatorColumnName();

            // The column editor works on the base class's own discriminator column object.
            var newProperties = new EntityColumnFrame { Model = inheritance.Model };
            newProperties.Column = baseClass.Discriminator.Column;

			// Only when the dialog returns true is the edit box refreshed from the column's name.
			if (Services.GetDialogProvider(Model).ShowDialog(newProperties, "Column edit", true))
                SetDiscriminatorColumnName(newProperties.Column.Name);
		}

		private string GetDiscriminatorColumnName()
		{
			// The italic font marks the watermark, so the grey default name is never returned as a
			// real name.
			return columnEdit.Font.Italic ? "" : columnEdit.Text;
		}

		private void SetDiscriminatorColumnName(string columnName)
		{
			// An empty or null name shows the watermark instead.
			if (string.IsNullOrEmpty(columnName))
			{
				SetWatermarkText(true);
				return;
			}

			SetWatermarkText(false);
			columnEdit.Text = columnName;
		}

		private void SetWatermarkText(bool watermark)
		{
			// true shows the base class's default column name in grey italic. false clears the
			// text only if the watermark was on, so typed text survives focus changes.
			if (watermark)
			{
				columnEdit.Font = new Font(columnEdit.Font, FontStyle.Italic);
				columnEdit.ForeColor = Color.Gray;
				EntityClass baseClass = (EntityClass)cbBaseClass.SelectedItem;
                if (baseClass != null)
                    columnEdit.Text = baseClass.GetDiscriminatorColumnName();
                else
                    columnEdit.Text = "";
			}
			else
			{
				if (columnEdit.Font.Italic)
				{
					columnEdit.Font = new Font(columnEdit.Font, FontStyle.Regular);
					columnEdit.ForeColor = SystemColors.WindowText;
					columnEdit.Text = "";
				}
			}
		}

        void EntityInheritanceFrame_Enter(object sender, EventArgs e)
		{
			SetWatermarkText(false);
		}

		void EntityInheritanceFrame_Leave(object sender, EventArgs e)
		{
			// Text left empty on leaving brings the watermark back.
			if (columnEdit.Text == "")
				SetWatermarkText(true);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Returning true stops Alt+E from being processed further, so it opens the column
			// editor from anywhere in the frame.
			if (keyData == (Keys.Alt | Keys.E))
			{
				columnEdit.ClickDefaultButton();
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

        public bool EditableInheritanceEnds
        {
            set
            {
                // Nothing happens when the value does not change.
                if (editableInheritanceEnds != value)
                {
                    editableInheritanceEnds = value;
                    ControlsEnabled(value);
                }
            }
            get
            {
                return editableInheritanceEnds;
            }
        }

        private void ControlsEnabled(bool enabled)
        {
            // Only the class pickers and their labels are toggled; the type list keeps its own
            // enabled state.
            lbBaseClass.Enabled = enabled;
            cbBaseClass.Enabled = enabled;
            lbDerivedClass.Enabled = enabled;
            cbDerivedClass.Enabled = enabled;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbBaseClass = new System.Windows.Forms.ComboBox();
			this.cbDerivedClass = new System.Windows.Forms.ComboBox();
			this.lbDerivedClass = new System.Windows.Forms.Label();
			this.lbBaseClass = new System.Windows.Forms.Label();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.lbType = new System.Windows.Forms.Label();
			this.tbColumn = new System.Windows.Forms.TextBox();
			this.gbDiscriminator = new System.Windows.Forms.GroupBox();
			this.lbDiscriminatorColumn = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cbDiscriminatorType = new System.Windows.Forms.ComboBox();
			this.tbDerivDiscrValue = new System.Windows.Forms.TextBox();
			this.tbBaseDiscrValue = new System.Windows.Forms.TextBox();
			this.lbDerivDiscrValue = new System.Windows.Forms.Label();
			this.lbBaseDiscrValue = new System.Windows.Forms.Label();
			this.gbDiscriminatorValue = new System.Windows.Forms.GroupBox();
			this.gbGeneral = new System.Windows.Forms.GroupBox();
			this.gbKey = new System.Windows.Forms.GroupBox();
			this.pnKeyColumns = new EntityDeveloper.FixedPanel();
			this.gbDiscriminator.SuspendLayout();
			this.gbDiscriminatorValue.SuspendLayout();
			this.gbGeneral.SuspendLayout();
			this.gbKey.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbBaseClass
			// 
			this.cbBaseClass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbBaseClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBaseClass.Location = new System.Drawing.Point(107, 20);
			this.cbBaseClass.Name = "cbBaseClass";
			this.cbBaseClass.Size = new System.Drawing.Size(213, 21);
			this.cbBaseClass.TabIndex = 1;
			this.cbBaseClass.SelectedIndexChanged += new System.EventHandler(this.baseClass_SelectedIndexChanged);
			// 
			// cbDerivedClass
			// 
			this.cbDerivedClass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbDerivedClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDerivedClass.Location = new System.Drawing.Point(107, 47);
			this.cbDerivedClass.Name = "cbDerivedClass";
			this.cbDerivedClass.Size = new System.Drawing.Size(213, 21);
			this.cbDerivedClass.TabIndex = 3;
			this.cbDerivedClass.SelectedIndexChanged += new System.EventHandler(this.derivClass_SelectedIndexChanged);
			// 
			// lbDerivedClass
			// 
			this.lbDerivedClass.AutoSize = true;
			this.lbDerivedClass.Location = new System.Drawing.Point(6, 50);
			this.lbDerivedClass.Name = "lbDerivedClass";
			this.lbDerivedClass.Size = new System.Drawing.Size(76, 13);
			this.lbDerivedClass.TabIndex = 2;
			this.lbDerivedClass.Text = "&Derived Class:";
			// 
			// lbBaseClass
			// 
			this.lbBaseClass.AutoSize = true;
			this.lbBaseClass.Location = new System.Drawing.Point(6, 23);
			this.lbBaseClass.Name = "lbBaseClass";
			this.lbBaseClass.Size = new System.Drawing.Size(62, 13);
			this.lbBaseClass.TabIndex = 0;
			this.lbBaseClass.Text = "&Base Class:";
			// 
			// cbType
			// 
			this.cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Location = new System.Drawing.Point(107, 74);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(213, 21);
			this.cbType.TabIndex = 5;
			this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
			// 
			// lbType
			// 
			this.lbType.AutoSize = true;
			this.lbType.Location = new System.Drawing.Point(6, 77);
			this.lbType.Name = "lbType";
			this.lbType.Size = new System.Drawing.Size(35, 13);
			this.lbType.TabIndex = 4;
			this.lbType.Text = "&Type:";
			// 
			// tbColumn
			// 
			this.tbColumn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbColumn.Location = new System.Drawing.Point(107, 20);
			this.tbColumn.Name = "tbColumn";
			this.tbColumn.Size = new System.Drawing.Size(213, 21);
			this.tbColumn.TabIndex = 2;
			this.tbColumn.Enter += new System.EventHandler(this.EntityInheritanceFrame_Enter);
			this.tbColumn.Leave += new System.EventHandler(this.EntityInheritanceFrame_Leave);
			// 
			// gbDiscriminator
			// 
			this.gbDiscriminator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbDiscriminator.Controls.Add(this.lbDiscriminatorColumn);
			this.gbDiscriminator.Controls.Add(this.label1);
			this.gbDiscriminator.Controls.Add(this.cbDiscriminatorType);
			this.gbDiscriminator.Controls.Add(this.tbColumn);
			this.gbDiscriminator.Location = new System.Drawing.Point(9, 221);
			this.gbDiscriminator.Name = "gbDiscriminator";
			this.gbDiscriminator.Size = new System.Drawing.Size(332, 81);
			this.gbDiscriminator.TabIndex = 2;
			this.gbDiscriminator.TabStop = false;
			this.gbDiscriminator.Text = "Discriminator";
			// 
			// lbDiscriminatorColumn
			// 
			this.lbDiscriminatorColumn.AutoSize = true;
			this.lbDiscriminatorColumn.Location = new System.Drawing.Point(6, 23);
			this.lbDiscriminatorColumn.Name = "lbDiscriminatorColumn";
			this.lbDiscriminatorColumn.Size = new System.Drawing.Size(46, 13);
			this.lbDiscriminatorColumn.TabIndex = 1;
			this.lbDiscriminatorColumn.Text = "&Column:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 50);
			this.label1.Name = "label2";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "T&ype:";
			// 
			// cbDiscriminatorType
			// 
			this.cbDiscriminatorType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbDiscriminatorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDiscriminatorType.FormattingEnabled = true;
			this.cbDiscriminatorType.Location = new System.Drawing.Point(107, 47);
			this.cbDiscriminatorType.Name = "cbDiscriminatorType";
			this.cbDiscriminatorType.Size = new System.Drawing.Size(213, 21);
			this.cbDiscriminatorType.TabIndex = 4;
			// 
			// tbDerivDiscrValue
			// 
			this.tbDerivDiscrValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbDerivDiscrValue.Location = new System.Drawing.Point(107, 47);
			this.tbDerivDiscrValue.Name = "tbDerivDiscrValue";
			this.tbDerivDiscrValue.Size = new System.Drawing.Size(213, 21);
			this.tbDerivDiscrValue.TabIndex = 3;
			// 
			// tbBaseDiscrValue
			// 
			this.tbBaseDiscrValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbBaseDiscrValue.Location = new System.Drawing.Point(107, 20);
			this.tbBaseDiscrValue.Name = "tbBaseDiscrValue";
			this.tbBaseDiscrValue.Size = new System.Drawing.Size(213, 21);
			this.tbBaseDiscrValue.TabIndex = 1;
			// 
			// lbDerivDiscrValue
			// 
			this.lbDerivDiscrValue.AutoSize = true;
			this.lbDerivDiscrValue.Location = new System.Drawing.Point(6, 50);
			this.lbDerivDiscrValue.Name = "lbDerivDiscrValue";
			this.lbDerivDiscrValue.Size = new System.Drawing.Size(95, 13);
			this.lbDerivDiscrValue.TabIndex = 2;
			this.lbDerivDiscrValue.Text = "For D&erived Class:";
			// 
			// lbBaseDiscrValue
			// 
			this.lbBaseDiscrValue.AutoSize = true;
			this.lbBaseDiscrValue.Location = new System.Drawing.Point(6, 23);
			this.lbBaseDiscrValue.Name = "lbBaseDiscrValue";
			this.lbBaseDiscrValue.Size = new System.Drawing.Size(81, 13);
			this.lbBaseDiscrValue.TabIndex = 0;
			this.lbBaseDiscrValue.Text = "For B&ase Class:";
			// 
			// gbDiscriminatorValue
			// 
			this.gbDiscriminatorValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbDiscriminatorValue.Controls.Add(this.lbBaseDiscrValue);
			this.gbDiscriminatorValue.Controls.Add(this.lbDerivDiscrValue);
			this.gbDiscriminatorValue.Controls.Add(this.tbDerivDiscrValue);
			this.gbDiscriminatorValue.Controls.Add(this.tbBaseDiscrValue);
			this.gbDiscriminatorValue.Location = new System.Drawing.Point(9, 130);
			this.gbDiscriminatorValue.Name = "gbDiscriminatorValue";
			this.gbDiscriminatorValue.Size = new System.Drawing.Size(332, 82);
			this.gbDiscriminatorValue.TabIndex = 1;
			this.gbDiscriminatorValue.TabStop = false;
			this.gbDiscriminatorValue.Text = "Discriminator Value";
			// 
			// gbGeneral
			// 
			this.gbGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbGeneral.Controls.Add(this.lbBaseClass);
			this.gbGeneral.Controls.Add(this.lbDerivedClass);
			this.gbGeneral.Controls.Add(this.cbDerivedClass);
			this.gbGeneral.Controls.Add(this.cbType);
			this.gbGeneral.Controls.Add(this.cbBaseClass);
			this.gbGeneral.Controls.Add(this.lbType);
			this.gbGeneral.Location = new System.Drawing.Point(9, 12);
			this.gbGeneral.Name = "gbGeneral";
			this.gbGeneral.Size = new System.Drawing.Size(332, 109);
			this.gbGeneral.TabIndex = 0;
			this.gbGeneral.TabStop = false;
			this.gbGeneral.Text = "General";
			// 
			// gbKey
			// 
			this.gbKey.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbKey.Controls.Add(this.pnKeyColumns);
			this.gbKey.Location = new System.Drawing.Point(9, 308);
			this.gbKey.Name = "gbKey";
			this.gbKey.Size = new System.Drawing.Size(332, 133);
			this.gbKey.TabIndex = 3;
			this.gbKey.TabStop = false;
			this.gbKey.Text = "Key Columns";
			// 
			// pnKeyColumns
			// 
			this.pnKeyColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnKeyColumns.Location = new System.Drawing.Point(9, 20);
			this.pnKeyColumns.Name = "pnKeyColumns";
			this.pnKeyColumns.Size = new System.Drawing.Size(311, 101);
			this.pnKeyColumns.TabIndex = 0;
			// 
			// EntityInheritanceFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.gbKey);
			this.Controls.Add(this.gbGeneral);
			this.Controls.Add(this.gbDiscriminatorValue);
			this.Controls.Add(this.gbDiscriminator);
			this.HelpKeyword = HelpKeywords.EntityInheritanceEditor;
			this.Name = "EntityInheritanceFrame";
			this.Size = new System.Drawing.Size(350, 450);
			this.gbDiscriminator.ResumeLayout(false);
			this.gbDiscriminator.PerformLayout();
			this.gbDiscriminatorValue.ResumeLayout(false);
			this.gbDiscriminatorValue.PerformLayout();
			this.gbGeneral.ResumeLayout(false);
			this.gbGeneral.PerformLayout();
			this.gbKey.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
