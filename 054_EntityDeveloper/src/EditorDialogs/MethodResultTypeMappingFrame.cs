/*
 * Shows, in a DevExpress tree list, which result column each property of a method's returned value
 * type maps to, and lets the user edit those column names. Setting Method builds a
 * MethodResultTypeMappingDataSource as the tree's virtual root. That root refreshes the method's
 * result mapping and wraps each property mapping in a nested leaf source. The leaf source supplies
 * the property path text and the column name, and writes edited names straight into the mapping,
 * so AcceptChanges does nothing. Each validated node makes the tree re-read its data source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using EntityDeveloper.Mapping;
namespace EntityDeveloper.EditorDialogs
{

    internal class MethodResultTypeMappingFrame : BaseDialogFrame
    {
        private Method method;

        private IContainer components;

        private Label lbMappings;

        private TreeList tlMappings;
        private TreeListColumn tlcObjectNode;
        private TreeListColumn tlcMappingColumn;

        private ImageList imageList;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox ricbMappingColumn;

        public MethodResultTypeMappingFrame()
            : base("Result Mapping Details")
        {
            this.InitializeComponent();

            this.HelpKeyword = HelpKeywords.MethodResultTypeMappingEditor;
        }

        public Method Method
        {
            get { return this.method; }
            set
            {
                this.method = value;

                // Value must not be null, and its ReturnType must be a BaseClass, or this cast
                // throws; the type name fills the placeholder left in the designer text.
                this.lbMappings.Text = string.Format("Value Type '{0}' Property &Mappings:", (object)((BaseClass)this.method.ReturnType).Name);
                // The tree gets all its nodes and cell values through the IVirtualTreeListData
                // callbacks of this new root object.
                this.tlMappings.DataSource = new MethodResultTypeMappingDataSource(this.method);
                this.tlMappings.ExpandAll();
            }
        }

        public override void AcceptChanges()
        {
        }

        private void tlMappings_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            // Every node shows state image 0, the only image the list holds (Property.png).
            e.NodeImageIndex = 0;
        }

        private void tlMappings_ValidateNode(object sender, ValidateNodeEventArgs e)
        {
            // Re-reading the data source after an edit makes the tree fetch the root's children
            // again, so the rows are rebuilt from the mapping as it now stands.
            e.Node.TreeList.RefreshDataSource();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MethodResultTypeMappingFrame));
            this.tlMappings = new DevExpress.XtraTreeList.TreeList();
            this.tlcObjectNode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcMappingColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.ricbMappingColumn = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.imageList = new ImageList(this.components);
            this.lbMappings = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.tlMappings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricbMappingColumn)).BeginInit();
            this.SuspendLayout();
            this.tlMappings.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            this.tlMappings.Appearance.FocusedRow.Options.UseBackColor = true;
            this.tlMappings.Appearance.FocusedRow.Options.UseBorderColor = true;
            this.tlMappings.Appearance.FocusedRow.Options.UseFont = true;
            this.tlMappings.Appearance.FocusedRow.Options.UseForeColor = true;
            this.tlMappings.Appearance.FocusedRow.Options.UseImage = true;
            this.tlMappings.Appearance.FocusedRow.Options.UseTextOptions = true;
            this.tlMappings.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.tlMappings.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcObjectNode,
            this.tlcMappingColumn});
            this.tlMappings.Location = new System.Drawing.Point(10, 31);
            this.tlMappings.LookAndFeel.UseDefaultLookAndFeel = false;
            this.tlMappings.LookAndFeel.UseWindowsXPTheme = true;
            this.tlMappings.Name = "tlMappings";
            this.tlMappings.OptionsMenu.EnableColumnMenu = false;
            this.tlMappings.OptionsMenu.EnableFooterMenu = false;
            this.tlMappings.OptionsView.ExpandButtonCentered = false;
            this.tlMappings.OptionsView.ShowIndicator = false;
            this.tlMappings.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ricbMappingColumn});
            this.tlMappings.Size = new System.Drawing.Size(632, 351);
            this.tlMappings.StateImageList = this.imageList;
            this.tlMappings.TabIndex = 3;
            this.tlMappings.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.tlMappings_GetStateImage);
            this.tlMappings.ValidateNode += new DevExpress.XtraTreeList.ValidateNodeEventHandler(this.tlMappings_ValidateNode);

            // tlcObjectNode
            // 
            this.tlcObjectNode.Caption = "Property";
            this.tlcObjectNode.FieldName = "Property";
            this.tlcObjectNode.MinWidth = 56;
            this.tlcObjectNode.Name = "tlcObjectNode";
            this.tlcObjectNode.OptionsColumn.AllowEdit = false;
            this.tlcObjectNode.OptionsColumn.AllowMove = false;
            this.tlcObjectNode.OptionsColumn.AllowSort = false;
            this.tlcObjectNode.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcObjectNode.Visible = true;
            this.tlcObjectNode.VisibleIndex = 0;
            // 
            // tlcMappingColumn
            // 
            this.tlcMappingColumn.Caption = "Column";
            this.tlcMappingColumn.FieldName = "Column";
            this.tlcMappingColumn.Name = "tlcMappingColumn";
            this.tlcMappingColumn.OptionsColumn.AllowMove = false;
            this.tlcMappingColumn.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcMappingColumn.OptionsColumn.AllowSort = false;
            this.tlcMappingColumn.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcMappingColumn.Visible = true;
            this.tlcMappingColumn.VisibleIndex = 1;

            // 
            // ricbMappingColumn
            // 
            this.ricbMappingColumn.AutoHeight = false;
            this.ricbMappingColumn.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ricbMappingColumn.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.ricbMappingColumn.LookAndFeel.UseWindowsXPTheme = true;
            this.ricbMappingColumn.Name = "ricbMappingColumn";
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Property.png");
            this.lbMappings.AutoSize = true;
            this.lbMappings.Location = new System.Drawing.Point(10, 10);
            this.lbMappings.Margin = new Padding(4, 0, 4, 0);
            this.lbMappings.Name = "lbMappings";
            this.lbMappings.Size = new System.Drawing.Size(120, 13);
            this.lbMappings.TabIndex = 2;
            this.lbMappings.Text = "Value Type '{0}' Property &Mappings:";

            this.Controls.Add(this.tlMappings);
            this.Controls.Add(this.lbMappings);
            this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.MinimumSize = new System.Drawing.Size(652, 392);
            this.Name = "MethodResultTypeMappingFrame";
            this.Size = new System.Drawing.Size(652, 392);
            ((System.ComponentModel.ISupportInitialize)(this.tlMappings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricbMappingColumn)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Virtual root of the tree: it has no cells of its own, only one child per result property
    /// mapping.
    /// </summary>
    internal class MethodResultTypeMappingDataSource : TreeList.IVirtualTreeListData
    {
        private Method method;

        public MethodResultTypeMappingDataSource(Method method)
        {
            this.method = method;
        }

        #region IVirtualTreeListData Members

        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
        }

        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            info.Children = new List<TreeList.IVirtualTreeListData>();
            // The mapping is refreshed before it is enumerated, so the rows match the method's
            // current result type. Each call creates new wrapper objects.
            method.ResultTypeMapping.RefreshMethodMapping();
            foreach (MethodResultPropertyMapping resultPropertyMapping in method.ResultTypeMapping.ResultPropertyMappings)
            {
                info.Children.Add(new MethodResultPropertyMappingDataSource(resultPropertyMapping));
            }
        }

        /// <summary>
        /// The root has no editable cells, so edits to it are ignored.
        /// </summary>
        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
        }

        #endregion

        /// <summary>
        /// Leaf node for one property mapping; it has no children.
        /// </summary>
        private class MethodResultPropertyMappingDataSource : TreeList.IVirtualTreeListData
        {
            private MethodResultPropertyMapping resultPropertyMapping;

            public MethodResultPropertyMappingDataSource(MethodResultPropertyMapping resultPropertyMapping)
            {
                this.resultPropertyMapping = resultPropertyMapping;
            }

            public MethodResultPropertyMapping ResultPropertyMapping
            {
                get { return resultPropertyMapping; }
            }

            #region IVirtualTreeListData Members

            public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
            {
                // VisibleIndex 0 is the Property column; any other index is treated as the Column
                // column.
                if (info.Column.VisibleIndex == 0)
                {
                    string display = resultPropertyMapping.Property.Name;
                    // Each path element is put in front of the text built so far. For property
                    // City with path [A, B], the text becomes "A\City" and then "B\A\City", so the
                    // last path element ends up leftmost.
                    foreach (Property property in resultPropertyMapping.MappingKey.PropertyPath)
                        display = property.Name + "\\" + display;
                    info.CellData = display;
                }
                else
                    info.CellData = resultPropertyMapping.Column;
            }

            public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
            {
            }

            public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
            {
                // Only the Column cell is writable. The new value is stored as text, so a null
                // value would throw here.
                if (info.Column.VisibleIndex == 1)
                    resultPropertyMapping.Column = info.NewCellData.ToString();
            }

            #endregion
        }
    }
}
