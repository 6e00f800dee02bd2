/*
 * Edits one DataAccessProperty inside a dialog frame. The constructor swaps two hidden placeholder
 * controls for DevExpress editors: a type popup that hosts a DataAccessTypeControl, and a column
 * button box. OnCriticalLoad fills every control from ModifiedProperty and the model, and
 * AcceptChanges writes the control values back. CheckColumnState keeps the Primary Key, Version
 * and Nullable boxes and the generator panel consistent whenever the type, key or version changes.
 * Type and Version are written to the property as soon as they change, and the control is reverted
 * if the property rejects the value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Devart.Libraries;
using Devart.Shell;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using EntityDeveloper.Common;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Common.Importers;
using EntityDeveloper.Common.Utils;
using EntityDeveloper.DataAccess.Dialogs.PropertyEditors;
using EntityDeveloper.DataAccess.Dialogs.ValueEditors;
using EntityDeveloper.Editors;
using EntityDeveloper.Orm.Common;
using EntityDeveloper.Orm;

namespace EntityDeveloper.DataAccess.Dialogs
{
	public class DataAccessPropertyFrame : BaseDialogFrame
	{
		/// <summary>
		/// Created at runtime to take cbTypeHolder's place; its popup hosts typeControl.
		/// </summary>
		private PopupContainerEdit cbType;
		/// <summary>
		/// Created at runtime to take tbColumnHolder's place; an italic font marks that the box is
		/// showing a generated default name rather than a user value.
		/// </summary>
		private AdvancedButtonEdit tbColumn;
		private DataAccessTypeControl typeControl;
		private DataAccessColumnMappingGrid gridColumMapping;
		/// <summary>
		/// Backing field of ModifiedProperty; it must be assigned before Load, because
		/// OnCriticalLoad dereferences it without a null check.
		/// </summary>
		private DataAccessProperty property;

		private IContainer components;
		private Label lbAccess;
		private ComboBox cbAccess;
		private CheckBox checkPrimaryKey;
		private ComboBox cbTypeHolder;
		private TextBox tbName;
		private CheckBox chbVersion;
		private FixedPanel pnMain;
		private FixedPanel pnSource;
		private CheckBox chbNullable;
		private TextBox tbColumnHolder;
		private TabControl tabControl;
		private TabPage tpGeneral;
		private TabPage tpMapping;
		private FixedPanel pnGrid;
		private FixedPanel panGenerator;
		private ComboBox cbGenerator;
		private Label lbGenerator;
		private PropertyGrid grigGenerator;
		private Label lbGeneratorParameters;
		private TextBox tbPrefix;
		private Label lbPrefix;
		private ToolTip toolTip;
		private Label lbLoadBehavior;
		private ComboBox cbLoadBehavior;
		private Label lbColumn;

		public DataAccessPropertyFrame()
			: base("Property Editor")
		{
			InitializeComponent();

			// Items are boxed enum values, so AcceptChanges can cast SelectedItem straight back to
			// DataAccessKind.
			foreach (object access in Enum.GetValues(typeof(DataAccessKind)))
				cbAccess.Items.Add(access);

			// Type Selector

			typeControl = new DataAccessTypeControl(null);
			typeControl.Dock = DockStyle.Fill;
			typeControl.CustomTypeSelected += OnTypesSelect;

			PopupContainerControl popupControl = new PopupContainerControl();
			popupControl.Controls.Add(typeControl);

            cbType = new PopupContainerEdit();
            cbType.LookAndFeel.UseDefaultLookAndFeel = false;
            cbType.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			cbType.Properties.PopupControl = popupControl;
			// The placeholder's geometry and tab order are copied so the designer layout stays in
			// charge, then the placeholder is hidden.
			cbType.Location = cbTypeHolder.Location;
			cbType.Size = cbTypeHolder.Size;
			cbType.Anchor = cbTypeHolder.Anchor;
			cbType.TabIndex = cbTypeHolder.TabIndex;
			cbType.Popup += typeControl_Popup;
			// When the popup closes, the editor's value is taken from typeControl.SelectedType.
			cbType.QueryResultValue += typeControl_GetResultValue;
			cbType.EditValueChanged += OnTypeChanged;
			cbTypeHolder.Visible = false;
			this.pnMain.Controls.Add(cbType);

            // Column Selector

            tbColumn = new AdvancedButtonEdit();
            tbColumn.LookAndFeel.UseDefaultLookAndFeel = false;
            tbColumn.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			tbColumn.Location = tbColumnHolder.Location;
			tbColumn.Size = tbColumnHolder.Size;
			tbColumn.Anchor = tbColumnHolder.Anchor;
			tbColumn.TabIndex = tbColumnHolder.TabIndex;
			// The same Alt+E combination is also caught in ProcessCmdKey.
			tbColumn.Properties.Buttons[0].Shortcut = new DevExpress.Utils.KeyShortcut(Keys.E | Keys.Alt);
			tbColumn.Properties.Buttons[0].ToolTip = "Column Editor  Alt+E";
			tbColumn.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(column_ButtonClick);
			tbColumn.Enter += tbColumn_Enter;
			tbColumn.Leave += tbColumn_Leave;
			tbColumnHolder.Visible = false;
			this.pnSource.Controls.Add(tbColumn);

			// Column mapping grid
			gridColumMapping = new DataAccessColumnMappingGrid();
			gridColumMapping.Dock = DockStyle.Fill;
			pnGrid.Controls.Add(gridColumMapping);
		}

		// -----------------------------------------------------

		public DataAccessProperty ModifiedProperty
		{
			get { return property; }
			set { property = value; }
		}

		// -----------------------------------------------------

		private void OnCriticalLoad(object sender, EventArgs e)
		{
			// Assumes Model is a DataAccessContextModel.
			DataAccessContextModel model = (DataAccessContextModel)Model;

			// Identity Generators

			DataAccessPropertyIdGeneratorConverter converter = new DataAccessPropertyIdGeneratorConverter();

			// The first item is a "Default (...)" string. When the property already has a
			// generator of the same runtime type as a standard value, the property's own instance
			// is listed instead, so the selection below finds it and its configured parameters are
			// kept.
			IdGenerator modifiedIdGenerator = ModifiedProperty.IdGenerator;
			cbGenerator.Items.Add(string.Format("Default ({0})", model.DefaultIdentityGenerator.Name));
			foreach (IdGenerator idGenerator in converter.GetStandardValues())
			{
				if (idGenerator == null)
					continue;

				if (modifiedIdGenerator != null && modifiedIdGenerator.GetType() == idGenerator.GetType())
					cbGenerator.Items.Add(ModifiedProperty.IdGenerator);
				else
					cbGenerator.Items.Add(idGenerator);
			}

			tbName.Text = ModifiedProperty.Name;
			typeControl.Model = (DataAccessContextModel)Model;
			typeControl.SelectedType = ModifiedProperty.Type;
			cbType.EditValue = ModifiedProperty.Type;
			cbAccess.SelectedItem = ModifiedProperty.Access;

			// A leading string item again stands for the model default; AcceptChanges maps any
			// non-enum selection back to null.
			cbLoadBehavior.Items.Add(string.Format("Default ({0})", model.DefaultLoadBehavior));
			foreach (DataAccessLoadBehavior item in Enum.GetValues(typeof(DataAccessLoadBehavior)))
			{
				cbLoadBehavior.Items.Add(item);
			}
			if (ModifiedProperty.LoadBehavior != null)
				cbLoadBehavior.SelectedItem = ModifiedProperty.LoadBehavior;
			else 
				cbLoadBehavior.SelectedIndex = 0;

			if (!ModifiedProperty.IsComplexParent)
			{
				checkPrimaryKey.Checked = ModifiedProperty.PrimaryKey;
				// Version only applies when the property belongs to a class, and it starts checked
				// when that class's ConcurrencyProperty is this property. Setting Checked raises
				// chbVersion_CheckedChanged.
				chbVersion.Visible = ModifiedProperty.ParentClass != null;
				chbVersion.Checked = ModifiedProperty.ParentClass != null &&
					   ((DataAccessClass)ModifiedProperty.ParentClass).ConcurrencyProperty == ModifiedProperty;
			}
			else
			{
				checkPrimaryKey.Enabled = false;
				chbVersion.Enabled = false;
			}

			// An empty stored column name puts the box into its italic default-preview state.
			ColumnChangeState(ModifiedProperty.Column.Name);

			if (ModifiedProperty.IdGenerator != null)
				cbGenerator.SelectedItem = ModifiedProperty.IdGenerator;
			else
				cbGenerator.SelectedItem = string.Format("Default ({0})", ((DataAccessContextModel)Model).DefaultIdentityGenerator.Name);

			gridColumMapping.DataSource = ModifiedProperty;
			// The Mapping tab is kept only for a complex-type property that is not a complex
			// parent; otherwise clearing Parent detaches the tab.
			if (!ModifiedProperty.IsComplexParent && ModifiedProperty.IsComplexType)
				tbPrefix.Text = ModifiedProperty.Prefix;
			else
				tpMapping.Parent = null;

			chbNullable.Checked = ModifiedProperty.Nullable;

			if (tbColumn.Text == "")
				SetColumnRealDefault(true);

			// Runs last because it derives enabled states and generator visibility from the
			// checkbox values set above.
			CheckColumnState();
		}

		public override void AcceptChanges()
		{
			this.CheckPropertyFromTextBox(ModifiedProperty,
				"Name", tbName, null);

			// Duplicate names are checked only for a property not yet in a class, against
			// Model.Settings.NewClassProperties. DialogResult.None keeps the dialog open, while
			// the remaining fields below are still written.
			if (ModifiedProperty.ParentClass == null &&
				Model.Settings.NewClassProperties.Any(e => e != ModifiedProperty && e.Name == ModifiedProperty.Name))
			{
				string error = string.Format("An item named '{0}' already exists. Please choose a different name.", ModifiedProperty.Name);
				Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, error);
				GetBaseDialog.DialogResult = DialogResult.None;
			}

			ModifiedProperty.Access = (DataAccessKind)cbAccess.SelectedItem;

			// The "Default" string item maps to null.
			if (cbLoadBehavior.SelectedItem is DataAccessLoadBehavior)
			{
				ModifiedProperty.LoadBehavior = (DataAccessLoadBehavior)cbLoadBehavior.SelectedItem;
			}
			else
			{
				ModifiedProperty.LoadBehavior = null;
			}

			if (!ModifiedProperty.IsComplexParent)
			{
				ModifiedProperty.PrimaryKey = checkPrimaryKey.Checked;

				if (chbVersion.Checked && ModifiedProperty.ParentClass != null)
				{
					((DataAccessClass)ModifiedProperty.ParentClass).ConcurrencyProperty = ModifiedProperty;
				}

				// A hidden generator panel leaves the existing IdGenerator untouched.
				if (panGenerator.Visible)
				{
					if (cbGenerator.SelectedItem is IdGenerator)
						ModifiedProperty.IdGenerator = (IdGenerator)cbGenerator.SelectedItem;
					else
						ModifiedProperty.IdGenerator = null;
				}
			}

			ModifiedProperty.Nullable = chbNullable.Checked;

			// Validation defaults are seeded only for a property not yet in its class's
			// Properties. For example, a Column.Length of 50 gives ValidateMaxLength 50, while
			// null or negative gives null.
			if (ModifiedProperty.ParentClass == null || !ModifiedProperty.ParentClass.Properties.Contains(ModifiedProperty))
			{
				ModifiedProperty.ValidateRequired = !chbNullable.Checked;
				ModifiedProperty.ValidateMaxLength =  ModifiedProperty.Column.Length != null && ModifiedProperty.Column.Length >= 0 ?
					ModifiedProperty.Column.Length : null;
			}

			// An italic preview yields an empty column name.
			ModifiedProperty.Column.Name = GetColumnName();
			if (!ModifiedProperty.IsComplexParent && ModifiedProperty.IsComplexType)
				ModifiedProperty.Prefix = tbPrefix.Text;
			else
				ModifiedProperty.Prefix = "";
		}

		private void OnNameChanged(object sender, EventArgs e)
		{
			// Regenerates the preview only; a name the user typed in regular font is left alone.
			if (tbColumn.Enabled && tbColumn.Font.Italic)
				tbColumn.Text = ModifiedProperty.GetValidColumnName(tbName.Text, checkPrimaryKey.Checked, "");
		}

		private void chbVersion_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// The setter may throw EDApplicationException; the box is then reset to the
				// property's value and the exception rethrown.
				ModifiedProperty.Version = chbVersion.Checked;
			}
			catch (EDApplicationException)
			{
				chbVersion.Checked = ModifiedProperty.Version;
				throw;
			}

			// Column
			OnPrimaryKeyCheckedChanged(sender, e);
		}

		private void CheckColumnState()
		{
			// Complex types take their columns from the mapping grid, so the single column
			// selector is hidden for them.
			pnSource.Visible = !ModifiedProperty.IsComplexType;

			if (ModifiedProperty.IsComplexParent)
			{
				chbVersion.Checked = false;
				chbVersion.Enabled = false;

				checkPrimaryKey.Checked = false;
				checkPrimaryKey.Enabled = false;
			}
			else
			{
				// A key or a complex type rules out Version and Nullable. For example, checking
				// Primary Key unchecks and disables both. A checked Version in turn rules out
				// Primary Key.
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

				if (chbVersion.Checked)
				{
					checkPrimaryKey.Checked = false;
					checkPrimaryKey.Enabled = false;
				}
				else
					checkPrimaryKey.Enabled = true;
			}

			if (ModifiedProperty.ParentClass != null && !ModifiedProperty.IsComplexParent)
			{
				// The generator panel shows only for the class's key-generator property (or this
				// property if the class has none), with Primary Key checked and a DataAccessType
				// whose .NET type is not string, object or byte[]. For example, an Int32 key shows
				// the panel and a string key hides it.
				DataAccessProperty keyProperty = ((DataAccessClass)ModifiedProperty.ParentClass).KeyGeneratorProperty;

				if (keyProperty == null)
					keyProperty = ModifiedProperty;

				panGenerator.Visible = (checkPrimaryKey.Checked && ModifiedProperty == keyProperty &&
					(ModifiedProperty.Type is DataAccessType &&
						DataAccessTypeUtils.ToNetType((DataAccessType)ModifiedProperty.Type) != typeof(string) &&
						DataAccessTypeUtils.ToNetType((DataAccessType)ModifiedProperty.Type) != typeof(object) &&
						DataAccessTypeUtils.ToNetType((DataAccessType)ModifiedProperty.Type) != typeof(byte[])));
			}
			else
				panGenerator.Visible = false;
		}

		private void OnTypeChanged(object sender, EventArgs e)
		{
			try
			{
				// Written immediately; if the property rejects the type, the editor reverts and
				// the exception is rethrown.
				ModifiedProperty.Type = cbType.EditValue;
			}
			catch (EDApplicationException)
			{
				cbType.EditValue = ModifiedProperty.Type;
				throw;
			}

			CheckColumnState();

			// Choosing a complex type reattaches the Mapping tab and reloads its grid.
			if (!ModifiedProperty.IsComplexParent && ModifiedProperty.Type is ComplexType)
			{
				tpMapping.Parent = tabControl;
				gridColumMapping.RefreshDataSource();
			}
			else
				tpMapping.Parent = null;
		}

		private void typeControl_Popup(object sender, EventArgs e)
		{
			typeControl.SelectedType = ModifiedProperty.Type;
		}

		private void typeControl_GetResultValue(object sender, DevExpress.XtraEditors.Controls.QueryResultValueEventArgs e)
		{
			e.Value = typeControl.SelectedType;
		}

		/// <summary>
		/// Setting EditValue raises OnTypeChanged, which applies the selection.
		/// </summary>
		private void OnTypesSelect(DataAccessTypeControl control)
		{
			cbType.EditValue = typeControl.SelectedType;
		}

		public override Documentation Documentation
		{
			get { return ModifiedProperty.Documentation; }
		}

		private void column_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			// Current name and column values are pushed into the property first, because the
			// column dialog edits ModifiedProperty.Column directly.
			ModifiedProperty.Name = tbName.Text;
			ModifiedProperty.Column.Name = GetColumnName();
			DataAccessColumnFrame dialogFrame = new DataAccessColumnFrame();
			dialogFrame.Model = Model;
			dialogFrame.DefaultNotNull = !ModifiedProperty.Nullable;
			dialogFrame.Column = ModifiedProperty.Column;
			if (Services.GetDialogProvider(Model).ShowDialog(dialogFrame, "Column edit", true))
			{
				// An empty name after editing falls back to the italic preview.
				ColumnChangeState(dialogFrame.Column.Name);
			}
		}

		private string GetColumnName()
		{
			// Italic text is only a generated preview, so it counts as no explicit column name.
			return tbColumn.Font.Italic ? "" : tbColumn.Text;
		}

		private void ColumnChangeState(string name)
		{
			if (String.IsNullOrEmpty(name))
				SetColumnRealDefault(true);
			else
			{
				SetColumnRealDefault(false);
				tbColumn.Text = name;
			}
		}

		/// <summary>
		/// true switches to italic gray text with a generated name; false restores regular font and
		/// empties the box. The font checks make repeated calls no-ops, so user text is not wiped
		/// or regenerated.
		/// </summary>
		private void SetColumnRealDefault(bool state)
		{
			if (state)
			{
				if (!tbColumn.Font.Italic)
				{
					tbColumn.Font = new Font(tbColumn.Font, FontStyle.Italic);
					tbColumn.ForeColor = Color.Gray;
					tbColumn.Text = ModifiedProperty.GetValidColumnName(tbName.Text, checkPrimaryKey.Checked, "");
				}
			}
			else
			{
				if (tbColumn.Font.Italic)
				{
					tbColumn.Font = new Font(tbColumn.Font, FontStyle.Regular);
					tbColumn.ForeColor = SystemColors.WindowText;
					tbColumn.Text = "";
				}
			}
		}

		private void tbColumn_Enter(object sender, EventArgs e)
		{
			// Clears the preview so the user types into an empty box; leaving it empty restores
			// the preview.
			SetColumnRealDefault(false);
		}

		private void tbColumn_Leave(object sender, EventArgs e)
		{
			if (tbColumn.Text == "")
				SetColumnRealDefault(true);
		}

		private void OnPrimaryKeyCheckedChanged(object sender, EventArgs e)
		{
			CheckColumnState();

			if (tbColumn.Enabled && tbColumn.Font.Italic)
				tbColumn.Text = ModifiedProperty.GetValidColumnName(tbName.Text, checkPrimaryKey.Checked, "");
		}

		private void OnGeneratorSelectedValueChanged(object sender, EventArgs e)
		{
			IdGenerator idGen = cbGenerator.SelectedItem as IdGenerator;
			// The parameters grid appears for generators with parameters or a CustomGenerator; the
			// "Default" string item hides it.
			if (idGen != null && (idGen.Parameters.Count > 0 || idGen.GetType() == typeof(CustomGenerator)))
			{
				lbGeneratorParameters.Visible = grigGenerator.Visible = true;
				grigGenerator.SelectedObject = idGen;
			}
			else
			{
				lbGeneratorParameters.Visible = grigGenerator.Visible = false;
			}
		}

		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The grid is reloaded each time the Mapping tab is selected.
			if (tabControl.SelectedTab == tpMapping)
				gridColumMapping.RefreshDataSource();
		}

		private void OnParentChanged(object sender, EventArgs e)
		{
			// Puts focus on the name box once the hosting form is shown.
			Form form = FindForm();
			if (form != null)
			{
				form.Shown += OnFormShown;
			}
		}

		void OnFormShown(object sender, EventArgs e)
		{
			tbName.Focus();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Alt+E opens the column editor from any focused control.
			if (keyData == (Keys.E | Keys.Alt)) //Alt + E
			{
				tbColumn.ClickDefaultButton();
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; this is where Load is wired to OnCriticalLoad and where the name,
		/// checkbox and generator change handlers are attached.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.checkPrimaryKey = new System.Windows.Forms.CheckBox();
			this.cbTypeHolder = new System.Windows.Forms.ComboBox();
			this.tbName = new System.Windows.Forms.TextBox();
			this.lbAccess = new System.Windows.Forms.Label();
			this.cbAccess = new System.Windows.Forms.ComboBox();
			this.chbVersion = new System.Windows.Forms.CheckBox();
			this.pnMain = new FixedPanel();
			this.lbLoadBehavior = new System.Windows.Forms.Label();
			this.cbLoadBehavior = new System.Windows.Forms.ComboBox();
			this.chbNullable = new System.Windows.Forms.CheckBox();
			this.tbColumnHolder = new System.Windows.Forms.TextBox();
			this.pnSource = new FixedPanel();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tpGeneral = new System.Windows.Forms.TabPage();
			this.panGenerator = new FixedPanel();
			this.lbGeneratorParameters = new System.Windows.Forms.Label();
			this.grigGenerator = new System.Windows.Forms.PropertyGrid();
			this.cbGenerator = new System.Windows.Forms.ComboBox();
			this.lbGenerator = new System.Windows.Forms.Label();
			this.tpMapping = new System.Windows.Forms.TabPage();
			this.tbPrefix = new System.Windows.Forms.TextBox();
			this.lbPrefix = new System.Windows.Forms.Label();
			this.pnGrid = new FixedPanel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lbColumn = new System.Windows.Forms.Label();
			System.Windows.Forms.Label lbName = new System.Windows.Forms.Label();
			System.Windows.Forms.Label lbType = new System.Windows.Forms.Label();
			this.pnMain.SuspendLayout();
			this.pnSource.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.panGenerator.SuspendLayout();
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
			this.checkPrimaryKey.Location = new System.Drawing.Point(103, 116);
			this.checkPrimaryKey.Name = "checkPrimaryKey";
			this.checkPrimaryKey.Size = new System.Drawing.Size(83, 17);
			this.checkPrimaryKey.TabIndex = 8;
			this.checkPrimaryKey.Text = "Primary &Key";
			this.checkPrimaryKey.UseVisualStyleBackColor = true;
			this.checkPrimaryKey.CheckedChanged += new System.EventHandler(this.OnPrimaryKeyCheckedChanged);
			// 
			// cbTypeHolder
			// 
			this.cbTypeHolder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbTypeHolder.Location = new System.Drawing.Point(103, 30);
			this.cbTypeHolder.Name = "cbType";
			this.cbTypeHolder.Size = new System.Drawing.Size(206, 21);
			this.cbTypeHolder.TabIndex = 3;
			// 
			// tbName
			// 
			this.tbName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbName.Location = new System.Drawing.Point(103, 3);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(206, 21);
			this.tbName.TabIndex = 1;
			this.tbName.TextChanged += new System.EventHandler(this.OnNameChanged);
			// 
			// lbAccess
			// 
			this.lbAccess.AutoSize = true;
			this.lbAccess.Location = new System.Drawing.Point(9, 63);
			this.lbAccess.Name = "label1";
			this.lbAccess.Size = new System.Drawing.Size(44, 13);
			this.lbAccess.TabIndex = 4;
			this.lbAccess.Text = "&Access:";
			// 
			// cbAccess
			// 
			this.cbAccess.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbAccess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAccess.FormattingEnabled = true;
			this.cbAccess.Location = new System.Drawing.Point(103, 60);
			this.cbAccess.Name = "cbAccess";
			this.cbAccess.Size = new System.Drawing.Size(206, 21);
			this.cbAccess.TabIndex = 5;
			// 
			// chbVersion
			// 
			this.chbVersion.AutoSize = true;
			this.chbVersion.Location = new System.Drawing.Point(103, 139);
			this.chbVersion.Name = "chbVersion";
			this.chbVersion.Size = new System.Drawing.Size(61, 17);
			this.chbVersion.TabIndex = 9;
			this.chbVersion.Text = "&Version";
			this.chbVersion.UseVisualStyleBackColor = true;
			this.chbVersion.CheckedChanged += new System.EventHandler(this.chbVersion_CheckedChanged);
			// 
			// pnMain
			// 
			this.pnMain.Controls.Add(this.lbLoadBehavior);
			this.pnMain.Controls.Add(this.cbLoadBehavior);
			this.pnMain.Controls.Add(this.chbNullable);
			this.pnMain.Controls.Add(lbName);
			this.pnMain.Controls.Add(this.chbVersion);
			this.pnMain.Controls.Add(lbType);
			this.pnMain.Controls.Add(this.tbName);
			this.pnMain.Controls.Add(this.cbTypeHolder);
			this.pnMain.Controls.Add(this.checkPrimaryKey);
			this.pnMain.Controls.Add(this.lbAccess);
			this.pnMain.Controls.Add(this.cbAccess);
			this.pnMain.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnMain.Location = new System.Drawing.Point(3, 3);
			this.pnMain.Name = "pnMain";
			this.pnMain.Size = new System.Drawing.Size(318, 188);
			this.pnMain.TabIndex = 0;
			// 
			// lbLoadBehavior
			// 
			this.lbLoadBehavior.AutoSize = true;
			this.lbLoadBehavior.Location = new System.Drawing.Point(9, 90);
			this.lbLoadBehavior.Name = "lbLoadBehavior";
			this.lbLoadBehavior.Size = new System.Drawing.Size(79, 13);
			this.lbLoadBehavior.TabIndex = 6;
			this.lbLoadBehavior.Text = "&Load Behavior:";
			// 
			// cbLoadBehavior
			// 
			this.cbLoadBehavior.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbLoadBehavior.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLoadBehavior.FormattingEnabled = true;
			this.cbLoadBehavior.Location = new System.Drawing.Point(103, 87);
			this.cbLoadBehavior.Name = "cbLoadBehavior";
			this.cbLoadBehavior.Size = new System.Drawing.Size(206, 21);
			this.cbLoadBehavior.TabIndex = 7;
			// 
			// chbNullable
			// 
			this.chbNullable.AutoSize = true;
			this.chbNullable.Location = new System.Drawing.Point(103, 162);
			this.chbNullable.Name = "chbNullable";
			this.chbNullable.Size = new System.Drawing.Size(63, 17);
			this.chbNullable.TabIndex = 10;
			this.chbNullable.Text = "Nu&llable";
			this.chbNullable.UseVisualStyleBackColor = true;
			// 
			// tbColumnHolder
			// 
			this.tbColumnHolder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbColumnHolder.Location = new System.Drawing.Point(103, 0);
			this.tbColumnHolder.Name = "tbColumn";
			this.tbColumnHolder.Size = new System.Drawing.Size(206, 21);
			this.tbColumnHolder.TabIndex = 2;
			this.tbColumnHolder.Enter += new System.EventHandler(this.tbColumn_Enter);
			this.tbColumnHolder.Leave += new System.EventHandler(this.tbColumn_Leave);
			// 
			// pnSource
			// 
			this.pnSource.Controls.Add(this.lbColumn);
			this.pnSource.Controls.Add(this.tbColumnHolder);
			this.pnSource.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnSource.Location = new System.Drawing.Point(3, 191);
			this.pnSource.Name = "pnSource";
			this.pnSource.Size = new System.Drawing.Size(318, 32);
			this.pnSource.TabIndex = 1;
			// 
			// tabControl
			// 
			this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tabControl.Controls.Add(this.tpGeneral);
			this.tabControl.Controls.Add(this.tpMapping);
			this.tabControl.Location = new System.Drawing.Point(9, 9);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(332, 376);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.Add(this.panGenerator);
			this.tpGeneral.Controls.Add(this.pnSource);
			this.tpGeneral.Controls.Add(this.pnMain);
			this.tpGeneral.Location = new System.Drawing.Point(4, 22);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tpGeneral.Size = new System.Drawing.Size(324, 350);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Text = "General";
			this.tpGeneral.UseVisualStyleBackColor = true;
			// 
			// panGenerator
			// 
			this.panGenerator.Controls.Add(this.lbGeneratorParameters);
			this.panGenerator.Controls.Add(this.grigGenerator);
			this.panGenerator.Controls.Add(this.cbGenerator);
			this.panGenerator.Controls.Add(this.lbGenerator);
			this.panGenerator.Dock = System.Windows.Forms.DockStyle.Top;
			this.panGenerator.Location = new System.Drawing.Point(3, 223);
			this.panGenerator.Name = "pnGenerator";
			this.panGenerator.Size = new System.Drawing.Size(318, 121);
			this.panGenerator.TabIndex = 5;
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
			// grigGenerator
			// 
			this.grigGenerator.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.grigGenerator.HelpVisible = false;
			this.grigGenerator.Location = new System.Drawing.Point(12, 47);
			this.grigGenerator.Name = "gridGeneratorParameters";
			this.grigGenerator.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
			this.grigGenerator.Size = new System.Drawing.Size(297, 60);
			this.grigGenerator.TabIndex = 2;
			this.grigGenerator.ToolbarVisible = false;
			// 
			// cbGenerator
			// 
			this.cbGenerator.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbGenerator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbGenerator.FormattingEnabled = true;
			this.cbGenerator.Location = new System.Drawing.Point(103, 0);
			this.cbGenerator.Name = "cbGenerator";
			this.cbGenerator.Size = new System.Drawing.Size(206, 21);
			this.cbGenerator.TabIndex = 1;
			this.cbGenerator.SelectedIndexChanged += new System.EventHandler(this.OnGeneratorSelectedValueChanged);
			// 
			// lbGenerator
			// 
			this.lbGenerator.AutoSize = true;
			this.lbGenerator.Location = new System.Drawing.Point(9, 3);
			this.lbGenerator.Name = "label4";
			this.lbGenerator.Size = new System.Drawing.Size(60, 13);
			this.lbGenerator.TabIndex = 0;
			this.lbGenerator.Text = "G&enerator:";
			// 
			// tpMapping
			// 
			this.tpMapping.Controls.Add(this.tbPrefix);
			this.tpMapping.Controls.Add(this.lbPrefix);
			this.tpMapping.Controls.Add(this.pnGrid);
			this.tpMapping.Location = new System.Drawing.Point(4, 22);
			this.tpMapping.Name = "tpMapping";
			this.tpMapping.Padding = new System.Windows.Forms.Padding(3);
			this.tpMapping.Size = new System.Drawing.Size(324, 380);
			this.tpMapping.TabIndex = 1;
			this.tpMapping.Text = "Mapping";
			this.tpMapping.UseVisualStyleBackColor = true;
			// 
			// tbPrefix
			// 
			this.tbPrefix.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbPrefix.Location = new System.Drawing.Point(51, 6);
			this.tbPrefix.Name = "tbPrefix";
			this.tbPrefix.Size = new System.Drawing.Size(264, 21);
			this.tbPrefix.TabIndex = 1;
			// 
			// lbPrefix
			// 
			this.lbPrefix.AutoSize = true;
			this.lbPrefix.Location = new System.Drawing.Point(6, 9);
			this.lbPrefix.Name = "label5";
			this.lbPrefix.Size = new System.Drawing.Size(39, 13);
			this.lbPrefix.TabIndex = 0;
			this.lbPrefix.Text = "&Prefix:";
			// 
			// pnGrid
			// 
			this.pnGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pnGrid.Location = new System.Drawing.Point(9, 33);
			this.pnGrid.Name = "pnGrid";
			this.pnGrid.Size = new System.Drawing.Size(306, 338);
			this.pnGrid.TabIndex = 2;
			// 
			// lbColumn
			// 
			this.lbColumn.AutoSize = true;
			this.lbColumn.Location = new System.Drawing.Point(9, 3);
			this.lbColumn.Name = "lbColumn";
			this.lbColumn.Size = new System.Drawing.Size(42, 13);
			this.lbColumn.TabIndex = 1;
			this.lbColumn.Text = "&Column:";
			// 
			// DataAccessPropertyFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.tabControl);
			this.HelpKeyword = HelpKeywords.DataAccessPropertyFrame;
			this.Name = "DataAccessPropertyFrame";
			this.Size = new System.Drawing.Size(350, 395);
			this.Load += new System.EventHandler(this.OnCriticalLoad);
			this.ParentChanged += new System.EventHandler(this.OnParentChanged);
			this.pnMain.ResumeLayout(false);
			this.pnMain.PerformLayout();
			this.pnSource.ResumeLayout(false);
			this.pnSource.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.panGenerator.ResumeLayout(false);
			this.panGenerator.PerformLayout();
			this.tpMapping.ResumeLayout(false);
			this.tpMapping.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
