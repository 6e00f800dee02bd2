using System;
using System.IO;
using System.Windows.Forms;

namespace EntityDeveloper
{
  // Connection page for Firebird: host, port (3050 by default), user, password and the database file, which the
  // database list lets the user browse for.
  public class FirebirdConnectionUIControl : ConnectionUIControl
  {
    public FirebirdConnectionUIControl(Vendor vendor)
      : base(vendor)
    {
      cbPersistSecurityInfo.Checked = true;
      cbDatabase.DropDown += cbDatabase_DropDown;
      LoadProperties();
    }

    private string Get(string keyword)
    {
      object value = ConnectionStringBuilder.ContainsKey(keyword) ? ConnectionStringBuilder[keyword] : null;
      return value == null ? string.Empty : value.ToString();
    }

    public override void LoadProperties()
    {
      loading = true;
      try
      {
        tbUserId.Text = Get("User Id");
        string port = Get("Port");
        // An empty Port means 3050. A non-numeric port throws FormatException out of
        // LoadProperties.
        nudPort.Value = port.Length == 0 ? 3050 : int.Parse(port);
        cbHost.Text = Get("Host");
        // "Database" wins; "Initial Catalog" is read only when Database is empty.
        cbDatabase.Text = Get("Database").Length > 0 ? Get("Database") : Get("Initial Catalog");
        bool persist;
        cbPersistSecurityInfo.Checked = bool.TryParse(Get("Persist Security Info"), out persist) && persist;
        tbPassword.Text = Get("Password");
        tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ToString());
      }
      finally
      {
        loading = false;
      }
    }

    private void cbDatabase_DropDown(object sender, EventArgs e)
    {
      // Deferred until the DropDown event has returned. The list is closed first so only the file
      // dialog shows.
      BeginInvoke(new MethodInvoker(() =>
      {
        HideDropDownList(cbDatabase);
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
          dialog.Filter = "Firebird databases (*.fdb;*.gdb)|*.fdb;*.gdb|All files (*.*)|*.*";
          // Only a rooted path seeds the dialog; a relative name or an alias is not passed to it.
          if (cbDatabase.Text.Length > 0 && Path.IsPathRooted(cbDatabase.Text))
            dialog.FileName = cbDatabase.Text;
          if (dialog.ShowDialog(this) == DialogResult.OK)
            cbDatabase.Text = dialog.FileName;
        }
      }));
    }
  }
}
