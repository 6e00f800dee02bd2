// Own code written from the callers in 064's add-in (Addin/SalesforceAddin.cs, Addin/AboutForm.cs): no part holds
// the options form, the DataLink component and its toolbox item, or the monitor check of the About box.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Devart.Data.Salesforce
{
  // The provider's data link component the add-in puts on the toolbox.
  [ToolboxItem(true)]
  public class DataLink : Component
  {
  }
}

namespace Devart.Data.Salesforce.Design
{
  // The toolbox item of DataLink.
  [Serializable]
  internal class DataLinkToolboxItem : ToolboxItem
  {
    public DataLinkToolboxItem()
      : base(typeof(DataLink))
    {
    }
  }

  // The provider's options dialog the add-in opens.
  internal class OptionsForm : Form
  {
    public OptionsForm()
    {
      Text = "dotConnect for Salesforce Options";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      StartPosition = FormStartPosition.CenterParent;
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(124, 232) };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(205, 232) };
      Controls.Add(ok);
      Controls.Add(cancel);
      AcceptButton = ok;
      CancelButton = cancel;
    }
  }
}

namespace Devart.Common.Design
{
  // Whether the monitor application is installed and its version, as its setup registers them.
  internal static class DbMonitorDesigner
  {
    private const string KeyPath = "Software\\Vendor\\Monitor";

    public static bool IsDbMonitorInstalled()
    {
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
        return key != null;
    }

    public static string DbMonitorVersion
    {
      get
      {
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
          return key == null ? null : key.GetValue("Version") as string;
      }
    }
  }
}
