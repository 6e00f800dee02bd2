namespace EntityDeveloper.EntityDAC.EditorDialogs
{
  partial class EntityDacAssociationFrame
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

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.Label lbAccess1;
      System.Windows.Forms.Label lbClass1;
      System.Windows.Forms.Label lbAccess2;
      System.Windows.Forms.Label lbClass2;
      System.Windows.Forms.Label lbName2;
      System.Windows.Forms.Label lbName1;
      this.gbParent = new System.Windows.Forms.GroupBox();
      this.tbName1 = new System.Windows.Forms.TextBox();
      this.srcAssociation = new System.Windows.Forms.BindingSource(this.components);
      this.cbClass1 = new System.Windows.Forms.ComboBox();
      this.cbAccess1 = new System.Windows.Forms.ComboBox();
      this.chkDelayLoaded1 = new System.Windows.Forms.CheckBox();
      this.gbChild = new System.Windows.Forms.GroupBox();
      this.tbName2 = new System.Windows.Forms.TextBox();
      this.cbClass2 = new System.Windows.Forms.ComboBox();
      this.cbAccess2 = new System.Windows.Forms.ComboBox();
      this.chkDelayLoaded2 = new System.Windows.Forms.CheckBox();
      this.cbCardinality = new System.Windows.Forms.ComboBox();
      this.lbCardinality = new System.Windows.Forms.Label();
      this.manyToManyFrame = new EntityDacManyToManyAssociationFrame();
      lbAccess1 = new System.Windows.Forms.Label();
      lbClass1 = new System.Windows.Forms.Label();
      lbAccess2 = new System.Windows.Forms.Label();
      lbClass2 = new System.Windows.Forms.Label();
      lbName2 = new System.Windows.Forms.Label();
      lbName1 = new System.Windows.Forms.Label();
      this.gbParent.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.srcAssociation)).BeginInit();
      this.gbChild.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbAccess1
      // 
      lbAccess1.AutoSize = true;
      lbAccess1.Location = new System.Drawing.Point(10, 48);
      lbAccess1.Name = "lbAccess1";
      lbAccess1.Size = new System.Drawing.Size(44, 13);
      lbAccess1.TabIndex = 2;
      lbAccess1.Text = "&Access:";
      // 
      // lbClass1
      // 
      lbClass1.AutoSize = true;
      lbClass1.Location = new System.Drawing.Point(10, 21);
      lbClass1.Name = "lbClass1";
      lbClass1.Size = new System.Drawing.Size(78, 13);
      lbClass1.TabIndex = 0;
      lbClass1.Text = "Relation &Class:";
      // 
      // lbAccess2
      // 
      lbAccess2.AutoSize = true;
      lbAccess2.Location = new System.Drawing.Point(10, 48);
      lbAccess2.Name = "lbAccess2";
      lbAccess2.Size = new System.Drawing.Size(44, 13);
      lbAccess2.TabIndex = 2;
      lbAccess2.Text = "&Access:";
      // 
      // lbClass2
      // 
      lbClass2.AutoSize = true;
      lbClass2.Location = new System.Drawing.Point(10, 21);
      lbClass2.Name = "lbClass2";
      lbClass2.Size = new System.Drawing.Size(78, 13);
      lbClass2.TabIndex = 0;
      lbClass2.Text = "Relation &Class:";
      // 
      // lbName2
      // 
      lbName2.AutoSize = true;
      lbName2.Location = new System.Drawing.Point(10, 75);
      lbName2.Name = "lbName2";
      lbName2.Size = new System.Drawing.Size(38, 13);
      lbName2.TabIndex = 6;
      lbName2.Text = "&Name:";
      // 
      // lbName1
      // 
      lbName1.AutoSize = true;
      lbName1.Location = new System.Drawing.Point(10, 75);
      lbName1.Name = "lbName1";
      lbName1.Size = new System.Drawing.Size(38, 13);
      lbName1.TabIndex = 6;
      lbName1.Text = "&Name:";
      // 
      // srcAssociation
      // 
      this.srcAssociation.DataSource = typeof(EntityAssociation);
      // 
      // gbParent
      // 
      this.gbParent.Controls.Add(lbName1);
      this.gbParent.Controls.Add(this.tbName1);
      this.gbParent.Controls.Add(this.cbClass1);
      this.gbParent.Controls.Add(lbAccess1);
      this.gbParent.Controls.Add(this.cbAccess1);
      this.gbParent.Controls.Add(this.chkDelayLoaded1);
      this.gbParent.Controls.Add(lbClass1);
      this.gbParent.Location = new System.Drawing.Point(10, 41);
      this.gbParent.Name = "gbParent";
      this.gbParent.Size = new System.Drawing.Size(261, 158);
      this.gbParent.TabIndex = 4;
      this.gbParent.TabStop = false;
      this.gbParent.Text = "End &1";
      // 
      // tbName1
      // 
      this.tbName1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbName1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcAssociation, "Parent.Name", true));
      this.tbName1.Location = new System.Drawing.Point(102, 87);
      this.tbName1.Name = "tbName1";
      this.tbName1.Size = new System.Drawing.Size(145, 21);
      this.tbName1.TabIndex = 7;
      this.tbName1.Leave += new System.EventHandler(this.tbName_Leave);
      // 
      // cbClass1
      // 
      this.cbClass1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbClass1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbClass1.Location = new System.Drawing.Point(102, 23);
      this.cbClass1.Name = "cbClass1";
      this.cbClass1.Size = new System.Drawing.Size(145, 21);
      this.cbClass1.Sorted = true;
      this.cbClass1.TabIndex = 1;
      this.cbClass1.SelectedIndexChanged += new System.EventHandler(this.ParentClassChanged);
      // 
      // cbAccess1
      // 
      this.cbAccess1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbAccess1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbAccess1.Location = new System.Drawing.Point(102, 55);
      this.cbAccess1.Name = "cbAccess1";
      this.cbAccess1.Size = new System.Drawing.Size(145, 21);
      this.cbAccess1.TabIndex = 3;
      // 
      // chkDelayLoaded1
      // 
      this.chkDelayLoaded1.Checked = true;
      this.chkDelayLoaded1.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkDelayLoaded1.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.srcAssociation, "Parent.DelayLoaded", true));
      this.chkDelayLoaded1.Location = new System.Drawing.Point(102, 119);
      this.chkDelayLoaded1.Name = "chkDelayLoaded1";
      this.chkDelayLoaded1.Size = new System.Drawing.Size(155, 24);
      this.chkDelayLoaded1.TabIndex = 8;
      this.chkDelayLoaded1.Text = "&Delay Loaded";
      this.chkDelayLoaded1.UseVisualStyleBackColor = true;
      // 
      // gbChild
      // 
      this.gbChild.Controls.Add(lbName2);
      this.gbChild.Controls.Add(this.tbName2);
      this.gbChild.Controls.Add(this.cbClass2);
      this.gbChild.Controls.Add(lbAccess2);
      this.gbChild.Controls.Add(this.cbAccess2);
      this.gbChild.Controls.Add(this.chkDelayLoaded2);
      this.gbChild.Controls.Add(lbClass2);
      this.gbChild.Location = new System.Drawing.Point(281, 41);
      this.gbChild.Name = "gbChild";
      this.gbChild.Size = new System.Drawing.Size(261, 158);
      this.gbChild.TabIndex = 5;
      this.gbChild.TabStop = false;
      this.gbChild.Text = "End &2";
      // 
      // tbName2
      // 
      this.tbName2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbName2.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.srcAssociation, "Child.Name", true));
      this.tbName2.Location = new System.Drawing.Point(102, 87);
      this.tbName2.Name = "tbName2";
      this.tbName2.Size = new System.Drawing.Size(145, 21);
      this.tbName2.TabIndex = 7;
      this.tbName2.Leave += new System.EventHandler(this.tbName_Leave);
      // 
      // cbClass2
      // 
      this.cbClass2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbClass2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbClass2.Location = new System.Drawing.Point(102, 23);
      this.cbClass2.Name = "cbClass2";
      this.cbClass2.Size = new System.Drawing.Size(145, 21);
      this.cbClass2.Sorted = true;
      this.cbClass2.TabIndex = 1;
      this.cbClass2.SelectedIndexChanged += new System.EventHandler(this.ChildClassChanged);
      // 
      // cbAccess2
      // 
      this.cbAccess2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbAccess2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbAccess2.Location = new System.Drawing.Point(102, 55);
      this.cbAccess2.Name = "cbAccess2";
      this.cbAccess2.Size = new System.Drawing.Size(145, 21);
      this.cbAccess2.TabIndex = 3;
      // 
      // chkDelayLoaded2
      // 
      this.chkDelayLoaded2.Checked = true;
      this.chkDelayLoaded2.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkDelayLoaded2.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.srcAssociation, "Child.DelayLoaded", true));
      this.chkDelayLoaded2.Location = new System.Drawing.Point(102, 119);
      this.chkDelayLoaded2.Name = "chkDelayLoaded2";
      this.chkDelayLoaded2.Size = new System.Drawing.Size(155, 24);
      this.chkDelayLoaded2.TabIndex = 8;
      this.chkDelayLoaded2.Text = "&Delay Loaded";
      this.chkDelayLoaded2.UseVisualStyleBackColor = true;
      // 
      // cbCardinality
      // 
      this.cbCardinality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbCardinality.FormattingEnabled = true;
      this.cbCardinality.Location = new System.Drawing.Point(92, 10);
      this.cbCardinality.Name = "cbCardinality";
      this.cbCardinality.Size = new System.Drawing.Size(179, 21);
      this.cbCardinality.TabIndex = 1;
      // 
      // lbCardinality
      // 
      this.lbCardinality.AutoSize = true;
      this.lbCardinality.Location = new System.Drawing.Point(10, 13);
      this.lbCardinality.Name = "lbCardinality";
      this.lbCardinality.Size = new System.Drawing.Size(62, 13);
      this.lbCardinality.TabIndex = 0;
      this.lbCardinality.Text = "Car&dinality:";
      // 
      // manyToManyFrame
      // 
      this.manyToManyFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.manyToManyFrame.Location = new System.Drawing.Point(0, 211);
      this.manyToManyFrame.ModifiedAssociation = null;
      this.manyToManyFrame.Name = "manyToManyFrame";
      this.manyToManyFrame.Size = new System.Drawing.Size(551, 150);
      this.manyToManyFrame.TabIndex = 9;
      this.manyToManyFrame.Visible = false;
      // 
      // dgViewProperties
      // 
      this.dgViewProperties.Size = new System.Drawing.Size(531, 115);
      // 
      // EntityDacAssociationFrame
      // 
      this.Controls.Add(this.lbCardinality);
      this.Controls.Add(this.cbCardinality);
      this.Controls.Add(this.gbChild);
      this.Controls.Add(this.gbParent);
      this.Controls.Add(this.manyToManyFrame);
      this.Name = "EntityDacAssociationFrame";
      this.MinimumSize = new System.Drawing.Size(555, 376);
      this.Size = new System.Drawing.Size(555, 376);
      this.Resize += new System.EventHandler(this.AssociationFrame_Resize);
      this.Controls.SetChildIndex(this.gbParent, 0);
      this.Controls.SetChildIndex(this.gbChild, 0);
      this.Controls.SetChildIndex(this.cbCardinality, 0);
      this.Controls.SetChildIndex(this.lbCardinality, 0);
      this.Controls.SetChildIndex(this.manyToManyFrame, 0);
      this.Controls.SetChildIndex(this.cbCardinality, 0);
      this.gbParent.ResumeLayout(false);
      this.gbParent.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.srcAssociation)).EndInit();
      this.gbChild.ResumeLayout(false);
      this.gbChild.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.BindingSource srcAssociation;
    private System.Windows.Forms.GroupBox gbParent;
    private System.Windows.Forms.ComboBox cbAccess1;
    private System.Windows.Forms.CheckBox chkDelayLoaded1;
    private System.Windows.Forms.GroupBox gbChild;
    private System.Windows.Forms.ComboBox cbAccess2;
    private System.Windows.Forms.CheckBox chkDelayLoaded2;
    private System.Windows.Forms.ComboBox cbClass1;
    private System.Windows.Forms.ComboBox cbCardinality;
    private System.Windows.Forms.Label lbCardinality;
    private System.Windows.Forms.TextBox tbName2;
    private System.Windows.Forms.ComboBox cbClass2;
    private System.Windows.Forms.TextBox tbName1;
    private EntityDacManyToManyAssociationFrame manyToManyFrame;
  }
}
