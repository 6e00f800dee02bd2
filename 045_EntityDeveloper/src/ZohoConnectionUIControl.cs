/*
 * Adapts the shared cloud connection panel for Zoho. Every standard field except the
 * persist-security check box is hidden, and an authentication-token box and a time-zone list are
 * added. The list holds a "Local time zone" entry followed by every system time zone. Picking an
 * entry writes that zone's StandardName, or an empty string for the local entry, to the "Zoho Time
 * Zone" key through SetProperty. LoadProperties reads the token, the flag and that key back and
 * selects the matching zone, so saved and loaded values pass through the same list.
 */
namespace EntityDeveloper
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Collections.Generic;

    using System.Linq;

    public class ZohoConnectionUIControl : CloudConnectionUIControl
    {
        /// <summary>
        /// Text of the first list entry; the selection handler also uses it to recognise that
        /// entry.
        /// </summary>
        private const string LocalTimeZone = "Local time zone";

        #region Component Designer

        private IContainer components;

        #endregion Component Designer

        #region Constructors
        /// <summary>
        /// Token label and masked box; GetPasswordControls returns just these two.
        /// </summary>
        private Label lbSecurityToken;
        protected TextBox tbSecurityToken;
        private System.Windows.Forms.Label lbTimeZone;
        private System.Windows.Forms.ComboBox cbTimeZone;

        public ZohoConnectionUIControl(Vendor vendor)
            : base(vendor)
        {
            // Creates the token and time-zone controls and wires cbTimeZone's handler, so it must
            // run before InitTimeZones.
            InitializeComponent();

            this.chkPersistSecurityInfo.Text = "Allow sa&ving authentication token";

            // Runs after the handler is wired, so selecting the local entry already writes an
            // empty "Zoho Time Zone" value during construction.
            InitTimeZones();

            lbHost.Visible = false;
            cbHost.Visible = false;
            lbPort.Visible = false;
            nudPort.Visible = false;
            lbDatabase.Visible = false;
            cbDatabase.Visible = false;

            lbUser.Visible = false;
            tbUserId.Visible = false;
            lbPassword.Visible = false;
            tbPassword.Visible = false;

            // 33 per row times five hidden rows (host, port, database, user, password) gives 165.
            int space = 33;
            DecrementHeight(space * 5);
        }

        private void InitTimeZones()
        {
            cbTimeZone.Items.Add(LocalTimeZone);
            // Selected before any system zone is added, so the list starts with the local entry
            // chosen.
            cbTimeZone.SelectedIndex = 0;

            foreach (System.TimeZoneInfo item in TimeZoneInfo.GetSystemTimeZones())
            {
                cbTimeZone.Items.Add(item);
            }
        }

        protected void ZohoPropertyChanged(object sender, EventArgs arg)
        {
            // Wired to tbSecurityToken.TextChanged; forwards the event unchanged.
            base.PropertyChanged(sender, arg);
        }
        #endregion Constructors

        /// <summary>
        /// Updates controls according to connection string builder
        /// </summary>
        public override void LoadProperties()
        {
            loading = true;
            try
            {
                this.chkPersistSecurityInfo.Checked = this.ConnectionStringBuilder["Persist Security Info"] != null && bool.Parse(this.ConnectionStringBuilder["Persist Security Info"].ToString());
                this.tbSecurityToken.Text = ConnectionStringBuilder["Security Token"] == null ? string.Empty : this.ConnectionStringBuilder["Security Token"].ToString();

                // "as string" yields null for a missing or non-string value, which the next check
                // skips.
                string timeZoneName = this.ConnectionStringBuilder["Zoho Time Zone"] as string;
                if (!string.IsNullOrEmpty(timeZoneName))
                {
                    // Takes the first system zone whose display name, id or standard name equals
                    // the stored text. The handler stores StandardName, so saved values match on
                    // that field. If no zone matches, the selection is left as it was.
                    var tz = TimeZoneInfo.GetSystemTimeZones().Where(
                        t => t.DisplayName == timeZoneName || t.Id == timeZoneName || t.StandardName == timeZoneName).FirstOrDefault();
                    if (tz != null)
                    {
                        var index = cbTimeZone.Items.IndexOf(tz);
                        // Changing the index raises cbTimeZone_SelectedIndexChanged, which writes
                        // the chosen zone's StandardName back while loading is still set.
                        cbTimeZone.SelectedIndex = index;
                    }
                }
                tbConnectionString.Text = this.GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
            }
            finally
            {
                // Cleared in finally even if bool.Parse throws.
                loading = false;
            }
        }

        protected override List<Control> GetPasswordControls()
        {
            // Replaces the base list rather than extending it, so none of the base controls are
            // included; user and password are hidden here anyway.
            return new List<Control> { this.lbSecurityToken, this.tbSecurityToken };
        }

        private void cbTimeZone_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items holds only the local string and TimeZoneInfo objects, so one of the first two
            // branches matches; the exception covers any other item type.
            var selectedItem = cbTimeZone.Items[cbTimeZone.SelectedIndex];

            if (selectedItem is TimeZoneInfo)
            {
                var timeZoneInfo = (TimeZoneInfo)selectedItem;
                SetProperty("Zoho Time Zone", timeZoneInfo.StandardName);
            }
            else if (selectedItem is string && (string)selectedItem == LocalTimeZone)
            {
                SetProperty("Zoho Time Zone", string.Empty);
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public override string[] SecurityKeywords
        {
            // Only the token key, matching tbSecurityToken.Tag.
            get { return new string[] { "Security Token" }; }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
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
            this.cbTimeZone = new System.Windows.Forms.ComboBox();
            this.lbTimeZone = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
            this.gbConnectionParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbPort
            // 
            this.lbPort.Location = new System.Drawing.Point(8, 164);
             // 
            // lbPassword
            // 
            this.lbPassword.Location = new System.Drawing.Point(8, 189);
            // 
            // lbHost
            // 
            this.lbHost.Location = new System.Drawing.Point(7, 140);
            // 
            // lbUser
            // 
            this.lbUser.Location = new System.Drawing.Point(7, 113);
            // 
            // tbConnectionString
            // 
            this.tbConnectionString.Location = new System.Drawing.Point(0, 277);
            this.tbConnectionString.Size = new System.Drawing.Size(393, 21);
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(123, 186);
            this.tbPassword.Size = new System.Drawing.Size(261, 21);
            // 
            // tbUserId
            // 
            this.tbUserId.Location = new System.Drawing.Point(122, 110);
            this.tbUserId.Size = new System.Drawing.Size(261, 21);
            // 
            // nudPort
            // 
            this.nudPort.Location = new System.Drawing.Point(123, 162);
            this.nudPort.Size = new System.Drawing.Size(261, 21);
            // 
            // gbConnectionParameters
            // 
            this.gbConnectionParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConnectionParameters.Controls.Add(this.lbTimeZone);
            this.gbConnectionParameters.Controls.Add(this.lbSecurityToken);
            this.gbConnectionParameters.Controls.Add(this.tbSecurityToken);
            this.gbConnectionParameters.Controls.Add(this.cbTimeZone);
            this.gbConnectionParameters.Size = new System.Drawing.Size(393, 254);
            this.gbConnectionParameters.Controls.SetChildIndex(this.btOAuthConnect, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.cbTimeZone, 0);
            this.gbConnectionParameters.Controls.SetChildIndex(this.tbSecurityToken, 0);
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
            this.gbConnectionParameters.Controls.SetChildIndex(this.lbTimeZone, 0);
            // 
            // lbConnectionString
            // 
            this.lbConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbConnectionString.Location = new System.Drawing.Point(0, 261);
            // 
            // cbDatabase
            // 
            this.cbDatabase.Location = new System.Drawing.Point(123, 214);
            this.cbDatabase.Size = new System.Drawing.Size(261, 21);
            // 
            // lbDatabase
            // 
            this.lbDatabase.Location = new System.Drawing.Point(8, 217);
            // 
            // chkPersistSecurityInfo
            // 
            this.chkPersistSecurityInfo.Location = new System.Drawing.Point(123, 85);
            // 
            // cbHost
            // 
            this.cbHost.Location = new System.Drawing.Point(122, 137);
            this.cbHost.Size = new System.Drawing.Size(261, 21);
            // 
            // btOAuthConnect
            // 
            this.btOAuthConnect.Location = new System.Drawing.Point(104, 132);
            // 
            // lbSecurityToken
            // 
            this.lbSecurityToken.AutoSize = true;
            this.lbSecurityToken.Location = new System.Drawing.Point(7, 27);
            this.lbSecurityToken.Name = "lbSecurityToken";
            this.lbSecurityToken.Size = new System.Drawing.Size(109, 13);
            this.lbSecurityToken.TabIndex = 1;
            this.lbSecurityToken.Text = "Authent&ication Token";
            // 
            // tbSecurityToken
            // 
            this.tbSecurityToken.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSecurityToken.Location = new System.Drawing.Point(122, 24);
            this.tbSecurityToken.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.tbSecurityToken.Name = "tbSecurityToken";
            this.tbSecurityToken.PasswordChar = '*';
            this.tbSecurityToken.Size = new System.Drawing.Size(261, 21);
            this.tbSecurityToken.TabIndex = 2;
            this.tbSecurityToken.Tag = "Security Token";
            this.tbSecurityToken.TextChanged += new System.EventHandler(this.ZohoPropertyChanged);
            // 
            // cbTimeZone
            // 
            this.cbTimeZone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTimeZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTimeZone.FormattingEnabled = true;
            this.cbTimeZone.Location = new System.Drawing.Point(122, 54);
            this.cbTimeZone.MaxDropDownItems = 20;
            this.cbTimeZone.Name = "cbTimeZone";
            this.cbTimeZone.Size = new System.Drawing.Size(261, 21);
            this.cbTimeZone.TabIndex = 4;
            this.cbTimeZone.SelectedIndexChanged += new System.EventHandler(this.cbTimeZone_SelectedIndexChanged);
            // 
            // lbTimeZone
            // 
            this.lbTimeZone.AutoSize = true;
            this.lbTimeZone.Location = new System.Drawing.Point(8, 57);
            this.lbTimeZone.Name = "lbTimeZone";
            this.lbTimeZone.Size = new System.Drawing.Size(80, 13);
            this.lbTimeZone.TabIndex = 3;
            this.lbTimeZone.Text = "&Zoho time zone";
            // 
            // ZohoConnectionUIControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ZohoConnectionUIControl";
            this.Size = new System.Drawing.Size(399, 313);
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
