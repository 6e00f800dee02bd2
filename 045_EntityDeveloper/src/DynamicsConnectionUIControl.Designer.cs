namespace EntityDeveloper
{
	public partial class DynamicsConnectionUIControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
			this.gbConnectionParameters.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbPort
			// 
			this.lbPort.Location = new System.Drawing.Point(9, 205);
			// 
			// lbPassword
			// 
			this.lbPassword.Location = new System.Drawing.Point(7, 95);
			// 
			// lbUser
			// 
			this.lbUser.Location = new System.Drawing.Point(8, 62);
			// 
			// tbConnectionString
			// 
			this.tbConnectionString.Location = new System.Drawing.Point(0, 265);
			this.tbConnectionString.Size = new System.Drawing.Size(370, 21);
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(104, 92);
			this.tbPassword.Size = new System.Drawing.Size(256, 21);
			// 
			// tbUserId
			// 
			this.tbUserId.Location = new System.Drawing.Point(104, 59);
			this.tbUserId.Size = new System.Drawing.Size(256, 21);
			// 
			// nudPort
			// 
			this.nudPort.Location = new System.Drawing.Point(103, 203);
			this.nudPort.Size = new System.Drawing.Size(256, 21);
			// 
			// gbConnectionParameters
			// 
			this.gbConnectionParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.gbConnectionParameters.Size = new System.Drawing.Size(370, 242);
			// 
			// lbConnectionString
			// 
			this.lbConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lbConnectionString.Location = new System.Drawing.Point(0, 249);
			// 
			// cbDatabase
			// 
			this.cbDatabase.Location = new System.Drawing.Point(103, 171);
			this.cbDatabase.Size = new System.Drawing.Size(256, 21);
			// 
			// lbDatabase
			// 
			this.lbDatabase.Location = new System.Drawing.Point(6, 176);
			// 
			// chkPersistSecurityInfo
			// 
			this.chkPersistSecurityInfo.Location = new System.Drawing.Point(105, 120);
			// 
			// cbHost
			// 
			this.cbHost.Location = new System.Drawing.Point(105, 28);
			this.cbHost.Size = new System.Drawing.Size(256, 21);
			// 
			// btOAuthConnect
			// 
			this.btOAuthConnect.Location = new System.Drawing.Point(104, 145);
			// 
			// DynamicsConnectionUIControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DynamicsConnectionUIControl";
			this.Size = new System.Drawing.Size(376, 301);
			((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
			this.gbConnectionParameters.ResumeLayout(false);
			this.gbConnectionParameters.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
