using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
    /// <summary>
    /// Property mapping grid for EntityDAC models. It adds Read Only and Server Data Type columns,
    /// keeps Source last, and edits Type through a list-only drop-down.
    /// </summary>
    public class EntityDacPropertyGrid : PropertyMappingsViewGrid
    {
    
      private RepositoryItemComboBox riTypeEdit;
      private global::DevExpress.XtraTreeList.Columns.TreeListColumn tlcReadOnly;
      private global::DevExpress.XtraTreeList.Columns.TreeListColumn tlcServerDataType;

        public EntityDacPropertyGrid()
        {
            InitializeComponent();

            riTypeEdit = new RepositoryItemComboBox();
            tlcReadOnly = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            tlcServerDataType = new DevExpress.XtraTreeList.Columns.TreeListColumn();

            // With the text editor hidden, a type can only be chosen from the list, never typed.
            riTypeEdit.TextEditStyle = TextEditStyles.HideTextEditor;
            // The choice is written to the focused node as soon as it is selected, not when the
            // editor closes.
            riTypeEdit.SelectedIndexChanged += riTypeEdit_SelectedIndexChanged;

            this.tlcType.ColumnEdit = this.riTypeEdit;

            // 
            // tlcReadOnly
            // 
            this.tlcReadOnly.Caption = "Read Only";
            this.tlcReadOnly.ColumnEdit = this.riCheck;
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

            // Removed and added again after the two new columns so Source ends up last, at index
            // 6, and is not in the collection twice.
            Columns.Remove(this.tlcMappingColumn);
            this.tlcMappingColumn.Caption = "Source";
            this.tlcMappingColumn.VisibleIndex = 6;
            
            Columns.AddRange(new global::DevExpress.XtraTreeList.Columns.TreeListColumn[]
                {
                tlcReadOnly,
                tlcServerDataType,
                tlcMappingColumn
                });
        }

        protected override void Init()
        {
            base.Init();

            foreach (EntityDataType dataType in Enum.GetValues(typeof(EntityDataType)))
                riTypeEdit.Items.Add(dataType);

            // VirtualTreeSetCellValue casts any choice that is neither ComplexType nor EnumType to
            // EntityDataType, so every type added here must be one of those two or setting it
            // throws.
            riTypeEdit.Items.AddRange(GetModelObjectTypes().ToArray());
        }
        /// <summary>
        /// Removal is allowed whatever the property.
        /// </summary>
        public override bool CanRemoveMapping()
        {
            return true;
        }

        void riTypeEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            var item = ((ComboBoxEdit)sender).SelectedItem;
            if (item != null)
                FocusedNode.SetValue(tlcType, item);
        }

        public override PropertyMappingsDataSource CreatePropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass,
                                                                            Property prop, PropertyMappingKey key)
        {
            return new LinqPropertyDataSource(owner, mappedClass, prop, key);
        }

        protected override void SetColumnsEditable(IEdit edit)
        {
            base.SetColumnsEditable(edit);
            
            // A null edit counts as not editable, so both new columns become read-only.
            bool canEdit = edit != null && edit.CanEdit();

            this.tlcServerDataType.OptionsColumn.AllowEdit = canEdit;
            this.tlcReadOnly.OptionsColumn.AllowEdit = canEdit;
        }

        #region Component Designer generated code

        private IContainer components;
        
        /// <summary>
        /// Clean up any resources being used.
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
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }


    public class LinqPropertyDataSource : PropertyMappingsDataSource
    {


        public LinqPropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key) 
            : base (owner, mappedClass, prop, key)
        {
        }

        public override void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
            // Cells are matched by column Name, so the strings here must stay equal to the Name
            // values set on the columns.
            switch (info.Column.Name)
            {
                case "tlcType":
                    info.CellData = prop.Type;
                    return;
                case "tlcReadOnly":
                    // Assumes the grid's properties are EntityProperty instances; any other kind
                    // throws here.
                    info.CellData = ((EntityProperty)prop).ReadOnly;
                    return;
                case "tlcServerDataType":
                    IDbColumn scalarSource = GetSource();
                    // Without a mapped source the cell data is left unset.
                    if (scalarSource != null)
                        info.CellData = ((EntityMappingColumnObject)scalarSource).DbType;
                    return;
            }
            base.VirtualTreeGetCellValue(info);
        }

        public override void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
            switch (info.Column.Name)
            {
                case "tlcType":
                    if (info.NewCellData is ComplexType)
                    {
                        prop.Type = info.NewCellData;
                        owner.RefreshDataSource();
                        return;
                    }
                    else
                    {
                        // Only a change to or from a complex type refreshes the whole data source;
                        // a change between scalar or enum types does not.
                        bool complex = prop.Type is ComplexType;

                        if (info.NewCellData is EnumType)
                            prop.Type = info.NewCellData;
                        else
                            prop.Type = (EntityDataType)info.NewCellData;

                        if (complex)
                            owner.RefreshDataSource();

                        return;
                    }
                case "tlcReadOnly":
                    ((EntityProperty)prop).ReadOnly = (bool)info.NewCellData;
                    return;
                case "tlcServerDataType":
                    IDbColumn scalarSource = GetSource();
                    if (scalarSource != null)
                        ((EntityMappingColumnObject)scalarSource).DbType = info.NewCellData.ToString();
                    return;
            }
            // Any other column goes to the base data source.
            base.VirtualTreeSetCellValue(info);
        }
     }
    
}
