/*
 * Adapts the shared cloud connection control to a service that authenticates with a token. The
 * constructor relabels the password field, hides the port and database rows and shrinks the
 * control. LoadProperties then fills the fields from the Server, User Id, Persist Security Info
 * and Authentication Token keys.
 */
namespace EntityDeveloper
{
	public partial class BigcommerceConnectionUIControl : CloudConnectionUIControl
	{
		public BigcommerceConnectionUIControl(Vendor vendor)
			: base(vendor)
		{
			InitializeComponent();
			cbHost.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			
			lbPassword.Text = "Aut&hentication Token";
			tbPassword.Tag = "Authentication Token";
			
			lbPort.Visible = false;
			nudPort.Visible = false;
			lbDatabase.Visible = false;
			cbDatabase.Visible = false;

			const int height = 33;
			// Shrinks the control by 3 × 33 = 99 pixels.
			DecrementHeight(height * 3);
		}

		public override void LoadProperties()
		{
			loading = true;
			try
			{
				cbHost.Text = ConnectionStringBuilder["Server"] == null ? string.Empty : ConnectionStringBuilder["Server"].ToString();
				tbUserId.Text = ConnectionStringBuilder["User Id"] == null ? string.Empty : ConnectionStringBuilder["User Id"].ToString();
				// A missing key leaves the box unchecked, but a value bool.Parse cannot read
				// throws.
				chkPersistSecurityInfo.Checked = ConnectionStringBuilder["Persist Security Info"] != null && bool.Parse(ConnectionStringBuilder["Persist Security Info"].ToString());
				tbPassword.Text = ConnectionStringBuilder["Authentication Token"] == null ? string.Empty : ConnectionStringBuilder["Authentication Token"].ToString();
				tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ToString());
			}
			finally
			{
				// Resetting in finally keeps loading from staying true if a value fails to parse.
				loading = false;
			}
		}

		public override string[] SecurityKeywords
		{
			get
			{
				// Names the same key that LoadProperties reads into tbPassword.
				return new[] { "Authentication Token" };
			}
		}
	}
}
