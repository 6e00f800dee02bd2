/*
 * A WinForms frame that edits a model class's name, access level and property list. It stacks four
 * DevExpress tree-list grids over the same class in pnGrid and shows one at a time, chosen by the
 * view mode in cbGridView. Setting ModifiedClass binds the name box through srcClass, fills the
 * access combo and builds the grids. All four grids share one popup menu and the same double-click
 * and key handlers, which edit, add or delete properties and then refresh the visible grid. The
 * view mode is read from the registry when the frame gets a parent and written back when the host
 * dialog closes. Access is copied to the class only in AcceptChanges, while the name is written
 * through data binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Repository;
using EntityDeveloper.Properties;

namespace EntityDeveloper.EditorDialogs
{
	public class BaseClassFrame : BaseDialogFrame
	{
		/// <summary>
		/// Name of the registry value that stores the view mode under the key for this control's
		/// Name; it is also the message of the exception thrown for an unknown mode.
		/// </summary>
		private const string PropertiesGridViewModeString = "PropertiesViewMode";

		#region Enums

		/// <summary>
		/// Member names serve both as cbGridView items and as the string stored in the registry,
		/// and both are parsed back with Enum.Parse.
		/// </summary>
		private enum PropertiesGridViewMode
		{
			General,
			Facets,
			Presentation,
			Validation
		}

		#endregion

		#region Fields

		/// <summary>
		/// Class under edit; assign it through ModifiedClass so that the controls and grids get
		/// built.
		/// </summary>
		private BaseClass modifiedClass;

		protected PropertyMappingsViewGrid propertyMappingsViewGrid;
		protected PropertyPresenationsViewGrid propertyPresenationsViewGrid;
		protected PropertyFacetsViewGrid propertyFacetsViewGrid;
		protected PropertyValidationViewGrid propertyValidationViewGrid;

		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.BindingSource srcClass;
		protected System.Windows.Forms.ComboBox cbAccess;
		protected System.Windows.Forms.TextBox tbName;
		protected System.Windows.Forms.Label lbAccess;
		protected FixedPanel pnTop;
		protected FixedPanel pnProperties;
		protected FixedPanel pnGrid;
		private BarManager barContextProperty;
		private PopupMenu popupMenu;
		private BarButtonItem btEdit;
		private BarButtonItem btAdd;
		private BarButtonItem btDelete;
		protected System.Windows.Forms.Label lbName;
		protected System.Windows.Forms.Label lbProperty;
		private System.Windows.Forms.ComboBox cbGridView;
		private System.Windows.Forms.Label lbGridView;

		#endregion

		/// <summary>
		/// Delegates with an empty dialog name.
		/// </summary>
		public BaseClassFrame()
			: this(string.Empty)
		{
		}

		public BaseClassFrame(string dialogName)
			: base(dialogName)
		{
			InitializeComponent();

			// Items are the exact enum names, which lets AcceptChanges parse cbAccess.Text back
			// into a ClassAccess.
			cbAccess.Items.AddRange(Enum.GetNames(typeof(ClassAccess)));
			cbGridView.Items.AddRange(Enum.GetNames(typeof(PropertiesGridViewMode)));

			popupMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(popupMenu_BeforePopup);
		}

		#region Properties

		/// <summary>
		/// Starts as General, the enum's first member, until a cbGridView selection changes it.
		/// </summary>
		private PropertiesGridViewMode PropertiesViewMode { get; set; }

		public BaseClass ModifiedClass
		{
			get { return modifiedClass; }
			// Setting the class at once binds the controls and creates the grids, so the four grid
			// fields stay null until this runs and every grid-based method depends on it.
			set
			{
				modifiedClass = value;
				InitControlsValues();
			}
		}

		#endregion

		/// <summary>
		/// Maps the current view mode to its grid; any value outside the four members throws
		/// NotSupportedException.
		/// </summary>
		private BasePropertyViewGrid GetCurrentPropertyViewGrid()
		{
			switch (PropertiesViewMode)
			{
				case PropertiesGridViewMode.General:
					return propertyMappingsViewGrid;
				case PropertiesGridViewMode.Presentation:
					return propertyPresenationsViewGrid;
				case PropertiesGridViewMode.Facets:
					return propertyFacetsViewGrid;
				case PropertiesGridViewMode.Validation:
					return propertyValidationViewGrid;
				default:
					throw new NotSupportedException(PropertiesGridViewModeString);
			}
		}


		/// <summary>
		/// Returns null when the visible grid's selected object is not an IPropertyDataSource,
		/// which includes having no selection.
		/// </summary>
		private Property GetSelectedProperty()
		{
			IPropertyDataSource ret = GetCurrentPropertyViewGrid().SelectedObject as IPropertyDataSource;
			if (ret == null)
				return null;
			return ret.Property;
		}

		protected virtual void InitControlsValues()
		{
			// Removing the Facets item keeps the user from picking it; the facets grid below is
			// still built but stays hidden unless the mode is already Facets.
			if (!(Services.GetModelDescriptor(modifiedClass.Model).IsPropertyFacetsSupported))
			{
				cbGridView.Items.Remove(PropertiesGridViewMode.Facets.ToString());
			}

			srcClass.DataSource = modifiedClass;
			cbAccess.Text = modifiedClass.Access.ToString();

			// The mapping and facets grids come from virtual factory methods, while the other two
			// are created directly. Each grid fills pnGrid, binds to the same class and is visible
			// only when its mode is current. It focuses its first node when it has any.
			propertyMappingsViewGrid = CreatePropertyGrid();
			propertyMappingsViewGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			propertyMappingsViewGrid.Dock = DockStyle.Fill;
			propertyMappingsViewGrid.DataSource = ModifiedClass;
			propertyMappingsViewGrid.Visible = PropertiesViewMode == PropertiesGridViewMode.General;
			this.barContextProperty.SetPopupContextMenu(propertyMappingsViewGrid, this.popupMenu);
			propertyMappingsViewGrid.DoubleClick += new EventHandler(grid_DoubleClick);
			propertyMappingsViewGrid.KeyDown += new KeyEventHandler(grid_KeyDown);
			if (propertyMappingsViewGrid.Nodes.Count > 0)
				propertyMappingsViewGrid.FocusedNode = propertyMappingsViewGrid.Nodes.FirstNode;
			pnGrid.Controls.Add(propertyMappingsViewGrid);

			propertyPresenationsViewGrid = new PropertyPresenationsViewGrid(modifiedClass.Model);
			propertyPresenationsViewGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			propertyPresenationsViewGrid.Dock = DockStyle.Fill;
			propertyPresenationsViewGrid.DataSource = ModifiedClass;
			propertyPresenationsViewGrid.Visible = PropertiesViewMode == PropertiesGridViewMode.Presentation;
			this.barContextProperty.SetPopupContextMenu(propertyPresenationsViewGrid, this.popupMenu);
			propertyPresenationsViewGrid.DoubleClick += new EventHandler(grid_DoubleClick);
			propertyPresenationsViewGrid.KeyDown += new KeyEventHandler(grid_KeyDown);
			if (propertyPresenationsViewGrid.Nodes.Count > 0)
				propertyPresenationsViewGrid.FocusedNode = propertyPresenationsViewGrid.Nodes.FirstNode;
			pnGrid.Controls.Add(propertyPresenationsViewGrid);

			propertyValidationViewGrid = new PropertyValidationViewGrid(modifiedClass.Model);
			propertyValidationViewGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			propertyValidationViewGrid.Dock = DockStyle.Fill;
			propertyValidationViewGrid.DataSource = ModifiedClass;
			propertyValidationViewGrid.Visible = PropertiesViewMode == PropertiesGridViewMode.Validation;
			this.barContextProperty.SetPopupContextMenu(propertyValidationViewGrid, this.popupMenu);
			propertyValidationViewGrid.DoubleClick += new EventHandler(grid_DoubleClick);
			propertyValidationViewGrid.KeyDown += new KeyEventHandler(grid_KeyDown);
			if (propertyValidationViewGrid.Nodes.Count > 0)
				propertyValidationViewGrid.FocusedNode = propertyValidationViewGrid.Nodes.FirstNode;
			pnGrid.Controls.Add(propertyValidationViewGrid);

			propertyFacetsViewGrid = CreateFacetsGrid(modifiedClass.Model);
			propertyFacetsViewGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			propertyFacetsViewGrid.Dock = DockStyle.Fill;
			propertyFacetsViewGrid.DataSource = ModifiedClass;
			propertyFacetsViewGrid.Visible = PropertiesViewMode == PropertiesGridViewMode.Facets;
			this.barContextProperty.SetPopupContextMenu(propertyFacetsViewGrid, this.popupMenu);
			propertyFacetsViewGrid.DoubleClick += new EventHandler(grid_DoubleClick);
			propertyFacetsViewGrid.KeyDown += new KeyEventHandler(grid_KeyDown);
			if (propertyFacetsViewGrid.Nodes.Count > 0)
				propertyFacetsViewGrid.FocusedNode = propertyFacetsViewGrid.Nodes.FirstNode;
			pnGrid.Controls.Add(propertyFacetsViewGrid);
		}

		/// <summary>
		/// Runs after each binding transfer, such as tbName's Name binding.
		/// </summary>
		private void srcClass_BindingComplete(object sender, BindingCompleteEventArgs e)
		{
			if (e.Exception != null)
			{
				// While Cancel has focus, a failed value is let through without an error box so
				// the dialog can still be cancelled.
				if (this.GetBaseDialog != null && this.GetBaseDialog.btCancel.Focused)
				{
					e.Cancel = false;
					return;
				}
				Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, e.Exception);
				// Otherwise the error is shown and ReadValue resets the control to the class's
				// current value.
				e.Binding.ReadValue();
			}
			else
			{
				// NameValueChanged fires only after a successful transfer from tbName.
				if (e.Binding.Control == this.tbName)
					NameValueChanged();
			}
		}

		/// <summary>
		/// Empty hook for derived frames, called after the name has been written to the class.
		/// </summary>
		protected virtual void NameValueChanged()
		{
		}

		protected virtual PropertyMappingsViewGrid CreatePropertyGrid()
		{
			return new PropertyMappingsViewGrid();
		}

		protected virtual PropertyFacetsViewGrid CreateFacetsGrid(ContextModel model)
		{
			return new PropertyFacetsViewGrid(model);
		}

		public override void AcceptChanges()
		{
			// Only Access is copied here, since Name is already written by binding. The
			// DropDownList style limits the text to enum names, so the parse succeeds whenever an
			// item is chosen.
			modifiedClass.Access = (ClassAccess)Enum.Parse(typeof(ClassAccess), cbAccess.Text);
		}

		#region Actions

		/// <summary>
		/// Also reached from the Edit menu item and the Enter key with null arguments. Nothing
		/// happens when no property is selected.
		/// </summary>
		private void grid_DoubleClick(object sender, EventArgs e)
		{
			Property property = GetSelectedProperty();
			if (property != null)
			{
				DialogProvider.ShowPropertyEditor(property);
				GetCurrentPropertyViewGrid().RefreshDataSource();
			}

		}

		private void btAdd_ItemClick(object sender, ItemClickEventArgs e)
		{
			// A non-null result from AddNewProperty counts as success; after the refresh, focus
			// moves to the last top-level node.
			bool res = ActionProvider.AddNewProperty(ModifiedClass, true) != null;
			if (res)
			{
				GetCurrentPropertyViewGrid().RefreshDataSource();
				if (GetCurrentPropertyViewGrid().Nodes.Count > 0)
					GetCurrentPropertyViewGrid().FocusedNode = GetCurrentPropertyViewGrid().Nodes.LastNode;
			}
		}

		private void btDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			Property propertyToDelete = GetSelectedProperty();
			// Deletes only when CanDeleteProperty allows it; focus then returns to the first node
			// if any remain.
			if ((propertyToDelete != null) && ActionProvider.CanDeleteProperty(propertyToDelete, false))
			{
				ModifiedClass.RemoveProperty(propertyToDelete);
				GetCurrentPropertyViewGrid().RefreshDataSource();
				if (GetCurrentPropertyViewGrid().Nodes.Count > 0)
					GetCurrentPropertyViewGrid().FocusedNode = GetCurrentPropertyViewGrid().Nodes.FirstNode;
			}
		}

		private void btEdit_ItemClick(object sender, ItemClickEventArgs e)
		{
			grid_DoubleClick(null, null);
		}

		/// <summary>
		/// Focusing the visible grid first makes FocusedNode reflect it. Edit needs any focused
		/// node, while Delete needs a top-level node (Level 0).
		/// </summary>
		private void popupMenu_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GetCurrentPropertyViewGrid().Focus();
			bool exists = GetCurrentPropertyViewGrid().FocusedNode != null;
			btEdit.Enabled = exists;
			btDelete.Enabled = exists && GetCurrentPropertyViewGrid().FocusedNode.Level == 0;
		}

		private void grid_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter opens the editor, and resetting the host dialog's DialogResult to None keeps
			// the dialog open. SuppressKeyPress stops the key from being handled further.
			if (e.KeyCode == Keys.Enter)
			{
				btEdit_ItemClick(null, null);
				e.SuppressKeyPress = true;
				this.GetBaseDialog.DialogResult = DialogResult.None;
				return;
			}

			// Delete and Insert map to the same actions as the popup menu items.
			if (e.KeyCode == Keys.Delete)
			{
				btDelete_ItemClick(null, null);
				return;
			}

			if (e.KeyCode == Keys.Insert)
			{
				btAdd_ItemClick(null, null);
				return;
			}
		}

		#endregion

		public override Documentation Documentation
		{
			get
			{
				return this.ModifiedClass.Documentation;
			}
		}

		private void BaseClassFrame_Resize(object sender, EventArgs e)
		{
			// The properties panel takes all client height below the top panel; for example, a
			// 321-pixel frame with a 70-pixel top panel gives 251.
			pnProperties.Height = ClientSize.Height - pnTop.Height;
		}

		private void pnTop_SizeChanged(object sender, EventArgs e)
		{
			// Reuses the resize calculation so that a change in the top panel's height also
			// resizes the properties panel.
			BaseClassFrame_Resize(null, null);
		}

		public override void SetReadOnly()
		{
			// Each grid stops being editable and loses its popup menu and handlers, so no edit,
			// add or delete path remains. SetReadOnlyControl then disables the other controls.
			this.propertyMappingsViewGrid.OptionsBehavior.Editable = false;
			barContextProperty.SetPopupContextMenu(this.propertyMappingsViewGrid, null);
			this.propertyMappingsViewGrid.DoubleClick -= new EventHandler(grid_DoubleClick);
			this.propertyMappingsViewGrid.KeyDown -= new KeyEventHandler(grid_KeyDown);
			SetReadOnlyControl(this);
			
			this.propertyPresenationsViewGrid.OptionsBehavior.Editable = false;
			barContextProperty.SetPopupContextMenu(this.propertyPresenationsViewGrid, null);
			this.propertyPresenationsViewGrid.DoubleClick -= new EventHandler(grid_DoubleClick);
			this.propertyPresenationsViewGrid.KeyDown -= new KeyEventHandler(grid_KeyDown);
			SetReadOnlyControl(this);

			this.propertyValidationViewGrid.OptionsBehavior.Editable = false;
			barContextProperty.SetPopupContextMenu(this.propertyValidationViewGrid, null);
			this.propertyValidationViewGrid.DoubleClick -= new EventHandler(grid_DoubleClick);
			this.propertyValidationViewGrid.KeyDown -= new KeyEventHandler(grid_KeyDown);
			SetReadOnlyControl(this);

			this.propertyFacetsViewGrid.OptionsBehavior.Editable = false;
			barContextProperty.SetPopupContextMenu(this.propertyFacetsViewGrid, null);
			this.propertyFacetsViewGrid.DoubleClick -= new EventHandler(grid_DoubleClick);
			this.propertyFacetsViewGrid.KeyDown -= new KeyEventHandler(grid_KeyDown);
			SetReadOnlyControl(this);
		}

		/// <summary>
		/// Recursive walk that leaves the four grids untouched. Leaf controls and DevExpress
		/// editors are disabled without descending into them, while containers stay enabled and
		/// only their children are visited; for example, pnTop stays enabled but tbName and
		/// cbAccess are disabled.
		/// </summary>
		private void SetReadOnlyControl(Control ctrl)
		{
			if (ctrl == propertyMappingsViewGrid || ctrl == propertyPresenationsViewGrid || ctrl == propertyFacetsViewGrid || ctrl == propertyValidationViewGrid)
				return;

			if (!ctrl.HasChildren || ctrl is DevExpress.XtraEditors.BaseEdit)
			{
				ctrl.Enabled = false;
				return;
			}
			
			foreach (Control childCtrl in ctrl.Controls)
				SetReadOnlyControl(childCtrl);
		}

		private void cbGridView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SelectedIndex is -1 while nothing is selected, and that case is ignored.
			if (cbGridView.SelectedIndex != -1)
			{
				// The selection is read before the mode changes, because GetSelectedProperty looks
				// at the grid that is current. After the switch, the same property is selected in
				// the new grid.
				Property selected = GetSelectedProperty();
				PropertiesViewMode = (PropertiesGridViewMode)Enum.Parse(typeof(PropertiesGridViewMode), cbGridView.Text);
				ApplyViewMode();

				GetCurrentPropertyViewGrid().RefreshDataSource();
				if (selected != null)
					GetCurrentPropertyViewGrid().SetSelection(selected);
			}
		}

		private void PropertyFrame_ParentChanged(object sender, EventArgs e)
		{
			// When the frame gets a parent, SaveOptions is hooked to the host dialog's closing and
			// the saved mode is restored, defaulting to General.
			if (this.Parent != null)
			{
				ComponentEditorForm baseDialog = this.GetBaseDialog;
				if (baseDialog != null)
					baseDialog.FormClosing += new FormClosingEventHandler(SaveOptions);

				RegistryKey key = EditorHelper.GetRegistryKeyIfExists(this.Name);
				string viewMode = PropertiesGridViewMode.General.ToString();
				if (key != null)
				{
					string savedViewMode = key.GetValue(PropertiesGridViewModeString) as string;
					if (savedViewMode != null)
					{
						// A saved Facets mode is ignored when the model does not support facets,
						// which matches the item removed in InitControlsValues.
						if (savedViewMode != PropertiesGridViewMode.Facets.ToString() || Services.GetModelDescriptor(Model).IsPropertyFacetsSupported)
						{
							viewMode = savedViewMode;
						}
					}
				}
				// Setting SelectedItem raises SelectedIndexChanged, which applies the mode and
				// shows the matching grid.
				cbGridView.SelectedItem = viewMode;
			}
		}

		private void SaveOptions(object sender, FormClosingEventArgs e)
		{
			// GetRegistryKey is used here and GetRegistryKeyIfExists when reading, so the value is
			// written even if no key existed yet.
			RegistryKey key = EditorHelper.GetRegistryKey(this.Name);
			key.SetValue(PropertiesGridViewModeString, PropertiesViewMode.ToString());
		}

		/// <summary>
		/// Leaves exactly one grid visible, the one matching PropertiesViewMode.
		/// </summary>
		private void ApplyViewMode()
		{
			propertyMappingsViewGrid.Visible = PropertiesViewMode == PropertiesGridViewMode.General;
			propertyPresenationsViewGrid.Visible = PropertiesViewMode == PropertiesGridViewMode.Presentation;
			propertyFacetsViewGrid.Visible = PropertiesViewMode == PropertiesGridViewMode.Facets;
			propertyValidationViewGrid.Visible = PropertiesViewMode == PropertiesGridViewMode.Validation;
		}

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the binding source, bar manager and popup menu created in
			// InitializeComponent; the grids belong to pnGrid's control tree.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.srcClass = new System.Windows.Forms.BindingSource(this.components);
			this.lbName = new System.Windows.Forms.Label();
			this.lbAccess = new System.Windows.Forms.Label();
			this.cbAccess = new System.Windows.Forms.ComboBox();
			this.tbName = new System.Windows.Forms.TextBox();
			this.lbProperty = new System.Windows.Forms.Label();
			this.pnTop = new FixedPanel();
			this.pnProperties = new FixedPanel();
			this.cbGridView = new System.Windows.Forms.ComboBox();
			this.lbGridView = new System.Windows.Forms.Label();
			this.pnGrid = new FixedPanel();
			this.barContextProperty = new DevExpress.XtraBars.BarManager(this.components);
			this.btEdit = new DevExpress.XtraBars.BarButtonItem();
			this.btAdd = new DevExpress.XtraBars.BarButtonItem();
			this.btDelete = new DevExpress.XtraBars.BarButtonItem();
			this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
			((System.ComponentModel.ISupportInitialize)(this.srcClass)).BeginInit();
			this.pnTop.SuspendLayout();
			this.pnProperties.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.barContextProperty)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
			this.SuspendLayout();
			// 
			// srcClass
			// 
			this.srcClass.DataSource = typeof(EntityDeveloper.BaseClass);
			this.srcClass.BindingComplete += new System.Windows.Forms.BindingCompleteEventHandler(this.srcClass_BindingComplete);
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.Location = new System.Drawing.Point(9, 12);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(38, 13);
			this.lbName.TabIndex = 1;
			this.lbName.Text = "&Name:";
			// 
			// lbAccess
			// 
			this.lbAccess.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.lbAccess.AutoSize = true;
			this.lbAccess.Location = new System.Drawing.Point(267, 12);
			this.lbAccess.Name = "lbAccess";
			this.lbAccess.Size = new System.Drawing.Size(44, 13);
			this.lbAccess.TabIndex = 6;
			this.lbAccess.Text = "&Access:";
			// 
			// cbAccess
			// 
			this.cbAccess.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cbAccess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAccess.FormattingEnabled = true;
			this.cbAccess.Location = new System.Drawing.Point(384, 9);
			this.cbAccess.Name = "cbAccess";
			this.cbAccess.Size = new System.Drawing.Size(145, 21);
			this.cbAccess.TabIndex = 7;
			// 
			// tbName
			// 
			this.tbName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcClass, "Name", true));
			this.tbName.Location = new System.Drawing.Point(75, 9);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(171, 21);
			this.tbName.TabIndex = 2;
			// 
			// lbProperty
			// 
			this.lbProperty.AutoSize = true;
			this.lbProperty.Location = new System.Drawing.Point(9, 8);
			this.lbProperty.Name = "lbProperty";
			this.lbProperty.Size = new System.Drawing.Size(60, 13);
			this.lbProperty.TabIndex = 10;
			this.lbProperty.Text = "&Properties:";
			// 
			// pnTop
			// 
			this.pnTop.Controls.Add(this.lbName);
			this.pnTop.Controls.Add(this.tbName);
			this.pnTop.Controls.Add(this.lbAccess);
			this.pnTop.Controls.Add(this.cbAccess);
			this.pnTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnTop.Location = new System.Drawing.Point(0, 0);
			this.pnTop.Name = "pnTop";
			this.pnTop.Size = new System.Drawing.Size(541, 70);
			this.pnTop.TabIndex = 12;
			this.pnTop.SizeChanged += new System.EventHandler(this.pnTop_SizeChanged);
			// 
			// pnProperties
			// 
			this.pnProperties.Controls.Add(this.cbGridView);
			this.pnProperties.Controls.Add(this.lbGridView);
			this.pnProperties.Controls.Add(this.lbProperty);
			this.pnProperties.Controls.Add(this.pnGrid);
			this.pnProperties.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnProperties.Location = new System.Drawing.Point(0, 70);
			this.pnProperties.Name = "pnProperties";
			this.pnProperties.Size = new System.Drawing.Size(541, 248);
			this.pnProperties.TabIndex = 13;
			// 
			// cbGridView
			// 
			this.cbGridView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cbGridView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbGridView.FormattingEnabled = true;
			this.cbGridView.Location = new System.Drawing.Point(412, 5);
			this.cbGridView.Name = "cbGridView";
			this.cbGridView.Size = new System.Drawing.Size(117, 21);
			this.cbGridView.TabIndex = 12;
			this.cbGridView.SelectedIndexChanged += new System.EventHandler(this.cbGridView_SelectedIndexChanged);
			// 
			// lbGridView
			// 
			this.lbGridView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.lbGridView.AutoSize = true;
			this.lbGridView.Location = new System.Drawing.Point(373, 8);
			this.lbGridView.Name = "lbGridView";
			this.lbGridView.Size = new System.Drawing.Size(33, 13);
			this.lbGridView.TabIndex = 11;
			this.lbGridView.Text = "&View:";
			// 
			// pnGrid
			// 
			this.pnGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pnGrid.Location = new System.Drawing.Point(12, 31);
			this.pnGrid.Name = "pnGrid";
			this.pnGrid.Size = new System.Drawing.Size(517, 205);
			this.pnGrid.TabIndex = 13;
			// 
			// barContextProperty
			// 
			this.barContextProperty.AllowCustomization = false;
			this.barContextProperty.DockingEnabled = false;
			this.barContextProperty.Form = this;
			this.barContextProperty.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btEdit,
            this.btAdd,
            this.btDelete});
			this.barContextProperty.MaxItemId = 13;
			this.barContextProperty.UseAltKeyForMenu = false;
			this.barContextProperty.UseF10KeyForMenu = false;
			// 
			// btEdit
			// 
			this.btEdit.Caption = "&Edit Property...";
			this.btEdit.Id = 9;
			this.btEdit.Name = "btEdit";
			this.btEdit.ShortcutKeyDisplayString = "Enter";
			this.btEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btEdit_ItemClick);
			// 
			// btAdd
			// 
			this.btAdd.Caption = "&Add Property...";
			this.btAdd.Glyph = EntityDeveloper.Properties.Resources.NewProperty;
			this.btAdd.Id = 10;
			this.btAdd.Name = "btAdd";
			this.btAdd.ShortcutKeyDisplayString = "Ins";
			this.btAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAdd_ItemClick);
			// 
			// btDelete
			// 
			this.btDelete.Caption = "&Delete Property";
			this.btDelete.Glyph = EntityDeveloper.Properties.Resources.DeleteProperty;
			this.btDelete.Id = 11;
			this.btDelete.Name = "btDelete";
			this.btDelete.ShortcutKeyDisplayString = "Del";
			this.btDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDelete_ItemClick);
			// 
			// popupMenu
			// 
			this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete)});
			this.popupMenu.Manager = this.barContextProperty;
			this.popupMenu.Name = "popupMenu";
			// 
			// BaseClassFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.pnProperties);
			this.Controls.Add(this.pnTop);
			this.MinimumSize = new System.Drawing.Size(541, 253);
			this.Name = "BaseClassFrame";
			this.Size = new System.Drawing.Size(541, 321);
			this.Resize += new System.EventHandler(this.BaseClassFrame_Resize);
			this.ParentChanged += new System.EventHandler(this.PropertyFrame_ParentChanged);
			((System.ComponentModel.ISupportInitialize)(this.srcClass)).EndInit();
			this.pnTop.ResumeLayout(false);
			this.pnTop.PerformLayout();
			this.pnProperties.ResumeLayout(false);
			this.pnProperties.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.barContextProperty)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
