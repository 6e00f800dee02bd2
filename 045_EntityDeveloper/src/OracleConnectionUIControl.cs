/*
 * Oracle connection editor that binds extra Direct, SID, Home and Connect Mode controls to the
 * shared ConnectionStringBuilder. The constructor first probes whether the provider accepts a
 * Direct key, then lists client homes, and only then loads values, because the Direct default
 * depends on both results. LoadProperties runs the cbDirect_CheckedChanged handler, which sets
 * which controls are visible and then calls InternalLoadProperties to copy builder values into the
 * controls. Home and Connect Mode controls are used only when the vendor's invariant name is
 * Devart.Data.Oracle; for other vendors they stay hidden.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper
{
	public class OracleConnectionUIControl : ConnectionUIControl
	{
		public OracleConnectionUIControl(Vendor vendor)
			: base(vendor)
		{
			InitializeComponent();
			
			this.cbPersistSecurityInfo.Checked = true;

			if (IsDotConnect)
			{
				CheckDirectSupported();

				FillHomeList();
				// Direct is switched on by default only when the provider supports it and no
				// client home was found to select.
				if (directSupported && cbHome.Items.Count == 0)
					cbDirect.Checked = true;
			}
			else
			{
				this.lbHome.Visible = false;
				this.cbHome.Visible = false;
				this.lbConnectMode.Visible = false;
				this.cbConnectMode.Visible = false;
			}
			
			LoadProperties();
		}
		
		bool IsDotConnect
		{
			get { return this.vendor.InvariantName == "Devart.Data.Oracle"; }
		}
		
		/// <summary>
		/// Set once by CheckDirectSupported in the constructor and read afterwards to decide
		/// whether SID and port are shown and whether Direct is read from the builder.
		/// </summary>
		bool directSupported;

		/// <summary>
		/// If reading the Direct key from the builder throws, the provider is treated as not having
		/// Direct mode; otherwise it does.
		/// </summary>
		void CheckDirectSupported()
		{
			try
			{
				object value = ConnectionStringBuilder["Direct"];
			}
			catch
			{
				directSupported = false;
				return;
			}
			directSupported = true;
		}
		
		public override void LoadProperties()
		{
			loading = true;
			try
			{
                // Called directly so that control visibility and field values match the builder
                // even when the Checked value does not change and no event fires.
                cbDirect_CheckedChanged(null, null);
				if (directSupported)
                {
                    // A missing Direct key means false, unless no client home was found. bool.Parse
                    // throws on text other than true or false.
                    cbDirect.Checked = ConnectionStringBuilder["Direct"] != null ? bool.Parse(ConnectionStringBuilder["Direct"].ToString()) : cbHome.Items.Count == 0; 
                    // When Direct was turned on by default because the key was missing, the value
                    // is written back so the connection string contains it too.
                    if (cbDirect.Checked && ConnectionStringBuilder["Direct"] == null)
                        SetProperty("Direct", bool.TrueString);
                }
				else
				{
					cbDirect.Checked = false;
					cbDirect.Visible = false;
				}
			}
			finally
			{
				loading = false;
			}
		}
		
		/// <summary>
		/// Copies builder values into the controls. Port and SID are read only in Direct mode;
		/// otherwise they are reset to 1521 and empty. The connection string box is refreshed last
		/// so it reflects any change to Home made here.
		/// </summary>
		void InternalLoadProperties()
		{
			cbHost.Text = ConnectionStringBuilder["Data Source"] == null ? string.Empty : ConnectionStringBuilder["Data Source"].ToString();
			this.tbUserId.Text = ConnectionStringBuilder["User Id"] == null ? string.Empty : ConnectionStringBuilder["User Id"].ToString();
			tbPassword.Text = ConnectionStringBuilder["Password"] == null ? string.Empty : ConnectionStringBuilder["Password"].ToString();
			this.cbPersistSecurityInfo.Checked = ConnectionStringBuilder["Persist Security Info"] == null ? false : bool.Parse(ConnectionStringBuilder["Persist Security Info"].ToString());

			if (vendor.InvariantName == "Devart.Data.Oracle")
			{
				if (directSupported)
				{
                    this.nudPort.Value = ConnectionStringBuilder["Port"] == null ? 1521 : ParseIntWith0(ConnectionStringBuilder["Port"].ToString());
					tbSid.Text = ConnectionStringBuilder["Sid"] == null ? string.Empty : ConnectionStringBuilder["Sid"].ToString();
				}
				else
				{
					this.nudPort.Value = 1521;
					this.tbSid.Text = string.Empty;
				}
				string cm = this.ConnectionStringBuilder["Connect Mode"].ToString().ToUpper();
				// A stored mode of DEFAULT is shown as Normal; SetProperty maps Normal back to
				// default when the user picks it.
				this.cbConnectMode.SelectedItem = (cm == null || cm == "DEFAULT") ? "Normal" : cm;
				this.cbHome.SelectedItem = this.ConnectionStringBuilder["Home"].ToString().ToLower();
				// Writes the selection back so the Home key matches an entry in the lowercase
				// list, or is cleared when the stored name is not in it.
				this.ConnectionStringBuilder["Home"] = this.cbHome.SelectedItem;
			}

			this.tbConnectionString.Text = GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
		}

		/// <summary>
		/// Reads the provider's static Homes property by reflection and adds each home's Name in
		/// lowercase, then selects the default home. Any exception from the property getter is
		/// swallowed, which leaves the list empty.
		/// </summary>
		void FillHomeList()
		{
			Type connectionType = vendor.Connection.GetType();
			MethodInfo method = connectionType.GetMethod("get_Homes", BindingFlags.Public | BindingFlags.Static);
			IList homes = null;

			try
			{
				homes = (IList)method.Invoke(null, null);
			}
			catch
			{
			}

			if (homes != null)
			{
				foreach (object home in homes)
				{
					Type t = home.GetType();
					MethodInfo mi = t.GetMethod("get_Name", BindingFlags.Public | BindingFlags.Instance);
					this.cbHome.Items.Add(mi.Invoke(home, null).ToString().ToLower());
				}

				Type ht = homes.GetType();
				MethodInfo m = ht.GetMethod("get_DefaultHome", BindingFlags.Public | BindingFlags.Instance);
				object dh = m.Invoke(homes, null);

				Type dht = dh.GetType();
				MethodInfo m2 = dht.GetMethod("get_Name", BindingFlags.Public | BindingFlags.Instance);

				this.cbHome.SelectedItem = m2.Invoke(dh, null).ToString().ToLower();
			}
		}

		private void cbHost_DropDown(object sender, EventArgs e)
		{
			cbHost.Items.Clear();
			if (this.IsDotConnect)
			{
				// Server names are looked up only for client-based connections, using the selected
				// home; any failure leaves the list empty.
				if (!cbDirect.Checked)
				{
					try
					{
						DbConnection conn = vendor.Connection;
						Type connectionType = conn.GetType();
						MethodInfo method = connectionType.GetMethod("GetServerList", new Type[] { typeof(string) });
						if (method != null)
						{
							string[] list = method.Invoke(conn, new object[] { cbHome.Text }) as string[];
							if (null != list)
								for (int i = 0; i < list.Length; i++)
									cbHost.Items.Add(list[i]);
						}
					}
					catch
					{
						cbHost.Items.Clear();
					}
				}
			}
			else
			{
				// Vendors other than dotConnect use the standard data source enumerator, and only
				// when it has an InstanceName column.
				if (vendor.ProviderFactory.CanCreateDataSourceEnumerator)
				{
					DbDataSourceEnumerator enumerator = vendor.ProviderFactory.CreateDataSourceEnumerator();
					DataTable dt = enumerator.GetDataSources();
					int i = dt.Columns.IndexOf("InstanceName");
					if (i >= 0)
					{
						foreach (DataRow row in dt.Rows)
							cbHost.Items.Add(row[i]);
					}
				}
			}
		}

		private void cbDirect_CheckedChanged(object sender, EventArgs e)
		{
            tbSid.Visible = cbDirect.Checked;
            lbSid.Visible = cbDirect.Checked;
            lbPort.Visible = cbDirect.Checked;
            nudPort.Visible = cbDirect.Checked;

            // Direct mode does not use a client home, so the selection is cleared and the Home key
            // is removed, ignoring any error from Remove.
            if (cbDirect.Checked)
			{
				this.cbHome.SelectedItem = null;
				try
				{
					this.ConnectionStringBuilder.Remove("Home");
				}
				catch
				{
				}
			}
			if (IsDotConnect)
			{
				cbHome.Visible = !cbDirect.Checked;
				lbHome.Visible = !cbDirect.Checked;
			}

			this.InternalLoadProperties();
			PropertyChanged(sender, e);
		}
		
		
		private void OraclePropertyChanged(object sender, EventArgs e)
		{
			base.PropertyChanged(sender, e);
		}
		
	    protected override void SetProperty(string name, string value)
		{
			// Normal is a display name only; the value stored in the connection string is default.
			if (name == "Connect Mode" && value == "Normal")
				value = "default";
			base.SetProperty(name, value);
		}
		
	    /// <summary>
	    /// Strips leading zeros before parsing, so 01521 becomes 1521, and 000 becomes an empty
	    /// string and returns 0.
	    /// </summary>
	    public static int ParseIntWith0(string s)
	    {
		    int i;
		    for(i = 0; i < s.Length && s[i] == '0'; i++);
		    if(i > 0)
			    s = s.Substring(i);
		    if(s == "" || s == "0")
			    return 0;
		    return int.Parse(s);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.cbDirect = new CheckBox();
			this.lbConnectMode = new Label();
			this.lbHome = new Label();
			this.cbConnectMode = new ComboBox();
			this.cbHome = new ComboBox();
			this.tbSid = new TextBox();
			this.lbSid = new Label();
			((ISupportInitialize)this.nudPort).BeginInit();
			this.gbConnectionParameters.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbPort
			// 
			this.lbPort.Location = new Point(138, 63);
			this.lbPort.TabIndex = 4;
			this.lbPort.Visible = false;
			// 
			// lbPassword
			// 
			this.lbPassword.Location = new Point(247, 63);
			this.lbPassword.TabIndex = 9;
			// 
			// lbHost
			// 
			this.lbHost.Size = new Size(39, 13);
			this.lbHost.Text = "&Server";
			// 
			// lbUser
			// 
			this.lbUser.Location = new Point(247, 31);
			this.lbUser.TabIndex = 7;
			// 
			// tbConnectionString
			// 
			this.tbConnectionString.Location = new Point(0, 172);
			this.tbConnectionString.Size = new Size(492, 21);
			this.tbConnectionString.TabIndex = 2;
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new Point(313, 60);
			this.tbPassword.Size = new Size(171, 21);
			this.tbPassword.TabIndex = 10;
			// 
			// tbUserId
			// 
			this.tbUserId.Location = new Point(313, 29);
			this.tbUserId.Size = new Size(171, 21);
			this.tbUserId.TabIndex = 8;
			// 
			// nudPort
			// 
			this.nudPort.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.nudPort.Location = new Point(171, 59);
			this.nudPort.Size = new Size(62, 21);
			this.nudPort.TabIndex = 5;
			this.nudPort.Visible = false;
			// 
			// gbConnectionParameters
			// 
			this.gbConnectionParameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbConnectionParameters.Controls.Add(this.tbSid);
			this.gbConnectionParameters.Controls.Add(this.lbSid);
			this.gbConnectionParameters.Controls.Add(this.lbHome);
			this.gbConnectionParameters.Controls.Add(this.cbHome);
			this.gbConnectionParameters.Controls.Add(this.cbDirect);
			this.gbConnectionParameters.Controls.Add(this.lbConnectMode);
			this.gbConnectionParameters.Controls.Add(this.cbConnectMode);
			this.gbConnectionParameters.Size = new Size(492, 151);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbConnectMode, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbConnectMode, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.nudPort, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbDirect, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.tbUserId, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.tbPassword, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbHome, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbHost, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbPassword, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbPersistSecurityInfo, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbHome, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbUser, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbDatabase, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbSid, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbHost, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbDatabase, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.tbSid, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbPort, 0);
			// 
			// lbConnectionString
			// 
			this.lbConnectionString.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.lbConnectionString.Location = new Point(0, 156);
			this.lbConnectionString.TabIndex = 1;
			// 
			// cbDatabase
			// 
			this.cbDatabase.Visible = false;
			// 
			// lbDatabase
			// 
			this.lbDatabase.Visible = false;
			// 
			// cbPersistSecurityInfo
			// 
			this.cbPersistSecurityInfo.Location = new Point(313, 86);
			this.cbPersistSecurityInfo.TabIndex = 11;
			// 
			// cbHost
			// 
			this.cbHost.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.cbHost.Location = new Point(67, 28);
			this.cbHost.Size = new Size(165, 21);
			this.cbHost.Tag = "Data Source";
			this.cbHost.DropDown += new EventHandler(this.cbHost_DropDown);
			// 
			// cbDirect
			// 
			this.cbDirect.AutoSize = true;
			this.cbDirect.Checked = true;
			this.cbDirect.CheckState = CheckState.Checked;
			this.cbDirect.Location = new Point(68, 86);
			this.cbDirect.Name = "cbDirect";
			this.cbDirect.Size = new Size(54, 17);
			this.cbDirect.TabIndex = 6;
			this.cbDirect.Tag = "Direct";
			this.cbDirect.Text = "&Direct";
			this.cbDirect.UseVisualStyleBackColor = true;
			this.cbDirect.CheckedChanged += new EventHandler(this.cbDirect_CheckedChanged);
			// 
			// lbConnectMode
			// 
			this.lbConnectMode.AutoSize = true;
			this.lbConnectMode.Location = new Point(247, 113);
			this.lbConnectMode.Name = "lbConnectMode";
			this.lbConnectMode.Size = new Size(61, 13);
			this.lbConnectMode.TabIndex = 12;
			this.lbConnectMode.Text = "Co&nnect as";
			// 
			// lbHome
			// 
			this.lbHome.AutoSize = true;
			this.lbHome.Location = new Point(8, 63);
			this.lbHome.Name = "lbHome";
			this.lbHome.Size = new Size(34, 13);
			this.lbHome.TabIndex = 2;
			this.lbHome.Text = "&Home";
			// 
			// cbConnectMode
			// 
			this.cbConnectMode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cbConnectMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbConnectMode.FormattingEnabled = true;
			this.cbConnectMode.Items.AddRange(new object[] {
				"Normal",
				"SYSDBA",
				"SYSOPER",
				"SYSASM",
				"SYSBACKUP",
				"SYSDG",
				"SYSKM"});
			this.cbConnectMode.Location = new Point(313, 110);
			this.cbConnectMode.Name = "cbConnectMode";
			this.cbConnectMode.Size = new Size(171, 21);
			this.cbConnectMode.TabIndex = 13;
			this.cbConnectMode.Tag = "Connect Mode";
			this.cbConnectMode.SelectedIndexChanged += new EventHandler(this.OraclePropertyChanged);
			// 
			// cbHome
			// 
			this.cbHome.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbHome.FormattingEnabled = true;
			this.cbHome.Location = new Point(68, 59);
			this.cbHome.Name = "cbHome";
			this.cbHome.Size = new Size(165, 21);
			this.cbHome.TabIndex = 3;
			this.cbHome.Tag = "Home";
			this.cbHome.SelectedIndexChanged += new EventHandler(this.OraclePropertyChanged);
			// 
			// tbSid
			// 
			this.tbSid.Location = new Point(68, 59);
			this.tbSid.Name = "tbSid";
			this.tbSid.Size = new Size(65, 21);
			this.tbSid.TabIndex = 3;
			this.tbSid.Tag = "Sid";
			this.tbSid.TextChanged += new EventHandler(this.OraclePropertyChanged);
			// 
			// lbSid
			// 
			this.lbSid.AutoSize = true;
			this.lbSid.Location = new Point(8, 63);
			this.lbSid.Name = "lbSid";
			this.lbSid.Size = new Size(24, 13);
			this.lbSid.TabIndex = 2;
			this.lbSid.Text = "S&ID";
			// 
			// OracleConnectionUIControl
			// 
			this.MinimumSize = new Size(495, 190);
			this.Name = "OracleConnectionUIControl";
			this.Size = new Size(495, 199);
			((ISupportInitialize)this.nudPort).EndInit();
			this.gbConnectionParameters.ResumeLayout(false);
			this.gbConnectionParameters.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private IContainer components;
		private CheckBox cbDirect;
		private ComboBox cbHome;
		private ComboBox cbConnectMode;
		private Label lbHome;
		private Label lbConnectMode;
		private TextBox tbSid;
		private Label lbSid;
	}
}
