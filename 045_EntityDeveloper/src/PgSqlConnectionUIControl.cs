/*
 * PostgreSQL connection editor that fills the base controls from the shared
 * ConnectionStringBuilder and adds a Schema box bound to Initial schema. The constructor loads
 * values first and then fills the host list from the provider's data source enumerator. The
 * Database and Schema drop-downs each open a temporary connection with the current connection
 * string to list what exists on the server. During either lookup a wait indicator runs, any error
 * is shown in a dialog, and the connection is closed in finally.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper
{
	public class PgSqlConnectionUIControl : ConnectionUIControl
	{
		public PgSqlConnectionUIControl(Vendor vendor)
			: base(vendor)
		{
			InitializeComponent();

			LoadProperties();
			FillHostList(vendor.ProviderFactory.CreateDataSourceEnumerator());
		}

		protected void PgSqlPropertyChanged(object sender, EventArgs arg)
		{
			base.PropertyChanged(sender, arg);
		}

		public override void LoadProperties()
		{
			loading = true;
			try
			{
				this.tbUserId.Text = ConnectionStringBuilder["User Id"] == null ? string.Empty : ConnectionStringBuilder["User Id"].ToString();
				// When the Port key is absent, 3306 is used.
				this.nudPort.Value = (ConnectionStringBuilder["Port"] == null ? 3306 : int.Parse(ConnectionStringBuilder["Port"].ToString()));
				cbHost.Text = ConnectionStringBuilder["Host"] == null ? string.Empty : ConnectionStringBuilder["Host"].ToString();
				cbDatabase.Text = ConnectionStringBuilder["Database"] == null ? string.Empty : ConnectionStringBuilder["Database"].ToString();
				// If reading this key throws, the checkbox is hidden rather than failing the whole
				// load.
				try
				{
					this.cbPersistSecurityInfo.Checked = ConnectionStringBuilder["Persist Security Info"] == null ? false : bool.Parse(ConnectionStringBuilder["Persist Security Info"].ToString());
				}
				catch
				{
					cbPersistSecurityInfo.Visible = false;
				}
				// The Schema controls are hidden when reading Initial Schema throws.
				try
				{
					cbSchema.Text = ConnectionStringBuilder["Initial Schema"] == null ? string.Empty : ConnectionStringBuilder["Initial Schema"].ToString();
				}
				catch
				{
					this.lbSchema.Visible = false;
					this.cbSchema.Visible = false;
				}
				tbPassword.Text = ConnectionStringBuilder["Password"] == null ? string.Empty : ConnectionStringBuilder["Password"].ToString();

				this.tbConnectionString.Text = GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
				this.toolTip.SetToolTip(this.tbConnectionString, this.tbConnectionString.Text);
			}
			finally
			{
				loading = false;
			}
		}

		private void cbDatabase_DropDown(object sender, EventArgs e)
		{
			Wait.Start();

			cbDatabase.Items.Clear();
			// Clears the schema, since the database list may change and schemas belong to a
			// database.
			cbSchema.Text = "";
			DbConnection conn = vendor.ProviderFactory.CreateConnection();
			conn.ConnectionString = ConnectionStringBuilder.ToString();

			try
			{
				conn.Open();

				IDbCommand cmd = conn.CreateCommand();
				// Lists databases that accept connections, leaving out template1.
				cmd.CommandText = "SELECT datname FROM pg_database WHERE datallowconn = true and datname <> 'template1'";
				using (IDataReader rd = cmd.ExecuteReader())
				{
					while (rd.Read())
					{
						cbDatabase.Items.Add(rd[0]);
					}
				}
			}
			catch (Exception ex)
			{
				Messages.ShowError(Windows.DialogOwner, ex);
			}
			finally
			{
				Wait.Stop();
				conn.Close();
			}
		}

		private void cbSchema_DropDown(object sender, EventArgs e)
		{
			cbSchema.Items.Clear();

			// Without a database name no schemas are looked up and the list stays empty.
			if (cbDatabase.Text.Length == 0)
				return;

			Wait.Start();
			DbConnection conn = vendor.ProviderFactory.CreateConnection();
			conn.ConnectionString = ConnectionStringBuilder.ToString();

			try
			{
				conn.Open();

				DataTable schemas = conn.GetSchema("Schemas");
				foreach(DataRow row in schemas.Rows)
				{
					// Only rows whose nsptyp is 2 are listed; other names are quoted if needed,
					// and public is added as it is.
					if (row["nsptyp"] != null && row["nsptyp"] != DBNull.Value && (int)row["nsptyp"] == 2)
					{
						if ((string)row["name"] != "public")
							cbSchema.Items.Add(PgSqlServerInfo.Instance.QuoteIfNeed((string)row["name"]));
						else
							cbSchema.Items.Add("public");
					}
				}
			}
			catch (Exception ex)
			{
				Messages.ShowError(Windows.DialogOwner, ex);
			}
			finally
			{
				Wait.Stop();
				conn.Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lbSchema = new Label();
			this.cbSchema = new ComboBox();
			((ISupportInitialize)this.nudPort).BeginInit();
			this.gbConnectionParameters.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbPort
			// 
			this.lbPort.Location = new Point(7, 61);
			// 
			// lbPassword
			// 
			this.lbPassword.Location = new Point(7, 122);
			// 
			// lbHost
			// 
			this.lbHost.Location = new Point(7, 31);
			// 
			// lbUser
			// 
			this.lbUser.Location = new Point(7, 92);
			// 
			// tbConnectionString
			// 
			this.tbConnectionString.Location = new Point(0, 189);
			this.tbConnectionString.Size = new Size(492, 21);
			// 
			// tbPassword
			// 
			this.tbPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.tbPassword.Location = new Point(68, 119);
			this.tbPassword.Size = new Size(165, 21);
			// 
			// tbUserId
			// 
			this.tbUserId.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.tbUserId.Location = new Point(68, 89);
			this.tbUserId.Size = new Size(165, 21);
			// 
			// nudPort
			// 
			this.nudPort.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.nudPort.Location = new Point(68, 59);
			this.nudPort.Size = new Size(165, 21);
			// 
			// gbConnectionParameters
			// 
			this.gbConnectionParameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbConnectionParameters.Controls.Add(this.lbSchema);
			this.gbConnectionParameters.Controls.Add(this.cbSchema);
			this.gbConnectionParameters.Size = new Size(492, 166);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbPassword, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbUser, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbPersistSecurityInfo, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbSchema, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbSchema, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.tbPassword, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.tbUserId, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbDatabase, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbDatabase, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.cbHost, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.nudPort, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbPort, 0);
			this.gbConnectionParameters.Controls.SetChildIndex(this.lbHost, 0);
			// 
			// lbConnectionString
			// 
			this.lbConnectionString.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.lbConnectionString.Location = new Point(0, 173);
			// 
			// cbDatabase
			// 
			this.cbDatabase.Location = new Point(309, 28);
			this.cbDatabase.Size = new Size(175, 21);
			this.cbDatabase.Sorted = true;
			this.cbDatabase.DropDown += new EventHandler(this.cbDatabase_DropDown);
			// 
			// lbDatabase
			// 
			this.lbDatabase.Location = new Point(249, 31);
			// 
			// cbPersistSecurityInfo
			// 
			this.cbPersistSecurityInfo.Location = new Point(68, 145);
			// 
			// cbHost
			// 
			this.cbHost.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.cbHost.Location = new Point(68, 28);
			this.cbHost.Size = new Size(165, 21);
			// 
			// lbSchema
			// 
			this.lbSchema.AutoSize = true;
			this.lbSchema.Location = new Point(249, 61);
			this.lbSchema.Name = "lbSchema";
			this.lbSchema.Size = new Size(44, 13);
			this.lbSchema.TabIndex = 12;
			this.lbSchema.Text = "&Schema";
			// 
			// cbSchema
			// 
			this.cbSchema.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cbSchema.FormattingEnabled = true;
			this.cbSchema.Location = new Point(309, 58);
			this.cbSchema.Name = "cbSchema";
			this.cbSchema.Size = new Size(175, 21);
			this.cbSchema.TabIndex = 13;
			this.cbSchema.Tag = "Initial schema";
			this.cbSchema.Sorted = true;
			this.cbSchema.DropDown += new EventHandler(this.cbSchema_DropDown);
			this.cbSchema.TextChanged += new EventHandler(this.PgSqlPropertyChanged);
			// 
			// PgSqlConnectionUIControl
			// 
			this.MinimumSize = new Size(495, 213);
			this.Name = "PgSqlConnectionUIControl";
			this.Size = new Size(495, 213);
			((ISupportInitialize)this.nudPort).EndInit();
			this.gbConnectionParameters.ResumeLayout(false);
			this.gbConnectionParameters.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private IContainer components;
		protected Label lbSchema;
		protected ComboBox cbSchema;
	}
}
