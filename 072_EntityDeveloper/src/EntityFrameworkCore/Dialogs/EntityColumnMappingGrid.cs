/*
 * Specializes the property-mapping grid for EF Core entities. CreateTreeDataSource picks the tree
 * source from the data source type, and every property row gets a ForeignKeyMappingDataSource. The
 * type column opens a popup with an EntityDataTypeControl, which QueryPopUp creates and
 * QueryResultValue reads back. Editable rows in the mapping column get a button that opens
 * EntityColumnFrame. An accepted dialog stores the column either on the row's own source or in a
 * PropertyMappingValue kept in the property's SpecificSource collection.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
	public class EntityColumnMappingGrid : PropertyMappingsViewGrid
    {
        /// <summary>
        /// Replaced each time the type popup opens and read when it closes, so the value returned
        /// comes from the popup opened most recently.
        /// </summary>
        private EntityDataTypeControl dataTypeControl;

        private RepositoryItemPopupContainerEdit riType;
        private RepositoryItemButtonEdit ribeColumn;

        private IContainer components;

		public EntityColumnMappingGrid()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// A join table has no model of its own here, so the model comes from its base class; any
		/// other source uses the base lookup.
		/// </summary>
		public override ContextModel Model
		{
			get
			{
				if (base.DataSource is EntityJoinTable)
					return ((EntityJoinTable)this.DataSource).BaseClass.Model;

				return base.Model;
			}
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.riType = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
            this.ribeColumn = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // tlcEntityKey
            // 
            this.tlcEntityKey.Caption = "Primary Key";
            // 
            // tlcMappingColumn
            // 
            this.tlcMappingColumn.Caption = "Column";
            // 
            // tlcType
            // 
            this.tlcType.ColumnEdit = this.riType;
            // 
            // riType
            // 
            this.riType.Name = "riType";
            this.riType.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.riType.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.riType_QueryPopUp);
            this.riType.QueryResultValue += new DevExpress.XtraEditors.Controls.QueryResultValueEventHandler(this.riType_QueryResultValue);
            // 
            // ribeColumn
            // 
            this.ribeColumn.Name = "ribeColumn";
            this.ribeColumn.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ribeColumn_ButtonClick);
            // 
            // repositoryItems
            // 
            this.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ribeColumn,
            this.riType});
            this.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.OnCustomNodeCellEdit);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Inheritance and join-table sources get their own tree builders, and anything else falls
		/// back to the base grid.
		/// </summary>
		protected override ITreeListData CreateTreeDataSource(object dataSource)
		{
			if (dataSource is EntityInheritance)
				return new InheritanceTreeData(this, (EntityInheritance)dataSource);

			if (dataSource is EntityJoinTable)
				return new JoinTableTreeData(this, (EntityJoinTable)dataSource);

			return base.CreateTreeDataSource(dataSource);
		}

		/// <summary>
		/// All four arguments are passed through unchanged; only the row type differs from the base
		/// grid.
		/// </summary>
		public override PropertyMappingsDataSource CreatePropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
		{
			return new ForeignKeyMappingDataSource(owner, mappedClass, prop, key);
		}
		
		/// <summary>
		/// The primary-key column becomes editable only for rows whose property belongs to the
		/// class being shown, so rows for inherited or related properties keep the base setting.
		/// </summary>
		protected override void SetColumnsEditable(IEdit edit)
		{
			base.SetColumnsEditable(edit);

			PropertyMappingsDataSource mappingSource = edit as PropertyMappingsDataSource;
			if (mappingSource != null && mappingSource.Property.ParentClass == this.DataSource)
				this.tlcEntityKey.OptionsColumn.AllowEdit = true;
		}

		/// <summary>
		/// The result depends on the row. A mapping row with no column gives "&lt;not mapped&gt;".
		/// If its key path starts with an EntityInheritance it gives the TPT primary-key column
		/// name. If the path starts with a Property it gives a name built from the property name,
		/// its PrimaryKey flag and that member's name. Otherwise it gives the property's own
		/// default. Non-mapping rows with a column resolve that column's name, and everything else
		/// gives "". The source is cast to EntityColumn, so any other source type throws.
		/// </summary>
		protected override string GetDefaultColumnName(object columnValue)
		{
			if (columnValue is IColumnEdit)
			{
				EntityColumn column = (EntityColumn)((IColumnEdit)columnValue).GetSource();

				PropertyMappingsDataSource mappingSource = columnValue as PropertyMappingsDataSource;
				if (mappingSource != null)
				{
					if (column == null)
						return "<not mapped>";

					EntityProperty prop = (EntityProperty)mappingSource.Property;
					if (mappingSource.PropertyKeyMapping.PropertyPath.Count > 0)
					{
						object member = mappingSource.PropertyKeyMapping.PropertyPath.First();
						if (member is EntityInheritance)
							return ((EntityInheritance)member).GetTptPrimaryKeyColumnName(prop.Name);
						if (member is Property)
							return prop.BuildColumnName(prop.Name, prop.PrimaryKey, ((Property)member).Name);
					}
					return prop.GetDefaultColumnName();
				}
				else if (column != null)
					return column.ResolveColumnName(null);
			}
			return "";
		}

		/// <summary>
		/// Only rows whose object can be edited get the button editor in the mapping column; other
		/// cells keep the grid's default editor.
		/// </summary>
		private void OnCustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
		{
			IEdit edit = e.Node.GetValue(this.tlcObject) as IEdit;
			if (e.Column == this.tlcMappingColumn)
				if (edit != null && edit.CanEdit())
					e.RepositoryItem = this.ribeColumn; 
		}

		/// <summary>
		/// Builds a fresh control each time, seeded with the focused row's current type. The model
		/// is cast to EntityContextModel, so any other model throws here. The popup is attached to
		/// the sending editor instance.
		/// </summary>
		private void riType_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.dataTypeControl = new EntityDataTypeControl(null);
			this.dataTypeControl.Model = (EntityContextModel)this.Model;
            this.dataTypeControl.SelectedType = base.FocusedNode.GetValue(this.tlcType);
            this.dataTypeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            PopupContainerControl popupControl = new PopupContainerControl();
            popupControl.Controls.Add(this.dataTypeControl);

			((PopupContainerEdit)sender).Properties.PopupControl = popupControl;
		}

		private void riType_QueryResultValue(object sender, QueryResultValueEventArgs e)
		{
            // Reads the choice from the control created in riType_QueryPopUp for this popup.
            e.Value = this.dataTypeControl.SelectedType;
        }
		
		private void ribeColumn_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			IEdit prop = this.FocusedNode.GetValue(this.tlcObject) as IEdit;
			if (prop is IColumnEdit && prop.CanEdit())
			{
				// Commits any cell edit still in progress before the dialog reads the row.
				PostEditor();

				EntityColumnFrame dialog = new EntityColumnFrame() { Model = Model };

				PropertyMappingsDataSource mappingSource = prop as PropertyMappingsDataSource;
				PropertyMappingValue mappingValue = null;
				bool externalMapping = false;
				// A non-nullable property makes the dialog default the column to NOT NULL.
				if (mappingSource != null)
					dialog.DefaultNotNull = !mappingSource.Property.Nullable;


				// Rows reached through a key path edit a PropertyMappingValue for that key. When
				// none exists, a new one is built but added to SpecificSource only after the
				// dialog is accepted, so cancelling leaves no empty mapping behind.
				if (mappingSource != null && mappingSource.PropertyKeyMapping.PropertyPath.Count > 0)
				{
					mappingValue = mappingSource.MapableProperty.PropertyMapping.SpecificSource[mappingSource.PropertyKeyMapping];
					if (mappingValue == null)
					{
						mappingValue = new PropertyMappingValue(mappingSource.PropertyKeyMapping, (Class)mappingSource.MappedClass, mappingSource.MapableProperty);
						externalMapping = true;
					}
					dialog.MappingValue = mappingValue;
				}
				else
				{
					// Rows without a path edit the column returned by GetSourceForEdit and store
					// it back through SetSource on acceptance.
					dialog.Column = (EntityColumn)((IColumnEdit)prop).GetSourceForEdit();
				}

				if (Services.GetDialogProvider(this.Model).ShowDialog(dialog, "Column edit", true))
				{
					// An existing mapping value was edited in place by the dialog, so it needs no
					// further step; only a newly built one is added.
					if (mappingValue == null)
					{
						((IColumnEdit)prop).SetSource(dialog.Column);
					}
					else if (externalMapping)
					{
						mappingSource.MapableProperty.PropertyMapping.SpecificSource.Add(mappingValue);
					}

					// The cell shows the dialog's column name, or "" when the dialog returns no
					// column.
					string colName = "";
					if (dialog.Column != null)
						colName = dialog.Column.Name;

					FocusedNode.SetValue(this.tlcMappingColumn, colName);


				}
			}
		}
	}
}
