namespace EntityDeveloper.EditorDialogs.EntityFramework
{
   partial class EntityClassFrame
   {
      private System.ComponentModel.IContainer components;

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code

      private void InitializeComponent()
      {
         this.lbEntitySet = new System.Windows.Forms.Label();
         this.tbEntitySet = new System.Windows.Forms.TextBox();
         this.cbStorage = new DevExpress.XtraEditors.ComboBoxEdit();
         this.lbStorage = new System.Windows.Forms.Label();
         this.pnTop.SuspendLayout();
         this.pnProperties.SuspendLayout();
         this.SuspendLayout();
         // 
         // lbAccess
         // 
         this.lbAccess.TabIndex = 7;
         // 
         // cbAccess
         // 
         this.cbAccess.TabIndex = 8;
         // 
         // tbName
         // 
         this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
         this.tbName.Location = new System.Drawing.Point(93, 9);
         this.tbName.Size = new System.Drawing.Size(155, 21);
         // 
         // pnTop
         // 
         this.pnTop.Controls.Add(this.cbStorage);
         this.pnTop.Controls.Add(this.lbStorage);
         this.pnTop.Controls.Add(this.tbEntitySet);
         this.pnTop.Controls.Add(this.lbEntitySet);
         this.pnTop.Size = new System.Drawing.Size(541, 100);
         this.pnTop.Controls.SetChildIndex(this.lbEntitySet, 0);
         this.pnTop.Controls.SetChildIndex(this.tbEntitySet, 0);
         this.pnTop.Controls.SetChildIndex(this.lbStorage, 0);
         this.pnTop.Controls.SetChildIndex(this.cbStorage, 0);
         this.pnTop.Controls.SetChildIndex(this.lbName, 0);
         this.pnTop.Controls.SetChildIndex(this.cbAccess, 0);
         this.pnTop.Controls.SetChildIndex(this.lbAccess, 0);
         this.pnTop.Controls.SetChildIndex(this.tbName, 0);
         this.pnTop.Controls.SetChildIndex(this.lbInheritance, 0);
         this.pnTop.Controls.SetChildIndex(this.cbInheritance, 0);
         // 
         // lbEntitySet
         // 
         this.lbEntitySet.AutoSize = true;
         this.lbEntitySet.Location = new System.Drawing.Point(9, 66);
         this.lbEntitySet.Name = "lbEntitySet";
         this.lbEntitySet.Size = new System.Drawing.Size(58, 13);
         this.lbEntitySet.TabIndex = 5;
         this.lbEntitySet.Text = "&Entity Set:";
         // 
         // tbEntitySet
         // 
         this.tbEntitySet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.tbEntitySet.Location = new System.Drawing.Point(93, 63);
         this.tbEntitySet.Name = "tbEntitySet";
         this.tbEntitySet.Size = new System.Drawing.Size(155, 21);
         this.tbEntitySet.TabIndex = 6;
         // 
         // cbStorage
         // 
         this.cbStorage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.cbStorage.Location = new System.Drawing.Point(93, 36);
         this.cbStorage.Properties.Buttons.Insert(0, new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Plus) { Caption = "Edit" });
         this.cbStorage.Properties.ActionButtonIndex = 1;
         this.cbStorage.Properties.PopupSizeable = true;
         this.cbStorage.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
         this.cbStorage.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.cbStorage_ButtonClick);
         this.cbStorage.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbStorage_QueryPopUp);
         this.cbStorage.Name = "cbStorage";
         this.cbStorage.Size = new System.Drawing.Size(155, 21);
         this.cbStorage.TabIndex = 4;
         // 
         // lbStorage
         // 
         this.lbStorage.AutoSize = true;
         this.lbStorage.Location = new System.Drawing.Point(9, 39);
         this.lbStorage.Name = "lbStorage";
         this.lbStorage.Size = new System.Drawing.Size(49, 13);
         this.lbStorage.TabIndex = 3;
         this.lbStorage.Text = "&Storage Entity:";
         // 
         // EntityClassFrame
         // 
         this.Name = "EntityClassFrame";
         this.Size = new System.Drawing.Size(630, 351);
         this.pnTop.ResumeLayout(false);
         this.pnTop.PerformLayout();
         this.pnProperties.ResumeLayout(false);
         this.pnProperties.PerformLayout();
         this.ResumeLayout(false);
      }

      #endregion

      private System.Windows.Forms.TextBox tbEntitySet;
      private System.Windows.Forms.Label lbEntitySet;
      private DevExpress.XtraEditors.ComboBoxEdit cbStorage;
      private System.Windows.Forms.Label lbStorage;
   }
}
