/*
 * Adapts the shared cloud connection panel for a Salesforce-style login. It uses host, user id,
 * password and an added security-token box, and hides port and database. When the control loads,
 * the host list offers two fixed login hosts. LoadProperties fills each field and the
 * connection-string preview from ConnectionStringBuilder while the loading flag is set.
 * GetPasswordControls extends the base list with the token label and box. Text typed into the
 * token box goes through SalesforcePropertyChanged to the base PropertyChanged handler.
 */
namespace EntityDeveloper
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data.Common;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Design;
	using System.Windows.Forms;

    public class SalesforceConnectionUIControl : CloudConnectionUIControl
    {
        #region Component Designer
        private System.ComponentModel.IContainer components;
        #endregion Component Designer
        /// <summary>
        /// Label and masked box for the "Security Token" key. InitializeComponent creates both,
        /// places them and adds them to the group box.
        /// </summary>
        private System.Windows.Forms.Label lbSecurityToken;
        protected System.Windows.Forms.TextBox tbSecurityToken;

        #region Constructors

        public SalesforceConnectionUIControl(Vendor vendor)
            : base(vendor)
        {
            // Must come first: it creates the token controls and repositions the base controls
            // that the lines below hide.
            InitializeComponent();

            lbPort.Visible = false;
            nudPort.Visible = false;
            lbDatabase.Visible = false;
            cbDatabase.Visible = false;

            // 33 per hidden row times three gives 99.
            int space = 33;

            DecrementHeight(space * 3);
        }

        /// <summary>
        /// Wired to tbSecurityToken.TextChanged in InitializeComponent; it passes the event on
        /// unchanged.
        /// </summary>
        protected void SalesforcePropertyChanged(object sender, EventArgs arg)
        {
            base.PropertyChanged(sender, arg);
        }

        #endregion Constructors

        /// <summary>
        /// Updates controls according to connection string builder
        /// </summary>
        public override void LoadProperties()
        {
            // The finally block resets loading even if bool.Parse throws.
            loading = true;
            try
            {
                this.cbHost.Text = this.ConnectionStringBuilder["Host"] == null ? string.Empty : this.ConnectionStringBuilder["Host"].ToString();
                this.tbUserId.Text = this.ConnectionStringBuilder["User Id"] == null ? string.Empty : this.ConnectionStringBuilder["User Id"].ToString();
                // An absent key leaves the box unchecked; a value other than True or False makes
                // bool.Parse throw FormatException.
                this.chkPersistSecurityInfo.Checked = this.ConnectionStringBuilder["Persist Security Info"] != null && bool.Parse(this.ConnectionStringBuilder["Persist Security Info"].ToString());
                this.tbPassword.Text = this.ConnectionStringBuilder["Password"] == null ? string.Empty : this.ConnectionStringBuilder["Password"].ToString();
                // This key matches tbSecurityToken.Tag.
                this.tbSecurityToken.Text = this.ConnectionStringBuilder["Security Token"] == null ? string.Empty : this.ConnectionStringBuilder["Security Token"].ToString();
                this.tbConnectionString.Text = this.GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
            }
            finally
            {
                loading = false;
            }
        }

        public override string[] SecurityKeywords
        {
            // A new array is built on each get. It covers the password and token keys read above,
            // plus "Client Secret", which no field here shows.
            get { return new string[] { "Password", "Security Token", "Client Secret" }; }
        }

        protected override List<Control> GetPasswordControls()
        {
            // The base must return a List the caller may extend; the two token controls are
            // appended after whatever the base includes.
            var controls = base.GetPasswordControls();
            controls.Add(this.lbSecurityToken);
            controls.Add(this.tbSecurityToken);

            return controls;
        }

        private void SalesforceConnectionUIControl_Load(object sender, EventArgs e)
        {
            // Clearing first keeps repeated Load events from adding the two hosts again.
            this.cbHost.Items.Clear();
            this.cbHost.Items.Add("login.salesforce.com");
            this.cbHost.Items.Add("login.database.com");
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
            this.lbSecurityToken = new System.Windows.Forms.Label();
            this.tbSecurityToken = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
            this.gbConnectionParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbPort
            // 
            this.lbPort.Location = new System.Drawing.Point(10, 212);
            // 
            // lbPassword
            // 
            this.lbPassword.Location = new System.Drawing.Point(8, 98);
            // 
            // lbUser
            // 
            this.lbUser.Location = new System.Drawing.Point(8, 65);
            // 
            // tbConnectionString
            // 
            this.tbConnectionString.Location = new System.Drawing.Point(0, 301);
            this.tbConnectionString.Size = new System.Drawing.Size(356, 21);
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(104, 95);
            this.tbPassword.Size = new System.Drawing.Size(243, 21);
            // 
            // tbUserId
            // 
            this.tbUserId.Location = new System.Drawing.Point(104, 62);
            this.tbUserId.Size = new System.Drawing.Size(243, 21);
            // 
            // nudPort
            // 
            this.nudPort.Location = new System.Drawing.Point(105, 210);
            this.nudPort.Size = new System.Drawing.Size(243, 21);
            // 
            // gbConnectionParameters
            // 
            this.gbConnectionParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConnectionParameters.Controls.Add(this.tbSecurityToken);
            this.gbConnectionParameters.Controls.Add(this.lbSecurityToken);
            this.gbConnectionParameters.Size = new System.Drawing.Size(356, 279);
            this.gbConnectionParameters.Controls.SetChildIndex(this.btOAuthConnect, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.lbSecurityToken, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.lbPort, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.lbPassword, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.lbUser, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.tbUserId, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.tbPassword, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.lbHost, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.cbHost, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.nudPort, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.chkPersistSecurityInfo, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.lbDatabase, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.cbDatabase, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.tbSecurityToken, 0);
            // 
            // lbConnectionString
            // 
            this.lbConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbConnectionString.Location = new System.Drawing.Point(0, 285);
            // 
            // cbDatabase
            // 
            this.cbDatabase.Location = new System.Drawing.Point(104, 244);
            this.cbDatabase.Size = new System.Drawing.Size(243, 21);
            // 
            // lbDatabase
            // 
            this.lbDatabase.Location = new System.Drawing.Point(10, 247);
            // 
            // chkPersistSecurityInfo
            // 
            this.chkPersistSecurityInfo.Location = new System.Drawing.Point(105, 159);
            this.chkPersistSecurityInfo.TabIndex = 15;
            // 
            // cbHost
            // 
            this.cbHost.Size = new System.Drawing.Size(243, 21);
            // 
            // btOAuthConnect
            // 
            this.btOAuthConnect.Location = new System.Drawing.Point(104, 179);
            // 
            // lbSecurityToken
            // 
            this.lbSecurityToken.AutoSize = true;
            this.lbSecurityToken.Location = new System.Drawing.Point(8, 132);
            this.lbSecurityToken.Name = "lbSecurityToken";
            this.lbSecurityToken.Size = new System.Drawing.Size(78, 13);
            this.lbSecurityToken.TabIndex = 8;
            this.lbSecurityToken.Text = "Securit&y Token";
            // 
            // tbSecurityToken
            // 
            this.tbSecurityToken.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSecurityToken.Location = new System.Drawing.Point(104, 129);
            this.tbSecurityToken.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.tbSecurityToken.Name = "tbSecurityToken";
            this.tbSecurityToken.PasswordChar = '*';
            this.tbSecurityToken.Size = new System.Drawing.Size(243, 21);
            this.tbSecurityToken.TabIndex = 9;
            this.tbSecurityToken.Tag = "Security Token";
            this.tbSecurityToken.TextChanged += new System.EventHandler(this.SalesforcePropertyChanged);
            // 
            // SalesforceConnectionUIControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SalesforceConnectionUIControl";
            this.Size = new System.Drawing.Size(362, 337);
            this.Load += new System.EventHandler(this.SalesforceConnectionUIControl_Load);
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
