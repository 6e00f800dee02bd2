namespace EntityDeveloper.EditorDialogs.ModelSettings
{
  partial class ModelAttributesPage
  {
    private System.ComponentModel.IContainer components = null;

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
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.btRefresh = new System.Windows.Forms.Button();
      this.bRemove = new System.Windows.Forms.Button();
      this.bAdd = new System.Windows.Forms.Button();
      this.lvAssemblies = new System.Windows.Forms.ListView();
      this.chAssemblyName = new System.Windows.Forms.ColumnHeader();
      this.chLocation = new System.Windows.Forms.ColumnHeader();
      this.bClearAll = new System.Windows.Forms.Button();
      this.bSelectAll = new System.Windows.Forms.Button();
      this.clbAttributes = new System.Windows.Forms.CheckedListBox();
      this.lbDescriptions = new System.Windows.Forms.Label();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer1.Location = new System.Drawing.Point(10, 31);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.bRemove);
      this.splitContainer1.Panel1.Controls.Add(this.bAdd);
      this.splitContainer1.Panel1.Controls.Add(this.lvAssemblies);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.btRefresh);
      this.splitContainer1.Panel2.Controls.Add(this.bClearAll);
      this.splitContainer1.Panel2.Controls.Add(this.bSelectAll);
      this.splitContainer1.Panel2.Controls.Add(this.clbAttributes);
      this.splitContainer1.Size = new System.Drawing.Size(549, 345);
      this.splitContainer1.SplitterDistance = 168;
      this.splitContainer1.TabIndex = 2;
      // 
      // btRefresh
      // 
      this.btRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btRefresh.Location = new System.Drawing.Point(471, 58);
      this.btRefresh.Name = "btRefresh";
      this.btRefresh.Size = new System.Drawing.Size(75, 23);
      this.btRefresh.TabIndex = 3;
      this.btRefresh.Text = "R&efresh";
      this.btRefresh.UseVisualStyleBackColor = true;
      this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
      // 
      // bRemove
      // 
      this.bRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bRemove.Location = new System.Drawing.Point(471, 29);
      this.bRemove.Name = "bRemove";
      this.bRemove.Size = new System.Drawing.Size(75, 23);
      this.bRemove.TabIndex = 2;
      this.bRemove.Text = "&Remove";
      this.bRemove.UseVisualStyleBackColor = true;
      this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
      // 
      // bAdd
      // 
      this.bAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bAdd.Location = new System.Drawing.Point(471, 0);
      this.bAdd.Name = "bAdd";
      this.bAdd.Size = new System.Drawing.Size(75, 23);
      this.bAdd.TabIndex = 1;
      this.bAdd.Text = "&Add...";
      this.bAdd.UseVisualStyleBackColor = true;
      this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
      // 
      // lvAssemblies
      // 
      this.lvAssemblies.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lvAssemblies.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chAssemblyName,
            this.chLocation});
      this.lvAssemblies.FullRowSelect = true;
      this.lvAssemblies.HideSelection = false;
      this.lvAssemblies.Location = new System.Drawing.Point(0, 0);
      this.lvAssemblies.MultiSelect = false;
      this.lvAssemblies.Name = "lvAssemblies";
      this.lvAssemblies.ShowItemToolTips = true;
      this.lvAssemblies.Size = new System.Drawing.Size(465, 166);
      this.lvAssemblies.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.lvAssemblies.TabIndex = 0;
      this.lvAssemblies.UseCompatibleStateImageBehavior = false;
      this.lvAssemblies.View = System.Windows.Forms.View.Details;
      this.lvAssemblies.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvAssemblies_ColumnClick);
      this.lvAssemblies.SelectedIndexChanged += new System.EventHandler(this.lvAssemblies_SelectedIndexChanged);
      this.lvAssemblies.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvAssemblies_KeyDown);
      // 
      // chAssemblyName
      // 
      this.chAssemblyName.Text = "Assembly Name";
      this.chAssemblyName.Width = 230;
      // 
      // chLocation
      // 
      this.chLocation.Text = "Location";
      this.chLocation.Width = 221;
      // 
      // bClearAll
      // 
      this.bClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bClearAll.Location = new System.Drawing.Point(471, 29);
      this.bClearAll.Name = "bClearAll";
      this.bClearAll.Size = new System.Drawing.Size(75, 23);
      this.bClearAll.TabIndex = 2;
      this.bClearAll.Text = "&Clear All";
      this.bClearAll.UseVisualStyleBackColor = true;
      this.bClearAll.Click += new System.EventHandler(this.bClearAll_Click);
      // 
      // bSelectAll
      // 
      this.bSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bSelectAll.Location = new System.Drawing.Point(471, 0);
      this.bSelectAll.Name = "bSelectAll";
      this.bSelectAll.Size = new System.Drawing.Size(75, 23);
      this.bSelectAll.TabIndex = 1;
      this.bSelectAll.Text = "&Select All";
      this.bSelectAll.UseVisualStyleBackColor = true;
      this.bSelectAll.Click += new System.EventHandler(this.bSelectAll_Click);
      // 
      // clbAttributes
      // 
      this.clbAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.clbAttributes.FormattingEnabled = true;
      this.clbAttributes.IntegralHeight = false;
      this.clbAttributes.Location = new System.Drawing.Point(0, 0);
      this.clbAttributes.Name = "clbAttributes";
      this.clbAttributes.Size = new System.Drawing.Size(465, 173);
      this.clbAttributes.Sorted = true;
      this.clbAttributes.TabIndex = 0;
      this.clbAttributes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbAttributes_ItemCheck);
      // 
      // lbDescriptions
      // 
      this.lbDescriptions.AutoSize = true;
      this.lbDescriptions.Location = new System.Drawing.Point(10, 0);
      this.lbDescriptions.Name = "lbDescriptions";
      this.lbDescriptions.Size = new System.Drawing.Size(336, 13);
      this.lbDescriptions.TabIndex = 1;
      this.lbDescriptions.Text = ".NET attribute types used for specifying the model object attributes:";
      // 
      // ModelAttributesPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lbDescriptions);
      this.Controls.Add(this.splitContainer1);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.Name = "ModelAttributesPage";
      this.Size = new System.Drawing.Size(559, 376);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.ListView lvAssemblies;
    private System.Windows.Forms.CheckedListBox clbAttributes;
    private System.Windows.Forms.ColumnHeader chAssemblyName;
    private System.Windows.Forms.ColumnHeader chLocation;
    private System.Windows.Forms.Button bRemove;
    private System.Windows.Forms.Button bAdd;
    private System.Windows.Forms.Button bClearAll;
    private System.Windows.Forms.Button bSelectAll;
    private System.Windows.Forms.Label lbDescriptions;
    private System.Windows.Forms.Button btRefresh;
  }
}
