using System.Windows.Forms;

namespace EntityDeveloper
{
  partial class SqlCeConnectionUIControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private TextBox tbDataSource;
    private Button btBrowse;
    private GroupBox dgDataSource;

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
			this.dgDataSource = new System.Windows.Forms.GroupBox();
			this.tbDataSource = new System.Windows.Forms.TextBox();
			this.btBrowse = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
			this.gbConnectionParameters.SuspendLayout();
			this.dgDataSource.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbPassword
			// 
			this.lbPassword.Location = new System.Drawing.Point(8, 97);
			// 
			// lbUser
			// 
			this.lbUser.Visible = false;
			// 
			// tbConnectionString
			// 
			this.tbConnectionString.Location = new System.Drawing.Point(0, 232);
			this.tbConnectionString.Size = new System.Drawing.Size(305, 21);
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(75, 94);
			this.tbPassword.Size = new System.Drawing.Size(225, 21);
			// 
			// tbUserId
			// 
			this.tbUserId.Size = new System.Drawing.Size(223, 21);
			this.tbUserId.Visible = false;
			// 
			// nudPort
			// 
			this.nudPort.Size = new System.Drawing.Size(223, 21);
			// 
			// gbConnectionParameters
			// 
			this.gbConnectionParameters.Size = new System.Drawing.Size(306, 208);
			// 
			// cbDatabase
			// 
			this.cbDatabase.Size = new System.Drawing.Size(223, 21);
			this.cbDatabase.Visible = false;
			// 
			// lbDatabase
			// 
			this.lbDatabase.Visible = false;
			// 
			// cbPersistSecurityInfo
			// 
			this.cbPersistSecurityInfo.Location = new System.Drawing.Point(75, 121);
			// 
			// cbHost
			// 
			this.cbHost.Size = new System.Drawing.Size(223, 21);
			// 
			// dgDataSource
			// 
			this.dgDataSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgDataSource.Controls.Add(this.tbDataSource);
			this.dgDataSource.Controls.Add(this.btBrowse);
			this.dgDataSource.Location = new System.Drawing.Point(0, 0);
			this.dgDataSource.Name = "dgDataSource";
			this.dgDataSource.Size = new System.Drawing.Size(306, 83);
			this.dgDataSource.TabIndex = 7;
			this.dgDataSource.TabStop = false;
			this.dgDataSource.Text = "&Database file name";
			// 
			// tbDataSource
			// 
			this.tbDataSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbDataSource.Location = new System.Drawing.Point(6, 20);
			this.tbDataSource.Name = "tbDataSource";
			this.tbDataSource.Size = new System.Drawing.Size(294, 21);
			this.tbDataSource.TabIndex = 7;
			this.tbDataSource.Leave += new System.EventHandler(this.tbDataSource_Leave);
			// 
			// btBrowse
			// 
			this.btBrowse.Location = new System.Drawing.Point(6, 47);
			this.btBrowse.Name = "btBrowse";
			this.btBrowse.Size = new System.Drawing.Size(75, 23);
			this.btBrowse.TabIndex = 8;
			this.btBrowse.Text = "&Browse ...";
			this.btBrowse.UseVisualStyleBackColor = true;
			this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
			// 
			// SqlCeConnectionUIControl
			// 
			this.Controls.Add(this.dgDataSource);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SqlCeConnectionUIControl";
			this.Size = new System.Drawing.Size(312, 257);
			this.Controls.SetChildIndex(this.lbConnectionString, 0);
			this.Controls.SetChildIndex(this.gbConnectionParameters, 0);
			this.Controls.SetChildIndex(this.tbConnectionString, 0);
			this.Controls.SetChildIndex(this.dgDataSource, 0);
			((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
			this.gbConnectionParameters.ResumeLayout(false);
			this.gbConnectionParameters.PerformLayout();
			this.dgDataSource.ResumeLayout(false);
			this.dgDataSource.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

    }

    #endregion
  }
}
