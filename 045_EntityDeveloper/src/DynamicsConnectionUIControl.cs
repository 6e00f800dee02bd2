/*
 * Adapts the shared cloud connection control to a service that needs host, user, password and the
 * persist-security flag. The constructor hides the port and database rows and shrinks the control.
 * LoadProperties copies the Host, User Id, Persist Security Info and Password keys into the
 * fields.
 */
namespace EntityDeveloper
{
	public partial class DynamicsConnectionUIControl : CloudConnectionUIControl
	{
		public DynamicsConnectionUIControl(Vendor vendor) : base(vendor)
		{
			InitializeComponent();
			cbHost.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;

			lbPort.Visible = false;
			nudPort.Visible = false;
			lbDatabase.Visible = false;
			cbDatabase.Visible = false;

			const int height = 33;
			// Removes 2 × 33 = 66 pixels, one row height for each hidden pair.
			DecrementHeight(height*2);
		}

		public override void LoadProperties()
		{
			loading = true;
			try
			{
				cbHost.Text = ConnectionStringBuilder["Host"] == null ? string.Empty : ConnectionStringBuilder["Host"].ToString();
				tbUserId.Text = ConnectionStringBuilder["User Id"] == null ? string.Empty : ConnectionStringBuilder["User Id"].ToString();
				// A missing key means unchecked, while text other than true or false makes
				// bool.Parse throw.
				chkPersistSecurityInfo.Checked = ConnectionStringBuilder["Persist Security Info"] != null && bool.Parse(ConnectionStringBuilder["Persist Security Info"].ToString());
				tbPassword.Text = ConnectionStringBuilder["Password"] == null ? string.Empty : ConnectionStringBuilder["Password"].ToString();
				tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ToString());
			}
			finally
			{
				// loading is cleared even when a parse error leaves the method early.
				loading = false;
			}
		}
	}
}
