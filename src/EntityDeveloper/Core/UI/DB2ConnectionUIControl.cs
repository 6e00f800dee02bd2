using System;

namespace EntityDeveloper
{
  // Connection page for DB2: the host and port (50000 by default) make up the "Server" keyword ("host:port");
  // user, password and database are set as they are.
  public class DB2ConnectionUIControl : ConnectionUIControl
  {
    private const int DefaultPort = 50000;

    public DB2ConnectionUIControl(Vendor vendor)
      : base(vendor)
    {
      cbPersistSecurityInfo.Checked = true;
      LoadProperties();
    }

    private string Get(string keyword)
    {
      object value = ConnectionStringBuilder.ContainsKey(keyword) ? ConnectionStringBuilder[keyword] : null;
      return value == null ? string.Empty : value.ToString();
    }

    public override void LoadProperties()
    {
      // Set while the controls are filled from the string. The finally block clears it even when
      // filling throws.
      loading = true;
      try
      {
        string server = Get("Server");
        // The last colon splits off the port: "db:50001" gives host "db" and port 50001. Without a
        // numeric tail, the whole value is the host and the port is 50000.
        int colon = server.LastIndexOf(':');
        int port;
        if (colon >= 0 && int.TryParse(server.Substring(colon + 1), out port))
        {
          cbHost.Text = server.Substring(0, colon);
          nudPort.Value = port;
        }
        else
        {
          cbHost.Text = server;
          nudPort.Value = DefaultPort;
        }
        tbUserId.Text = Get("User Id");
        tbPassword.Text = Get("Password");
        cbDatabase.Text = Get("Database");
        bool persist;
        cbPersistSecurityInfo.Checked = bool.TryParse(Get("Persist Security Info"), out persist) && persist;
        tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ToString());
      }
      finally
      {
        loading = false;
      }
    }

    protected override void SetProperty(string name, string value)
    {
      if (name == "Host" || name == "Port")
      {
        name = "Server";
        // A change to either control rewrites "Server" from both of them, e.g. "db" and 50000 give
        // "db:50000". An empty host gives an empty Server whatever the port.
        value = cbHost.Text.Trim().Length == 0 ? string.Empty : cbHost.Text.Trim() + ":" + (int)nudPort.Value;
      }
      base.SetProperty(name, value);
    }
  }
}
