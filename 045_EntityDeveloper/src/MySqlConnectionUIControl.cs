/*
 * Edits a MySQL connection string through form fields backed by the shared
 * ConnectionStringBuilder. LoadProperties copies builder values into the fields, SetProperty
 * writes one value back, and both regenerate the visible connection-string box. Opening the
 * database drop-down connects with the current settings and fills the list from the server.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EntityDeveloper
{
  public partial class MySqlConnectionUIControl : ConnectionUIControl
  {
    /// <summary>
    /// Connection string last used to list databases; reopening the drop-down with unchanged
    /// settings skips the query, and the empty start value makes the first opening query.
    /// </summary>
    private string connectionString = string.Empty;

    public MySqlConnectionUIControl(Vendor vendor)
      : base(vendor)
    {
      InitializeComponent();
      cbPersistSecurityInfo.Checked = true;
      this.LoadProperties();
      this.FillHostList(vendor.ProviderFactory.CreateDataSourceEnumerator());
    }

    public override void LoadProperties()
    {
      // Set while fields are filled and reset in finally, even if a parse below throws.
      loading = true;
      try
      {
        tbUserId.Text = ConnectionStringBuilder["User Id"] == null ? string.Empty : ConnectionStringBuilder["User Id"].ToString();
        // A missing Port gives 3306; a non-numeric value makes int.Parse throw.
        nudPort.Value = ConnectionStringBuilder["Port"] == null ? 3306 : int.Parse(ConnectionStringBuilder["Port"].ToString());
        cbHost.Text = ConnectionStringBuilder["Host"] == null ? string.Empty : ConnectionStringBuilder["Host"].ToString();
        cbDatabase.Text = ConnectionStringBuilder["Database"] == null ? string.Empty : ConnectionStringBuilder["Database"].ToString();
        // Absent means unchecked, so the constructor's checked default only survives if this
        // throws first.
        cbPersistSecurityInfo.Checked = ConnectionStringBuilder["Persist Security Info"] != null && bool.Parse(ConnectionStringBuilder["Persist Security Info"].ToString());
        tbPassword.Text = ConnectionStringBuilder["Password"] == null ? string.Empty : ConnectionStringBuilder["Password"].ToString();
        tbConnectionString.Text = this.GetUsersConnectionString(ConnectionStringBuilder.ToString());
      }
      finally
      {
        loading = false;
      }
    }

    protected override void SetProperty(string name, string value)
    {
      this.ConnectionStringBuilder[name] = value;
      tbConnectionString.Text = this.GetUsersConnectionString(ConnectionStringBuilder.ToString());
    }

    private void cbDatabase_DropDown(object sender, EventArgs e)
    {
      string database = this.ConnectionStringBuilder["Database"] as string;
      // Database is blanked so the listing connection names no database and the cache comparison
      // ignores the current selection; finally restores it, including on the early return.
      this.ConnectionStringBuilder["Database"] = string.Empty;
      try
      {
        if (this.connectionString == this.ConnectionStringBuilder.ToString())
          return;
        this.connectionString = this.ConnectionStringBuilder.ToString();

        cbDatabase.Items.Clear();
        using (DbConnection connection = vendor.ProviderFactory.CreateConnection())
        {
          connection.ConnectionString = this.connectionString;
          connection.Open();
          IDbCommand command = connection.CreateCommand();
          command.CommandText = "show databases";
          using (IDataReader reader = command.ExecuteReader())
          {
            while (reader.Read())
            {
              // Only the first column of each row is added.
              cbDatabase.Items.Add(reader[0]);
            }
          }
        }
      }
      catch
      {
      }
      finally
      {
        this.ConnectionStringBuilder["Database"] = database;
      }
    }
  }
}
