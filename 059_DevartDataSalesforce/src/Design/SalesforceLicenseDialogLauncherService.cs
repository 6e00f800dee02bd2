/*
 * Holds two design-time pieces: a static launcher that passes the automation object to the license
 * provider, and the Connect dialog used by the connection designer. ConnectForm reads user,
 * password, security token and host from the connection's string. On Connect it builds a new
 * string from the fields, tests it on a separate connection, then applies it to the edited
 * connection and opens it. Failed Salesforce logins count down from three tries, and closing
 * without success puts the original connection string back.
 */
namespace Devart.Data.Salesforce.Design
{
	using System;
	using System.Windows.Forms;
	using Common;
	using Common.Design;
	using EnvDTE;

	public class SalesforceLicenseDialogLauncherService
	{
		/// <summary>
		/// The DTE overload only converts to _DTE, so both entry points share one path.
		/// </summary>
		public static void ActivateLicenseDialog(DTE applicationObject)
		{
			ActivateLicenseDialog((_DTE)applicationObject);
		}

		public static void ActivateLicenseDialog(_DTE applicationObject)
		{
			SalesforceLicenseProvider.GetInstance().a(applicationObject);
		}
	}

	public class ConnectForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btConnect;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lbPassword;
		private System.Windows.Forms.TextBox tbPassword;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private SalesforceConnection currentConnection;
		private System.Windows.Forms.Label lbServer;
		private System.Windows.Forms.Label lbUser;
		private System.Windows.Forms.ComboBox cbHost;
		private System.Windows.Forms.TextBox tbUser;
		/// <summary>
		/// The connection string as it was when the form opened; it is restored on close unless the
		/// result is OK.
		/// </summary>
		private string currentConnectionString;
		private System.Windows.Forms.TextBox tbSecurityToken;
		private System.Windows.Forms.Label lbSecurityToken;
		/// <summary>
		/// Salesforce login failures left before the dialog cancels itself. Other exceptions do not
		/// lower it.
		/// </summary>
		private int TriesCounter = 3;

		/// <summary>
		/// The host set here is replaced when the form loads; see ConnectForm_Load.
		/// </summary>
		public ConnectForm(SalesforceConnection connection)
		{
			InitializeComponent();

			currentConnectionString = connection.ConnectionString;
			currentConnection = connection;

			SalesforceConnectionStringBuilder connStr = new SalesforceConnectionStringBuilder(connection.ConnectionString);
			tbUser.Text = connStr.UserId;
			tbPassword.Text = connStr.Password;
			tbSecurityToken.Text = connStr.SecurityToken;
			cbHost.Text = connStr.Host;
		}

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
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.tbSecurityToken = new System.Windows.Forms.TextBox();
			this.lbSecurityToken = new System.Windows.Forms.Label();
			this.cbHost = new System.Windows.Forms.ComboBox();
			this.tbUser = new System.Windows.Forms.TextBox();
			this.lbServer = new System.Windows.Forms.Label();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.lbPassword = new System.Windows.Forms.Label();
			this.lbUser = new System.Windows.Forms.Label();
			this.btConnect = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.tbSecurityToken);
			this.panel1.Controls.Add(this.lbSecurityToken);
			this.panel1.Controls.Add(this.cbHost);
			this.panel1.Controls.Add(this.tbUser);
			this.panel1.Controls.Add(this.lbServer);
			this.panel1.Controls.Add(this.tbPassword);
			this.panel1.Controls.Add(this.lbPassword);
			this.panel1.Controls.Add(this.lbUser);
			this.panel1.Location = new System.Drawing.Point(8, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(224, 123);
			this.panel1.TabIndex = 0;
			// 
			// tbSecurityToken
			// 
			this.tbSecurityToken.Location = new System.Drawing.Point(88, 64);
			this.tbSecurityToken.Name = "tbSecurityToken";
			this.tbSecurityToken.PasswordChar = '*';
			this.tbSecurityToken.Size = new System.Drawing.Size(124, 20);
			this.tbSecurityToken.TabIndex = 4;
			// 
			// lbSecurityToken
			// 
			this.lbSecurityToken.AutoSize = true;
			this.lbSecurityToken.Location = new System.Drawing.Point(8, 67);
			this.lbSecurityToken.Name = "lbSecurityToken";
			this.lbSecurityToken.Size = new System.Drawing.Size(79, 13);
			this.lbSecurityToken.TabIndex = 3;
			this.lbSecurityToken.Text = "Security Token";
			// 
			// cbHost
			// 
			this.cbHost.Location = new System.Drawing.Point(88, 90);
			this.cbHost.Name = "cbHost";
			this.cbHost.Size = new System.Drawing.Size(124, 21);
			this.cbHost.TabIndex = 2;
			// 
			// tbUser
			// 
			this.tbUser.Location = new System.Drawing.Point(88, 8);
			this.tbUser.Name = "edUser";
			this.tbUser.Size = new System.Drawing.Size(124, 20);
			this.tbUser.TabIndex = 0;
			// 
			// lbServer
			// 
			this.lbServer.AutoSize = true;
			this.lbServer.Location = new System.Drawing.Point(8, 93);
			this.lbServer.Name = "lbHost";
			this.lbServer.Size = new System.Drawing.Size(29, 13);
			this.lbServer.TabIndex = 2;
			this.lbServer.Text = "Host";
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(88, 36);
			this.tbPassword.Name = "edPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(124, 20);
			this.tbPassword.TabIndex = 1;
			// 
			// lbPassword
			// 
			this.lbPassword.AutoSize = true;
			this.lbPassword.Location = new System.Drawing.Point(8, 40);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Size = new System.Drawing.Size(53, 13);
			this.lbPassword.TabIndex = 1;
			this.lbPassword.Text = "Password";
			// 
			// lbUser
			// 
			this.lbUser.AutoSize = true;
			this.lbUser.Location = new System.Drawing.Point(8, 12);
			this.lbUser.Name = "lbUser";
			this.lbUser.Size = new System.Drawing.Size(29, 13);
			this.lbUser.TabIndex = 0;
			this.lbUser.Text = "User";
			// 
			// btConnect
			// 
			this.btConnect.Location = new System.Drawing.Point(42, 137);
			this.btConnect.Name = "btConnect";
			this.btConnect.Size = new System.Drawing.Size(75, 25);
			this.btConnect.TabIndex = 1;
			this.btConnect.Text = "Connect";
			this.btConnect.Click += new System.EventHandler(this.btConnect_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(122, 137);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Cancel";
			// 
			// ConnectForm
			// 
			this.AcceptButton = this.btConnect;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(239, 168);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btConnect);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Connect";
			this.Closed += new System.EventHandler(this.ConnectForm_Closed);
			this.Load += new System.EventHandler(this.ConnectForm_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Closes the edited connection first, then tests the new settings on a separate
		/// SalesforceConnection. Only if that Open succeeds is the string copied to
		/// currentConnection, which is reopened, and the dialog closes with OK. PersistSecurityInfo
		/// keeps the password and token in the string given to currentConnection.
		/// </summary>
		private void btConnect_Click(object sender, System.EventArgs e)
		{
			currentConnection.Close();
			SalesforceConnectionStringBuilder ConnectionStringBuilder = new SalesforceConnectionStringBuilder();
			ConnectionStringBuilder.Host = cbHost.Text;
			ConnectionStringBuilder.UserId = tbUser.Text;
			ConnectionStringBuilder.Password = tbPassword.Text;
			ConnectionStringBuilder.SecurityToken = tbSecurityToken.Text;
			ConnectionStringBuilder.PersistSecurityInfo = true;

			SalesforceConnection connection = new SalesforceConnection(ConnectionStringBuilder.ToString());
			try
			{
				Cursor.Current = SqlCursors.WaitCursor;
				connection.Open();
				currentConnection.ConnectionString = ConnectionStringBuilder.ToString();
				currentConnection.Open();
				Cursor.Current = Cursors.Default;
				this.DialogResult = DialogResult.OK;
				return;
			}
			catch(SalesforceException ex)
			{
				Cursor.Current = Cursors.Default;
				// Each Salesforce error uses up one try. Starting from 3, the third failure sets
				// DialogResult to Cancel, and the form closes after the error box is dismissed.
				TriesCounter --;
				if (TriesCounter == 0)
					this.DialogResult = DialogResult.Cancel;
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch(Exception ex)
			{
				// Any other exception shows its message but leaves TriesCounter unchanged.
				Cursor.Current = Cursors.Default;
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Any close other than OK, including the cancel after three failures, restores the
		/// original string. The connection closed in btConnect_Click is not reopened.
		/// </summary>
		private void ConnectForm_Closed(object sender, System.EventArgs e)
		{
			if (this.DialogResult != DialogResult.OK)
			{
				currentConnection.ConnectionString = currentConnectionString;
			}
		}

		/// <summary>
		/// Refills the host list with the two login hosts each time the form loads and selects the
		/// first one.
		/// </summary>
		private void ConnectForm_Load(object sender, System.EventArgs e)
		{
			cbHost.Items.Clear();
			cbHost.Items.Add("login.salesforce.com");
			cbHost.Items.Add("login.database.com");
			cbHost.Text = cbHost.Items[0].ToString();
		}
	}
}
