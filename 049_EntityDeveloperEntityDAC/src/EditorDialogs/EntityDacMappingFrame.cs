/*
 * Edits how an entity class is mapped to the database: a text box holds the class's table source,
 * and a virtual tree list shows each property, nested through complex types, next to the column it
 * maps to. Setting Class fills the text box, installs a ClassMappingsDataSource as the tree's data
 * source and expands every node. The tree then asks the nested PropertyMappingsDataSource objects
 * for children and cell values, and those objects write column edits straight back to the property
 * mappings. The table text is stored only when AcceptChanges runs.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList;
using System.Collections.Generic;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
    internal partial class EntityDacMappingFrame : EntityDeveloper.EditorDialogs.BaseDialogFrame
    {
        EntityClass mappedClass;

        public EntityDacMappingFrame()
            : base("Class Mapping Details")
        {
            InitializeComponent();
            this.HelpKeyword = HelpKeywords.ClassMapping;
        }

        public EntityClass Class
        {
            get { return mappedClass; }
            // The value is dereferenced at once, so it must not be null; assigning a new data
            // source replaces the whole tree.
            set
            {
                mappedClass = value;
                this.tbTable.Text = mappedClass.Source;
                this.tlMappings.DataSource = new ClassMappingsDataSource(mappedClass);
                this.tlMappings.ExpandAll();
            }
        }

        /// <summary>
        /// Only the table name is copied here, because column edits were already written to the
        /// mappings by VirtualTreeSetCellValue while the user edited.
        /// </summary>
        public override void AcceptChanges()
        {
            this.mappedClass.Source = tbTable.Text;
        }

        #region Events 

        private void tlMappings_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            e.NodeImageIndex = GetImageIndex(e.Node);
        }

        /// <summary>
        /// Indexes match the image keys set in the designer: 0 Inheritance, 1 Property, 2 complex
        /// type, 3 enum type. The complex test runs first, so a property that is both complex and
        /// enum gets 2, and any other value gives -1.
        /// </summary>
        int GetImageIndex(TreeListNode node)
        {
            object value = node.GetValue(tlcObjectNode);

            if (value is string && ((string)value) == ClassMappingsDataSource.InheritancesNodeText)
                return 0;
            else if (value is Property)
                if (((Property)value).IsComplexType)
                    return 2;
                else if (((Property)value).IsEnumType)
                    return 3;
                else
                    return 1;

            return -1;
        }

        private void tlMappings_AfterFocusNode(object sender, NodeEventArgs e)
        {
            object value = e.Node.GetValue(this.tlcObjectNode);

            // Inheritance rows and complex-type rows have no column of their own, so column 1 is
            // locked and its editor is cleared. The flag belongs to the column and not to the
            // node, so every other row must switch it back on.
            if ((value is string && ((string)value) == ClassMappingsDataSource.InheritancesNodeText) || (value is Property && ((Property)value).IsComplexType))
            {
                tlMappings.Columns[1].OptionsColumn.AllowEdit = false;
                tlMappings.Columns[1].ColumnEdit = null;
            }
            else
                tlMappings.Columns[1].OptionsColumn.AllowEdit = true;

        }

        private void tlMappings_ValidateNode(object sender, ValidateNodeEventArgs e)
        {
            // Reloads the tree after a node is validated, so the column cells are read again from
            // the mappings that the edit just changed.
            e.Node.TreeList.RefreshDataSource();
        }

        #endregion Events
    }

    internal class ClassMappingsDataSource : TreeList.IVirtualTreeListData
    {
        public const string InheritancesNodeText = "Inheritances";
        Class mappedClass;
        bool supportInheritanceNodes;

        public ClassMappingsDataSource(Class cls)
        {
            this.mappedClass = cls;
            supportInheritanceNodes = true;
        }

        #region IVirtualTreeListData Members

        /// <summary>
        /// The root holds no cell data of its own; its children form the top-level rows.
        /// </summary>
        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
        }

        /// <summary>
        /// Each class property becomes a top-level row whose key is built from a null path.
        /// </summary>
        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            info.Children = new List<TreeList.IVirtualTreeListData>();

            foreach (EntityProperty prop in mappedClass.Properties)
            {
                info.Children.Add(
                    new PropertyMappingsDataSource(mappedClass, prop,
                        new PropertyMappingKey((IEnumerable<object>)null)));
            }
        }

        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
        }

        #region PropertyMappingsDataSource

        /// <summary>
        /// Stands for one tree row. Its key records the chain of complex-type properties above it,
        /// so the same complex-type member can map to a different column under each parent.
        /// </summary>
        private class PropertyMappingsDataSource : TreeList.IVirtualTreeListData
        {
            bool inheretences;
            Class mappedClass;
            EntityProperty prop;
            PropertyMappingKey propertyKeyMapping;

            public PropertyMappingsDataSource(Class mappedClass, EntityProperty prop, PropertyMappingKey key)
                : this(mappedClass, prop, key, false)
            {
            }

            public PropertyMappingsDataSource(Class mappedClass, EntityProperty prop, PropertyMappingKey key, bool inheretences)
            {
                this.mappedClass = mappedClass;
                this.inheretences = inheretences;
                this.prop = prop;
                this.propertyKeyMapping = new PropertyMappingKey(key.PropertyPath);
            }

            public PropertyMappingKey PropertyKeyMapping
            {
                get {return propertyKeyMapping; }
            }

            #region IVirtualTreeListData Members

            /// <summary>
            /// Column 0 carries the Property object itself, which GetImageIndex and
            /// tlMappings_AfterFocusNode test with "is Property"; complex-type rows leave column 1
            /// without data.
            /// </summary>
            public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
            {
                if (info.Column.VisibleIndex == 0)
                {
                    info.CellData = prop;
                }
                else
                    if (!prop.IsComplexType)
                    {
                        MappableDbColumn mappableColumn = prop.PropertyMapping.GetSource(propertyKeyMapping);
                        info.CellData = mappableColumn.Name;
                    }                    
            }

            public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
            {
                // A property that is not complex returns an empty list and so is a leaf.
                info.Children = new List<PropertyMappingsDataSource>();

                if (prop.IsComplexType)
                {
                    // The child path is this row's path plus this property: a top-level complex
                    // property with an empty path gives its members a path holding just that
                    // property.
                    PropertyMappingKey k = new PropertyMappingKey(
                        new List<object>(propertyKeyMapping.PropertyPath) { prop });

                    foreach (EntityProperty childProp in ((ComplexType)prop.Type).Properties)
                    {
                        PropertyMappingsDataSource childDataSource = new PropertyMappingsDataSource(
                            mappedClass, childProp, k);
                        info.Children.Add(childDataSource);
                    }                     
                }
            }

            #endregion

            public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
            {
                // Only edits in column 1 on rows that are not complex change the mapping.
                if (info.Column.VisibleIndex == 1 && !prop.IsComplexType)
                    if (info.NewCellData == null || info.NewCellData.ToString() == string.Empty)
                    {
                        // An empty or null value clears the mapping: a property under a complex
                        // parent loses its entry for this key, and any other property gets an
                        // empty Source.
                        if (prop.IsComplexParent)                            
                            prop.PropertyMapping.SpecificSource.Remove(propertyKeyMapping);
                        else                        
                            prop.Source = "";
                    }
                    else
                    {
                        // Otherwise the column for this key is fetched for editing, renamed, and
                        // stored back through SetSource.
                        MappableDbColumn mappableColumn = prop.PropertyMapping.GetSourceForEdit(propertyKeyMapping);
                        mappableColumn.Name = info.NewCellData.ToString();
                        prop.PropertyMapping.SetSource(propertyKeyMapping, mappedClass, prop, mappableColumn);
                    }
            }
        }
        #endregion
        #endregion
    }
}
