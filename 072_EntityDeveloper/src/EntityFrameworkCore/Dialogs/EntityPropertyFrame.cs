/*
 * Edits one EntityProperty. Load copies the property into the controls, the change handlers keep
 * the checkbox rules and the Mapping tab in step with the chosen type, and AcceptChanges writes
 * the controls back to the property. The constructor builds the type picker and the column box in
 * the places of two hidden designer placeholders. The column box has a suggestion mode, marked by
 * an italic gray font, in which it shows a generated column name while the stored column name
 * counts as empty. ModifiedProperty and Model must be assigned before Load runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using DevExpress.XtraEditors;
using EntityDeveloper.Editors;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors;
using DevExpress.XtraEditors.Controls;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{	
	public class EntityPropertyFrame : BaseDialogFrame
	{
		/// <summary>
		/// Takes over cbTypePickerPlaceholder's location, size, anchor and tab index, and drops
		/// down _typeControl in a popup.
		/// </summary>
		private PopupContainerEdit cbType = null!;
		/// <summary>
		/// Takes over tbSourcePlaceholder's position; its italic font marks suggestion mode.
		/// </summary>
		private AdvancedButtonEdit tbColumn = null!;
		private EntityDataTypeControl _typeControl = null!;
		private EntityColumnMappingGrid dgPropertyFields = null!;
		
		public EntityPropertyFrame()
			: base("Property Editor")
		{
			InitializeComponent();

			// Filling the combo with the boxed enum values lets Load select the property's value
			// and lets AcceptChanges cast SelectedItem back.
			foreach (object objValue in Enum.GetValues(typeof(EntityValueGenerated)))
			{
				cbValueGenerated.Items.Add(objValue);
			}

			_typeControl = new EntityDataTypeControl(null) { Dock = DockStyle.Fill };
			_typeControl.CustomTypeSelected += new TypeControlEvent(TypeSelected);
			// The popup is half as tall as the smallest screen's working area, for example 1040
			// pixels gives 520.
			var typeControlContainer = new PopupContainerControl 
				{ Size = new Size(140, Screen.AllScreens.Min(o => o.WorkingArea.Height)/2) };

			typeControlContainer.Controls.Add(_typeControl);

			cbType = new PopupContainerEdit();
			cbType.LookAndFeel.UseDefaultLookAndFeel = false;
			cbType.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			cbType.Properties.PopupControl = typeControlContainer;
			cbType.Location = cbTypePickerPlaceholder.Location;
			cbType.Size = cbTypePickerPlaceholder.Size;
			cbType.Anchor = cbTypePickerPlaceholder.Anchor;
			cbType.TabIndex = cbTypePickerPlaceholder.TabIndex;
			cbType.Popup += new EventHandler(cbType_Popup);
			cbType.QueryResultValue += new QueryResultValueEventHandler(cbType_QueryResultValue);
			cbType.EditValueChanged += new EventHandler(cbType_EditValueChanged);
			
			// The placeholder is only hidden, so its designer-wired Enter and Leave handlers stay
			// attached to it as well.
			cbTypePickerPlaceholder.Visible = false;
			pnMain.Controls.Add(cbType);
			
			tbColumn = new AdvancedButtonEdit();
			tbColumn.LookAndFeel.UseDefaultLookAndFeel = false;
			tbColumn.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			tbColumn.Location = tbSourcePlaceholder.Location;
			tbColumn.Size = tbSourcePlaceholder.Size;
			tbColumn.Anchor = tbSourcePlaceholder.Anchor;
			tbColumn.TabIndex = tbSourcePlaceholder.TabIndex;
			// The same Alt+E combination is also caught in ProcessCmdKey.
			tbColumn.Properties.Buttons[0].Shortcut = new DevExpress.Utils.KeyShortcut(Keys.E | Keys.Alt);
			tbColumn.Properties.Buttons[0].ToolTip = "Column Editor  Alt+E";
			tbColumn.ButtonClick += new ButtonPressedEventHandler(tbColumn_ButtonClick);
			tbColumn.Enter += new EventHandler(tbColumn_Enter);
			tbColumn.Leave += new EventHandler(tbColumn_Leave);
			
			tbSourcePlaceholder.Visible = false;
			pnSource.Controls.Add(tbColumn);
			
			dgPropertyFields = new EntityColumnMappingGrid();
			dgPropertyFields.Dock = System.Windows.Forms.DockStyle.Fill;
			pnGrid.Controls.Add(dgPropertyFields);
		}		
		#region Properties

		public EntityProperty ModifiedProperty
		{
			get { return _property; }
			set { _property = value; }
		}
		/// <summary>
		/// Declared with null!, so it must be set before Load or AcceptChanges dereference it.
		/// </summary>
		EntityProperty _property = null!;
		#endregion
		#region Obverriden Methods

		/// <summary>
		/// Setting Checked or EditValue here raises the wired change handlers, which can write back
		/// to ModifiedProperty. PropertiesUpadeted runs last, so its rules apply to the loaded
		/// values.
		/// </summary>
		void EntityPropertyFrame_Load(object sender, EventArgs e)
		{
			EntityContextModel model = (EntityContextModel)Model;

			//GUI
			tbName.Text = ModifiedProperty.Name;
			_typeControl.Model = (EntityContextModel)Model;
			_typeControl.SelectedType = ModifiedProperty.Type;
			// If this changes the value, cbType_EditValueChanged assigns the type back to the
			// property and shows or hides the Mapping tab.
			cbType.EditValue = ModifiedProperty.Type;
			cbValueGenerated.SelectedItem = ModifiedProperty.ValueGenerated;

			if (!ModifiedProperty.IsComplexParent)
			{
				checkPrimaryKey.Checked = ModifiedProperty.PrimaryKey;
				// Concurrency applies only to a property with a parent class, and it is checked
				// when that class names this property as its ConcurrencyProperty.
				chbConcurrency.Visible = ModifiedProperty.ParentClass != null;
				chbConcurrency.Checked = (ModifiedProperty.ParentClass != null &&
                    ((EntityClass)ModifiedProperty.ParentClass).ConcurrencyProperty == ModifiedProperty);
			} else {
				// Disable Primary key checkbox if selected property is ComplexParent
				checkPrimaryKey.Enabled = false;
				//For concurrency the same applies
				chbConcurrency.Enabled = false;
			}


			//source
			SetText(ModifiedProperty.Column.Name);
			// The grid binds to the property itself; cbType_EditValueChanged and
			// tabControl_SelectedIndexChanged refresh it.
			dgPropertyFields.DataSource = ModifiedProperty;

			if(!ModifiedProperty.IsComplexParent && ModifiedProperty.IsComplexType)
			{
				tbPrefix.Text = ModifiedProperty.Prefix;
			} else {
				// Clearing Parent removes the Mapping tab, and cbType_EditValueChanged puts it
				// back when a complex type is chosen.
				tpMapping.Parent = null;
			}

			chbNullable.Checked = ModifiedProperty.Nullable;
			chbShadow.Checked = ModifiedProperty.Shadow;

			// This falls back to suggestion mode if the box is still empty after SetText.
			if (tbColumn.Text == "")
			{
				SetFakeText(true);
			}
			
			PropertiesUpadeted();
		}

		/// <summary>
		/// A property with no parent class is checked against Model.Settings.NewClassProperties for
		/// a duplicate name. Setting DialogResult to None keeps the dialog open, but the rest of
		/// the method still writes the values.
		/// </summary>
		public override void AcceptChanges()
		{
			CheckPropertyFromTextBox(ModifiedProperty, "Name", tbName, null);

			if (ModifiedProperty.ParentClass == null && Model.Settings.NewClassProperties.Any(x => x != ModifiedProperty && x.Name == ModifiedProperty.Name))
			{
				var message = string.Format("An item named '{0}' already exists. Please choose a different name.", ModifiedProperty.Name);
				Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, message);
				GetBaseDialog.DialogResult = DialogResult.None;
			}

			if (!ModifiedProperty.IsComplexParent)
			{
				ModifiedProperty.PrimaryKey = checkPrimaryKey.Checked;
			}
			ModifiedProperty.ValueGenerated = (EntityValueGenerated)cbValueGenerated.SelectedItem!;
			ModifiedProperty.Nullable = chbNullable.Checked;
			ModifiedProperty.Shadow = chbShadow.Checked;
			// Validation defaults are set only when the property is not yet in its parent's
			// Properties. A null or negative length gives null; for example, 50 stays 50 and -1
			// becomes null.
			if (ModifiedProperty.ParentClass == null || !ModifiedProperty.ParentClass.Properties.Contains(ModifiedProperty))
			{
				ModifiedProperty.ValidateRequired = !chbNullable.Checked;
				ModifiedProperty.ValidateMaxLength = (ModifiedProperty.Column.Length == null || ModifiedProperty.Column.Length < 0) ? null : ModifiedProperty.Column.Length;
			}
			// While the suggestion shows, GetText returns an empty string, so the generated name
			// is never stored.
			ModifiedProperty.Column.Name = GetText();

			if (!ModifiedProperty.IsComplexParent && ModifiedProperty.IsComplexType)
			{
				ModifiedProperty.Prefix = tbPrefix.Text;
			} else {
				ModifiedProperty.Prefix = "";
			}
		}

		/// <summary>
		/// BuildColumnName takes the primary-key flag, so the suggested name is rebuilt, but only
		/// while suggestion mode is active.
		/// </summary>
		private void checkPrimaryKey_CheckedChanged(object sender, EventArgs e)
		{
			PropertiesUpadeted();
			if (tbColumn.Enabled && tbColumn.Font.Italic)
			{
				tbColumn.Text = ModifiedProperty.BuildColumnName(tbName.Text, checkPrimaryKey.Checked, "");
			}
		}
		
		/// <summary>
		/// If the setter throws, the checkbox is reset to the stored value and the exception is
		/// rethrown. The reset raises this handler again.
		/// </summary>
		private void chbConcurrency_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				ModifiedProperty.Concurrency = this.chbConcurrency.Checked;
			} catch (EDApplicationException)
			{
				// undo change in UI
				this.chbConcurrency.Checked = ModifiedProperty.Concurrency;
				throw;
			}
			this.checkPrimaryKey_CheckedChanged(sender, e);
		}
		
		/// <summary>
		/// It applies the checkbox rules. A complex parent gets both boxes cleared and disabled,
		/// and the method returns. A primary key or a complex type clears and disables Concurrency
		/// and Nullable. A checked Concurrency then clears and disables Primary Key. For example,
		/// with Primary Key checked, Concurrency becomes false, so Primary Key stays enabled.
		/// </summary>
		private void PropertiesUpadeted()
		{
			// Complex types have no column of their own, so the Column row and Shadow are hidden.
			pnSource.Visible = !ModifiedProperty.IsComplexType;

			chbShadow.Visible = !ModifiedProperty.IsComplexType;
			//primary key checkbox
			if (ModifiedProperty.IsComplexParent)
			{
				chbConcurrency.Checked = false;
				chbConcurrency.Enabled = false;
				checkPrimaryKey.Checked = false;
				checkPrimaryKey.Enabled = false;
				return;
			}
			else if (checkPrimaryKey.Checked || ModifiedProperty.IsComplexType)
			{
				// Disable Concurrency column when Primary key is checked
				chbConcurrency.Checked = false;
				chbConcurrency.Enabled = false;
				// Disable Nullable column when Primary key is checked or target is complex type
				chbNullable.Checked = false;
				chbNullable.Enabled = false;
			} else {
				// Enable Concurrency column when Primary key is not checked
				chbConcurrency.Enabled = true;
				chbNullable.Enabled = true;
			}

			// Enable Primary Key checkbox when Concurrency is NOT set
			if (chbConcurrency.Checked)
			{
				checkPrimaryKey.Checked = false;
				checkPrimaryKey.Enabled = false;
			}
			else
			{
				checkPrimaryKey.Enabled = true;
			}
		}


		/// <summary>
		/// On an EDApplicationException the editor is reset to the stored type and the exception is
		/// rethrown. Otherwise the rules are reapplied, and the Mapping tab is attached only for a
		/// complex type that is not a complex parent.
		/// </summary>
		private void cbType_EditValueChanged(object sender, EventArgs e)
		{
			try
			{
				ModifiedProperty.Type = cbType.EditValue;
			} catch (EDApplicationException)
			{
				// undo change in UI
				cbType.EditValue = ModifiedProperty.Type;
				throw;
			}
			PropertiesUpadeted();
			if (!ModifiedProperty.IsComplexParent && ModifiedProperty.Type is ComplexType)
			{
				tpMapping.Parent = tabControl;
				dgPropertyFields.RefreshDataSource();
			} else {
				tpMapping.Parent = null;
			}
		}

		/// <summary>
		/// Syncs the popup's selection with the stored type each time it opens.
		/// </summary>
		private void cbType_Popup(object sender, EventArgs e)
		{
			_typeControl.SelectedType = ModifiedProperty.Type;
		}
				
		/// <summary>
		/// The value the popup commits is whatever _typeControl has selected.
		/// </summary>
		private void cbType_QueryResultValue(object sender, QueryResultValueEventArgs e)
		{
			e.Value = _typeControl.SelectedType;
		}

		/// <summary>
		/// A custom type selection is pushed straight into the editor, which raises
		/// cbType_EditValueChanged.
		/// </summary>
		private void TypeSelected(EntityDataTypeControl sender)
		{
			cbType.EditValue = _typeControl.SelectedType;
		}

		#endregion
		
		#region Overriden Properties

		public override Documentation Documentation
		{
			get { return ModifiedProperty.Documentation; }
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// The name and column name are written first so the column editor works on current values.
		/// The edited name comes back through SetText, which switches to suggestion mode if it is
		/// empty.
		/// </summary>
		private void tbColumn_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			ModifiedProperty.Name = tbName.Text;
			ModifiedProperty.Column.Name = GetText();
		
			var dlg = new EntityColumnFrame
			{
				Model = Model,
				DefaultNotNull = !ModifiedProperty.Nullable,
				Column = ModifiedProperty.Column,
			};

			if(Services.GetDialogProvider(Model).ShowDialog(dlg, "Column edit", true))
			{
				SetText(dlg.Column.Name);
			}
		}
		#endregion

		#region Private Methodss

		/// <summary>
		/// The italic font is the only marker of suggestion mode.
		/// </summary>
		private string GetText()
		{
			if(tbColumn.Font.Italic) {
				return "";
			}
			return tbColumn.Text;
		}
		
		/// <summary>
		/// An empty or null name shows the suggestion instead of a blank box.
		/// </summary>
		private void SetText(string txt)
		{
			if(string.IsNullOrEmpty(txt))
			{
				SetFakeText(true);
				return;
			} 
			SetFakeText(false);
			tbColumn.Text = txt;			
		}
	
		/// <summary>
		/// It acts only when the mode actually changes, so repeated calls don't overwrite typed
		/// text. Entering the mode fills in the built name, and leaving it clears the box.
		/// </summary>
		private void SetFakeText(bool fake)
		{
			if(fake)
			{
				if(!tbColumn.Font.Italic)
				{
					tbColumn.Font = new System.Drawing.Font(tbColumn.Font, System.Drawing.FontStyle.Italic);
					tbColumn.ForeColor = System.Drawing.Color.Gray;
					tbColumn.Text = ModifiedProperty.BuildColumnName(tbName.Text, checkPrimaryKey.Checked, "");
				}
			}
			else
			{
				if(tbColumn.Font.Italic)
				{
					tbColumn.Font = new System.Drawing.Font(tbColumn.Font, System.Drawing.FontStyle.Regular);
					tbColumn.ForeColor = System.Drawing.SystemColors.WindowText;
					tbColumn.Text = "";					
				}
			}
		}

		/// <summary>
		/// Focusing the box clears the suggestion so typing starts from empty.
		/// </summary>
		private void tbColumn_Enter(object sender, EventArgs e)
		{
			SetFakeText(false);
		}

		/// <summary>
		/// Leaving the box empty brings the suggestion back.
		/// </summary>
		private void tbColumn_Leave(object sender, EventArgs e)
		{
			if(tbColumn.Text == "") {
				SetFakeText(true);
			}
		}
				
		/// <summary>
		/// Renaming rebuilds the suggestion only while the box is enabled and in suggestion mode.
		/// </summary>
		private void tbName_TextChanged(object sender, EventArgs e)
		{
			if (tbColumn.Enabled && tbColumn.Font.Italic)
			{
				tbColumn.Text = ModifiedProperty.BuildColumnName(tbName.Text, checkPrimaryKey.Checked, "");
			}
		}
		#endregion

		/// <summary>
		/// The grid is refreshed whenever the Mapping tab is selected.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (tabControl.SelectedTab == tpMapping)
			{
				dgPropertyFields.RefreshDataSource();
			}
		}

		/// <summary>
		/// FindForm returns null until the frame sits on a form, so the Shown hookup waits for a
		/// parent.
		/// </summary>
		private void EntityPropertyFrame_ParentChanged(object sender, EventArgs e)
		{
			var form = this.FindForm();
			if (form != null)
			{
				form.Shown += new EventHandler(Form_Shown);
			}
		}

		private void Form_Shown(object? sender, EventArgs e)
		{
			tbName.Focus();
		}

		/// <summary>
		/// Catching Alt+E here opens the column editor from anywhere in the frame, not only when
		/// the column box has focus.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.E | Keys.Alt))
			{
				this.tbColumn.ClickDefaultButton();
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

		#region Component Designer generated code

		private System.ComponentModel.IContainer components = null!;
		private System.Windows.Forms.Label lbValueGenerated = null!;
		private System.Windows.Forms.ComboBox cbValueGenerated = null!;
		private System.Windows.Forms.CheckBox checkPrimaryKey = null!;
		private System.Windows.Forms.ComboBox cbTypePickerPlaceholder = null!;
		private System.Windows.Forms.TextBox tbName = null!;
		private System.Windows.Forms.CheckBox chbConcurrency = null!;
		private FixedPanel pnMain = null!;
		private FixedPanel pnSource = null!;
		private System.Windows.Forms.CheckBox chbNullable = null!;
		private System.Windows.Forms.TextBox tbSourcePlaceholder = null!;
		private System.Windows.Forms.TabControl tabControl = null!;
		private System.Windows.Forms.TabPage tpGeneral = null!;
		private System.Windows.Forms.TabPage tpMapping = null!;
		private FixedPanel pnGrid = null!;
		private System.Windows.Forms.TextBox tbPrefix = null!;
		private System.Windows.Forms.Label lbPrefix = null!;
		private System.Windows.Forms.ToolTip toolTip = null!;
		private System.Windows.Forms.Label lbColumn = null!;
		private System.Windows.Forms.CheckBox chbShadow = null!;

		/// <summary>
		/// The two placeholders carry the names cbType and tbColumn, and the constructor replaces
		/// both with DevExpress editors at the same positions.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.checkPrimaryKey = new System.Windows.Forms.CheckBox();
			this.cbTypePickerPlaceholder = new System.Windows.Forms.ComboBox();
			this.tbName = new System.Windows.Forms.TextBox();
			this.lbValueGenerated = new System.Windows.Forms.Label();
			this.cbValueGenerated = new System.Windows.Forms.ComboBox();
			this.chbConcurrency = new System.Windows.Forms.CheckBox();
			this.pnMain = new FixedPanel();
			this.chbNullable = new System.Windows.Forms.CheckBox();
			this.tbSourcePlaceholder = new System.Windows.Forms.TextBox();
			this.pnSource = new FixedPanel();
			this.lbColumn = new System.Windows.Forms.Label();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tpGeneral = new System.Windows.Forms.TabPage();
			this.tpMapping = new System.Windows.Forms.TabPage();
			this.tbPrefix = new System.Windows.Forms.TextBox();
			this.lbPrefix = new System.Windows.Forms.Label();
			this.pnGrid = new FixedPanel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.chbShadow = new System.Windows.Forms.CheckBox();
			System.Windows.Forms.Label lbName = new System.Windows.Forms.Label();
			System.Windows.Forms.Label lbType = new System.Windows.Forms.Label();
			this.pnMain.SuspendLayout();
			this.pnSource.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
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
			this.toolTip.SetToolTip(lbName, "Name of the property.");
			// 
			// lbType
			// 
			lbType.AutoSize = true;
			lbType.Location = new System.Drawing.Point(9, 35);
			lbType.Name = "lbType";
			lbType.Size = new System.Drawing.Size(35, 13);
			lbType.TabIndex = 2;
			lbType.Text = "&Type:";
			this.toolTip.SetToolTip(lbType, "The type of the property.");
			// 
			// checkPrimaryKey
			// 
			this.checkPrimaryKey.AutoSize = true;
			this.checkPrimaryKey.Location = new System.Drawing.Point(103, 90);
			this.checkPrimaryKey.Name = "checkPrimaryKey";
			this.checkPrimaryKey.Size = new System.Drawing.Size(83, 17);
			this.checkPrimaryKey.TabIndex = 8;
			this.checkPrimaryKey.Text = "Primary &Key";
			this.toolTip.SetToolTip(this.checkPrimaryKey, "Determines if the property is the primary key for the containing entity.");
			this.checkPrimaryKey.UseVisualStyleBackColor = true;
			this.checkPrimaryKey.CheckedChanged += new System.EventHandler(this.checkPrimaryKey_CheckedChanged);
			// 
			// cbTypePickerPlaceholder
			// 
			this.cbTypePickerPlaceholder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbTypePickerPlaceholder.Location = new System.Drawing.Point(103, 32);
			this.cbTypePickerPlaceholder.Name = "cbType";
			this.cbTypePickerPlaceholder.Size = new System.Drawing.Size(206, 21);
			this.cbTypePickerPlaceholder.TabIndex = 3;
			this.toolTip.SetToolTip(this.cbTypePickerPlaceholder, "The type of the property.");
			// 
			// tbName
			// 
			this.tbName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbName.Location = new System.Drawing.Point(103, 3);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(206, 21);
			this.tbName.TabIndex = 1;
			this.toolTip.SetToolTip(this.tbName, "Name of the property.");
			this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
			// 
			// lbValueGenerated
			// 
			this.lbValueGenerated.AutoSize = true;
			this.lbValueGenerated.Location = new System.Drawing.Point(9, 64);
			this.lbValueGenerated.Name = "lbValueGenerated";
			this.lbValueGenerated.Size = new System.Drawing.Size(91, 13);
			this.lbValueGenerated.TabIndex = 4;
			this.lbValueGenerated.Text = "&Value Generated:";
			this.toolTip.SetToolTip(this.lbValueGenerated, "Specifies the value generation pattern that will be used for the property.");
			// 
			// cbValueGenerated
			// 
			this.cbValueGenerated.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbValueGenerated.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbValueGenerated.FormattingEnabled = true;
			this.cbValueGenerated.Location = new System.Drawing.Point(103, 61);
			this.cbValueGenerated.Name = "cbValueGenerated";
			this.cbValueGenerated.Size = new System.Drawing.Size(206, 21);
			this.cbValueGenerated.TabIndex = 5;
			this.toolTip.SetToolTip(this.cbValueGenerated, "Specifies the value generation pattern that will be used for the property.");
			// 
			// chbConcurrency
			// 
			this.chbConcurrency.AutoSize = true;
			this.chbConcurrency.Location = new System.Drawing.Point(103, 112);
			this.chbConcurrency.Name = "chbConcurrency";
			this.chbConcurrency.Size = new System.Drawing.Size(87, 17);
			this.chbConcurrency.TabIndex = 9;
			this.chbConcurrency.Text = "C&oncurrency";
			this.toolTip.SetToolTip(this.chbConcurrency, "Specifies that the property is configured as a concurrency token.");
			this.chbConcurrency.UseVisualStyleBackColor = true;
			this.chbConcurrency.CheckedChanged += new System.EventHandler(this.chbConcurrency_CheckedChanged);
			// 
			// pnMain
			// 
			this.pnMain.Controls.Add(this.chbShadow);
			this.pnMain.Controls.Add(this.chbNullable);
			this.pnMain.Controls.Add(lbName);
			this.pnMain.Controls.Add(this.chbConcurrency);
			this.pnMain.Controls.Add(lbType);
			this.pnMain.Controls.Add(this.tbName);
			this.pnMain.Controls.Add(this.cbTypePickerPlaceholder);
			this.pnMain.Controls.Add(this.checkPrimaryKey);
			this.pnMain.Controls.Add(this.lbValueGenerated);
			this.pnMain.Controls.Add(this.cbValueGenerated);
			this.pnMain.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnMain.Location = new System.Drawing.Point(3, 3);
			this.pnMain.Name = "pnMain";
			this.pnMain.Size = new System.Drawing.Size(318, 180);
			this.pnMain.TabIndex = 0;
			// 
			// chbNullable
			// 
			this.chbNullable.AutoSize = true;
			this.chbNullable.Location = new System.Drawing.Point(103, 134);
			this.chbNullable.Name = "chbNullable";
			this.chbNullable.Size = new System.Drawing.Size(63, 17);
			this.chbNullable.TabIndex = 10;
			this.chbNullable.Text = "Nu&llable";
			this.toolTip.SetToolTip(this.chbNullable, "Determines whether the property is nullable.");
			this.chbNullable.UseVisualStyleBackColor = true;
			// 
			// tbSourcePlaceholder
			// 
			this.tbSourcePlaceholder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbSourcePlaceholder.Location = new System.Drawing.Point(103, 0);
			this.tbSourcePlaceholder.Name = "tbColumn";
			this.tbSourcePlaceholder.Size = new System.Drawing.Size(206, 21);
			this.tbSourcePlaceholder.TabIndex = 2;
			this.tbSourcePlaceholder.Enter += new System.EventHandler(this.tbColumn_Enter);
			this.tbSourcePlaceholder.Leave += new System.EventHandler(this.tbColumn_Leave);
			// 
			// pnSource
			// 
			this.pnSource.Controls.Add(this.lbColumn);
			this.pnSource.Controls.Add(this.tbSourcePlaceholder);
			this.pnSource.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnSource.Location = new System.Drawing.Point(3, 183);
			this.pnSource.Name = "pnSource";
			this.pnSource.Size = new System.Drawing.Size(318, 32);
			this.pnSource.TabIndex = 1;
			// 
			// lbColumn
			// 
			this.lbColumn.AutoSize = true;
			this.lbColumn.Location = new System.Drawing.Point(12, 3);
			this.lbColumn.Name = "lbColumn";
			this.lbColumn.Size = new System.Drawing.Size(46, 13);
			this.lbColumn.TabIndex = 1;
			this.lbColumn.Text = "&Column:";
			// 
			// tabControl
			// 
			this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tabControl.Controls.Add(this.tpGeneral);
			this.tabControl.Controls.Add(this.tpMapping);
			this.tabControl.Location = new System.Drawing.Point(9, 9);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(332, 258);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.Add(this.pnSource);
			this.tpGeneral.Controls.Add(this.pnMain);
			this.tpGeneral.Location = new System.Drawing.Point(4, 22);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tpGeneral.Size = new System.Drawing.Size(324, 232);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Text = "General";
			this.tpGeneral.UseVisualStyleBackColor = true;
			// 
			// tpMapping
			// 
			this.tpMapping.Controls.Add(this.tbPrefix);
			this.tpMapping.Controls.Add(this.lbPrefix);
			this.tpMapping.Controls.Add(this.pnGrid);
			this.tpMapping.Location = new System.Drawing.Point(4, 22);
			this.tpMapping.Name = "tpMapping";
			this.tpMapping.Padding = new System.Windows.Forms.Padding(3);
			this.tpMapping.Size = new System.Drawing.Size(324, 232);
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
			// chbShadow
			// 
			this.chbShadow.AutoSize = true;
			this.chbShadow.Location = new System.Drawing.Point(103, 156);
			this.chbShadow.Name = "chbShadow";
			this.chbShadow.Size = new System.Drawing.Size(64, 17);
			this.chbShadow.TabIndex = 11;
			this.chbShadow.Text = "&Shadow";
			this.toolTip.SetToolTip(this.chbShadow, "Determines whether to exclude the definition and initialization code of the corresponding property in the class.");
			this.chbShadow.UseVisualStyleBackColor = true;
			// 
			// EntityPropertyFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.tabControl);
			this.HelpKeyword = HelpKeywords.EntityPropertyEditor;
			this.Name = "EntityPropertyFrame";
			this.Size = new System.Drawing.Size(350, 277);
			this.Load += new System.EventHandler(this.EntityPropertyFrame_Load);
			this.ParentChanged += new System.EventHandler(this.EntityPropertyFrame_ParentChanged);
			this.pnMain.ResumeLayout(false);
			this.pnMain.PerformLayout();
			this.pnSource.ResumeLayout(false);
			this.pnSource.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpMapping.ResumeLayout(false);
			this.tpMapping.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
