/*
 * Extends the shared property mappings grid for LINQ models. The constructor adds Read Only and
 * Server Data Type columns, moves the inherited mapping column after them under the caption
 * "Source", and gives the Type column a pick-only combo box. Init fills that combo with the
 * model's data type names followed by its object types, and a selection is written to the focused
 * row. Row data comes from LinqPropertyDataSource, and SetColumnsEditable extends the base
 * editability rule to the two added columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using EntityDeveloper.Linq;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Controls;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EditorDialogs.Linq 
{
	public class LinqPropertyGrid : PropertyMappingsViewGrid
	{
		private RepositoryItemComboBox rTypes;
		private TreeListColumn tlcReadOnly;
		private TreeListColumn tlcServerDataType;
		private System.ComponentModel.IContainer components;

		public LinqPropertyGrid()
		{
			InitializeComponent();

			// The inherited tlcType, riCheck and tlcMappingColumn are used below, so they must
			// already exist when this constructor body runs.
			rTypes = new RepositoryItemComboBox();

			this.tlcReadOnly = new TreeListColumn();
			this.tlcServerDataType = new TreeListColumn();

			// With the text editor disabled, the user can only choose an item from the list and
			// cannot type a free value.
			rTypes.TextEditStyle = TextEditStyles.DisableTextEditor;
			rTypes.SelectedIndexChanged += new EventHandler(rTypes_SelectedIndexChanged);

			tlcType.ColumnEdit = rTypes;
			//
			// tlcReadOnly
			// 
			this.tlcReadOnly.Caption = "Read Only";
			this.tlcReadOnly.ColumnEdit = riCheck;
			this.tlcReadOnly.FieldName = "ReadOnly";
			this.tlcReadOnly.Name = "tlcReadOnly";
			this.tlcReadOnly.OptionsColumn.AllowMove = false;
			this.tlcReadOnly.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.tlcReadOnly.OptionsColumn.AllowSort = false;
			this.tlcReadOnly.OptionsColumn.ShowInCustomizationForm = false;
			this.tlcReadOnly.Visible = true;
			this.tlcReadOnly.VisibleIndex = 4;
			// 
			// tlcServerDataType
			// 
			this.tlcServerDataType.Caption = "Server Data Type";
			this.tlcServerDataType.FieldName = "ServerDataType";
			this.tlcServerDataType.Name = "tlcServerDataType";
			this.tlcServerDataType.OptionsColumn.AllowMove = false;
			this.tlcServerDataType.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.tlcServerDataType.OptionsColumn.AllowSort = false;
			this.tlcServerDataType.OptionsColumn.ShowInCustomizationForm = false;
			this.tlcServerDataType.Visible = true;
			this.tlcServerDataType.VisibleIndex = 5;

			// Removing the mapping column and adding it back after the new columns puts it last:
			// Read Only at 4, Server Data Type at 5, Source at 6.
			this.Columns.Remove(this.tlcMappingColumn);
			this.tlcMappingColumn.Caption = "Source";
			this.tlcMappingColumn.VisibleIndex = 6;


			this.Columns.AddRange(new TreeListColumn[]{tlcReadOnly, tlcServerDataType, tlcMappingColumn});
		}

		protected override void Init()
		{
			base.Init();

			// Data type names are added before the model's object types, so they appear first in
			// the list.
			rTypes.Items.AddRange(((LinqContextModel)Model).DataTypes.Keys.ToArray());
			rTypes.Items.AddRange(GetModelObjectTypes().ToArray());
		}

		public override bool CanRemoveMapping()
		{
			// Mapping removal is allowed on every row of this grid.
			return true;
		}		
		
		void rTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			object item = (sender as ComboBoxEdit).SelectedItem;
			// Nothing is written when no item is selected.
			if (item != null)
				FocusedNode.SetValue(tlcType, item);
		}

		public override PropertyMappingsDataSource CreatePropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
		{
			return new LinqPropertyDataSource(owner, mappedClass, prop, key);
		}

		protected override void SetColumnsEditable(IEdit edit)
		{
			base.SetColumnsEditable(edit);
			// A null edit counts as not editable, which locks both added columns.
			bool canEdit = (edit != null) && edit.CanEdit();

			this.tlcServerDataType.OptionsColumn.AllowEdit = canEdit;
			this.tlcReadOnly.OptionsColumn.AllowEdit = canEdit;
		}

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
			this.components = new System.ComponentModel.Container();
		}
	}
}
