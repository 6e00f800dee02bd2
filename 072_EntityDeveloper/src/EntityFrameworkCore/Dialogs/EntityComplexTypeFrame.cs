/*
 * Builds the nodes of a virtual DevExpress tree list that shows a join table's foreign-key
 * mappings, and the editor frame for complex types. A JoinTableTreeData node yields one
 * ForeignKeyTreeData child when the join table has a base class. That child yields one data source
 * per primary-key property, and the grid creates those data sources. ForeignKeyMappingDataSource
 * looks up the mapped column for relation paths before falling back to the base lookup.
 * EntityComplexTypeFrame edits the complex type's name and namespace as one full name, and its
 * properties use an EntityColumnMappingGrid.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList;
using static DevExpress.XtraTreeList.TreeList;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
    internal class JoinTableTreeData : ITreeListData, IVirtualTreeListData
    {
        private PropertyMappingsViewGrid _propertyMappingsViewGrid;
        private EntityJoinTable _joinTable;

        public JoinTableTreeData(PropertyMappingsViewGrid propertyMappingsViewGrid, EntityJoinTable joinTable)
        {
            _propertyMappingsViewGrid = propertyMappingsViewGrid;
            _joinTable = joinTable;
        }

        public int GetImageIndex() { return -1; }

        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info) { }

        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            // The list is always replaced, so a join table without a base class yields a node with
            // no children.
            info.Children = new List<IVirtualTreeListData>();
            if (_joinTable.BaseClass != null)
            {
                // This root key has no property path and holds the join table itself. It is handed
                // down to every primary-key data source below.
                var parentKey = new PropertyMappingKey((IEnumerable<object>)null, _joinTable);
                info.Children.Add(new ForeignKeyTreeData(_propertyMappingsViewGrid, _joinTable.BaseClass, parentKey));
            }
        }
        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info) { }
    }

    internal class ForeignKeyMappingDataSource : PropertyMappingsDataSource
    {
        public ForeignKeyMappingDataSource(PropertyMappingsViewGrid grid, BaseClass propertyClass, Property property, PropertyMappingKey propertyKeyMapping) : base(grid, propertyClass, property, propertyKeyMapping) { }

        public override MappableDbColumn GetSource()
        {
            // The override applies only to a non-complex property whose key path starts with an
            // entity property and ends with a relation property. Every other case goes straight to
            // the base lookup.
            if (!prop.IsComplexType && propertyKeyMapping.PropertyPath.Count > 0 && propertyKeyMapping.PropertyPath[0] is EntityProperty && propertyKeyMapping.PropertyPath.Last() is EntityRelationProperty)
            {
                if (MapableProperty == null)
                {
                    return null;
                }

                // The first lookup uses the full path key.
                var propertyMappingValue = MapableProperty.PropertyMapping.SpecificSource[propertyKeyMapping];
                if (propertyMappingValue != null)
                {
                    return propertyMappingValue.Column;
                }

                // If the full path has no mapping, the lookup is retried with a key holding only
                // the final relation property. For example, a path [A, R] is retried as [R].
                var lightKey = new PropertyMappingKey(new object[] { propertyKeyMapping.PropertyPath.Last() });
                propertyMappingValue = MapableProperty.PropertyMapping.SpecificSource[lightKey];
                if (propertyMappingValue != null)
                {
                    return propertyMappingValue.Column;
                }
            }
            return base.GetSource();
        }
    }

    internal class ForeignKeyTreeData : ITreeListData, IVirtualTreeListData
    {
        private PropertyMappingsViewGrid _propertyMappingsViewGrid;
        private BaseClass _baseClass;
        private PropertyMappingKey _parentKey;

        public ForeignKeyTreeData(PropertyMappingsViewGrid propertyMappingsViewGrid, BaseClass baseClass, PropertyMappingKey parentKey)
        {
            _propertyMappingsViewGrid = propertyMappingsViewGrid;
            _baseClass = baseClass;
            _parentKey = parentKey;
        }

        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
            // Cells are chosen by column name. Any other column leaves CellData unset.
            switch (info.Column.Name)
            {
                case "tlcObject":
                    info.CellData = this;
                    break;
                case "tlcPropertyName":
                    info.CellData = string.Format("Foreign key (reference to {0})", _baseClass.Name);
                    break;
            }
        }

        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            info.Children = new List<IVirtualTreeListData>();
            // For an entity class, the keys come from its root class, so a derived class lists the
            // keys it inherits.
            var cls = _baseClass is EntityClass entityClass ? entityClass.RootClass : _baseClass;
            foreach (EntityProperty prop in cls.Properties)
            {
                if (prop.PrimaryKey)
                {
                    // This cast requires the grid to return a ForeignKeyMappingDataSource for
                    // these arguments.
                    var gr = (ForeignKeyMappingDataSource)_propertyMappingsViewGrid.CreatePropertyDataSource(_propertyMappingsViewGrid, cls, prop, _parentKey);
                    info.Children.Add(gr);
                }
            }
        }
        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info) { }

        public int GetImageIndex() { return -1; }
    }

    public class EntityComplexTypeFrame : ComplexTypeFrame
    {
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;

        public EntityComplexTypeFrame()
            : base()
        {
            InitializeComponent();
        }

        protected override void InitControlsValues()
        {
            base.InitControlsValues();
            var complexType = (EntityComplexType)ModifiedClass;
            // The name and namespace are shown as one text, which AcceptChanges splits again.
            tbName.Text = BaseClass.GetFullName(complexType.Name, complexType.Namespace, null);
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            // Generic parameters are parsed out of the text but are not stored.
            BaseClass.ParseClassName(tbName.Text, out var nameString, out var namespaceString, out var genericParams);
            var complexType = (EntityComplexType)ModifiedClass;
            complexType.Name = nameString;
            complexType.Namespace = namespaceString;
        }

        /// <summary>
        /// The base frame calls this factory to choose the column-mapping grid for this frame's
        /// properties.
        /// </summary>
        protected override PropertyMappingsViewGrid CreatePropertyGrid()
        {
            return new EntityColumnMappingGrid();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.srcClass)).BeginInit();
            this.pnTop.SuspendLayout();
            this.pnProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbAccess
            // 
            this.toolTip.SetToolTip(this.cbAccess, "Specifies the visibility level of the type.");
            // 
            // tbName
            // 
            this.toolTip.SetToolTip(this.tbName, "Name of the type.");
            // 
            // lbAccess
            // 
            this.lbAccess.Size = new System.Drawing.Size(49, 13);
            this.lbAccess.Text = "&Modifier:";
            this.toolTip.SetToolTip(this.lbAccess, "Specifies the visibility level of the type.");
            // 
            // pnTop
            // 
            this.pnTop.Size = new System.Drawing.Size(541, 37);
            // 
            // pnProperties
            // 
            this.pnProperties.Location = new System.Drawing.Point(0, 37);
            this.pnProperties.Size = new System.Drawing.Size(541, 284);
            // 
            // pnGrid
            // 
            this.pnGrid.Size = new System.Drawing.Size(517, 241);
            // 
            // lbName
            // 
            this.toolTip.SetToolTip(this.lbName, "Name of the type.");
            // 
            // EntityComplexTypeFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.HelpKeyword = HelpKeywords.ComplexTypeEditor;
            this.Name = "EntityComplexTypeFrame";
            ((System.ComponentModel.ISupportInitialize)(this.srcClass)).EndInit();
            this.pnTop.ResumeLayout(false);
            this.pnTop.PerformLayout();
            this.pnProperties.ResumeLayout(false);
            this.pnProperties.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
