namespace EntityDeveloper.EditorDialogs
{
    partial class CustomDiagramFrame
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomDiagramFrame));
            this.tvDatabase = new DevExpress.XtraTreeList.TreeList();
            this.tlcObjectNode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.ilTree = new System.Windows.Forms.ImageList(this.components);
            this.cbGroupBySchemas = new System.Windows.Forms.CheckBox();
            this.lbCenter = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.tvDatabase)).BeginInit();
            this.SuspendLayout();
            // 
            // tvDatabase
            // 
            this.tvDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvDatabase.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcObjectNode});
            this.tvDatabase.Location = new System.Drawing.Point(0, 0);
            this.tvDatabase.LookAndFeel.UseDefaultLookAndFeel = false;
            this.tvDatabase.LookAndFeel.UseWindowsXPTheme = true;
            this.tvDatabase.Name = "tvDatabase";
            this.tvDatabase.OptionsBehavior.AllowIncrementalSearch = true;
            this.tvDatabase.OptionsBehavior.AllowIndeterminateCheckState = true;
            this.tvDatabase.OptionsBehavior.AutoSelectAllInEditor = false;
            this.tvDatabase.OptionsBehavior.ResizeNodes = false;
            this.tvDatabase.OptionsBehavior.ShowToolTips = false;
            this.tvDatabase.OptionsMenu.EnableColumnMenu = false;
            this.tvDatabase.OptionsMenu.EnableFooterMenu = false;
            this.tvDatabase.OptionsSelection.MultiSelect = true;
            this.tvDatabase.OptionsView.ExpandButtonCentered = false;
            this.tvDatabase.OptionsView.ShowCheckBoxes = true;
            this.tvDatabase.OptionsView.ShowColumns = false;
            this.tvDatabase.OptionsView.ShowHorzLines = false;
            this.tvDatabase.OptionsView.ShowIndicator = false;
            this.tvDatabase.OptionsView.ShowVertLines = false;
            this.tvDatabase.Size = new System.Drawing.Size(230, 187);
            this.tvDatabase.StateImageList = this.ilTree;
            this.tvDatabase.TabIndex = 1;
            this.tvDatabase.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.tvDatabase_BeforeExpand);
            this.tvDatabase.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.tvDatabase_AfterCheckNode);
            this.tvDatabase.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.tvDatabase_CustomDrawNodeCell);
            this.tvDatabase.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvDatabase_KeyDown);
            // 
            // tlcObjectNode
            // 
            this.tlcObjectNode.Caption = "Text";
            this.tlcObjectNode.FieldName = "Text";
            this.tlcObjectNode.MinWidth = 56;
            this.tlcObjectNode.Name = "tlcObjectNode";
            this.tlcObjectNode.OptionsColumn.AllowEdit = false;
            this.tlcObjectNode.OptionsColumn.FixedWidth = true;
            this.tlcObjectNode.OptionsColumn.ReadOnly = true;
            this.tlcObjectNode.Visible = true;
            this.tlcObjectNode.VisibleIndex = 0;
            // 
            // ilTree
            // 
            this.ilTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTree.ImageStream")));
            this.ilTree.TransparentColor = System.Drawing.Color.Transparent;
            this.ilTree.Images.SetKeyName(0, "Database.png");
            this.ilTree.Images.SetKeyName(1, "Layout.png");
            this.ilTree.Images.SetKeyName(2, "Class.png");
            // 
            // cbGroupBySchemas
            // 
            this.cbGroupBySchemas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbGroupBySchemas.AutoSize = true;
            this.cbGroupBySchemas.Location = new System.Drawing.Point(0, 197);
            this.cbGroupBySchemas.Name = "cbGroupBySchemas";
            this.cbGroupBySchemas.Size = new System.Drawing.Size(69, 17);
            this.cbGroupBySchemas.TabIndex = 2;
            this.cbGroupBySchemas.Text = "Group by";
            this.cbGroupBySchemas.UseVisualStyleBackColor = true;
            this.cbGroupBySchemas.Click += new System.EventHandler(this.cbGroupBy_Click);
            // 
            // lbCenter
            // 
            this.lbCenter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbCenter.BackColor = System.Drawing.SystemColors.Window;
            this.lbCenter.Location = new System.Drawing.Point(0, 0);
            this.lbCenter.Name = "lbCenter";
            this.lbCenter.Size = new System.Drawing.Size(230, 216);
            this.lbCenter.TabIndex = 4;
            this.lbCenter.Text = "The model doesn\'t have any classes.";
            this.lbCenter.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbCenter.Visible = false;
            // 
            // CustomDiagramFrame
            // 
            this.Controls.Add(this.lbCenter);
            this.Controls.Add(this.tvDatabase);
            this.Controls.Add(this.cbGroupBySchemas);
            this.Name = "CustomDiagramFrame";
            this.Size = new System.Drawing.Size(230, 216);
            ((System.ComponentModel.ISupportInitialize)(this.tvDatabase)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList tvDatabase;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcObjectNode;
        private System.Windows.Forms.ImageList ilTree;
        private System.Windows.Forms.CheckBox cbGroupBySchemas;
        private System.Windows.Forms.Label lbCenter;
    }
}
