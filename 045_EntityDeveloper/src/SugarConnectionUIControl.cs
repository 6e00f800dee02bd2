/*
 * Adapts the shared cloud connection panel for a Sugar-style login with host, user id and
 * password. The host combo box becomes a Simple-style box, and port and database are hidden.
 * LoadProperties copies the host, user id, password and persist-security flag from
 * ConnectionStringBuilder into the fields and fills the connection-string preview.
 */
namespace EntityDeveloper
{
	using System.ComponentModel;
	using System.Data.Common;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Design;
	using System.Windows.Forms;

    public class SugarConnectionUIControl : CloudConnectionUIControl
    {
        #region Component Designer
    
        private System.ComponentModel.IContainer components;

        #endregion Component Designer

        #region Constructors

        public SugarConnectionUIControl(Vendor vendor)
            : base(vendor)
        {
            // Runs before the lines below because it only moves and resizes controls from the
            // base; later settings are applied on top.
            InitializeComponent();

            // Simple style shows an always-open list with an editable text part, so any host can
            // be typed.
            this.cbHost.DropDownStyle = ComboBoxStyle.Simple;

            lbPort.Visible = false;
            nudPort.Visible = false;
            lbDatabase.Visible = false;
            cbDatabase.Visible = false;

            // 33 per row times three gives 99.
            int space = 33;
            DecrementHeight(space * 3);
        }
        #endregion Constructors

        /// <summary>
        /// Updates controls according to connection string builder
        /// </summary>
        public override void LoadProperties()
        {
            // loading stays set while the fields are filled, and the finally block clears it even
            // when bool.Parse throws.
            loading = true;
            try
            {
                // A missing key yields an empty string rather than a null Text.
                this.cbHost.Text = this.ConnectionStringBuilder["Host"] == null ? string.Empty : this.ConnectionStringBuilder["Host"].ToString();
                this.tbUserId.Text = this.ConnectionStringBuilder["User Id"] == null ? string.Empty : this.ConnectionStringBuilder["User Id"].ToString();
                // A missing key means unchecked; a value that is not True or False throws
                // FormatException.
                this.chkPersistSecurityInfo.Checked = this.ConnectionStringBuilder["Persist Security Info"] != null && bool.Parse(this.ConnectionStringBuilder["Persist Security Info"].ToString());
                this.tbPassword.Text = this.ConnectionStringBuilder["Password"] == null ? string.Empty : this.ConnectionStringBuilder["Password"].ToString();
                // The preview comes from the full builder string via GetUsersConnectionString.
                tbConnectionString.Text = GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
            }
            finally
            {
                loading = false;
            }
        }


        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components is released only on explicit disposal; the base Dispose is called in
            // every case.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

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
            this.lbPort.Location = new System.Drawing.Point(9, 208);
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
            this.tbConnectionString.Location = new System.Drawing.Point(0, 268);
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
            this.nudPort.Location = new System.Drawing.Point(103, 206);
            this.nudPort.Size = new System.Drawing.Size(256, 21);
            // 
            // gbConnectionParameters
            // 
            this.gbConnectionParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConnectionParameters.Size = new System.Drawing.Size(370, 245);
            // 
            // lbConnectionString
            // 
            this.lbConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbConnectionString.Location = new System.Drawing.Point(0, 252);
            // 
            // cbDatabase
            // 
            this.cbDatabase.Location = new System.Drawing.Point(103, 174);
            this.cbDatabase.Size = new System.Drawing.Size(256, 21);
            // 
            // lbDatabase
            // 
            this.lbDatabase.Location = new System.Drawing.Point(6, 179);
            // 
            // chkPersistSecurityInfo
            // 
            this.chkPersistSecurityInfo.Location = new System.Drawing.Point(105, 124);
            // 
            // cbHost
            // 
            this.cbHost.Location = new System.Drawing.Point(105, 28);
            this.cbHost.Size = new System.Drawing.Size(256, 21);
            // 
            // btOAuthConnect
            // 
            this.btOAuthConnect.Location = new System.Drawing.Point(104, 148);
            // 
            // SugarConnectionUIControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SugarConnectionUIControl";
            this.Size = new System.Drawing.Size(376, 304);
            ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
            this.gbConnectionParameters.ResumeLayout(false);
            this.gbConnectionParameters.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Windows Form Designer generated code

        #endregion Component Designer generated code
    }
}
