using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.Threading;
using Devart.Common;

namespace EntityDeveloper
{
  /// <summary>
  /// User control used to configure SQL Server connection
  /// </summary>
  public partial class SqlConnectionUIControl : ConnectionUIControl
  {
    // This class contains methods related to the UI in the Data Link
    // Properties dialog.

    // The dataSourceTextChanged handler.
    EventHandler dataSourceTextChanged;
    // The delegate that is used to refresh the DataSource combo box.
    private delegate void OneObjectArgMethod(object argument);
    // Whether the data source combo box has been dropped down.
    bool dataSourcesDropped;

    // The thread for getting the data sources.
    Thread dataSourceThread;

    /// <summary>
    /// While true, SetProperty does not write to ConnectionStringBuilder, but it still recomputes
    /// the enabled state and the shown string.
    /// </summary>
    private bool _loading = false;

    /// <summary>
    /// Creates instance of SqlConnectionUIControl
    /// </summary>
    /// <param name="vendor">Current vendor</param>
    public SqlConnectionUIControl(Vendor vendor) : base(vendor)
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // SetProperty is already wired by InitializeComponent, so these defaults are also written
      // into ConnectionStringBuilder.
      this.rbWindowsAuthentication.Checked = true;
      this.cbSavePassword.Checked = true;

      // This one connection object is reused for every database listing.
      databaseConnection = vendor.ProviderFactory.CreateConnection();
      this.dataSourceTextChanged = new EventHandler(this.serverNameCombo_TextChanged);

      this.cbDatabaseName.DropDown += new EventHandler(databaseNameCombo_DropDown);
      this.cbServerName.DropDown += new EventHandler(this.serverNameCombo_DropDown);

      // The handler is kept in a field so serverNameCombo_TextChanged can detach and reattach the
      // same delegate.
      cbServerName.TextChanged += this.dataSourceTextChanged;

      // The background network scan starts only when no server name is shown yet.
      if (cbServerName.Text.Trim() == String.Empty)
      {
        this.dataSourceThread = new Thread(new ThreadStart(this.GetDataSources));
        this.dataSourceThread.Start();
      }
    }

    #region ConnectionUIControl overrides

    /// <summary>
    /// Loads connection properties
    /// </summary>
    public override void LoadProperties()
    {
      // The finally block clears the flag even on an exception; otherwise every later edit would
      // be ignored.
      _loading = true;
      try
      {
        cbServerName.Text = ConnectionStringBuilder["Data Source"] as string;
        // These unboxing casts need the builder to return a bool for these keys, otherwise they
        // throw InvalidCastException.
        if ((bool)ConnectionStringBuilder["Integrated Security"])
          rbWindowsAuthentication.Checked = true;
        else
          rbSqlAuthentication.Checked = true;

        tbUserName.Text = ConnectionStringBuilder["User ID"] as string;
        passwordTextBox.Text = ConnectionStringBuilder["Password"] as string;
        cbSavePassword.Checked = (bool)ConnectionStringBuilder["Persist Security Info"];
        cbDatabaseName.Text = ConnectionStringBuilder["Initial Catalog"] as string;
        tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ConnectionString);
        this.toolTip.SetToolTip(tbConnectionString, this.tbConnectionString.Text);
      }
      finally
      {
        _loading = false;
      }
    }

    #endregion

    #region Handlers

    /// <summary>
    /// Sets property to value depended on control that initiated this method
    /// </summary>
    /// <param name="sender">Sender object</param>
    /// <param name="e">event arguments</param>
    private void SetProperty(object sender, EventArgs e)
    {
      if (!_loading)
      {
        // Each check tests the sender, so one event updates only the key owned by that control.
        if (sender == this.cbServerName)
          this.ConnectionStringBuilder["Data Source"] = this.cbServerName.Text.Trim();

        if (sender == this.rbWindowsAuthentication || sender == this.rbSqlAuthentication)
        {
          this.ConnectionStringBuilder["Integrated Security"] = this.rbWindowsAuthentication.Checked;
          // If Windows Authentication - clear User Id and Password (Enterprise Library uses key presence to determine whether windows or sql authentication must be used)
          if (this.rbWindowsAuthentication.Checked)
          {
            this.ConnectionStringBuilder["User ID"] = string.Empty;
            this.ConnectionStringBuilder["Password"] = string.Empty;
            this.ConnectionStringBuilder["Persist Security Info"] = false;
          }
          else
          {
            // For SQL login the keys are cleared and then refilled from the current controls, so
            // switching back from Windows login restores what the user typed.
            this.ConnectionStringBuilder["User ID"] = string.Empty;
            this.ConnectionStringBuilder["Password"] = string.Empty;
            this.ConnectionStringBuilder["Persist Security Info"] = false;
            this.ConnectionStringBuilder["User ID"] = this.tbUserName.Text;
            this.ConnectionStringBuilder["Password"] = this.passwordTextBox.Text;
            this.ConnectionStringBuilder["Persist Security Info"] = this.cbSavePassword.Checked;
          }
        }

        if (sender == this.tbUserName)
          this.ConnectionStringBuilder["User ID"] = this.tbUserName.Text;

        if (sender == this.passwordTextBox)
          this.ConnectionStringBuilder["Password"] = this.passwordTextBox.Text;

        if (sender == this.cbSavePassword)
          this.ConnectionStringBuilder["Persist Security Info"] = this.cbSavePassword.Checked;

        if (sender == this.cbDatabaseName)
          this.ConnectionStringBuilder["Initial Catalog"] = this.cbDatabaseName.Text;
      }

      // This runs even while loading. Databases can only be listed with a server, and with SQL
      // login only once a user name is entered.
      if (this.cbServerName.Text.Trim().Length == 0)
      {
        this.gbLoginDetails.Enabled = false;
        this.lbDatabaseName.Enabled = false;
        this.cbDatabaseName.Enabled = false;
      }
      else
      {
        this.gbLoginDetails.Enabled = true;
        if (this.rbWindowsAuthentication.Checked)
        {
          this.tlpLogin.Enabled = false;
          this.lbDatabaseName.Enabled = true;
          this.cbDatabaseName.Enabled = true;
        }
        else
        {
          this.tlpLogin.Enabled = true;

          if (this.tbUserName.Text.Trim().Length == 0)
          {
            this.lbDatabaseName.Enabled = false;
            this.cbDatabaseName.Enabled = false;
          }
          else
          {
            this.lbDatabaseName.Enabled = true;
            this.cbDatabaseName.Enabled = true;
          }
        }
      }

      this.tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ConnectionString);
      this.toolTip.SetToolTip(tbConnectionString, this.tbConnectionString.Text);
    }

    /// <summary>
    /// Removes leading and trailing whitespaces from text box
    /// </summary>
    /// <param name="sender">Sender object</param>
    /// <param name="e">Sender arguments</param>
    private void TrimControlText(object sender, EventArgs e)
    {
      try
      {
        Control c = sender as Control;
        c.Text = c.Text.Trim();
      }
      catch
      { }
    }

    /// <summary>
    /// The DropDown event handler for DatabaseName ComboBox. 
    /// Fills the combobox with a list of databases if it isn't already filled.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event data.</param>
    private void databaseNameCombo_DropDown(object sender, EventArgs e)
    {
      // The last used string is passed by ref, so the list is fetched again only when the
      // connection string has changed.
      GetDatabases(this.ConnectionStringBuilder.ConnectionString, ref this.oldConnectionString);
    }

    /// <summary>
    /// The DropDown event handler for the ServerName ComboBox. 
    /// Asynchronously gets a data source enumerator if it isn't already retrieved.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event data.</param>
    private void serverNameCombo_DropDown(object sender, System.EventArgs e)
    {
      if (!this.dataSourcesDropped)
      {
        this.cbServerName.Items.Clear();

        if (this.dataSourceThread == null)
        {
          this.dataSourceThread = new Thread(new ThreadStart(this.GetDataSources));
          this.dataSourceThread.Start();
          // The pause gives the scan a head start. If it ends in time, DataSourcesObtained is true
          // and the cached list is loaded at once.
          Thread.Sleep(100);
        }

        if (!SqlUtils.DataSourcesObtained)
        {
          if (this.dataSourceThread.ThreadState == ThreadState.Running ||
            this.dataSourceThread.ThreadState == ThreadState.WaitSleepJoin)
          {
            // This text must match the one removed in GetDataSources and checked in
            // serverNameCombo_TextChanged.
            this.cbServerName.Items.Add("Scanning the network...");
          }
        }
        else
        {
          // This runs on the UI thread. The list is cached, so there is no new scan, and Invoke
          // from the owning thread runs synchronously.
          this.GetDataSources();
        }

        this.dataSourcesDropped = true;
      }
    }

    /// <summary>
    /// Checks if AddDataSources and RemoveServerItem method can be performed 
    /// </summary>
    private bool CanPerformAsyncThreadOperation()
    {
      // Called from the scan thread before touching the combo. A hidden combo is not filled
      // either.
      return this.cbServerName != null &&
        !this.cbServerName.IsDisposed &&
        !this.cbServerName.Disposing &&
        this.cbServerName.Visible;

    }

    /// <summary>
    /// Fills the server combo box with the given data sources.
    /// </summary>
    /// <param name="dataSourceList">The list of data source names to add to the combo box.</param>
    private void AddDataSources(object dataSourceList)
    {
      IList dsList = (IList)dataSourceList;

      // Stash this away in case it gets blanked.
      int saveSelectionStart = this.cbServerName.SelectionStart;

      // We've hit the point of no return. Refresh.
      this.cbServerName.Items.Clear();
      // Items.Clear can reset the caret, so its position is restored.
      this.cbServerName.SelectionStart = saveSelectionStart;

      foreach (string item in dsList)
      {
        // Checked again per item, so filling stops if the combo is disposed or hidden partway.
        if (!CanPerformAsyncThreadOperation())
          return;
        this.cbServerName.Items.Add(item);
      }
    }

    /// <summary>
    /// Gets the data sources and fills the server combo box.
    /// </summary>
    private void GetDataSources()
    {
      try
      {
        try
        {
          // The first call blocks on the network scan; later calls return the cached list.
          ArrayList dsList = SqlUtils.GetDataSources();

          if (dsList.Count > 0 &&  CanPerformAsyncThreadOperation())
          {
            this.cbServerName.Invoke(new OneObjectArgMethod(AddDataSources), new object[] { dsList });
            // Set once filled so a later drop-down does not clear and refill the list.
            this.dataSourcesDropped = true;
          }
        }
        catch
        {
        }
      }
      finally
      {
        try
        {
          // Runs whether the scan succeeded, failed or found nothing. An Invoke failure here is
          // swallowed.
          this.cbServerName.Invoke(new ComboboxItemDelegate(RemovesServerItem), "Scanning the network...");
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Removes the Wait item.
    /// </summary>
    private void RemovesServerItem(string host)
    {
      if (this.cbServerName.Items.Count == 1)
      {
        HideDropDownList(this.cbServerName);
      }

      this.cbServerName.Items.Remove(host);
    }

    /// <summary>
    /// Fills the database combobox.
    /// </summary>
    private void GetDatabases(string connectionString, ref string oldConnectionString)
    {
      try
      {
        // An unchanged connection string keeps the current list without reconnecting.
        if (String.Compare(connectionString, oldConnectionString) != 0)
        {
          DbConnectionStringBuilder builder = vendor.CreateConnectionStringBuilder();
          builder.ConnectionString = connectionString;
          // Initial Catalog is removed so the listing connects regardless of which database is
          // selected.
          builder.Remove("Initial Catalog");
          databaseConnection.ConnectionString = builder.ToString();
          // Recorded before opening. On failure the catch resets it so the next drop-down retries.
          oldConnectionString = connectionString;

          cbDatabaseName.Items.Clear();
          oldDatabases.Clear();

          try
          {
            // Check state using the base property and change using the strongly-typed methods.
            databaseConnection.Open();
            // The database name is read from the first column of each row.
            DataTable databases = databaseConnection.GetSchema("Databases");
            foreach (DataRow database in databases.Rows)
            {
              oldDatabases.Add(database[0]);
            }
            oldDatabases.Sort();
            for (int i = 0; i < this.oldDatabases.Count; i++)
            {
              cbDatabaseName.Items.Add(oldDatabases[i]);
            }

          }
          finally
          {
            if (databaseConnection.State == ConnectionState.Open)
            {
              databaseConnection.Close();
            }
          }
        }
      }
      catch
      {
        oldConnectionString = "";
      }
    }

    /// <summary>
    /// The TextChanged event handler for ServerName ComboBox.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event data.</param>
    private void serverNameCombo_TextChanged(object sender, EventArgs e)
    {
      if (cbServerName.Text == "Scanning the network...")
      {
        cbServerName.TextChanged -= this.dataSourceTextChanged;
        cbServerName.SelectedIndex = -1;
        cbServerName.TextChanged += this.dataSourceTextChanged;
      }
    }
    
    #endregion

    #region Utils

    /// <summary>
    /// Represents utilities class containing all functions for finding 
    /// and dropping down SQL servers
    /// </summary>
    private class SqlUtils
    {
      /// <summary>
      /// Hold the DataSource values.
      /// </summary>
      private static bool dataSourceValuesObtained = false;
      private static ArrayList dataSourceValues = new ArrayList();
      internal const string GettingServerListMessage = "Scanning the network...";

      /// <summary>
      /// Gets the data sources.
      /// </summary>
      /// <returns>The data sources.</returns>
      public static ArrayList GetDataSources()
      {
        // The lock lets the scan thread and a drop-down share one scan: a second caller waits and
        // gets the cached list. An empty result is scanned again on the next call.
        lock (dataSourceValues.SyncRoot)
        {
          if (dataSourceValues.Count == 0)
          {
            DbProviderFactory factory = DbProviderFactories.GetFactory("System.Data.SqlClient");
            DataTable table = factory.CreateDataSourceEnumerator().GetDataSources();
            ArrayList tempArray = new ArrayList(table.Rows.Count);
            foreach (DataRow row in table.Rows)
            {
              // For example, server "HOST" with instance "SQLEXPRESS" gives "HOST\SQLEXPRESS", and
              // a default instance gives "HOST".
              string server = row[0] as string;
              string fullName = "";

              if (!string.IsNullOrEmpty(server))
              {
                fullName = server;
              }

              if (table.Columns.Contains("InstanceName"))
              {
                string instance = row["InstanceName"] as string;

                if (!string.IsNullOrEmpty(instance))
                {
                  fullName += '\\' + instance;
                }
              }

              tempArray.Add(fullName);
            }
            tempArray.Sort();
            // The whole list is replaced rather than filled in place.
            dataSourceValues = tempArray;
          }
        }

        // Set after every completed call, even when the scan found nothing.
        dataSourceValuesObtained = true;
        return dataSourceValues;
      }

      public static bool DataSourcesObtained
      {
        get { return dataSourceValuesObtained; }
      }
    }
    #endregion

    #region Dispose

    /// <summary>
    /// Performs object destruction
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion
  }
}
