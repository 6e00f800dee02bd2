// Own code: the Server Explorer (DDEX) connection bases the providers' Visual Studio parts derive from (064), written
// from their callers: the connection support (it prompts with the provider's connection dialog when asked to open
// with incomplete properties), the prompt's form and the connection dialog with its common fields.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace Devart.Common.Vs.DDEX
{
  public abstract class ConnectionSupport : AdoDotNetConnectionSupport
  {
    protected ConnectionSupport(string providerInvariantName)
      : base(providerInvariantName)
    {
    }

    // The command the designer commands run with.
    protected System.Data.Common.DbCommand BaseCommand
    {
      get { return Command; }
    }

    protected abstract void InitializeConnectForm(ConnectForm form);

    // With doPromptCheck the provider's connection dialog asks for what the connection string lacks; a cancelled
    // dialog leaves the connection closed.
    public override bool Open(bool doPromptCheck)
    {
      if (doPromptCheck)
      {
        using (ConnectForm form = new ConnectForm())
        {
          InitializeConnectForm(form);
          System.Data.Common.DbConnectionStringBuilder current = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = ConnectionString };
          foreach (string key in current.Keys)
            form.Properties[key] = current[key];
          if (!form.Properties.IsComplete)
          {
            form.Control.LoadProperties();
            if (form.ShowDialog() != DialogResult.OK)
              return false;
            ConnectionString = form.Properties.ToString();
          }
        }
      }
      return base.Open(doPromptCheck);
    }
  }

  // The dialog that holds a provider's connection control, with OK and Cancel.
  public class ConnectForm : Form
  {
    public ConnectionSupport ConnectionSupport { get; private set; }
    public ConnectionUIControl Control { get; private set; }
    public DataConnectionProperties Properties { get; private set; }

    public void InitializeConnectForm(ConnectionSupport connectionSupport, ConnectionUIControl control, DataConnectionProperties properties)
    {
      ConnectionSupport = connectionSupport;
      Control = control;
      Properties = properties;
      control.Initialize(properties);
      Text = "Connect";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      control.Location = new Point(6, 6);
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(control.Right - 160, control.Bottom + 8) };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(control.Right - 78, control.Bottom + 8) };
      Controls.AddRange(new Control[] { control, ok, cancel });
      AcceptButton = ok;
      CancelButton = cancel;
      ClientSize = new Size(control.Right + 6, ok.Bottom + 8);
    }
  }

  // The connection dialog's common fields (host, port, user, password, persist security info, database) and the
  // connection string they make; each field's Tag names its connection string keyword.
  public class ConnectionUIControl : DataConnectionUIControl
  {
    protected bool loading;

    protected GroupBox groupBoxConnectionParameters;
    protected Label lbHost;
    protected ComboBox cbHost;
    protected Label lbPort;
    protected NumericUpDown nudPort;
    protected Label lbUser;
    protected TextBox tbUserId;
    protected Label lbPassword;
    protected TextBox tbPassword;
    protected CheckBox cbPersistSecurityInfo;
    protected Label lbDatabase;
    protected ComboBox cbDatabase;
    protected Label lbConnectionString;
    protected TextBox tbConnectionString;

    public ConnectionUIControl()
    {
      groupBoxConnectionParameters = new GroupBox { Name = "groupBoxConnectionParameters", Text = "Connection Parameters", Location = new Point(3, 3), Size = new Size(294, 241), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
      lbHost = Caption("lbHost", "&Host", 31);
      cbHost = new ComboBox { Name = "cbHost", Location = new Point(87, 28), Size = new Size(198, 21), Tag = "Host", TabIndex = 1 };
      lbPort = Caption("lbPort", "P&ort", 63);
      nudPort = new NumericUpDown { Name = "nudPort", Location = new Point(87, 61), Size = new Size(198, 20), Maximum = 65535, Tag = "Port", TabIndex = 3 };
      lbUser = Caption("lbUser", "&User Id", 97);
      tbUserId = new TextBox { Name = "tbUserId", Location = new Point(87, 94), Size = new Size(198, 20), Tag = "User Id", TabIndex = 5 };
      lbPassword = Caption("lbPassword", "&Password", 130);
      tbPassword = new TextBox { Name = "tbPassword", Location = new Point(87, 127), Size = new Size(198, 20), PasswordChar = '*', Tag = "Password", TabIndex = 7 };
      cbPersistSecurityInfo = new CheckBox { Name = "cbPersistSecurityInfo", Text = "Persist Security Info", Location = new Point(87, 153), AutoSize = true, Tag = "Persist Security Info", TabIndex = 8 };
      lbDatabase = Caption("lbDatabase", "&Database", 182);
      cbDatabase = new ComboBox { Name = "cbDatabase", Location = new Point(87, 179), Size = new Size(198, 21), Tag = "Database", TabIndex = 10 };
      groupBoxConnectionParameters.Controls.AddRange(new Control[] { lbHost, cbHost, lbPort, nudPort, lbUser, tbUserId, lbPassword, tbPassword, cbPersistSecurityInfo, lbDatabase, cbDatabase });
      lbConnectionString = new Label { Name = "lbConnectionString", Text = "Connection String", Location = new Point(6, 250), AutoSize = true };
      tbConnectionString = new TextBox { Name = "tbConnectionString", Location = new Point(6, 266), Size = new Size(288, 20), ReadOnly = true, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
      Controls.AddRange(new Control[] { groupBoxConnectionParameters, lbConnectionString, tbConnectionString });
      cbHost.TextChanged += PropertyChanged;
      nudPort.ValueChanged += PropertyChanged;
      tbUserId.TextChanged += PropertyChanged;
      tbPassword.TextChanged += PropertyChanged;
      cbPersistSecurityInfo.CheckedChanged += PropertyChanged;
      cbDatabase.TextChanged += PropertyChanged;
      Size = new Size(300, 300);
    }

    private static Label Caption(string name, string text, int top)
    {
      return new Label { Name = name, Text = text, Location = new Point(8, top), AutoSize = true };
    }

    // A field changed by the user: its keyword (Tag) gets its value; loading the properties changes nothing.
    protected void PropertyChanged(object sender, EventArgs e)
    {
      if (loading)
        return;
      Control control = (Control)sender;
      string value;
      if (control is CheckBox)
        value = ((CheckBox)control).Checked.ToString();
      else if (control is NumericUpDown)
        value = ((NumericUpDown)control).Value.ToString();
      else
        value = control.Text;
      SetProperty((string)control.Tag, value);
    }

    protected virtual void SetProperty(string name, string value)
    {
      ConnectionProperties[name] = value;
    }
  }
}
