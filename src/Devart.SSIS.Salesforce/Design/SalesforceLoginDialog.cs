using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Data.Salesforce;
using Microsoft.SqlServer.Dts.Runtime;

namespace Devart.SSIS.Salesforce.Design
{
  // The connection manager's editor: its login and proxy properties, a connection test, OK and Cancel.
  internal class SalesforceLoginDialog : Form
  {
    private readonly ConnectionManager connectionManager;

    public SalesforceLoginDialog(ConnectionManager connectionManager)
    {
      this.connectionManager = connectionManager;
      Text = "Devart Salesforce Connection Manager Editor";
      ClientSize = new Size(440, 420);
      StartPosition = FormStartPosition.CenterParent;
      // The grid edits the inner object directly, so a test connection uses the properties as they
      // stand now.
      var properties = new PropertyGrid { Name = "pgProperties", Dock = DockStyle.Fill, ToolbarVisible = false,
        SelectedObject = connectionManager.InnerObject };
      var buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
      var test = new Button { Name = "btTest", Text = "&Test Connection", Location = new Point(8, 8), Size = new Size(110, 23) };
      var ok = new Button { Name = "btOk", Text = "OK", Location = new Point(270, 8), Size = new Size(75, 23), DialogResult = DialogResult.OK };
      var cancel = new Button { Name = "btCancel", Text = "Cancel", Location = new Point(355, 8), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
      test.Click += TestConnection;
      buttons.Controls.AddRange(new Control[] { test, ok, cancel });
      Controls.Add(properties);
      Controls.Add(buttons);
      AcceptButton = ok;
      CancelButton = cancel;
    }

    private void TestConnection(object sender, EventArgs e)
    {
      // Acquired with no transaction; the cast expects the inner object to hand out a
      // SalesforceConnection.
      var connection = (SalesforceConnection)connectionManager.AcquireConnection(null);
      // The connection is released in the finally block, whether Open succeeded or threw.
      try
      {
        connection.Open();
        MessageBox.Show(this, "Test connection succeeded.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      catch (Exception ex)
      {
        // Any failure is shown as its message only; the dialog stays open so the properties can be
        // corrected.
        MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        ((ConnectionManagerBase)connectionManager.InnerObject).ReleaseConnection(connection);
      }
    }
  }
}
