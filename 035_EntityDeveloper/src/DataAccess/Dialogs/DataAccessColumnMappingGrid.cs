/*
 * A tree-list grid where the properties of a class are mapped to database columns. It picks the
 * tree nodes by data source kind: inheritance, join table, or the base behaviour. Property rows
 * are wrapped as ForeignKeyDataSource. Editable cells in the mapping column get a button that
 * opens a column-edit dialog, whose result goes back into the model and the cell text. The type
 * column opens a popup holding a DataAccessTypeControl, which is stored in m_pageType between the
 * popup opening and its result being read.
 */
namespace EntityDeveloper.DataAccess.Dialogs
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	
	using DevExpress.XtraTreeList;
	using DevExpress.XtraTreeList.Nodes;
	
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Repository;
	using EntityDeveloper.DataAccess.Dialogs.PropertyEditors;
	
	using EntityDeveloper.EditorDialogs;
	using EntityDeveloper.Mapping;
	
	public class DataAccessColumnMappingGrid : PropertyMappingsViewGrid
	{
		/// <summary>
		/// Created anew by BeforeShowTypeList and read by AfterShowTypeList, so the popup must have
		/// opened before its result is asked for.
		/// </summary>
		private DataAccessTypeControl m_pageType;
		private RepositoryItemPopupContainerEdit repositoryItemPopupContainerEdit1;
		private RepositoryItemButtonEdit repositoryItemButtonEdit1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DataAccessColumnMappingGrid()
		{
			InitializeComponent();
		}
		
		public override ContextModel Model
		{
			get
			{
				// A join table takes its model from its base class instead of the grid's own.
				if (this.DataSource is DataAccessJoinTable)
				{
					return ((DataAccessJoinTable)this.DataSource).BaseClass.Model;
				}
				else
				{
					return base.Model;
				}
			}
		}
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.repositoryItemPopupContainerEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
			this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();

			this.tlcEntityKey.Caption = "Primary Key";

			this.tlcMappingColumn.Caption = "Column";
			
			this.tlcType.ColumnEdit = this.repositoryItemPopupContainerEdit1;
			// 
			// riType
			// 
			this.repositoryItemPopupContainerEdit1.Name = "riType";
			this.repositoryItemPopupContainerEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
			this.repositoryItemPopupContainerEdit1.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.BeforeShowTypeList);
			this.repositoryItemPopupContainerEdit1.QueryResultValue += new DevExpress.XtraEditors.Controls.QueryResultValueEventHandler(this.AfterShowTypeList);
			// 
			// ribeColumn
			// 
			this.repositoryItemButtonEdit1.Name = "ribeColumn";
			this.repositoryItemButtonEdit1.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.OnShowMappingDetails);
			// 
			// dataColumnMappingGrid
			// 
			this.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
																									 this.repositoryItemButtonEdit1,
																									 this.repositoryItemPopupContainerEdit1});
			this.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.dataColumnMappingGrid_CustomNodeCellEdit);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		
		/// <summary>
		/// An inheritance or join table gets its own node type; any other source falls back to the
		/// base grid.
		/// </summary>
		protected override ITreeListData CreateTreeDataSource(object dataSource)
		{
			if (dataSource is DataAccessInheritance)
			{
				return new InheritanceTreeNode(this, (DataAccessInheritance)dataSource);
			}
			else if (dataSource is DataAccessJoinTable)
			{
				return new JoinTableTreeNode(this, (DataAccessJoinTable)dataSource);
			}
			else
			{
				return base.CreateTreeDataSource(dataSource);
			}
		}
		
		
		/// <summary>
		/// Every property row becomes a ForeignKeyDataSource, whichever class, property or key is
		/// passed.
		/// </summary>
		public override PropertyMappingsDataSource CreatePropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
		{
			return new ForeignKeyDataSource(owner, mappedClass, prop, key);
		}
		
		
		protected override void SetColumnsEditable(IEdit edit)
		{
			base.SetColumnsEditable(edit);
			PropertyMappingsDataSource pms = edit as PropertyMappingsDataSource;
			// The primary key column is made editable only for properties declared directly on the
			// shown class; for other rows it keeps what the base set.
			if (pms != null && pms.Property.ParentClass == this.DataSource)
			{
				tlcEntityKey.OptionsColumn.AllowEdit = true;
			}
		}
		
		
		/// <summary>
		/// Builds the suggested column name for a cell. A property with no column gives "&lt;not
		/// mapped&gt;". If the path starts with an inheritance, the TPT key name is used. If it
		/// starts with a property, that property's name is passed to GetValidColumnName. Otherwise
		/// the property's own default is used. A join table column gives its keyed name, and
		/// anything else gives an empty string.
		/// </summary>
		protected override string GetDefaultColumnName(object columnValue)
		{
			if (columnValue is IColumnEdit)
			{
				DataAccessColumn dbColumn = (DataAccessColumn)((IColumnEdit)columnValue).GetSource();
				
				PropertyMappingsDataSource pds = columnValue as PropertyMappingsDataSource;
				// for property
				if (pds != null)
				{
					if (dbColumn == null)
					{
						return "<not mapped>";
					}
					
					DataAccessProperty dbProp = (DataAccessProperty)pds.Property;
					
					// for inherited property
					if (pds.PropertyKeyMapping.PropertyPath.Count > 0)
					{
						object firstSource = pds.PropertyKeyMapping.PropertyPath.First<object>();

						if (firstSource is DataAccessInheritance)
						{
							return ((DataAccessInheritance)firstSource).GetValidTptKeyColumnName(dbProp.Name);
						}
						// Foreign key
						else if (firstSource is Property)
						{
							return dbProp.GetValidColumnName(dbProp.Name, dbProp.PrimaryKey, ((Property)firstSource).Name);
						}
					}
					// Own property
					{
						return dbProp.GetDefaultColumnName();
					}
				}
					// Join table mapping
				else if (dbColumn != null)
				{
					return dbColumn.GetKeyedColumnName(null);
				}
			}
			return "";
		}
		
		
		private void dataColumnMappingGrid_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
		{
			IEdit edit = e.Node.GetValue(tlcObject) as IEdit;
			// Only editable rows in the mapping column get the button editor; other cells keep
			// their default editor.
			if (e.Column == tlcMappingColumn && edit != null && edit.CanEdit())
			{
				e.RepositoryItem = repositoryItemButtonEdit1;
			}
		}
		
		private void BeforeShowTypeList(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A new control and popup container are built on every open, replacing the previous
			// PopupControl.
			m_pageType = new DataAccessTypeControl(null);
			// Model needs to be set before Type!
			m_pageType.Model = (DataAccessContextModel)Model;
			m_pageType.SelectedType = this.FocusedNode.GetValue(tlcType);
			m_pageType.Dock = DockStyle.Fill;
			PopupContainerControl popup = new PopupContainerControl();
			popup.Controls.Add(m_pageType);
			((PopupContainerEdit)sender).Properties.PopupControl = popup;
		}
		
		private void AfterShowTypeList(object sender, DevExpress.XtraEditors.Controls.QueryResultValueEventArgs e )
		{
			e.Value = m_pageType.SelectedType;
		}
		
		/// <summary>
		/// Opens the column dialog for the focused row. Rows reached through a property path edit a
		/// PropertyMappingValue from SpecificSource, and a new value is made when none exists.
		/// Other rows edit the column itself, and on OK it is written back with SetSource.
		/// </summary>
		private void OnShowMappingDetails(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			IEdit edit = this.FocusedNode.GetValue(tlcObject) as IEdit;
			if (edit is IColumnEdit && edit.CanEdit())
			{
				// Commits any pending cell edit before the dialog reads the row.
				this.PostEditor();
				DataAccessColumnFrame columnFrame = new DataAccessColumnFrame();
				columnFrame.Model = this.Model;
				
				PropertyMappingsDataSource pds = edit as PropertyMappingsDataSource;
				
				PropertyMappingValue pmv = null;
				// Check if we need to add to source property mapping collection
				bool addToSource = false;
				if (pds != null)
				{
					// This disables default value checkbox if property can be
					// nullable
					columnFrame.DefaultNotNull = !pds.Property.Nullable;
				}
				
				// For property
				if (pds != null && pds.PropertyKeyMapping.PropertyPath.Count > 0)
				{
					pmv = pds.MapableProperty.PropertyMapping.SpecificSource[pds.PropertyKeyMapping];
					if (pmv == null)
					{
						pmv = new PropertyMappingValue(pds.PropertyKeyMapping, (Class)pds.MappedClass, pds.MapableProperty);
						addToSource = true;
					}
					
					columnFrame.MappingValue = pmv;
				}
				else
				{
					// Local property or join table mapping
					columnFrame.Column = (DataAccessColumn)((IColumnEdit)edit).GetSourceForEdit();
				}
				
				// Nothing changes unless the dialog returns true.
				if (Services.GetDialogProvider(this.Model).ShowDialog(columnFrame, "Column edit", true))
				{
					if (pmv == null)
					{
						((IColumnEdit)edit).SetSource(columnFrame.Column);
					}
					else if (addToSource)
					{
						// The new mapping value is added only after OK, so cancelling leaves
						// SpecificSource unchanged.
						pds.MapableProperty.PropertyMapping.SpecificSource.Add(pmv);
					}
					
					string columnName = "";
					if (columnFrame.Column != null)
					{
						columnName = columnFrame.Column.Name;
					}
					// The cell shows the chosen column name, or stays empty when the dialog left
					// no column.
					this.FocusedNode.SetValue(tlcMappingColumn, columnName);
				}
			}
		}
	}
}
