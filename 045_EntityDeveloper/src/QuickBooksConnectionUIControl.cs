/*
 * Configures the shared cloud connection panel for a QuickBooks-style sign-in. The constructor
 * turns the user and password fields into read-only company id and access token boxes, shows the
 * OAuth connect button and hides host, port and database. LoadProperties copies values from
 * ConnectionStringBuilder into those boxes, the persist check box and the connection-string
 * preview. SecurityKeywords supplies four fixed key names.
 */
namespace EntityDeveloper
{
	using System;
	using System.ComponentModel;
	using System.Data.Common;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Design;
	using System.Windows.Forms;

    public class QuickBooksConnectionUIControl : CloudConnectionUIControl
    {
        #region Component Designer
    
        private System.ComponentModel.IContainer components;

        #endregion Component Designer

        #region Constructors

        public QuickBooksConnectionUIControl(Vendor vendor)
            : base(vendor)
        {
            // InitializeComponent only repositions and retabs controls declared in the base class,
            // so it must run first and the settings below override it. For example, it sets
            // tbPassword.Tag to an empty string, and the constructor then sets it to "Access
            // Token".
            InitializeComponent();

            lbUser.Text = "Company &Id";
            // Each Tag equals the key LoadProperties reads for that box.
            tbUserId.Tag = "Company Id";
            // Both boxes are read-only, so their text changes only through code such as
            // LoadProperties, not by typing.
            tbUserId.ReadOnly = true;

            lbPassword.Text = "Access To&ken";
            tbPassword.Tag = "Access Token";
            tbPassword.ReadOnly = true;

            btOAuthConnect.Visible = true;

            lbHost.Visible = false;
            cbHost.Visible = false;
            lbPort.Visible = false;
            nudPort.Visible = false;
            lbDatabase.Visible = false;
            cbDatabase.Visible = false;

            // 33 per hidden row; three rows (host, port, database) give 99.
            int space = 33;
            DecrementHeight(space * 3);
        }
        
        /// <summary>
        /// Passes the event on to the base PropertyChanged handler unchanged.
        /// </summary>
        protected void QuickBooksPropertyChanged(object sender, EventArgs arg)
        {
            base.PropertyChanged(sender, arg);
        }

        #endregion Constructors

        /// <summary>
        /// Updates controls according to connection string builder
        /// </summary>
        public override void LoadProperties()
        {
            // The flag stays set while the fields are filled, and the finally block clears it even
            // if bool.Parse throws.
            loading = true;
            try
            {
                tbUserId.Text = this.ConnectionStringBuilder["Company Id"] == null ? string.Empty : this.ConnectionStringBuilder["Company Id"].ToString();
                // An absent key leaves the box unchecked. bool.Parse accepts only "True" or
                // "False" in any letter case, so any other value throws FormatException.
                this.chkPersistSecurityInfo.Checked = this.ConnectionStringBuilder["Persist Security Info"] != null && bool.Parse(this.ConnectionStringBuilder["Persist Security Info"].ToString());
                tbPassword.Text = this.ConnectionStringBuilder["Access Token"] == null ? string.Empty : this.ConnectionStringBuilder["Access Token"].ToString();
                // The preview is built from the whole builder string through
                // GetUsersConnectionString.
                tbConnectionString.Text = GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
            }
            finally
            {
                loading = false;
            }
        }

        public override string[] SecurityKeywords
        {
            // A new array is built on every get. Only "Access Token" is also shown on this
            // control.
            get { return new string[] { "Access Token", "Access Token Secret", "Consumer Key", "Consumer Secret" }; }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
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
            this.lbPort.Location = new System.Drawing.Point(10, 149);
            // 
            // lbPassword
            // 
            this.lbPassword.Location = new System.Drawing.Point(8, 97);
            this.lbPassword.TabIndex = 5;
            // 
            // lbHost
            // 
            this.lbHost.Location = new System.Drawing.Point(8, 216);
            // 
            // lbUser
            // 
            this.lbUser.Location = new System.Drawing.Point(8, 63);
            this.lbUser.TabIndex = 1;
            // 
            // tbConnectionString
            // 
            this.tbConnectionString.Location = new System.Drawing.Point(0, 295);
            this.tbConnectionString.Size = new System.Drawing.Size(396, 21);
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(120, 94);
            this.tbPassword.Size = new System.Drawing.Size(267, 21);
            this.tbPassword.TabIndex = 6;
            this.tbPassword.Tag = "";
            // 
            // tbUserId
            // 
            this.tbUserId.Location = new System.Drawing.Point(120, 60);
            this.tbUserId.Size = new System.Drawing.Size(267, 21);
            this.tbUserId.TabIndex = 2;
            // 
            // nudPort
            // 
            this.nudPort.Location = new System.Drawing.Point(120, 149);
            this.nudPort.Size = new System.Drawing.Size(268, 21);
            // 
            // gbConnectionParameters
            // 
            this.gbConnectionParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConnectionParameters.Size = new System.Drawing.Size(396, 273);
            // 
            // lbConnectionString
            // 
            this.lbConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbConnectionString.Location = new System.Drawing.Point(0, 279);
            // 
            // cbDatabase
            // 
            this.cbDatabase.Location = new System.Drawing.Point(120, 186);
            this.cbDatabase.Size = new System.Drawing.Size(267, 21);
            // 
            // lbDatabase
            // 
            this.lbDatabase.Location = new System.Drawing.Point(10, 186);
            // 
            // chkPersistSecurityInfo
            // 
            this.chkPersistSecurityInfo.Location = new System.Drawing.Point(120, 123);
            this.chkPersistSecurityInfo.TabIndex = 15;
            // 
            // cbHost
            // 
            this.cbHost.Location = new System.Drawing.Point(120, 216);
            this.cbHost.Size = new System.Drawing.Size(267, 21);
            // 
            // btOAuthConnect
            // 
            this.btOAuthConnect.Location = new System.Drawing.Point(120, 26);
            this.btOAuthConnect.TabIndex = 0;
            this.btOAuthConnect.Visible = true;
            // 
            // QuickBooksConnectionUIControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "QuickBooksConnectionUIControl";
            this.Size = new System.Drawing.Size(402, 331);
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
