using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EntityDeveloper
{
  // Picks a data provider (by invariant name) among those the model's ORM supports and hosts the
  // connection panel of its vendor (Vendor.GetConnectionFrame), which edits the connection string
  // (a text box where the vendor has no panel); Test Connection opens a connection with them. The
  // last chosen provider is remembered (SaveSelection) and offered first the next time.
  public class SetConnectionFrame : UserControl
  {
    private const string SelectionKey = @"Software\Entity Developer\Connection";
    private const string ProviderValue = "Provider";

    public ComboBox cbConnection;
    private Label lbConnectionString;
    private TextBox tbConnectionString;
    private Button btTest;
    private Label lbInfo;
    /// <summary>
    /// Index for index the same list as cbConnection.Items, so a selected index maps straight to
    /// its invariant name; duplicates are kept out to hold that.
    /// </summary>
    private readonly List<string> invariantNames = new List<string>();
    private string invariantProviderName;
    private DbConnection testConnection;
    private IConnectionUIControl connectionPanel;

    public SetConnectionFrame()
    {
      Controls.Add(new Label { Text = "&Provider:", AutoSize = true, Location = new Point(10, 18) });
      cbConnection = new ComboBox { Name = "cbConnection", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(130, 15), Width = 340, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
      cbConnection.SelectedIndexChanged += (s, e) =>
      {
        // A cleared selection (index -1) keeps the previous provider name.
        if (cbConnection.SelectedIndex >= 0)
          invariantProviderName = invariantNames[cbConnection.SelectedIndex];
        lbInfo.Text = string.Empty;
        ShowConnectionPanel();
      };
      Controls.Add(cbConnection);
      lbConnectionString = new Label { Text = "&Connection string:", AutoSize = true, Location = new Point(10, 50) };
      Controls.Add(lbConnectionString);
      tbConnectionString = new TextBox { Name = "tbConnectionString", Multiline = true, ScrollBars = ScrollBars.Vertical, Location = new Point(130, 47), Size = new Size(340, 120), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
      tbConnectionString.TextChanged += (s, e) => lbInfo.Text = string.Empty;
      Controls.Add(tbConnectionString);
      btTest = new Button { Name = "btTest", Text = "&Test Connection", Size = new Size(110, 23), Location = new Point(130, 175) };
      btTest.Click += btTest_Click;
      Controls.Add(btTest);
      lbInfo = new Label { Name = "lbInfo", AutoSize = false, Location = new Point(250, 179), Size = new Size(220, 40), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
      Controls.Add(lbInfo);
      Size = new Size(489, 272);
    }

    public bool CanNext { get; set; }

    public string ConnectionString
    {
      // While a vendor panel is hosted its builder holds the string and the text box is hidden and
      // not kept current.
      get { return connectionPanel != null ? connectionPanel.ConnectionStringBuilder.ConnectionString : tbConnectionString.Text; }
      set
      {
        // The text box always takes the value, so it is current if the panel is later dropped;
        // null becomes an empty string.
        tbConnectionString.Text = value ?? string.Empty;
        if (connectionPanel != null)
          LoadConnectionPanel(value);
      }
    }

    // The vendor's panel of the chosen provider in place of the text box, on what the connection
    // string held so far.
    private void ShowConnectionPanel()
    {
      // Read before the old panel is disposed, since ConnectionString reads from that panel while
      // one is hosted.
      string connectionString = ConnectionString;
      if (connectionPanel != null)
      {
        connectionPanel.HostDispose();
        ((Control)connectionPanel).Dispose();
        connectionPanel = null;
      }
      try
      {
        // A failing vendor, or a frame that is not an IConnectionUIControl, falls back to the
        // plain text box.
        connectionPanel = ProvidersManager.GetVendor(invariantProviderName, string.Empty).GetConnectionFrame() as IConnectionUIControl;
      }
      catch (Exception)
      {
        connectionPanel = null;
      }
      tbConnectionString.Visible = lbConnectionString.Visible = connectionPanel == null;
      if (connectionPanel == null)
        return;
      Control panel = (Control)connectionPanel;
      panel.Location = new Point(130, 45);
      panel.Width = tbConnectionString.Width;
      panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      Controls.Add(panel);
      btTest.Top = lbInfo.Top = panel.Bottom + 8;
      LoadConnectionPanel(connectionString);
    }

    private void LoadConnectionPanel(string connectionString)
    {
      try
      {
        connectionPanel.ConnectionStringBuilder.ConnectionString = connectionString;
      }
      catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
      {
        // The connection string of another provider (PostgreSQL's builder refuses an unknown keyword
        // with NotSupportedException): the panel starts empty.
      }
      // Runs even when the string was refused, so the panel shows whatever the builder holds.
      connectionPanel.LoadProperties();
    }

    public string InvariantProviderName
    {
      get { return invariantProviderName; }
      set
      {
        invariantProviderName = value;
        // IndexOf gives -1 for a name not listed (or before the list is filled); the name is still
        // stored and the combo box left as it is.
        int index = invariantNames.IndexOf(value);
        if (index >= 0)
          cbConnection.SelectedIndex = index;
      }
    }

    // Lists the providers the ORM supports that are installed here, then selects the current
    // provider, else the one saved last time, else the first.
    public void CheckProvidersLoaded(ModelDescriptor modelDescriptor)
    {
      // Filled only on the first call; later calls only reselect, even with another descriptor.
      if (invariantNames.Count == 0)
      {
        List<string> supported = modelDescriptor != null ? modelDescriptor.GetDatabaseProviders() : new List<string>();
        DataTable factories = DbProviderFactories.GetFactoryClasses();
        foreach (DataRow row in factories.Rows)
        {
          string name = (string)row["InvariantName"];
          // && binds tighter than ||: an empty supported list (no descriptor, or none reported)
          // admits every installed factory.
          if (supported.Count > 0 && !supported.Contains(name) || invariantNames.Contains(name))
            continue;
          invariantNames.Add(name);
          cbConnection.Items.Add(string.Format("{0} ({1})", row["Name"], name));
        }
      }

      string selected = invariantProviderName;
      // Order of preference: the current name if listed, then the saved one, then the first item
      // if nothing is selected yet.
      if (string.IsNullOrEmpty(selected) || !invariantNames.Contains(selected))
        selected = LoadSelection();
      if (!string.IsNullOrEmpty(selected) && invariantNames.Contains(selected))
        InvariantProviderName = selected;
      else if (cbConnection.SelectedIndex < 0 && cbConnection.Items.Count > 0)
        cbConnection.SelectedIndex = 0;
    }

    public void SaveSelection()
    {
      if (string.IsNullOrEmpty(invariantProviderName))
        return;
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SelectionKey))
        key.SetValue(ProviderValue, invariantProviderName);
    }

    private static string LoadSelection()
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SelectionKey))
        return key != null ? key.GetValue(ProviderValue) as string : null;
    }

    // Releases what the frame opened for its host (the test connection, the panel's work).
    public void HostDispose()
    {
      if (testConnection != null)
      {
        testConnection.Dispose();
        testConnection = null;
      }
      if (connectionPanel != null)
        connectionPanel.HostDispose();
    }

    private void btTest_Click(object sender, EventArgs e)
    {
      // Clears any earlier test connection and the panel's work before a new test.
      HostDispose();
      Cursor old = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      try
      {
        // An unknown or null invariant name throws here and its message is shown in lbInfo like
        // any failed open.
        testConnection = DbProviderFactories.GetFactory(invariantProviderName).CreateConnection();
        testConnection.ConnectionString = ConnectionString;
        testConnection.Open();
        testConnection.Close();
        lbInfo.Text = "Successfully connected.";
      }
      catch (Exception ex)
      {
        lbInfo.Text = ex.Message;
      }
      finally
      {
        Cursor.Current = old;
        // Runs again after the test, so testConnection is set only while a test runs.
        HostDispose();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        HostDispose();
      base.Dispose(disposing);
    }
  }
}
