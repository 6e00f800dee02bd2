/*
 * A DevExpress TreeList in virtual mode that shows the columns of one StorageEntity as editable
 * rows. Assigning a StorageEntity to DataSource wraps it in an EntityNodeData root. That root
 * yields one ColumnNodeData per StorageColumn. The tree then reads and writes each cell through
 * those nodes, matching on the TreeList column's Name. The CHK column (named "tlcObject") holds
 * the StorageColumn object itself, which SelectedObject and SetSelection rely on. The Type
 * editor's drop-down is filled from the model's manifest primitive types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage 
{
	public class StorageColumnsGeneralGrid : TreeList, IColumnSelector
	{
		#region Private fields

		private object _dataSource;

		private IContainer components;

		private TreeListColumn CHK;

		private TreeListColumn tlcColumnName;

		private TreeListColumn tlcType;

		private TreeListColumn tlcNullable;

		private TreeListColumn tlcEntityKey;

		private TreeListColumn DefaultValue;

		private RepositoryItemCheckEdit riCheck;

        private RepositoryItemComboBox cbxTypes;
        protected ImageList imageList;

		#endregion

		#region Constructor 

		public StorageColumnsGeneralGrid() : this(null)
		{
		}

		public StorageColumnsGeneralGrid(IContainer container)
		{
			if (container != null)
			{
				container.Add(this);
			}

			this.InitializeComponent();
            // The image is added at index 0, which is the index the GetStateImage handler returns
            // for every node.
            imageList.Images.Add(EntityDeveloper.Properties.Resources.Column);

            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
		}

        /// <summary>
        /// Gives every row the same state image, the Column icon added in the constructor.
        /// </summary>
        private void StorageColumnsGeneralGrid_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            e.NodeImageIndex = 0;
        }
		#endregion

		#region Public Properties

		public object DataSource
		{
			get { return _dataSource; }
			// Every value is stored, but only a StorageEntity reaches the base TreeList, wrapped
			// as the virtual root; any other value leaves the tree's data unchanged.
			set
			{
				_dataSource = value;
				if (value is StorageEntity)
					base.DataSource = new EntityNodeData((StorageEntity)value, this);

				InitTypes();
			}
		}

		public object SelectedObject
		{
			get
			{
				// Reads the hidden "tlcObject" cell, so the result is the focused row's
				// StorageColumn, or null when no row has focus.
				if (this.FocusedNode != null)
					return this.FocusedNode.GetValue(this.CHK);

				return null;
			}
		}

        /// <summary>
        /// Set as selection holded object
        /// </summary>
        public void SetSelection(StorageColumn colum)
        {
            // Only top-level nodes are scanned, comparing with ==; if nothing matches, the focus
            // stays where it was.
            foreach (TreeListNode item in Nodes)
            {
                if (item.GetValue(this.CHK) as StorageColumn == colum)
                {
                    this.SetFocusedNode(item);
                    return;
                }
            }
        }
		#endregion

		#region Private Methods

		private void InitTypes()
		{
			// Each link in the chain is checked because any of them may be null; if one is null,
			// no types are added.
			var entity = _dataSource as StorageEntity;
			if (entity != null && entity.StorageModel != null &&
				entity.StorageModel.EntityContextModel != null &&
				entity.StorageModel.EntityContextModel.ManifestProvider != null)
			{
				// Types are added in name order, so the Type drop-down lists them alphabetically.
				foreach (var t in entity.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy(p => p.Name))
				{
					cbxTypes.Items.Add(t.Name);
				}
			}
		}

		private void StorageColumnsGeneralGrid_AfterFocusNode(object sender, NodeEventArgs e)
		{
			var focusedColumn = e.Node.GetValue(this.CHK) as StorageColumn;
			// Nullable can be edited only when the focused row is not a primary key, or when the
			// row carries no StorageColumn.
			tlcNullable.OptionsColumn.AllowEdit = (focusedColumn == null || !focusedColumn.PrimaryKey);
		}

		private void riCheck_CheckedChanged(object sender, EventArgs e)
		{
			riCheck.BeginUpdate();
			riCheck.EndUpdate();
		}

        private void cbxTypes_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Writing into the focused node sends the value through
            // ColumnNodeData.VirtualTreeSetCellValue, which sets the column's DataType.
            object item = ((ComboBoxEdit)sender).SelectedItem;

            if (item != null)
                this.FocusedNode.SetValue(this.tlcType, item);
        }
		#endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container, if one exists, before the base TreeList releases its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.imageList = new System.Windows.Forms.ImageList();
            this.CHK = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcNullable = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.riCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.cbxTypes = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.tlcEntityKey = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.DefaultValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.riCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // CHK
            // 
            this.CHK.Name = "tlcObject";
            // 
            // tlcColumnName
            // 
            this.tlcColumnName.Caption = "Name";
            this.tlcColumnName.FieldName = "Name";
            this.tlcColumnName.MinWidth = 70;
            this.tlcColumnName.Name = "tlcColumnName";
            this.tlcColumnName.OptionsColumn.AllowMove = false;
            this.tlcColumnName.OptionsColumn.AllowSort = false;
            this.tlcColumnName.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcColumnName.Visible = true;
            this.tlcColumnName.VisibleIndex = 0;
            // 
            // tlcType
            // 
            this.tlcType.Caption = "Type";
            this.tlcType.ColumnEdit = this.cbxTypes;
            this.tlcType.FieldName = "Type";
            this.tlcType.Name = "tlcType";
            this.tlcType.OptionsColumn.AllowMove = false;
            this.tlcType.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcType.OptionsColumn.AllowSort = false;
            this.tlcType.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcType.Visible = true;
            this.tlcType.VisibleIndex = 1;
            // 
            // tlcNullable
            // 
            this.tlcNullable.Caption = "Nullable";
            this.tlcNullable.ColumnEdit = this.riCheck;
            this.tlcNullable.FieldName = "Nullable";
            this.tlcNullable.Name = "tlcNullable";
            this.tlcNullable.OptionsColumn.AllowMove = false;
            this.tlcNullable.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcNullable.OptionsColumn.AllowSort = false;
            this.tlcNullable.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcNullable.Visible = true;
            this.tlcNullable.VisibleIndex = 2;
            // 
            // riCheck
            // 
            this.riCheck.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.riCheck.LookAndFeel.UseWindowsXPTheme = true;
            this.riCheck.Name = "riCheck";
            this.riCheck.CheckedChanged += new System.EventHandler(this.riCheck_CheckedChanged);
            // 
            // cbxTypes
            // 
            this.cbxTypes.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbxTypes.SelectedIndexChanged += new System.EventHandler(this.cbxTypes_SelectedIndexChanged);
            // 
            // tlcEntityKey
            // 
            this.tlcEntityKey.Caption = "Entity Key";
            this.tlcEntityKey.ColumnEdit = this.riCheck;
            this.tlcEntityKey.FieldName = "Entity Key";
            this.tlcEntityKey.Name = "tlcEntityKey";
            this.tlcEntityKey.OptionsColumn.AllowMove = false;
            this.tlcEntityKey.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcEntityKey.OptionsColumn.AllowSort = false;
            this.tlcEntityKey.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcEntityKey.Visible = true;
            this.tlcEntityKey.VisibleIndex = 3;
            // 
            // DefaultValue
            // 
            this.DefaultValue.Caption = "Default Value";
            this.DefaultValue.FieldName = "Default Value";
            this.DefaultValue.Name = "tlcDefaultValue";
            this.DefaultValue.OptionsColumn.AllowMove = false;
            this.DefaultValue.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.DefaultValue.OptionsColumn.AllowSort = false;
            this.DefaultValue.OptionsColumn.ShowInCustomizationForm = false;
            this.DefaultValue.Visible = true;
            this.DefaultValue.VisibleIndex = 4;
            // 
            // StorageColumnsGeneralGrid
            // 
            this.Appearance.Row.Options.UseImage = true;
            this.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.CHK,
            this.tlcColumnName,
            this.tlcType,
            this.tlcNullable,
            this.tlcEntityKey,
            this.DefaultValue});
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.OptionsMenu.EnableColumnMenu = false;
            this.OptionsMenu.EnableFooterMenu = false;
            this.OptionsView.ShowIndicator = false;
            this.OptionsView.ExpandButtonCentered = false;
            this.StateImageList = this.imageList;
            this.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.StorageColumnsGeneralGrid_GetStateImage);
            this.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riCheck,
            this.cbxTypes});
            this.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.StorageColumnsGeneralGrid_AfterFocusNode);
            ((System.ComponentModel.ISupportInitialize)(this.riCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }

	internal class EntityNodeData : TreeList.IVirtualTreeListData
	{
		#region Properties

		/// <summary>
		/// The owning grid, kept so that each child ColumnNodeData can reach it.
		/// </summary>
		private StorageColumnsGeneralGrid _parent;
		private StorageEntity _root;

		public StorageEntity GetEntity()
		{
			return _root;
		}

		private void SetEntity(StorageEntity entity)
		{
			_root = entity;
		}

		#endregion

		#region Constructor

		public EntityNodeData(StorageEntity entity, StorageColumnsGeneralGrid parent)
		{
			this._parent = parent;
			this.SetEntity(entity);
		}

		#endregion

		#region IVirtualTreeListData Members

		/// <summary>
		/// The root has no cells of its own, so no value is supplied.
		/// </summary>
		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

        /// <summary>
        /// Get all columns
        /// </summary>
		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			// A new list is built on each call, one ColumnNodeData per column in the entity's
			// order.
			info.Children = new List<TreeList.IVirtualTreeListData>();

			foreach (StorageColumn column in this.GetEntity().Columns)
			{
				info.Children.Add(new ColumnNodeData(column, this._parent));
			}
		}

		/// <summary>
		/// The root has no cells to edit, so the new value is ignored.
		/// </summary>
		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}
		#endregion
	}

    internal class ColumnNodeData : TreeList.IVirtualTreeListData
    {
        #region Private fields

        /// <summary>
        /// The grid that is refreshed after the Entity Key cell changes.
        /// </summary>
        private StorageColumnsGeneralGrid _parent;
        private StorageColumn _column;

        #endregion

        #region Constructor

        public ColumnNodeData(StorageColumn column, StorageColumnsGeneralGrid parent)
        {
            this._parent = parent;
            this.SetColumn(column);
        }

        #endregion

        #region Properties
        public StorageColumn GetColumn()
        {
            return _column;
        }

        private void SetColumn(StorageColumn column)
        {
            _column = column;
        }

        #endregion


        #region IVirtualTreeListData Members

        /// <summary>
        /// Fill cells
        /// </summary>
        public virtual void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
            // Matching uses column Name, not FieldName. For example, the Default Value column has
            // Name "tlcDefaultValue" but FieldName "Default Value". Names that are not listed
            // leave CellData unset.
            switch (info.Column.Name)
            {
                case "tlcObject":
                    info.CellData = GetColumn();
                    break;
                case "tlcColumnName":
                    info.CellData = GetColumn().Name;
                    break;
                case "tlcType":
                    info.CellData = GetColumn().DataType;
                    break;
                case "tlcNullable":
                    info.CellData = GetColumn().Nullable;
                    break;
                case "tlcEntityKey":
                    info.CellData = GetColumn().PrimaryKey;
                    break;
                case "tlcDefaultValue":
                    info.CellData = GetColumn().DefaultValue;
                    break;
            }
        }

        public virtual void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
        }

        /// <summary>
        /// OnChange event
        /// </summary>
        public virtual void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
            switch (info.Column.Name)
            {
                case "tlcColumnName":
                    this.GetColumn().Name = info.NewCellData.ToString();
                    break;
                case "tlcType":
                    this.GetColumn().DataType = info.NewCellData.ToString();
                    break;
                case "tlcNullable":
                    // Nullable and Entity Key are check-box cells, so their new value is cast
                    // straight to bool.
                    this.GetColumn().Nullable = (bool)info.NewCellData;
                    break;
                case "tlcEntityKey":
                    this.GetColumn().PrimaryKey = (bool)info.NewCellData;
                    // Reloads the data source after the key flag changes, so the tree reads its
                    // cells again from the updated StorageColumns.
                    this._parent.RefreshDataSource();
                    break;
                case "tlcDefaultValue":
                    this.GetColumn().DefaultValue = info.NewCellData.ToString();
                    break;
            }
        }
        #endregion
    }
}
