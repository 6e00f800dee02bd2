/*
 * Shows how the properties of an NHibernate model map to table columns, in a virtual tree grid.
 * The grid picks a tree data adapter by the type of object assigned as its data source. In the
 * mapping column, chosen rows get a button editor. For relation rows it opens a navigation-mapping
 * dialog, and for column-editable rows a column-edit dialog; both write the result back into the
 * model and the focused node. The type column uses a popup that builds a fresh type picker on each
 * open and reads its selection back on close. RelationPropertyRoot supplies at most one
 * foreign-key child row, chosen by relation multiplicities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using EntityDeveloper.Common;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;
using System.Linq;
using EntityDeveloper.NHibernate.Dialogs.PropertyEditors;

namespace EntityDeveloper.NHibernate.Dialogs
{
    public class HibernateColumnMappingGrid : PropertyMappingsViewGrid
    {

        /// <summary>
        /// Created in riType_QueryPopUp and read in riType_QueryResultValue, so a popup must open
        /// before its result is queried; a new instance replaces it on every open.
        /// </summary>
        private HibernateTypeControl hibernateTypeControl;
        private RepositoryItemPopupContainerEdit riType;
        private RepositoryItemButtonEdit ribeColumn;
        private IContainer components;

        public HibernateColumnMappingGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resolves the model through the data source: a join table goes through its base class, a
        /// relation root through its mapped class, and anything else uses the base rule.
        /// </summary>
        public override ContextModel Model
        {
            get
            {
                if (this.DataSource is HibernateJoinTable)
                    return ((HibernateJoinTable)this.DataSource).BaseClass.Model;

                if (this.DataSource is RelationPropertyRoot)
                    return ((RelationPropertyRoot)this.DataSource).GetMappedClass().Model;

                return base.Model;
            }
        }

        #region Own methods

        /// <summary>
        /// Only riType is bound to a column; ribeColumn is registered but handed out per node by
        /// treeList1_GetCustomNodeCellEdit, so only the rows that handler picks show the mapping
        /// button.
        /// </summary>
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
            // HibernateColumnMappingGrid
            // 
            this.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ribeColumn,
            this.riType});
            this.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList1_GetCustomNodeCellEdit);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// A RelationPropertyRoot is returned as is, because it already implements ITreeListData;
        /// other recognised types are wrapped in their own tree data adapters with this grid as
        /// owner.
        /// </summary>
        protected override ITreeListData CreateTreeDataSource(object dataSource)
        {
            if (dataSource is HibernateAssociation)
                return new AssociationTreeData(this, (HibernateAssociation)dataSource);

            if (dataSource is HibernateInheritance)
                return new InheritanceTreeData(this, (HibernateInheritance)dataSource);

            if (dataSource is HibernateJoinTable)
                return new JoinTableTreeData(this, (HibernateJoinTable)dataSource);

            if (dataSource is RelationPropertyRoot)
                return (RelationPropertyRoot)dataSource;

            return base.CreateTreeDataSource(dataSource);
        }

        /// <summary>
        /// Every property row built through this grid is a MappedPropertyDataSource.
        /// </summary>
        public override PropertyMappingsDataSource CreatePropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
        {
            return new MappedPropertyDataSource(owner, mappedClass, prop, key);
        }

        /// <summary>
        /// Relation rows lock every column except the mapping column. That column is editable but
        /// ReadOnly, so its button can be pressed but no text can be typed.
        /// </summary>
        protected override void SetColumnsEditable(IEdit edit)
        {
            if (edit is RelationPropertyRow)
            {
                this.tlcPropertyName.OptionsColumn.AllowEdit = false;
                this.tlcType.OptionsColumn.AllowEdit = false;
                this.tlcEntityKey.OptionsColumn.AllowEdit = false;
                this.tlcNullable.OptionsColumn.AllowEdit = false;
                this.tlcMappingColumn.OptionsColumn.AllowEdit = true;
                this.tlcMappingColumn.OptionsColumn.ReadOnly = true;
                return;
            }

            // The base rules run first; then the Primary Key column is re-enabled only for
            // properties whose parent class is the grid's data source object itself.
            base.SetColumnsEditable(edit);
            PropertyMappingsDataSource propertyMapping = edit as PropertyMappingsDataSource;
            if (propertyMapping != null && propertyMapping.Property.ParentClass == this.DataSource)
            {
                this.tlcEntityKey.OptionsColumn.AllowEdit = true;
            }
        }

        protected override bool IsNeedDrawDefaultColumnName(object columnValue)
        {
            // Relation rows have no stored column name, so a placeholder is drawn for them.
            if (columnValue is RelationPropertyRow)
                return true;
            return base.IsNeedDrawDefaultColumnName(columnValue);
        }

        /// <summary>
        /// Relation rows return "&lt;not mapped&gt;" when no mapping source exists for their key,
        /// and "&lt;relation mapping&gt;" otherwise. Property rows with no column return "&lt;not
        /// mapped&gt;". With a non-empty property path, the first path element decides the naming
        /// rule; otherwise the property's own default name is used. Any other IColumnEdit returns
        /// its column's name, and everything else returns an empty string.
        /// </summary>
        protected override string GetDefaultColumnName(object columnValue)
        {
            if (columnValue is RelationPropertyRow)
            {
                RelationPropertyRow rMapping = (RelationPropertyRow)columnValue;

                if (((HibernateRelationProperty)rMapping.GetRelationProperty()).RelationPropertyMapping.GetSource(rMapping.GetMappingKey()) == null)
                    return "<not mapped>";
                return "<relation mapping>";
            }
            else if (columnValue is IColumnEdit)
            {
                // The cast requires the source to be a HibernateColumn or null.
                HibernateColumn hColumn = (HibernateColumn)((IColumnEdit)columnValue).GetSource();
                PropertyMappingsDataSource dataSource = columnValue as PropertyMappingsDataSource;
                if (dataSource != null)
                {
                    if (hColumn == null)
                        return "<not mapped>";

                    HibernateProperty hProperty = (HibernateProperty)dataSource.Property;
                    // For example, if the path starts with a plain Property named Address, the
                    // name comes from ComposeColumnName(hProperty.Name, hProperty.PrimaryKey,
                    // "Address").
                    if (dataSource.PropertyKeyMapping.PropertyPath.Count > 0)
                    {
                        object key = dataSource.PropertyKeyMapping.PropertyPath.First();
                        if (key is HibernateInheritance)
                        {
                            return ((HibernateInheritance)key).GetTptKeyColumnName(hProperty.Name);
                        }
                        else if (key is HibernateRelationProperty)
                        {
                            return ((HibernateRelationProperty)key).GetUniqueForeignKeyName(hProperty.Name, hProperty.Column.GetUsedName(), dataSource.PropertyKeyMapping);
                        }
                        else if (key is Property)
                            return hProperty.ComposeColumnName(hProperty.Name, hProperty.PrimaryKey, ((Property)key).Name);
                    }
                    return hProperty.GetDefaultColumnName();
                }

                if (hColumn != null)
                {
                    return hColumn.GetColumnName(null);
                }
            }
            return "";
        }

        /// <summary>
        /// Relation rows get the button even though their CanEdit returns false, so their mapping
        /// dialog can still be opened.
        /// </summary>
        private void treeList1_GetCustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            var data = e.Node.GetValue(tlcObject);
            IEdit edit = data as IEdit;
            if (e.Column == tlcMappingColumn && edit != null)
            {
                if (edit.CanEdit() || edit is RelationPropertyRow)
                    e.RepositoryItem = ribeColumn;
            }
        }

        private void riType_QueryPopUp(object sender, CancelEventArgs e)
        {
            // A new picker is built each time, seeded with the focused node's current type value;
            // the Model cast needs a HibernateContextModel.
            hibernateTypeControl = new PropertyEditors.HibernateTypeControl(null);
            hibernateTypeControl.Model = (HibernateContextModel)Model;
            hibernateTypeControl.SelectedType = this.FocusedNode.GetValue(tlcType);
            hibernateTypeControl.Dock = DockStyle.Fill;

            var popupControl = new DevExpress.XtraEditors.PopupContainerControl();
            popupControl.Controls.Add(hibernateTypeControl);
            ((PopupContainerEdit)sender).Properties.PopupControl = popupControl;
        }

        private void riType_QueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            // Whatever the picker holds when the popup closes becomes the cell value.
            e.Value = hibernateTypeControl.SelectedType;
        }

        private void ribeColumn_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // The action depends on the focused node's row object, not on the cell that raised the
            // event.
            IEdit edit = this.FocusedNode.GetValue(tlcObject) as IEdit;
            if (edit is RelationPropertyRow)
            {
                // Commits any pending cell edit before the modal dialog opens.
                PostEditor();
                RelationPropertyRow row = (RelationPropertyRow)edit;

                var helperFrame = new HibernateRelationPropertyMappingEditor(row);
                if (Services.GetDialogProvider(this.Model).ShowDialog(helperFrame, "Navigation Property Mapping Edit", true))
                {
                    // The Simple state stores a null mapping object for this key; any other state
                    // stores the editor's object. A cancelled dialog leaves the mapping unchanged.
                    if (helperFrame.GetMappingState() == ColumnMappingState.Simple)
                    {
                        ((HibernateRelationProperty)row.GetRelationProperty()).RelationPropertyMapping.SetSource(row.GetMappingKey(), (HibernateClass)row.GetMappedClass(), null);
                    }
                    else
                    {
                        ((HibernateRelationProperty)row.GetRelationProperty()).RelationPropertyMapping.SetSource(row.GetMappingKey(), (HibernateClass)row.GetMappedClass(), helperFrame.GetMappingObject());
                    }
                }
                return;

            }
            else if (edit is IColumnEdit && edit.CanEdit())
            {
                PostEditor();
                
                var hFrame = new HibernateColumnFrame();
                hFrame.Model = this.Model;
                PropertyMappingsDataSource dataSource = edit as PropertyMappingsDataSource;
                PropertyMappingValue mappingValue = null;
                bool isNewMapping = false;

                if (dataSource != null)
                {
                    // The dialog's not-null default mirrors the property's nullability.
                    hFrame.DefaultNotNull = !dataSource.Property.Nullable;
                }
                
                // Rows reached through a property path edit a key-specific PropertyMappingValue
                // instead of the column directly. Such a value is created when missing, but it is
                // added to SpecificSource only if the dialog is accepted, so cancelling leaves no
                // entry behind.
                if (dataSource != null && dataSource.PropertyKeyMapping.PropertyPath.Count > 0)
                {
                    mappingValue = dataSource.MapableProperty.PropertyMapping.SpecificSource[dataSource.PropertyKeyMapping];
                    if (mappingValue == null)
                    {
                        mappingValue = new PropertyMappingValue(dataSource.PropertyKeyMapping, (Class)dataSource.MappedClass, dataSource.MapableProperty);
                        isNewMapping = true;
                    }
                    hFrame.MappingValue = mappingValue;
                }
                else
                {
                    // For direct rows the dialog edits the object from GetSourceForEdit, and that
                    // column is written back through SetSource only on OK.
                    hFrame.Column = (HibernateColumn)((IColumnEdit)edit).GetSourceForEdit();
                }
                if (Services.GetDialogProvider(this.Model).ShowDialog(hFrame, "Column edit", true))
                {
                    if (mappingValue == null)
                    {
                        ((IColumnEdit)edit).SetSource(hFrame.Column);
                    }
                    else
                    {
                        // An existing mapping value is not added again; the dialog edits it in
                        // place.
                        if (isNewMapping)
                            dataSource.MapableProperty.PropertyMapping.SpecificSource.Add(mappingValue);
                    }
                    // The node cell gets the dialog column's name, or an empty string when the
                    // dialog ends with no column.
                    string columnName = "";
                    if (hFrame.Column != null)
                    {
                        columnName = hFrame.Column.Name;
                    }
                    this.FocusedNode.SetValue(tlcMappingColumn, columnName);
                }
            }

        }

        #endregion
    }

    /// <summary>
    /// A leaf row for a navigation property inside the mapping tree. It reports itself as not
    /// editable, and its cells show fixed values.
    /// </summary>
    internal class RelationPropertyRow : ITreeListData, TreeList.IVirtualTreeListData, IEdit
    {
        protected PropertyMappingsViewGrid owner;
        protected BaseClass mappedClass;
        protected RelationProperty relationProperty;
        protected PropertyMappingKey mappingKey;

        public RelationPropertyRow(PropertyMappingsViewGrid owner, BaseClass mappedClass, RelationProperty relationProperty, PropertyMappingKey key)
        {
            this.owner = owner;
            this.mappedClass = mappedClass;
            this.relationProperty = relationProperty;
            // Wraps the caller's path in a new PropertyMappingKey rather than keeping the caller's
            // key object.
            this.mappingKey = new PropertyMappingKey(key.PropertyPath);
        }

        public BaseClass GetMappedClass()
        {
            return mappedClass;
        }

        public RelationProperty GetRelationProperty()
        {
            return relationProperty;
        }

        public PropertyMappingKey GetMappingKey()
        {
            return mappingKey;
        }

        public bool CanEdit()
        {
            return false;
        }

        /// <summary>
        /// Cells are matched by column Name, so these strings must equal the grid's column names;
        /// any other column leaves CellData unset.
        /// </summary>
        public virtual void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
            switch (info.Column.Name)
            {
                case "tlcObject":
                    info.CellData = this;
                    break;
                case "tlcPropertyName":
                    info.CellData = relationProperty.Name;
                    break;
                // The empty value makes the grid draw the text from GetDefaultColumnName instead.
                case "tlcMappingColumn":
                    info.CellData = "";
                    break;
                case "tlcType":
                    info.CellData = relationProperty.RelationClass.Name;
                    break;
                case "tlcNullable":
                    info.CellData = false;
                    break;
                case "tlcEntityKey":
                    info.CellData = false;
                    break;
            }
        }

        /// <summary>
        /// Relation rows have no children.
        /// </summary>
        public virtual void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
        }

        public virtual void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
        }

        /// <summary>
        /// Fixed image index for relation rows in the grid's image list.
        /// </summary>
        public virtual int GetImageIndex()
        {
            return 3;
        }
    }

    /// <summary>
    /// The root node shown when the grid's data source is a single relation property mapping; its
    /// only possible child is a foreign-key subtree.
    /// </summary>
    internal class RelationPropertyRoot : ITreeListData, TreeList.IVirtualTreeListData
    {
        private PropertyMappingsViewGrid grid;
        private HibernateRelationProperty property;
        private PropertyMappingKey key;
        private HibernateRelationPropertyMappingObject mapping;
        private HibernateClass mappingClass;

        public RelationPropertyRoot(PropertyMappingsViewGrid grid, HibernateClass mappingClass, HibernateRelationProperty property, PropertyMappingKey key, HibernateRelationPropertyMappingObject mapping)
        {
            this.grid = grid;
            this.mapping = mapping;
            this.key = key;
            this.SetMappedClass(mappingClass);
            this.property = property;
        }

        #region IVirtualTreeListData Members

        /// <summary>
        /// The root supplies no cell values of its own.
        /// </summary>
        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
        }

        /// <summary>
        /// If the property is the One side of a One-to-Many, or either side of a Many-to-Many, the
        /// opposite property, its relation class and its PropertyRef are used instead. A
        /// foreign-key child is then added when that property's opposite is One, or, for
        /// Many-to-Many, when the mapping is both Constrained and SeparateFK. For example, a
        /// One-to-One property is not swapped, its opposite is One, so one child is built from the
        /// root's own class and mapping.PropertyRef.
        /// </summary>
        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            info.Children = new List<TreeList.IVirtualTreeListData>();
            HibernateRelationProperty relProp = this.property;
            HibernateClass mappingClass = GetMappedClass();
            HibernateProperty propRef = this.mapping.PropertyRef;
            if ((this.property.Multiplicity == Multiplicity.One && this.property.OppositeRelationProperty.Multiplicity == Multiplicity.Many) ||
                (relProp.Multiplicity == Multiplicity.Many && relProp.OppositeRelationProperty.Multiplicity == Multiplicity.Many))
            {
                relProp = (HibernateRelationProperty)this.property.OppositeRelationProperty;
                mappingClass = (HibernateClass)relProp.RelationClass;
                propRef = relProp.PropertyRef;
            }

            if (relProp.OppositeRelationProperty.Multiplicity == Multiplicity.One || 
                (relProp.Multiplicity == Multiplicity.Many && relProp.OppositeRelationProperty.Multiplicity == Multiplicity.Many && this.mapping.Constrained && this.mapping.SeparateFK))
                info.Children.Add(new ForeignKeyTreeData(
                    this.grid, mappingClass, propRef, this.key));
        }

        #endregion

        #region ITreeListData Members

        /// <summary>
        /// Returns the class passed to the constructor; Model and VirtualTreeGetChildNodes read it
        /// from here.
        /// </summary>
        public HibernateClass GetMappedClass()
        {
            return mappingClass;
        }

        private void SetMappedClass(HibernateClass value)
        {
            mappingClass = value;
        }

        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
        }

        #endregion

        #region IEditableTreeListData Members

        /// <summary>
        /// -1 means the root shows no image.
        /// </summary>
        public int GetImageIndex()
        {
            return -1;
        }

        #endregion
    }
}
